using b;
using Bentley;
using Bentley.DgnPlatform;
using Bentley.DgnPlatform.TextEditor;
using System;
using System.Runtime.InteropServices;
using System.Security;
using std;

/// <summary>
/// Where one step of the module's start-up stands.
/// </summary>
internal class Progress
{
	internal enum State
	{
		not_started,
		started,
		completed
	}
}

internal enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized
}

/// <summary>
/// A type of this module, whose module handle Module1.GetModuleHandle reads.
/// </summary>
internal class ThisModule
{
}

/// <summary>
/// The module's start-up object. Its first eight bytes hold the handle of the current failure
/// message (see Module1.SetMessage).
/// </summary>
internal struct LanguageSupport
{
	private long m_message;
}

/// <summary>
/// The module class's start-up state and callbacks that Module1.cs uses, and the calls that the
/// text editor, previews and panels make into native code (the module's own native half, the host
/// and Win32).
/// </summary>
internal partial class Module1
{
	private const string HostDll = "ustation.dll";

	/// <summary>Whether native start-up ran in this process and in a second domain.</summary>
	internal static bool nativeStartedInProcess;
	internal static bool nativeStartedInSecondDomain;

	/// <summary>Whether this module started the C runtime, so NativeUninitialize must shut it down.</summary>
	internal static bool startedCRuntime;

	/// <summary>The number of domains that loaded the module and have not unloaded it.</summary>
	internal static int loadedDomainCount;

	/// <summary>The process exit-callback list: begin and end (both encoded) and its capacity.</summary>
	internal static unsafe delegate*<void>* __onexitbegin_m;
	internal static unsafe delegate*<void>* __onexitend_m;
	internal static ulong __exit_list_size;

	internal static __enative_startup_state __native_startup_state;

	/// <summary>The DllMain reasons being handled; uint.MaxValue when not inside DllMain.</summary>
	internal static uint __native_dllmain_reason = uint.MaxValue;
	internal static uint __native_vcclrit_reason = uint.MaxValue;

	/// <summary>The cached arrow and horizontal I-beam cursors of the text viewport, and whether each is loaded.</summary>
	internal static unsafe HICON__* arrowCursor;
	internal static unsafe HICON__* horizontalIBeamCursor;
	internal static bool arrowCursorLoaded;
	internal static bool horizontalIBeamCursorLoaded;

	/// <summary>This module's instance handle, for loading its own resources.</summary>
	internal static unsafe void* g_dgnDisplayUIHModule = (void*)Marshal.GetHINSTANCE(typeof(Module1).Module);

	/// <summary>
	/// Runs the start-up steps in order; each step names itself in the failure message first.
	/// </summary>
	internal static unsafe void RunStartupSteps(LanguageSupport* self)
	{
		initializedVtables = Progress.State.completed;
		isDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
		if (isDefaultDomain)
		{
			InitializeDefaultAppDomain(self);
		}
		if (NeedsNativeInitialization())
		{
			initializedNative = Progress.State.started;
			__native_startup_state = __enative_startup_state.__initialized;
			nativeStartedInProcess = true;
			startedCRuntime = true;
			initializedNative = Progress.State.completed;
		}
		initializedPerProcess = Progress.State.completed;
		initializedPerAppDomain = Progress.State.completed;
		InitializeUninitializer(self);
		domainEntered = 1;
	}

	/// <summary>
	/// The process-wide teardown after the last domain unloaded.
	/// </summary>
	internal static unsafe void TeardownProcess()
	{
		NativeUninitialize(null);
	}

	/// <summary>Runs and frees the process exit-callback list, last registered first.</summary>
	internal static unsafe void _exit_callback()
	{
		RunExitList(ref __onexitbegin_m, ref __onexitend_m);
		__exit_list_size = 0uL;
	}

	/// <summary>Runs and frees this domain's exit-callback list, last registered first.</summary>
	internal static unsafe void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
		__exit_list_size_app_domain = 0uL;
	}

	private static unsafe void RunExitList(ref delegate*<void>* encodedBegin, ref delegate*<void>* encodedEnd)
	{
		if (null == encodedBegin)
		{
			return;
		}
		delegate*<void>* begin = (delegate*<void>*)_decode_pointer(encodedBegin);
		delegate*<void>* end = (delegate*<void>*)_decode_pointer(encodedEnd);
		for (delegate*<void>* entry = end - 1; entry >= begin; --entry)
		{
			delegate*<void> callback = (delegate*<void>)_decode_pointer(*entry);
			if (null != callback)
			{
				callback();
			}
		}
		Marshal.FreeHGlobal((IntPtr)begin);
		encodedBegin = null;
		encodedEnd = null;
	}

	/// <summary>Keeps the domain object in a handle for this module.</summary>
	internal static unsafe void SetDomainHandle(object domain)
	{
		domainHandle = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(domain));
	}

	/// <summary>The handle of the domain object, or null when none is kept.</summary>
	internal static unsafe ValueType GetCurrentDomainHandle()
	{
		return GetDomainHandle();
	}

	/// <summary>Releases the domain object's handle.</summary>
	internal static unsafe void FreeDomainHandle()
	{
		if (null != domainHandle)
		{
			GCHandle.FromIntPtr((IntPtr)domainHandle).Free();
			domainHandle = null;
		}
	}

	// The C runtime's start-up checks and the platform's helpers that the other parts call.
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool aov();
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool aow();
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern void aoy();
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afe(ElementHandle* p0);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* afh(ElementHandle* p0);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void amz(Bentley.bentley_containers.h* p0);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ans(bj* p0);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* aol(char* p0, char* p1, Bentley.j* p2, forward_iterator_tag p3);

	// The text editor's native half.
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe BaseEditorHost* dij(BaseEditorHost* self, DgnModel* dgnModel);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void eaz(IDgnTextEditorViewport* viewport);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Caret* dre(IDgnTextEditorViewport* viewport);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ebb(IDgnTextEditorViewport* viewport, Caret* caret);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ebe(IDgnTextEditorViewport* viewport, double value);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ebf(IDgnTextEditorViewport* viewport, double value);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe IDgnTextEditorViewport* textViewport_new(IDgnTextEditorHost* host, TextBlock* textBlock);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void textViewport_delete(IDgnTextEditorViewport* viewport);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void textViewport_setWindow(IDgnTextEditorViewport* viewport, HWND__* window);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void textViewport_setTextBlock(IDgnTextEditorViewport* viewport, TextBlock* textBlock);
	/// <summary>The viewport's scale; zero until it has a window.</summary>
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe double textViewport_getUorsPerPixel(IDgnTextEditorViewport* viewport);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe double textViewport_getPadding(IDgnTextEditorViewport* viewport);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe double textViewport_getScrollMaximum(IDgnTextEditorViewport* viewport, [MarshalAs(UnmanagedType.U1)] bool vertical);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DgnModel* dgnTextEditorHost_getDgnModel(IDgnTextEditorHost* host);
	/// <summary>Hands the host one recorded editor command, as the editor's PlaybackAction reads it back.</summary>
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dgnTextEditorHost_recordCommand(IDgnTextEditorHost* host, string command);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void edfEditorHost_onDoneEditing(IEdfEditorHost* host);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void textViewport_setImeWindowPosition(AutoImeContext* imeContext, IDgnTextEditorViewport* viewport, Caret* caret);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* fullTextEditorHost_getUserDictionaryPath(IFullDgnTextEditorHost* host);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe BentleyStatus fullTextEditorHost_initSpellCheckEngine(IFullDgnTextEditorHost* host, DgnSpellChecker* spellEngine);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint fullTextEditorHost_getUIIconSize(IFullDgnTextEditorHost* host);
	/// <summary>The name of the host's field type of that index; null past the last.</summary>
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* fullTextEditorHost_getFieldTypeName(IFullDgnTextEditorHost* host, int index);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.BStr)]
	internal static extern unsafe string dgnModel_formatDistance(DgnModel* model, double distance);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool dgnModel_parseDistance(DgnModel* model, string text, double* distance);

	// The element preview's native half.
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResizeViewport(QvViewport* viewport);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* mouseWheel_getSettings();
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ElementPreviewViewport* elementPreviewViewport_new(HWND__* window, DgnModel* rootModel);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe BitmapViewport* bitmapViewport_new(DgnModel* rootModel, int width, int height);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe PreviewConrolDecorator* previewDecorator_new(QvViewport* viewport);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void previewDecorator_delete(PreviewConrolDecorator* decorator);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void previewViewport_delete(QvViewport* viewport);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int previewViewport_setUpViewInfo(QvViewport* viewport, DgnModel* rootModel, ElementAgenda* agenda, int rotation, [MarshalAs(UnmanagedType.U1)] bool includeTransients);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void previewViewport_draw(QvViewport* viewport, DgnModel* rootModel, ElementAgenda* agenda, DrawPurpose purpose);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int previewViewport_setRenderMode(QvViewport* viewport, RenderMode renderMode);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int previewViewport_zoom(QvViewport* viewport, double zoomFactor, _dPoint3d* center);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int previewViewport_pan(QvViewport* viewport, double deltaX, double deltaY);
	[DllImport(HostDll, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe IntPtr previewViewport_getBitmap(QvViewport* viewport);

	// Win32.
	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	internal static extern unsafe HICON__* LoadCursorW(long instance, long cursorName);
	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	internal static extern unsafe HICON__* LoadCursorW(void* instance, char* cursorName);
	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	internal static extern unsafe void* LoadImageW(void* instance, long name, uint type, int width, int height, uint load);
	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	internal static extern unsafe int PostMessageW(HWND__* window, uint message, ulong wParam, long lParam);
	[DllImport("user32.dll")]
	internal static extern unsafe HWND__* SetFocus(HWND__* window);
	[DllImport("user32.dll")]
	internal static extern short GetKeyState(int virtualKey);
	[DllImport("user32.dll")]
	internal static extern unsafe HICON__* SetCursor(HICON__* cursor);
	[DllImport("user32.dll")]
	internal static extern uint GetDoubleClickTime();
	[DllImport("user32.dll")]
	internal static extern int GetSystemMetrics(int index);
	[DllImport("user32.dll")]
	internal static extern unsafe int ScreenToClient(HWND__* window, _POINTL* point);
	[DllImport("user32.dll")]
	internal static extern unsafe int ValidateRect(HWND__* window, void* rect);
	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	internal static extern unsafe HWND__* CreateWindowExW(uint exStyle, string className, string windowName, uint style, int x, int y, int width, int height, HWND__* parent, void* menu, void* instance, void* param);
	[DllImport("user32.dll")]
	internal static extern unsafe int DestroyWindow(HWND__* window);
	[DllImport("user32.dll")]
	internal static extern unsafe HDC__* GetDC(HWND__* window);
	[DllImport("user32.dll")]
	internal static extern unsafe int ReleaseDC(HWND__* window, HDC__* dc);
	[DllImport("gdi32.dll")]
	internal static extern int DeleteObject(IntPtr gdiObject);
}
