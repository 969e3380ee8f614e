/*
 * Shows an update notice. The constructor reads the install permission and version descriptions
 * from ApplicationUpdateController. It adds a read-only rich text box to the upper panel that
 * shows the latest version in bold between two resource strings, and it hides the install-related
 * controls when installing is not allowed. The link and buttons pass release-notes and download
 * requests to the controller or close the form, and the checkbox state is kept in a field that
 * DoNotShowAgain exposes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using UpdateService.Properties;

namespace Cyvovo.Core
{
    public partial class UpdatesForm : Form
    {
        private ReadOnlyRichTextBox readOnlyRichTextBox;
        /// <summary>
        /// Only a default; the constructor replaces it with the controller's value.
        /// </summary>
        private bool m_IsAllowedToInstall = true;
        private bool m_DoNotShowAgain = false;

        public UpdatesForm()
        {
            InitializeComponent();

            m_IsAllowedToInstall = ApplicationUpdateController.IsAllowedToInstall;

            Image logo = Resources.QuadriLogo_120;
            pictureBox1.Image = logo;
            // Uses the picture box size set by InitializeComponent, so it must run after that
            // call.
            pictureBox1.Image = ResizeImage(logo, pictureBox1.Width, pictureBox1.Height);
            readOnlyRichTextBox = new ReadOnlyRichTextBox();
            Upper_panel.Controls.Add(readOnlyRichTextBox);
            readOnlyRichTextBox.BackColor = System.Drawing.SystemColors.Control;
            readOnlyRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            int positionX = UpdatesText_label3.Location.X;
            // Places the box one label-spacing above label2; for example, with label2 at Y=40 and
            // label3 at Y=60 the gap is 20, so the box goes to Y=20.
            int positionY = UpdatesText_label2.Location.Y - (UpdatesText_label3.Location.Y - UpdatesText_label2.Location.Y);
            readOnlyRichTextBox.Location = new System.Drawing.Point(positionX, positionY);
            readOnlyRichTextBox.Name = "readOnlyRichTextBox";
            readOnlyRichTextBox.ReadOnly = true;
            // The width leaves a 50-pixel margin within the panel, and the height is fixed at 50.
            readOnlyRichTextBox.Size = new System.Drawing.Size(Upper_panel.Width - 50, 50);
            readOnlyRichTextBox.TabIndex = 5;
            readOnlyRichTextBox.Text = string.Empty;
            // SelectionFont is set before each AppendText so the appended text takes that style,
            // which gives regular, then bold, then regular.
            readOnlyRichTextBox.SelectionFont = new System.Drawing.Font(readOnlyRichTextBox.Font, System.Drawing.FontStyle.Regular);
            readOnlyRichTextBox.AppendText(Resources.UpdateService_QfW_text);
            readOnlyRichTextBox.SelectionFont = new System.Drawing.Font(readOnlyRichTextBox.Font, System.Drawing.FontStyle.Bold);
            readOnlyRichTextBox.AppendText(ApplicationUpdateController.LatestDescription);
            readOnlyRichTextBox.SelectionFont = new System.Drawing.Font(readOnlyRichTextBox.Font, System.Drawing.FontStyle.Regular);
            readOnlyRichTextBox.AppendText(Resources.UpdateService_available_text);

            UpdatesText_label2.Text = string.Format(Resources.UpdateService_label2_text, ApplicationUpdateController.CurrentDescription);
            // When installing is not allowed, label3 keeps its designer text but is hidden.
            if (m_IsAllowedToInstall) UpdatesText_label3.Text = string.Format(Resources.UpdateService_label3_text);
            else
            {
                UpdatesText_label3.Visible = false;
            }

            if (m_IsAllowedToInstall)
            { 
                download_Button.Visible = true; 
            }
            else
            {
                download_Button.Visible = false;

            }
        }

        /// <summary>
        /// Returns a new bitmap of exactly width by height, stretched without keeping the aspect
        /// ratio and with the source resolution kept; the caller owns it.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            Rectangle destination = new Rectangle(0, 0, width, height);
            Bitmap result = new Bitmap(width, height);

            result.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (ImageAttributes attributes = new ImageAttributes())
                {
                    // Mirrored wrapping keeps bicubic sampling at the image edges from blending in
                    // outside pixels.
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destination, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }
            }

            return result;
        }

        private void releaseNotes_LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The visited and unvisited link colors are the same, so this does not change how the
            // link looks.
            releaseNotes_LinkLabel.LinkVisited = true;
            ApplicationUpdateController.ShowReleaseNotes();
        }

        private void close_Button_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void download_Button_Click(object sender, EventArgs e)
        {
            ApplicationUpdateController.ShowDownloadPage();
        }

        private void doNotRemind_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking clears the flag again, so it always matches the current checkbox state.
            if (doNotRemind_CheckBox.Checked) m_DoNotShowAgain = true; else m_DoNotShowAgain = false;
        }

        /// <summary>
        /// Stays false unless the checkbox is checked.
        /// </summary>
        public bool DoNotShowAgain { get { return m_DoNotShowAgain; } }
    }
}
