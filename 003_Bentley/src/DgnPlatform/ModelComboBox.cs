using System.Drawing;
using System.Windows.Forms;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// The model panel's combo box of the model whose references and levels the panel shows.
    /// </summary>
    internal class ModelComboBox : ComboBox
    {
        private readonly ImageList m_images;

        public unsafe ModelComboBox (DgnModel* rootModel, ModelPanel panel, ImageList images)
        {
            m_images        = images;
            DropDownStyle   = ComboBoxStyle.DropDownList;
            DrawMode        = DrawMode.OwnerDrawFixed;
            Dock            = DockStyle.Fill;
            SetRootModel (rootModel);
        }

        /// <summary>
        /// Lists the given model by name and selects it; null (the view closed) leaves the box empty
        /// and disabled.
        /// </summary>
        public unsafe void SetRootModel (DgnModel* rootModel)
        {
            Items.Clear ();
            if (null != rootModel)
                SelectedIndex = Items.Add (new string (NativeMethods.modelRef_getModelName ((DgnModelRef*) rootModel)));
            Enabled = null != rootModel;
        }

        /// <summary>
        /// Draws the model's name after the image that the panel's tree gives a model ("Model").
        /// </summary>
        protected override void OnDrawItem (DrawItemEventArgs e)
        {
            e.DrawBackground ();
            if (0 <= e.Index)
            {
                int textLeft    = e.Bounds.Left;
                int imageIndex  = m_images.Images.IndexOfKey ("Model");
                if (0 <= imageIndex)
                {
                    m_images.Draw (e.Graphics, textLeft, e.Bounds.Top, imageIndex);
                    textLeft += m_images.ImageSize.Width;
                }
                TextRenderer.DrawText (e.Graphics, (string) Items[e.Index], e.Font, new Point (textLeft, e.Bounds.Top), e.ForeColor);
            }
            e.DrawFocusRectangle ();
            base.OnDrawItem (e);
        }
    }
}
