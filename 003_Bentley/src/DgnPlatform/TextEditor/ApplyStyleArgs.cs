using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Bentley.DgnPlatform.TextEditor
{
/// <summary>
/// Arguments used for ApplyStyle and RevertStyle operations.
/// </summary>
internal sealed partial class ApplyStyleArgs : IDisposable
    {
    /// <summary>
    /// The mode decides which pointers are meaningful. MaskedProperties uses both, FullStyle uses
    /// only the style, and RemoveStyle and RevertStyle use neither.
    /// </summary>
    private ApplyStyleMode          m_mode;
    /// <summary>
    /// For RemoveStyle and RevertStyle this is null, so check the mode before dereferencing it.
    /// </summary>
    private unsafe DgnTextStyle*    m_style;
    /// <summary>
    /// Non-null only when the args were built by CreateToApplyMaskedProperties.
    /// </summary>
    private unsafe TextStylePropertyMask*  m_mask;
    /// <summary>
    /// Gets the apply mode.
    /// </summary>
    public ApplyStyleMode GetMode () { return m_mode; }

    /// <summary>
    /// Gets the style.
    /// This may be null for ApplyStyleModes Remove or Revert.  
    /// </summary>
    public unsafe DgnTextStyle* GetStyle () { return m_style; }

    /// <summary>
    /// Gets the style property mask.
    /// This will be non-null for ApplyStyleMode MaskedProperties and null for the
    /// other modes.
    /// </summary>
    public unsafe TextStylePropertyMask* GetMask () { return m_mask; }

    private void DisposeManagedResources ()
        {
        ReleaseNativeResources ();
        }

    /// <summary>
    /// Dispose native resources.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected unsafe void Dispose ([MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)] bool fDisposing)
        {
        // Both branches release the native style and mask; the managed path reaches that through
        // DisposeManagedResources.
        if (fDisposing)
            {
            DisposeManagedResources ();
            }
        else
            {
            ReleaseNativeResources ();
            }
        }

    /// <summary>
    /// The args own the style and mask they are given and release them when disposed.
    /// </summary>
    private unsafe ApplyStyleArgs (ApplyStyleMode mode, DgnTextStyle* style, TextStylePropertyMask* mask)
        {
        m_mode  = mode;
        m_style = style;
        m_mask  = mask;
        }

    ~ApplyStyleArgs ()
        {
        Dispose (false);
        }

    private unsafe void ReleaseNativeResources ()
        {
        if (null != m_style)
            EditorInterop.deleteTextStyle (m_style);
        if (null != m_mask)
            EditorInterop.deleteTextStylePropertyMask (m_mask);
        m_style = null;
        m_mask  = null;
        }

    /// <summary>
    /// Create ApplyStyleArgs used to create a constructor.
    /// </summary>
    /// <param name="style">The style.</param>
    /// <param name="mask">The mask.</param>
    public static unsafe ApplyStyleArgs CreateToApplyMaskedProperties (DgnTextStyle* style, TextStylePropertyMask* mask)
        {
        // Both pointers are stored as given, and neither is checked for null here.
        return new ApplyStyleArgs (ApplyStyleMode.MaskedProperties, style, mask);
        }

    /// <summary>
    /// Create ApplyStyleArgs used to create a constructor.
    /// </summary>
    /// <param name="style">The style.</param>
    public static unsafe ApplyStyleArgs CreateToApplyFullStyle (DgnTextStyle* style)
        {
        // The mask is null because a full style apply takes every property.
        return new ApplyStyleArgs (ApplyStyleMode.FullStyle, style, null);
        }

    /// <summary>
    /// Create ApplyStyleArgs used to create a constructor.
    /// </summary>
    public static unsafe ApplyStyleArgs CreateToRemoveStyle()
        {
        // No style or mask is needed, because the style is only removed.
        return new ApplyStyleArgs (ApplyStyleMode.RemoveStyle, null, null);
        }

    /// <summary>
    /// Create ApplyStyleArgs used to create a constructor.
    /// </summary>
    public static unsafe ApplyStyleArgs CreateToRevertStyle()
        {
        // No style or mask is needed, because the text goes back to its existing style.
        return new ApplyStyleArgs (ApplyStyleMode.RevertStyle, null, null);
        }

    /// <summary>
    /// Releases the resources held by these arguments.
    /// </summary>
    public void Dispose()
        {
        Dispose(true);

        // The finalizer is no longer needed once the native pointers have been released.
        GC.SuppressFinalize(this);
        }
    }
}
