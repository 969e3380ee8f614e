namespace Bentley.DgnPlatform
{
 internal partial class ModelRefTreeNode : UIPanelTreeNode, System.IComparable<ModelRefTreeNode>, System.IComparable<string>
    {
        /// <summary>
        /// Tree node for a model or reference attachment; its children are level nodes and nested
        /// reference nodes.
        /// </summary>
        private unsafe DgnModelRef*                    m_dgnModelRef;
        private ModelPanel                          m_panel;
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
        // Starts as Main, so a new node can change its display state until m_displayState is set
        // otherwise.
        m_displayState      = ModelRefDisplayState.Main;

        Text                = FormatNodeName (modelRef);

        // Children will be populated only if/when this node is expanded.
        Nodes.Add (new System.Windows.Forms.TreeNode ());
        }

        /// <summary>
        /// Only level children are affected; nested reference nodes keep their own active state.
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
        /// Recurses through nested reference nodes so every level node below this one is refreshed.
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

        /// <summary>
        /// Only Main and Background references can be toggled; any other state blocks the change.
        /// </summary>
        internal override bool CanChangeDisplayState ()
            {
            return  ModelRefDisplayState.Main == m_displayState ||
                    ModelRefDisplayState.Background == m_displayState;
            }

    public unsafe DgnModelRef* DgnModelRef
            {
            get { return m_dgnModelRef; }
            }

        /// <summary>
        /// Comparison by text lets a node be matched against a plain name as well as another node.
        /// </summary>
        public virtual int CompareTo (string otherNodeName)
            {
            return Text.CompareTo (otherNodeName);
            }

        public virtual int CompareTo (ModelRefTreeNode other)
            {
            return CompareTo (other.Text);
            }
    }
}
