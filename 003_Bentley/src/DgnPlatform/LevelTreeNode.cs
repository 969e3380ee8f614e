/*
 * A tree node for one level of a model reference. Its check box shows whether the viewport
 * displays that level, and checking it turns the level's display on or off through native calls.
 * When its reference isn't displayed, the node turns gray, shows a tooltip, and
 * CanChangeDisplayState refuses changes. ModelPanel calls UpdateState to refresh the node after
 * level changes, and the node sets the panel's WeCausedChange around its own change so the panel
 * skips that notification.
 */
namespace Bentley.DgnPlatform
{
 internal partial class LevelTreeNode : UIPanelTreeNode, System.IComparable<LevelTreeNode>
    {
        private unsafe DgnModelRef*                     m_dgnModelRef;
        private unsafe IndexedViewport*                 m_viewport;
        private uint                                    m_levelId;
        private ModelPanel                              m_modelPanel;
        private bool                                    m_modelRefDisplayState;

        public unsafe LevelTreeNode
        (
        System.Windows.Forms.ContextMenu            contextMenu, 
        DgnModelRef*                                modelRef,
        bool                                        modelRefDisplayed,
        uint                                        levelId,
        IndexedViewport*                            viewport,
        string                                      levelName,
        ModelPanel                                  modelPanel
        ) : base (contextMenu, UIPanelTreeNode.LevelKey)
        {
        m_levelId               = levelId;
        m_dgnModelRef           = modelRef;
        m_viewport              = viewport;
        m_modelPanel            = modelPanel;
        Text                    = levelName;

        // The check state comes from the view first; the color, tooltip and whether changes are
        // allowed then follow from the reference's display state.
        UpdateState ((Viewport *) viewport);
        ShowAsActive (modelRefDisplayed);
        }

        internal override bool CanChangeDisplayState ()
            {
            return m_modelRefDisplayState;
            }

        /// <summary>
        /// Orders level nodes by their displayed names with culture-sensitive string comparison;
        /// ModelRefTreeNode.Populate sorts its levels with it.
        /// </summary>
        public virtual int CompareTo (LevelTreeNode other)
            {
            return Text.CompareTo (other.Text);
            }

        public void ShowAsActive (bool state)
            {
            // CanChangeDisplayState returns this stored value, so a grayed node refuses check
            // changes.
            m_modelRefDisplayState  = state;

            ToolTipText             = state ? null : Localization.GetLocalizedString ("ReferenceNotDisplayed");
            ForeColor               = state ? System.Drawing.Color.Black : System.Drawing.Color.Gray;
            }

        /// <summary>
        /// Shows whether the view displays the level.
        /// </summary>
        public unsafe void UpdateState (Viewport* viewport)
            {
            // A null viewport always leaves the box unchecked.
            Checked = null != viewport && NativeMethods.viewport_isLevelDisplayed (viewport, m_dgnModelRef, m_levelId);
            }

        /// <summary>
        /// Turns the level's display in the view on or off; the view is redrawn by the caller when
        /// several nodes change at once.
        /// </summary>
        public override unsafe void DoChangeDisplayState (bool partOfSelection, bool newState)
            {
            // With the flag set, ModelPanel.OnViewChangeJournalled skips refreshing nodes for the
            // change this call makes.
            m_modelPanel.WeCausedChange = true;
            NativeMethods.viewport_setLevelDisplay (m_viewport, m_dgnModelRef, m_levelId, newState, !partOfSelection);
            m_modelPanel.WeCausedChange = false;
            }
    }
}
