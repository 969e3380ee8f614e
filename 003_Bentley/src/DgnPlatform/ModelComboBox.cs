using System.Windows.Forms;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// The model panel's combo box of the model whose references and levels the panel shows.
    /// </summary>
    internal class ModelComboBox : ComboBox
    {
        public unsafe ModelComboBox (DgnModel* rootModel, ModelPanel panel, ImageList images)
        {
            DropDownStyle   = ComboBoxStyle.DropDownList;
            Dock            = DockStyle.Fill;
            SetRootModel (rootModel);
        }

        /// <summary>
        /// Enabled while the panel has a model; null (the view closed) disables the box.
        /// </summary>
        public unsafe void SetRootModel (DgnModel* rootModel)
        {
            Enabled = null != rootModel;
        }
    }
}
