/*
 * Shows a window that hosts an audit trail control for a DesignSync connection. The constructor
 * reopens the window at its last saved size and position. It then wires the control to a host
 * manager that knows the primary schema names, a differencing host and a differencing dialog. Next
 * it loads every transaction log instance from the connection into the control. On closing, the
 * window's normal-state bounds are written back to the same settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bentley.DesignSync;
using Bentley.DesignSync.DesignViewer;

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// Form that includes the CommonNavigator audit trail control
    /// </summary>
    public class AuditTrailUI : Form
    {
        /// <summary>
        /// .. ctor()
        /// </summary>
        /// <param name="primarySchemasName"></param>
        /// <param name="consensusConnection"></param>
        /// <param name="applicationSettings"> </param>
        public AuditTrailUI(string[] primarySchemasName, DesignSyncConnection consensusConnection, Bentley.DesignSync.Interfaces.IApplicationSettings<string, object> applicationSettings)
            : base()
        {
            // InitializeComponent must run first because it creates auditTrailControl1, which the
            // Initialize call below uses. The designer-set title is then replaced with the
            // localized one.
            InitializeComponent();
            Text = StringLocalizer.Instance.GetLocalizedString("Audit Trail");

            Size = Properties.Settings.Default.AuditTrailUISize;
            // With the default start position, the Location assigned below would be ignored in
            // favour of automatic placement.
            StartPosition = FormStartPosition.Manual; // Manual set to fix the AuditTrail UI was placed in center in each use.

            Location = Properties.Settings.Default.AuditTrailUILocation;

            HostManagerDSAuditTrail mgr = new HostManagerDSAuditTrail();
            mgr.SetPrimarySchemasName(primarySchemasName);
            Bentley.DesignSync.Interfaces.IHostAppDifferencingControl differencingHost = new HostManagerDSDifferencing(true, true, true, applicationSettings);
            DifferencingUI diffDlg = new DifferencingUI();
            // The control is initialized before it is given change sets and refreshed. This is the
            // order the following calls follow.
            auditTrailControl1.Initialize(mgr, differencingHost, diffDlg, consensusConnection);
            auditTrailControl1.DisplayChangeSetInfo(consensusConnection.GetAllTransactionLogInstances());
            auditTrailControl1.RefreshControl();

            Shown += new EventHandler(AuditTrailUI_Shown);
        }

        private void AuditTrailUI_Shown(object sender, EventArgs e)
        {
            // Setting TopMost on and then off lifts the window above others once, then lets it
            // stack normally again.
            TopMost = true;
            this.Focus();
            this.BringToFront();
            TopMost = false;
        }

        private void AuditTrailUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When the window is maximized or minimized, RestoreBounds holds its normal-state
            // rectangle. This keeps a full-screen size from being stored as the next opening size.
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Properties.Settings.Default.AuditTrailUISize = bounds.Size;
            Properties.Settings.Default.AuditTrailUILocation = bounds.Location;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuditTrailUI));
            this.auditTrailControl1 = new Bentley.DesignSync.DesignViewer.AuditTrailControl();
            this.SuspendLayout();
            // 
            // auditTrailControl1
            // 
            this.auditTrailControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.auditTrailControl1.Location = new System.Drawing.Point(0, 0);
            this.auditTrailControl1.Name = "auditTrailControl1";
            this.auditTrailControl1.Size = new System.Drawing.Size(773, 497);
            this.auditTrailControl1.TabIndex = 0;
            // 
            // AuditTrailUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(773, 497);
            this.Controls.Add(this.auditTrailControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AuditTrailUI";
            this.Text = "AuditTrailUI";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AuditTrailUI_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private AuditTrailControl auditTrailControl1;
    }
}
