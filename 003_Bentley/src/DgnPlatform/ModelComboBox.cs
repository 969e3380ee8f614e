using System.Windows.Forms;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// The model panel's combo box of the model whose references and levels the panel shows.
    /// </summary>
    internal class ModelComboBox : ComboBox
    {
        private readonly ModelPanel m_panel;
        private unsafe DgnModel* m_rootModel;

        public unsafe ModelComboBox (DgnModel* rootModel, ModelPanel panel, ImageList images)
        {
            m_panel         = panel;
            DropDownStyle   = ComboBoxStyle.DropDownList;
            Dock            = DockStyle.Fill;
            SetRootModel (rootModel);
        }

        /// <summary>
        /// Shows the given model; null (the view closed) leaves the box empty and disabled.
        /// </summary>
        public unsafe void SetRootModel (DgnModel* rootModel)
        {
            m_rootModel = rootModel;
            Enabled     = null != rootModel;
        }
    }
}
