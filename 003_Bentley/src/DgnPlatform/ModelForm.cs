/*
 * A form that registers itself with native code as the monitor of one model, and with feature
 * tracking, when constructed. It closes itself when the monitor's cleanup callback arrives.
 */
using Bentley.UI.Attributes;

namespace Bentley.DgnPlatform
{
 [ DialogInformationAttribute 
    (
    OpenKeyin        = "NEEDSWORK_OPENKEYIN",
    CloseKeyin       = "",
    EnglishTitle     = "Model Form",
    FeatureTrackingId   = "00000000-0000-0000-0000-000000000000",
    SourceFile          = "$Source: DgnDisplayUI/DgnDisplayUI.cpp $"
    )
        ]
    public class ModelForm : System.Windows.Forms.Form, IDgnModelMonitor
    {
    public unsafe ModelForm (DgnModel* model)
        {
        // If registration or tracking throws, the base form is disposed before the exception
        // propagates.
        bool constructorSucceeded = false;
        try
            {
            NativeMethods.dgnModelMonitor_startMonitoringModel (this, model);
            DialogInformation.FeatureTrackOpen(this);
            constructorSucceeded = true;
            }
        finally
            {
            if (!constructorSucceeded)
                {
                base.Dispose (true);
                }
            }
        }

    /// <summary>
    /// The model argument isn't checked, so any cleanup callback closes the form.
    /// </summary>
    public virtual unsafe void OnCleanup (DgnModel* model)
    {
        this.Close();
    }
}
}
