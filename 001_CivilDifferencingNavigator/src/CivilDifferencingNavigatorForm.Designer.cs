namespace CivilDifferencingNavigator
    {
    partial class CivilDifferencingNavigatorForm
        {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListBox Logger;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripItem;
        private System.Windows.Forms.ToolStripMenuItem openApplicationRepositoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem designSynchronizationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem updateConsensusRepositoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem updateApplicationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem itemBrowserToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem revisionManagementToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openConsensusRepositoryToolStripMenuItem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStripMenuItem exitReadApplicationRepositoryStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createConsensusRepositoryToolStripMenuItem;

#region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
            {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (CivilDifferencingNavigatorForm));
            this.Logger = new System.Windows.Forms.ListBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openApplicationRepositoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openConsensusRepositoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitReadApplicationRepositoryStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.itemBrowserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.revisionManagementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.designSynchronizationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createConsensusRepositoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateConsensusRepositoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateApplicationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Logger
            // 
            this.Logger.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Logger.FormattingEnabled = true;
            this.Logger.Location = new System.Drawing.Point (0, 292);
            this.Logger.Name = "Logger";
            this.Logger.Size = new System.Drawing.Size (628, 108);
            this.Logger.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange (new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripItem,
            this.viewToolStripMenuItem,
            this.designSynchronizationToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point (0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size (628, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripItem
            // 
            this.fileToolStripItem.DropDownItems.AddRange (new System.Windows.Forms.ToolStripItem[] {
            this.openApplicationRepositoryToolStripMenuItem,
            this.openConsensusRepositoryToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitReadApplicationRepositoryStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripItem.Name = "fileToolStripItem";
            this.fileToolStripItem.Size = new System.Drawing.Size (37, 20);
            this.fileToolStripItem.Text = "&File";
            // 
            // openApplicationRepositoryToolStripMenuItem
            // 
            this.openApplicationRepositoryToolStripMenuItem.Name = "openApplicationRepositoryToolStripMenuItem";
            this.openApplicationRepositoryToolStripMenuItem.Size = new System.Drawing.Size (267, 22);
            this.openApplicationRepositoryToolStripMenuItem.Text = "Open &Application Repository";
            this.openApplicationRepositoryToolStripMenuItem.Click += new System.EventHandler (this.openApplicationRepositoryToolStripMenuItem_Click);
            // 
            // openConsensusRepositoryToolStripMenuItem
            // 
            this.openConsensusRepositoryToolStripMenuItem.Name = "openConsensusRepositoryToolStripMenuItem";
            this.openConsensusRepositoryToolStripMenuItem.Size = new System.Drawing.Size (267, 22);
            this.openConsensusRepositoryToolStripMenuItem.Text = "Open &Consensus Repository";
            this.openConsensusRepositoryToolStripMenuItem.Click += new System.EventHandler (this.openConsensusRepositoryToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size (264, 6);
            // 
            // exitReadApplicationRepositoryStripMenuItem
            // 
            this.exitReadApplicationRepositoryStripMenuItem.Name = "exitReadApplicationRepositoryStripMenuItem";
            this.exitReadApplicationRepositoryStripMenuItem.Size = new System.Drawing.Size (267, 22);
            this.exitReadApplicationRepositoryStripMenuItem.Text = "&Exit and Read Application Repository";
            this.exitReadApplicationRepositoryStripMenuItem.Click += new System.EventHandler (this.exitReadApplicationRepositoryStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size (267, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler (this.exitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange (new System.Windows.Forms.ToolStripItem[] {
            this.itemBrowserToolStripMenuItem,
            this.revisionManagementToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size (44, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // itemBrowserToolStripMenuItem
            // 
            this.itemBrowserToolStripMenuItem.Name = "itemBrowserToolStripMenuItem";
            this.itemBrowserToolStripMenuItem.Size = new System.Drawing.Size (192, 22);
            this.itemBrowserToolStripMenuItem.Text = "&Item Browser";
            this.itemBrowserToolStripMenuItem.Click += new System.EventHandler (this.itemBrowserToolStripMenuItem_Click);
            // 
            // revisionManagementToolStripMenuItem
            // 
            this.revisionManagementToolStripMenuItem.Name = "revisionManagementToolStripMenuItem";
            this.revisionManagementToolStripMenuItem.Size = new System.Drawing.Size (192, 22);
            this.revisionManagementToolStripMenuItem.Text = "&Revision Management";
            this.revisionManagementToolStripMenuItem.Click += new System.EventHandler (this.revisionManagementToolStripMenuItem_Click);
            // 
            // designSynchronizationToolStripMenuItem
            // 
            this.designSynchronizationToolStripMenuItem.DropDownItems.AddRange (new System.Windows.Forms.ToolStripItem[] {
            this.createConsensusRepositoryToolStripMenuItem,
            this.updateConsensusRepositoryToolStripMenuItem,
            this.updateApplicationToolStripMenuItem});
            this.designSynchronizationToolStripMenuItem.Name = "designSynchronizationToolStripMenuItem";
            this.designSynchronizationToolStripMenuItem.Size = new System.Drawing.Size (143, 20);
            this.designSynchronizationToolStripMenuItem.Text = "&Design Synchronization";
            // 
            // createConsensusRepositoryToolStripMenuItem
            // 
            this.createConsensusRepositoryToolStripMenuItem.Name = "createConsensusRepositoryToolStripMenuItem";
            this.createConsensusRepositoryToolStripMenuItem.Size = new System.Drawing.Size (235, 22);
            this.createConsensusRepositoryToolStripMenuItem.Text = "Create Consensus &Repository";
            this.createConsensusRepositoryToolStripMenuItem.Click += new System.EventHandler (this.createConsensusRepositoryToolStripMenuItem_Click);
            // 
            // updateConsensusRepositoryToolStripMenuItem
            // 
            this.updateConsensusRepositoryToolStripMenuItem.Name = "updateConsensusRepositoryToolStripMenuItem";
            this.updateConsensusRepositoryToolStripMenuItem.Size = new System.Drawing.Size (235, 22);
            this.updateConsensusRepositoryToolStripMenuItem.Text = "Update &Consensus Repository";
            this.updateConsensusRepositoryToolStripMenuItem.Click += new System.EventHandler (this.updateConsensusRepositoryToolStripMenuItem_Click);
            // 
            // updateApplicationToolStripMenuItem
            // 
            this.updateApplicationToolStripMenuItem.Name = "updateApplicationToolStripMenuItem";
            this.updateApplicationToolStripMenuItem.Size = new System.Drawing.Size (235, 22);
            this.updateApplicationToolStripMenuItem.Text = "Update &Application Repository";
            this.updateApplicationToolStripMenuItem.Click += new System.EventHandler (this.updateApplicationToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange (new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size (44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size (107, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler (this.aboutToolStripMenuItem_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point (0, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size (35, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "label1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point (0, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size (35, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "label2";
            // 
            // CivilDifferencingNavigatorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size (628, 400);
            this.Controls.Add (this.label2);
            this.Controls.Add (this.label1);
            this.Controls.Add (this.Logger);
            this.Controls.Add (this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "CivilDifferencingNavigatorForm";
            this.Text = "CivilDifferencingNavigator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler (this.CivilDifferencingNavigatorForm_FormClosing);
            this.menuStrip1.ResumeLayout (false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout (false);
            this.PerformLayout();

            }
        #endregion
        }
    }
