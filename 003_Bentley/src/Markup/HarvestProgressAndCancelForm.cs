using System;
using System.ComponentModel;
using System.Windows.Forms;

using Bentley.UI.Attributes;

namespace Bentley.Markup
{
    /// <summary>
    /// This form will be put up during markup harvest operations.
    /// <para>This form shows a progress bar and cancel button.</para>
    /// <para>If before harvest is complete, the user presses the cancel button, the form sends a
    /// notification back to the main thread that is monitoring the markup harvest.</para>
    /// </summary>
    [DialogInformation(EnglishTitle = "Harvest Progress And Cancel", Status = DialogInformationStatus.OutsideOfTransactionOK | DialogInformationStatus.OfflineReferenceOK, SourceFile = "$Source: DgnDisplayUI/MarkupControl/HarvestProgressAndCancelForm.cs $")]
    internal sealed class HarvestProgressAndCancelForm : System.Windows.Forms.Form, IHarvestProgressAndCancelFormContract
    {
        public bool IsLoaded; // true after the form is loaded and ready to take commands.
        private HarvestCancelledDelegate harvestCancelled; // delegate assignment mechanism for carrying over a cancel command from the form to the main thread, if the user cancels.

        private ProgressBar ProgressBar;
        private Button ButtonCancelHarvest;
        private Container components;

        // this is the mechanism to carry over the cancel command back to the main thread.
        // without it, the form just goes away and the chances are nothing tells the main thread
        // that it should shut itself down.
        public event HarvestCancelledDelegate OnHarvestCancelled
        {
            add
            {
                // Lock-free add: Delegate.Combine builds a new delegate, and CompareExchange
                // stores it only if harvestCancelled still holds the value read. If another thread changed harvestCancelled
                // in between, the loop retries so neither subscription is lost.
                HarvestCancelledDelegate oldValue;
                HarvestCancelledDelegate currentDelegateValue = this.harvestCancelled;
                do
                {
                    oldValue = currentDelegateValue;
                    HarvestCancelledDelegate newValue = (HarvestCancelledDelegate)System.Delegate.Combine(oldValue, value);
                    currentDelegateValue =
                    System.Threading.Interlocked.CompareExchange<HarvestCancelledDelegate>(ref this.harvestCancelled, newValue, oldValue);
                }
                while ((object)currentDelegateValue != (object)oldValue);
            }
            remove
            {
                // Same compare-and-swap retry as add, using Delegate.Remove. Removing a handler
                // that was never added leaves harvestCancelled unchanged.
                HarvestCancelledDelegate oldValue;
                HarvestCancelledDelegate currentDelegateValue = this.harvestCancelled;
                do
                {
                    oldValue = currentDelegateValue;
                    HarvestCancelledDelegate newValue = (HarvestCancelledDelegate)System.Delegate.Remove(oldValue, value);
                    currentDelegateValue =
                    System.Threading.Interlocked.CompareExchange<HarvestCancelledDelegate>(ref this.harvestCancelled, newValue, oldValue);
                }
                while ((object)currentDelegateValue != (object)oldValue);
            }
        } // OnHarvestCancelled

        /// <summary>
        /// Create and initialize the form. When the cancel button is hit, the form will, through its
        /// harvestCancelled variable, notify the main thread.
        /// </summary>
        public HarvestProgressAndCancelForm() : base()
        {
            InitializeComponent();
            // start off with nothing harvested yet.
            this.ProgressBar.Value = 0;
        } // constructor

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set after base.OnLoad so the Load handlers have run before CloseForm proceeds.
            IsLoaded = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        } // Dispose

        private delegate void SetDoubleValueDelegate(double value);
        public void SetPercentComplete(double percentComplete)
        {
            // Calls from the harvest thread are posted to the UI thread with BeginInvoke and
            // return at once, so the caller never waits on the UI.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetDoubleValueDelegate(SetPercentComplete), percentComplete);
                return;
            }
            // percentComplete is a fraction, rounded to the nearest whole percent: 0.456 gives
            // 45.6 + 0.5 = 46.1, which becomes 46.
            int intValue = (int)(percentComplete*100.0+0.5);
            // Out-of-range input is clamped, because ProgressBar.Value throws outside
            // Minimum..Maximum; 1.2 becomes 100 and -0.1 becomes 0.
            if (intValue < 0) intValue = 0;
            if (intValue > 100) intValue = 100;
            ProgressBar.Value = intValue;
        } // SetPercentComplete

        private delegate void CloseFormDelegate();
        public void CloseForm()
        {
            // Closing is marshalled to the UI thread the same way as progress updates.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new CloseFormDelegate(CloseForm));
                return;
            }
            // Close is not called until OnLoad has set IsLoaded. This polls every 100 ms with no
            // timeout.
            while (!IsLoaded)
            {
                System.Threading.Thread.Sleep(100);
            }
            Close();
        }

        private void ButtonCancelHarvest_Click(object sender, System.EventArgs e)
        {
            // Disabled first, so later clicks cannot notify the subscribers a second time.
            ButtonCancelHarvest.Enabled = false;
            // With no subscriber the click only disables the button. Handlers run on the UI
            // thread.
            if (harvestCancelled != null)
            {
                harvestCancelled(); // tell main thread that the form has been cancelled.
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HarvestProgressAndCancelForm));
            this.ProgressBar = new System.Windows.Forms.ProgressBar();
            this.ButtonCancelHarvest = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ProgressBar
            // 
            resources.ApplyResources(this.ProgressBar, "ProgressBar");
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Step = 1;
            // 
            // ButtonCancelHarvest
            // 
            this.ButtonCancelHarvest.Cursor = System.Windows.Forms.Cursors.Default;
            this.ButtonCancelHarvest.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.ButtonCancelHarvest, "ButtonCancelHarvest");
            this.ButtonCancelHarvest.Name = "ButtonCancelHarvest";
            this.ButtonCancelHarvest.Click += new System.EventHandler(this.ButtonCancelHarvest_Click);
            // 
            // HarvestProgressAndCancelForm
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.ButtonCancelHarvest;
            this.ControlBox = false;
            this.Controls.Add(this.ButtonCancelHarvest);
            this.Controls.Add(this.ProgressBar);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HarvestProgressAndCancelForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }
        #endregion
    } // internal class HarvestProgressAndCancelForm
} // namespace Bentley.Markup
