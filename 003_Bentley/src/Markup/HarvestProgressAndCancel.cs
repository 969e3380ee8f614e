/*-----------------------------------------------------------------------------
    Header Files
-----------------------------------------------------------------------------*/
using System.Threading;
using System.Windows.Forms;

namespace Bentley.Markup
{
    public sealed class HarvestProgressAndCancel
    {
        private static bool s_isHarvestInProgress;
        private static double s_percentComplete;
        private static Thread s_formThread;
        private static ManualResetEvent s_formThreadExitEvent;
        private static IHarvestProgressAndCancelFormContract s_formContract;

        public static HarvestCancelledDelegate OnHarvestCancelled;

        public static void BeginHarvestProgress ()
        {
            s_percentComplete = 0.0;
            s_isHarvestInProgress = true;
            s_formThreadExitEvent = new ManualResetEvent (false);
            s_formThread = new Thread (FormThread);
            // Copies the caller's cultures so the form's localized text matches the calling
            // thread.
            s_formThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            s_formThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            s_formThread.Start();
        }

        /// <summary>
        /// Must follow BeginHarvestProgress. Otherwise s_formThreadExitEvent is null and WaitOne
        /// throws.
        /// </summary>
        public static void EndHarvestProgress ()
        {
            s_isHarvestInProgress = false;
            if (s_formContract != null)
                s_formContract.CloseForm();

            // Waits up to 2 s for the form thread to signal. If it does not, the thread is aborted
            // and given another 500 ms.
            if (!s_formThreadExitEvent.WaitOne (2000, true) && s_formThread != null)
                {
                try
                    {
                    s_formThread.Abort();
                    Thread.Sleep (500);
                    }
                catch { } // Thread may have already aborted.
                }

            // Cleared so the next BeginHarvestProgress creates a fresh thread and event.
            s_formThread = null;
            s_formThreadExitEvent = null;
        }

        /// <summary>
        /// Before the form exists, the value is only stored. FormThread pushes it when it creates
        /// the form.
        /// </summary>
        public static void SetPercentComplete (double percentComplete)
        {
            s_percentComplete = percentComplete;
            if (s_formContract != null)
                s_formContract.SetPercentComplete (s_percentComplete);
        }

        private static void FormThread ()
        {
            try
                {
                // Sleep for 1 second so the csm has a chance to either update the percentComplete
                // var, or to call EndHarvestProgress().  If the form were to start
                // right away, there could be a delay in the percentage complete being shown
                // correctly (followed by a blip when the percentage is updated), but doing this
                // delayed start avoids that issue.
                Thread.Sleep (1000);
                // If EndHarvestProgress ran during the 1 s delay, no form is created and the
                // thread only signals exit.
                if (s_isHarvestInProgress)
                    {
                    HarvestProgressAndCancelForm form = new HarvestProgressAndCancelForm();
                    s_formContract = form;
                    s_formContract.OnHarvestCancelled += new HarvestCancelledDelegate (HarvestCancelledHandler);
                    s_formContract.SetPercentComplete (s_percentComplete);
                    // Runs a separate message loop on this thread, so the form does not depend on
                    // the calling thread pumping messages.
                    Application.Run (form);
                    }
                }
            catch (ThreadAbortException) { Thread.ResetAbort(); } // Eat exception from aborting thread
            catch { }
            s_formContract = null;
            // Releases the wait in EndHarvestProgress once the form closes or when no form was
            // shown.
            s_formThreadExitEvent.Set();
        }

        private static void HarvestCancelledHandler ()
        {
            if (OnHarvestCancelled != null)
                OnHarvestCancelled();
        }
    }
}
