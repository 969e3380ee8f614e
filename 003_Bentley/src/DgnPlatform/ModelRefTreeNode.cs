/*
 * A tree node for one model reference. Its children are the reference's own references and its
 * levels, added in place of a placeholder child the first time it expands. Checking the node turns
 * the reference's display on or off through native code and grays or un-grays its direct level
 * nodes, and only main or background references accept the change. UpdateLevelState refreshes
 * level checks across the loaded subtree, and NestDepth lets ModelPanel order batch changes.
 */
namespace Bentley.DgnPlatform
{
 internal partial class ModelRefTreeNode : UIPanelTreeNode, System.IComparable<ModelRefTreeNode>, System.IComparable<string>
    {
        private unsafe DgnModelRef*                    m_dgnModelRef;
        private ModelPanel                          m_panel;
        /// <summary>
        /// The constructor sets this to Main, so new nodes accept display changes.
        /// </summary>
        private ModelRefDisplayState                m_displayState;

        public unsafe ModelRefTreeNode
        (
        System.Windows.Forms.ContextMenu            contextMenu, 
        DgnModelRef*                                modelRef,
        string                                      imageKey,
        ModelPanel                                  panel
        ) : base (contextMenu, imageKey)
        {
        m_dgnModelRef       = modelRef;
        m_panel             = panel;
        m_displayState      = ModelRefDisplayState.Main;

        Text                = FormatNodeName (modelRef);

        // Children will be populated only if/when this node is expanded.
        Nodes.Add (new System.Windows.Forms.TreeNode ());
        }

        /// <summary>
        /// Only direct child levels change; levels of nested references keep their own state.
        /// </summary>
        public void SetChildLevelsActive (bool state)
            {
            foreach (System.Windows.Forms.TreeNode node in Nodes)
                {
                LevelTreeNode   levelNode = node as LevelTreeNode;

                if (null != levelNode)
                    levelNode.ShowAsActive (state);
                }
            }
        
        /// <summary>
        /// Recurses through loaded children only; the placeholder child is a plain node and is
        /// skipped.
        /// </summary>
        public unsafe void UpdateLevelState (Viewport* viewport)
            {
            foreach (System.Windows.Forms.TreeNode     node in Nodes)
                {
                LevelTreeNode   levelTreeNode   = node as LevelTreeNode;

                if (null != levelTreeNode)
                    levelTreeNode.UpdateState (viewport);

                ModelRefTreeNode   refTreeNode   = node as ModelRefTreeNode;

                if (null != refTreeNode)
                    refTreeNode.UpdateLevelState (viewport);
                }
            }

        internal override bool CanChangeDisplayState ()
            {
            return  ModelRefDisplayState.Main == m_displayState ||
                    ModelRefDisplayState.Background == m_displayState;
            }

    public unsafe DgnModelRef* DgnModelRef
            {
            get { return m_dgnModelRef; }
            }

        public virtual int CompareTo (string otherNodeName)
            {
            return Text.CompareTo (otherNodeName);
            }

        public virtual int CompareTo (ModelRefTreeNode other)
            {
            return CompareTo (other.Text);
            }

        /// <summary>
        /// How many references this reference is nested in.
        /// </summary>
        public int NestDepth
            {
            // Counts reference-node ancestors only: the root reports 0, its child reference 1, a
            // reference under that 2.
            get
                {
                int depth = 0;
                for (System.Windows.Forms.TreeNode parent = Parent; null != parent; parent = parent.Parent)
                    if (parent is ModelRefTreeNode)
                        ++depth;
                return depth;
                }
            }

        /// <summary>
        /// The reference's name and, for a reference to another file, the file's name.
        /// </summary>
        private static unsafe string FormatNodeName (DgnModelRef* modelRef)
            {
            // Both names come from native character pointers. A reference without a file name
            // shows just the model name; otherwise, for example, model Default in file site.dgn
            // shows as "Default (site.dgn)".
            string modelName = new string (NativeMethods.modelRef_getModelName (modelRef));
            char* fileName = NativeMethods.modelRef_getFileName (modelRef);
            return null == fileName ? modelName : string.Format ("{0} ({1})", modelName, System.IO.Path.GetFileName (new string (fileName)));
            }

        /// <summary>
        /// Replaces the placeholder child with the reference's own references and its levels, the
        /// first time the node is expanded.
        /// </summary>
        public unsafe void Populate ()
            {
            // Only a single plain child is the placeholder. Any other count, or a single panel
            // node, means the children are already loaded, so a second expansion changes nothing.
            if (1 != Nodes.Count || Nodes[0] is UIPanelTreeNode)
                return;
            Nodes.Clear ();

            // Levels start grayed or active to match this reference's own ability to change
            // display.
            bool displayed = CanChangeDisplayState ();
            int referenceCount = NativeMethods.modelRef_getReferenceCount (m_dgnModelRef);
            // Child references keep native order and come before the levels; each one starts with
            // its own placeholder and shares this node's image key.
            for (int iRef = 0; iRef < referenceCount; ++iRef)
                Nodes.Add (new ModelRefTreeNode (ContextMenu, NativeMethods.modelRef_getReference (m_dgnModelRef, iRef), ImageKey, m_panel));

            var levels = new System.Collections.Generic.List<LevelTreeNode> ();
            int levelCount = NativeMethods.modelRef_getLevelCount (m_dgnModelRef);
            for (int iLevel = 0; iLevel < levelCount; ++iLevel)
                {
                uint levelId = NativeMethods.modelRef_getLevelId (m_dgnModelRef, iLevel);
                string levelName = new string (NativeMethods.modelRef_getLevelName (m_dgnModelRef, levelId));
                levels.Add (new LevelTreeNode (ContextMenu, m_dgnModelRef, displayed, levelId, m_panel.Viewport, levelName, m_panel));
                }
            // Levels are sorted by name through LevelTreeNode.CompareTo; references are not
            // sorted.
            levels.Sort ();
            Nodes.AddRange (levels.ToArray ());
            }

        /// <summary>
        /// Turns the reference's display on or off, and shows its levels as active or not to match.
        /// </summary>
        public override unsafe void DoChangeDisplayState (bool partOfSelection, bool newState)
            {
            m_panel.WeCausedChange = true;
            NativeMethods.modelRef_setDisplay (m_dgnModelRef, m_panel.Viewport, newState, !partOfSelection);
            m_panel.WeCausedChange = false;
            // The levels are regrayed after the native call, so their CanChangeDisplayState
            // follows the new display state.
            SetChildLevelsActive (newState);
            }
    }
}
