using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cyvovo.Core
{
    partial class UpdatesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdatesForm));
            this.UpdateService_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Upper_panel = new System.Windows.Forms.Panel();
            this.UpdatesText_label3 = new System.Windows.Forms.Label();
            this.UpdatesText_label2 = new System.Windows.Forms.Label();
            this.Header_label = new System.Windows.Forms.Label();
            this.ReleaseNotesButton_panel = new System.Windows.Forms.Panel();
            this.doNotRemind_CheckBox = new System.Windows.Forms.CheckBox();
            this.close_Button = new System.Windows.Forms.Button();
            this.download_Button = new System.Windows.Forms.Button();
            this.releaseNotes_LinkLabel = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.UpdateService_tableLayoutPanel.SuspendLayout();
            this.Upper_panel.SuspendLayout();
            this.ReleaseNotesButton_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // UpdateService_tableLayoutPanel
            // 
            resources.ApplyResources(this.UpdateService_tableLayoutPanel, "UpdateService_tableLayoutPanel");
            this.UpdateService_tableLayoutPanel.Controls.Add(this.Upper_panel, 1, 0);
            this.UpdateService_tableLayoutPanel.Controls.Add(this.ReleaseNotesButton_panel, 1, 1);
            this.UpdateService_tableLayoutPanel.Controls.Add(this.pictureBox1, 0, 0);
            this.UpdateService_tableLayoutPanel.Name = "UpdateService_tableLayoutPanel";
            // 
            // Upper_panel
            // 
            this.Upper_panel.Controls.Add(this.UpdatesText_label3);
            this.Upper_panel.Controls.Add(this.UpdatesText_label2);
            this.Upper_panel.Controls.Add(this.Header_label);
            resources.ApplyResources(this.Upper_panel, "Upper_panel");
            this.Upper_panel.Name = "Upper_panel";
            // 
            // UpdatesText_label3
            // 
            resources.ApplyResources(this.UpdatesText_label3, "UpdatesText_label3");
            this.UpdatesText_label3.Name = "UpdatesText_label3";
            // 
            // UpdatesText_label2
            // 
            resources.ApplyResources(this.UpdatesText_label2, "UpdatesText_label2");
            this.UpdatesText_label2.Name = "UpdatesText_label2";
            // 
            // Header_label
            // 
            resources.ApplyResources(this.Header_label, "Header_label");
            this.Header_label.Name = "Header_label";
            // 
            // ReleaseNotesButton_panel
            // 
            this.ReleaseNotesButton_panel.Controls.Add(this.doNotRemind_CheckBox);
            this.ReleaseNotesButton_panel.Controls.Add(this.close_Button);
            this.ReleaseNotesButton_panel.Controls.Add(this.download_Button);
            this.ReleaseNotesButton_panel.Controls.Add(this.releaseNotes_LinkLabel);
            resources.ApplyResources(this.ReleaseNotesButton_panel, "ReleaseNotesButton_panel");
            this.ReleaseNotesButton_panel.Name = "ReleaseNotesButton_panel";
            // 
            // doNotRemind_CheckBox
            // 
            resources.ApplyResources(this.doNotRemind_CheckBox, "doNotRemind_CheckBox");
            this.doNotRemind_CheckBox.Name = "doNotRemind_CheckBox";
            this.doNotRemind_CheckBox.UseVisualStyleBackColor = true;
            this.doNotRemind_CheckBox.CheckedChanged += new System.EventHandler(this.doNotRemind_CheckBox_CheckedChanged);
            // 
            // close_Button
            // 
            resources.ApplyResources(this.close_Button, "close_Button");
            this.close_Button.BackColor = System.Drawing.SystemColors.ControlLight;
            this.close_Button.FlatAppearance.BorderSize = 0;
            this.close_Button.ForeColor = System.Drawing.SystemColors.ControlText;
            this.close_Button.Name = "close_Button";
            this.close_Button.UseVisualStyleBackColor = false;
            this.close_Button.Click += new System.EventHandler(this.close_Button_Click);
            // 
            // download_Button
            // 
            resources.ApplyResources(this.download_Button, "download_Button");
            this.download_Button.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(97)))), ((int)(((byte)(159)))));
            this.download_Button.FlatAppearance.BorderSize = 0;
            this.download_Button.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.download_Button.Name = "download_Button";
            this.download_Button.UseVisualStyleBackColor = false;
            this.download_Button.Click += new System.EventHandler(this.download_Button_Click);
            // 
            // releaseNotes_LinkLabel
            // 
            resources.ApplyResources(this.releaseNotes_LinkLabel, "releaseNotes_LinkLabel");
            this.releaseNotes_LinkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.releaseNotes_LinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(97)))), ((int)(((byte)(159)))));
            this.releaseNotes_LinkLabel.LinkVisited = true;
            this.releaseNotes_LinkLabel.Name = "releaseNotes_LinkLabel";
            this.releaseNotes_LinkLabel.TabStop = true;
            this.releaseNotes_LinkLabel.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(97)))), ((int)(((byte)(159)))));
            this.releaseNotes_LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.releaseNotes_LinkLabel_LinkClicked);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // UpdatesForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UpdateService_tableLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdatesForm";
            this.ShowIcon = false;
            this.UpdateService_tableLayoutPanel.ResumeLayout(false);
            this.Upper_panel.ResumeLayout(false);
            this.Upper_panel.PerformLayout();
            this.ReleaseNotesButton_panel.ResumeLayout(false);
            this.ReleaseNotesButton_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TableLayoutPanel UpdateService_tableLayoutPanel;
        private Panel Upper_panel;
        private Label Header_label;
        private Panel ReleaseNotesButton_panel;
        private PictureBox pictureBox1;
        private LinkLabel releaseNotes_LinkLabel;
        private CheckBox doNotRemind_CheckBox;
        private Button close_Button;
        private Button download_Button;
        private Label UpdatesText_label3;
        private Label UpdatesText_label2;
    }
}
