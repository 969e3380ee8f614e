using System.Runtime.InteropServices;
using System.Windows.Forms;
using Bentley.UI.Controls.WinForms;

namespace Bentley.DgnPlatform
{
    /// <summary>
    /// Receives the view notifications that the host sends to the panels it monitors (see
    /// NativeMethods.mdlDgnViewPanels_monitorView).
    /// </summary>
    public interface IDgnViewMonitor
    {
        unsafe void OnViewOpen (Viewport* viewport);
        unsafe void OnViewClose (Viewport* viewport);
        unsafe void OnViewChangeJournalled (Viewport* viewport, ViewChangeType changeType);
    }

    /// <summary>
    /// Receives the host's notice that a monitored model is cleaned up.
    /// </summary>
    public interface IDgnModelMonitor
    {
        unsafe void OnCleanup (DgnModel* model);
    }

    /// <summary>
    /// Creates one tab page (sub panel) of the view explore panel for a view.
    /// </summary>
    public interface IDgnViewSubPanelFactory
    {
        unsafe ISubPanel CreateSubPanel (IndexedViewport* viewport);
    }

    /// <summary>
    /// Whether a reference is displayed in the view as a main or a background reference.
    /// </summary>
    public enum ModelRefDisplayState
    {
        None        = 0,
        Main        = 1,
        Background  = 2,
    }

    /// <summary>
    /// A node of the panels' trees, shown with the image of its kind, that can switch the display
    /// of what it stands for.
    /// </summary>
    public class UIPanelTreeNode : TreeNode
    {
        /// <summary>The image key of level nodes.</summary>
        public const string LevelKey = "Level";

        public UIPanelTreeNode (ContextMenu contextMenu, string imageKey)
        {
            ContextMenu         = contextMenu;
            ImageKey            = imageKey;
            SelectedImageKey    = imageKey;
        }

        internal virtual bool CanChangeDisplayState ()
        {
            return true;
        }

        /// <summary>
        /// Switches the display of what the node stands for in the view. The node's own check box
        /// is left to the caller; partOfSelection tells that the change is one of several.
        /// </summary>
        public virtual void DoChangeDisplayState (bool partOfSelection, bool newState)
        {
        }
    }

    /// <summary>
    /// The panels' calls into the host's native view and model code.
    /// </summary>
    internal static class NativeMethods
    {
        private const string HostDll = "ustation.dll";

        [DllImport (HostDll)] internal static extern void mdlDgnViewPanels_monitorView ([MarshalAs (UnmanagedType.IUnknown)] IDgnViewMonitor monitor);
        [DllImport (HostDll)] internal static extern void mdlDgnViewPanels_stopMonitoringView ([MarshalAs (UnmanagedType.IUnknown)] IDgnViewMonitor monitor);
        [DllImport (HostDll)] internal static extern unsafe void dgnModelMonitor_startMonitoringModel ([MarshalAs (UnmanagedType.IUnknown)] IDgnModelMonitor monitor, DgnModel* model);
        [DllImport (HostDll)] internal static extern unsafe DgnModel* dgnViewport_getAttachedModel (IndexedViewport* viewport);
        [DllImport (HostDll)] internal static extern unsafe Viewport* dgnViewport_getForViewportP (IndexedViewport* viewport);
        [DllImport (HostDll)] internal static extern unsafe void dgnViewport_invalidViewport (Viewport* viewport);
        [DllImport (HostDll)] internal static extern unsafe void dgnViewport_changeViewedModelsJournalEntry (IndexedViewport* viewport, int changeType);
        [DllImport (HostDll)] internal static extern unsafe DefaultViews* defaultViews_new ();
        [DllImport (HostDll)] internal static extern unsafe NamedView* defaultViews_getForViewport (DefaultViews* defaultViews, IndexedViewport* viewport);
        [DllImport (HostDll)] internal static extern unsafe int dgnModel_getNamedViewCount (DgnModel* model);
        [DllImport (HostDll)] internal static extern unsafe NamedView* dgnModel_getNamedView (DgnModel* model, int index);
        [DllImport (HostDll)] internal static extern unsafe char* namedView_getName (NamedView* namedView);
        [DllImport (HostDll)] internal static extern unsafe void namedView_apply (NamedView* namedView, IndexedViewport* viewport);
        [DllImport (HostDll)] internal static extern unsafe char* modelRef_getModelName (DgnModelRef* modelRef);
        [DllImport (HostDll)] internal static extern unsafe char* modelRef_getFileName (DgnModelRef* modelRef);
        [DllImport (HostDll)] internal static extern unsafe int modelRef_getReferenceCount (DgnModelRef* modelRef);
        [DllImport (HostDll)] internal static extern unsafe DgnModelRef* modelRef_getReference (DgnModelRef* modelRef, int index);
        [DllImport (HostDll)] internal static extern unsafe int modelRef_getLevelCount (DgnModelRef* modelRef);
        [DllImport (HostDll)] internal static extern unsafe uint modelRef_getLevelId (DgnModelRef* modelRef, int index);
        [DllImport (HostDll)] internal static extern unsafe char* modelRef_getLevelName (DgnModelRef* modelRef, uint levelId);
        [DllImport (HostDll)] internal static extern unsafe void modelRef_setDisplay (DgnModelRef* modelRef, IndexedViewport* viewport, [MarshalAs (UnmanagedType.U1)] bool display, [MarshalAs (UnmanagedType.U1)] bool redraw);
        [DllImport (HostDll)] [return: MarshalAs (UnmanagedType.U1)] internal static extern unsafe bool viewport_isLevelDisplayed (Viewport* viewport, DgnModelRef* modelRef, uint levelId);
        [DllImport (HostDll)] internal static extern unsafe void viewport_setLevelDisplay (IndexedViewport* viewport, DgnModelRef* modelRef, uint levelId, [MarshalAs (UnmanagedType.U1)] bool display, [MarshalAs (UnmanagedType.U1)] bool redraw);
    }

    /// <summary>
    /// Looks up the panels' display strings.
    /// </summary>
    internal static class Localization
    {
        internal static string GetLocalizedString (string key)
        {
            return Bentley.DgnPlatform.TextEditor.DgnDisplayUIStrings.ResourceManager.GetString (key, Bentley.DgnPlatform.TextEditor.DgnDisplayUIStrings.Culture) ?? key;
        }
    }

    /// <summary>
    /// The host's map of the standard views of a model, which the named view panel holds by pointer.
    /// </summary>
    public struct DefaultViews { }

    // The preview's own native types, which the managed code holds by pointer.
    public struct ElementPreviewViewport { }
    public struct BitmapViewport { }
    public struct PreviewConrolDecorator { }

    /// <summary>
    /// The rotation of the preview's view.
    /// </summary>
    public enum RotationMode
    {
        Top,
        Bottom,
        Left,
        Right,
        Front,
        Back,
        Isometric,
        RightIsometric,
    }
}
