/*
 * Declares the native entry points, in-place construction helpers and fixed-value callbacks that a
 * mixed managed and native module uses to work with ustation.dll and the C++ runtime libraries,
 * along with the state that loads and unloads that module per process and per app domain. The
 * static Progress.State trackers, counters and exit-list pointers are shared by the startup and
 * shutdown methods. Initialize raises loadedDomainCount and then runs RunStartupSteps.
 * DomainUnload and Cleanup lower that count and run the exit callbacks, and they run
 * TeardownProcess only when they release the last reference. MessageHandle, EditorHandle and the
 * handle types freed by FreeGcHandle keep a GCHandle in their first 8 bytes, so each must be
 * constructed before it is read or assigned, and freed once. The tool, element-set and text-editor
 * callbacks return fixed values that a native tool can use when it does not supply its own.
 */
using b;
using Bentley;
using Bentley.DgnPlatform;
using Bentley.DgnPlatform.TextEditor;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using std;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps this static at one address for the lifetime of the app domain,
	/// so native code can hold a pointer to it; the same holds for every field marked this way
	/// below. ResetInitializedVtables sets it back to Progress.State.not_started.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State initializedVtables;

	/// <summary>
	/// Cleared to false by ResetIsDefaultDomain; no other method in this class writes it.
	/// </summary>
	[FixedAddressValueType]
	internal static bool isDefaultDomain;

	/// <summary>
	/// Tracks native initialization as a Progress.State; ResetInitializedNative puts it back to
	/// not_started.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State initializedNative;

	/// <summary>
	/// Per-process initialization tracker; ResetInitializedPerProcess sets it back to not_started
	/// so that a later load starts from scratch.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State initializedPerProcess;

	/// <summary>
	/// Declared as int rather than bool because DomainUnload switches it from 0 to 1 with
	/// Interlocked.Exchange, which has no bool overload. Once it is 1, later unload notifications
	/// do nothing until ResetDomainExited clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int domainExited;

	/// <summary>
	/// DomainUnload acts only while this is nonzero, so an unload event that arrives before the
	/// domain was marked as entered leaves the reference count unchanged.
	/// </summary>
	[FixedAddressValueType]
	internal static int domainEntered;

	/// <summary>
	/// Per-app-domain initialization tracker; ResetInitializedPerAppDomain returns it to
	/// not_started.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State initializedPerAppDomain;

	/// <summary>
	/// Capacity of the app-domain exit list in entries. _initatexit_app_domain sets it to 32, which
	/// is its 256-byte block divided by 8 bytes per function pointer.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit list. It holds the value returned by _encode_pointer, not the
	/// raw block address, so _decode_pointer must be applied before it is used as memory.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// End of the used part of the app-domain exit list. Right after _initatexit_app_domain it
	/// equals the begin pointer, which marks an empty list.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Number of references to the current domain object. AddDomainReference raises it and resets
	/// it to 0 when it registers a new domain. ReleaseDomainReference lowers it and calls
	/// FreeDomainHandle when it reaches exactly zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int domainRefCount;

	/// <summary>
	/// Raw form of the GCHandle for the domain object. GetDomainHandle turns it back into a
	/// GCHandle with GCHandle.FromIntPtr, and null means that no handle is stored.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* domainHandle;

	/// <summary>
	/// Each import in this class uses the cdecl convention, sets SetLastError so that
	/// Marshal.GetLastWin32Error reads the error the call left, and carries
	/// SuppressUnmanagedCodeSecurity, which removes the runtime's security stack walk from every
	/// call. C# selects this aqk overload for two char pointers, as CopyCharacters does when its
	/// count is 1.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aqk(char* p0, char* p1);

	/// <summary>
	/// The char pointer is passed through as a raw address without marshalling, so the caller must
	/// supply memory that stays in place for the whole call, such as native memory or a pinned
	/// buffer.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ulong aql(char* p0);

	/// <summary>
	/// CopyCharacters calls this for every count other than 1, passing destination, source and the
	/// count unchanged as the third argument.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe char* aqm(char* p0, char* p1, ulong p2);

	/// <summary>
	/// MarshalAs U2 sends the char as a 16-bit unit. Without it, a char parameter in a DllImport
	/// that has no CharSet would be converted to a single ANSI byte.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe char* aqk(char* p0, ulong p1, [MarshalAs(UnmanagedType.U2)] char p2);

	/// <summary>
	/// Returns a native DgnModel pointer. The garbage collector does not track it, so the managed
	/// side neither owns nor frees the model it points to.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnModel* aqn(Bentley.DgnPlatform.ElementRefBase* p0);

	/// <summary>
	/// Takes and returns raw native pointers; the SelectionSetManager pointer usually comes from
	/// arx, which takes no arguments.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe SelectedElem* aqo(SelectionSetManager* p0);

	/// <summary>
	/// EntryPoint binds the exported name explicitly, and PreserveSig passes the native return
	/// through unchanged. DestroyFullTextEditorHost reaches this by casting its
	/// IFullDgnTextEditorHost pointer to the base editor-host pointer type.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, EntryPoint = "dgnTextEditorHost_destroy")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void dgnTextEditorHost_destroy(Bentley.DgnPlatform.TextEditor.IDgnTextEditorHost* p0);

	/// <summary>
	/// The two aqq overloads differ only in their second argument: a narrow sbyte string here, and
	/// a pointer of the same type as the first argument in the next declaration.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe g* aqq(g* p0, sbyte* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe g* aqq(g* p0, g* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aqr(g* p0);

	/// <summary>
	/// Returns a narrow sbyte string pointer that stays native memory; reading it from managed code
	/// needs a conversion such as Marshal.PtrToStringAnsi.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* aqs(g* p0);

	/// <summary>
	/// The @ prefix allows the C# keyword new to be used as a method name. The function takes a
	/// byte count as ulong and returns untyped native memory.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* @new(ulong p0);

	/// <summary>
	/// Together with the next several VCRUNTIME140 imports, this lets managed code take part in
	/// native C++ exception handling: it covers sizing, filtering, registering, rethrowing and
	/// unregistering C++ exception objects.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxQueryExceptionSize();

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxDetectRethrow(void* p0);

	/// <summary>
	/// Takes the exception object and its throw description as raw pointers; both must stay valid
	/// until the native handler has copied or consumed them.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// DeletingDestructor calls this only when bit 0 of its flags is set, after the object's
	/// destructor step has run.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void delete(void* p0);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aqt(void* p0);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	/// <summary>
	/// Takes three raw pointers and two ints and returns the result pointer untyped; callers cast
	/// it to the type they asked for.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);

	/// <summary>
	/// OperatorDelete forwards to this, passing the pointer together with the size it was allocated
	/// with.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aqu(void* p0, ulong p1);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* aqv(ulong p0);

	/// <summary>
	/// Returns a _dPoint2d by value, so the managed struct layout must match the native one exactly
	/// for the returned fields to land in the right places.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern _dPoint2d aqw(double p0, double p1);

	/// <summary>
	/// Every argument is a pointer to a native struct: two transforms, a rotation matrix and a
	/// point. No marshalling copies are made, so the callee reads and writes the caller's memory
	/// directly.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aqx(transform* p0, transform* p1, rotMatrix* p2, _dPoint3d* p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aqy(_dPoint3d* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* aqz(ulong p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ara(void* p0, ulong p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void arb(rotMatrix* p0, rotMatrix* p1);

	/// <summary>
	/// Returns a double computed from a native DgnModel pointer; no managed state is involved.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe double arc(Bentley.DgnPlatform.DgnModel* p0);

	/// <summary>
	/// DeallocateBlocks calls this with its block pointer and a byte count that is its element
	/// count times 8.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ard(void* p0, ulong p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void are(void* p0, ulong p1);

	/// <summary>
	/// The WString is passed by pointer, so it must have been constructed in place beforehand, for
	/// example with ConstructWString.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int arf(Bentley.RscFileManager.DllRsc* p0, WString* p1, uint p2, uint p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void arg(void* p0, ulong p1);

	/// <summary>
	/// MarshalAs U1 sends the flag as one byte, matching a C++ bool. Without it the marshaller
	/// would send a 4-byte Win32 BOOL, and the native side would read the wrong width.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void arh(Bentley.DgnPlatform.AccuSnap* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Bentley.DgnPlatform.AccuSnap* ari();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe TextStyleIterator* arj(TextStyleIterator* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnTextStyle** ark(TextStyleIterator* p0);

	/// <summary>
	/// The U1 return attribute makes the marshaller read only the low byte of the native result as
	/// the bool, matching a C++ bool return.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool arl(TextStyleIterator* p0, TextStyleIterator* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bo* arm(bo* p0, DgnTextStyle* p1, DgnModel* p2);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bo* arn(TextBlockProperties* p0, bo* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aro(TextBlockProperties* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void arp(TextBlockProperties* p0, double p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool arq(TextBlockProperties* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe TransformInfo* arr(TransformInfo* p0, transform* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe TransformInfo* arr(TransformInfo* p0);

	/// <summary>
	/// The managed name ars differs from the exported name, so EntryPoint names the export
	/// rscFileManager_getDllRsc directly.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, EntryPoint = "rscFileManager_getDllRsc")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Bentley.RscFileManager.DllRsc* ars();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void art(AccuDraw* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe AccuDraw* aru();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bp* arv(bp* p0, DgnTextStyle* p1, DgnModel* p2);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ulong arw(SelectionSetManager* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe SelectionSetManager* arx();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bf* ary(bf* p0, char* p1, Bentley.DgnPlatform.DgnFile* p2);

	/// <summary>
	/// The two arz overloads share a name and differ in their third parameter: a DgnFont pointer
	/// here, and a double in the next declaration. C# picks one from the static type of the
	/// argument.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe BentleyStatus arz(DgnTextStyle* p0, TextStyleProperty p1, DgnFont* p2);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe BentleyStatus arz(DgnTextStyle* p0, TextStyleProperty p1, double p2);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bf* asa(bf* p0, Bentley.DgnPlatform.DgnFile* p1);

	/// <summary>
	/// Unlike asd, this form takes a trailing one-byte bool flag as its fourth argument.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asb(ElementHandle* p0, Bentley.DgnPlatform.ElementRefBase* p1, Bentley.DgnPlatform.DgnModelRef* p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe MSElement* asc(ElementHandle* p0);

	/// <summary>
	/// ConstructElementHandle calls this with null for both the element reference and the model
	/// reference.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asd(ElementHandle* p0, Bentley.DgnPlatform.ElementRefBase* p1, Bentley.DgnPlatform.DgnModelRef* p2);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Handler* ase(ElementHandle* p0, MissingHandlerPermissions p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ITextEdit* asf(ElementHandle* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int asg(Handler* p0, EditElementHandle* p1, TransformInfo* p2);

	/// <summary>
	/// Writes its result through the uint pointer and reports success or failure as a
	/// BentleyStatus.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe BentleyStatus ash(ElementHandle* p0, uint* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe BentleyStatus asi(EditElementHandle* p0, uint p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bj* asj(ITextQuery* p0, bj* p1, ElementHandle* p2, HitPath* p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ask(ITextQuery* p0, ElementHandle* p1, ITextQueryOptions* p2, Bentley.bentley_containers.br* p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bl* asl(ITextQuery* p0, bl* p1, ElementHandle* p2, ITextPartId* p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int asm(DgnPrimitiveTool* p0);

	/// <summary>
	/// Takes the tool pointer followed by three int arguments and returns a tool pointer.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnPrimitiveTool* asn(DgnPrimitiveTool* p0, int p1, int p2, int p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bl* aso(bl* p0, TextBlockProperties* p1, ParagraphProperties* p2, RunProperties* p3, DgnModel* p4);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe TextBlockProperties* asp(TextBlock* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asq(TextBlock* p0, TextBlockProperties* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asr(TextBlock* p0, _dPoint3d* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bl* ass(TextBlock* p0, bl* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ast(TextBlock* p0, char* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asu(TextBlock* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnViewLib.Host* asv();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asw(ElementPropertiesSetter* p0, uint p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asx(ElementPropertiesSetter* p0, uint p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asy(ElementPropertiesSetter* p0, MSElementClasses p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void asz(ElementPropertiesSetter* p0, uint p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ata(ElementPropertiesSetter* p0, double p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool atb(ElementPropertiesSetter* p0, EditElementHandle* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ElementPropertiesSetter* atc(ElementPropertiesSetter* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void atd(IndexedViewSet* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ate(IndexedViewSet* p0, IDrawElementAgenda* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe IndexedViewport* atf(IndexedViewSet* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool atg(IACSManager* p0, rotMatrix* p1, Viewport* p2, [MarshalAs(UnmanagedType.U1)] bool p3, [MarshalAs(UnmanagedType.U1)] bool p4, DgnCoordSystem p5);

	/// <summary>
	/// Takes no arguments and returns a native IACSManager pointer, which is the kind of first
	/// argument atg expects.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe IACSManager* ath();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ulong ati(DgnFontList* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnFont* atj(DgnFontList* p0, ulong p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe IndexedViewSet* atk();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnPlatformLib.Host* atl();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bq* atm(bq* p0, DgnTextStyle* p1, DgnModel* p2);

	/// <summary>
	/// Writes into the EditElementHandle it receives and returns a TextBlock.ToElementResult that
	/// reports the outcome.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe TextBlock.ToElementResult atn(EditElementHandle* p0, ElementHandle* p1, TextBlock* p2, Bentley.DgnPlatform.DgnModelRef* p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Bentley.DgnPlatform.DgnFile* ato(DgnModel* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void atp(DgnFileBase* p0, uint p1);

	/// <summary>
	/// ReleaseFileReference calls this only with a nonzero file pointer and ignores the int it
	/// returns.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int atq(DgnFileBase* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ElementLocateManager* atr();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int ats(EditElementHandle* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int att(EditElementHandle* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int atu(EditElementHandle* p0, Bentley.DgnPlatform.ElementRefBase* p1);

	/// <summary>
	/// Returns an ITextEdit.ReplaceStatus, which reports how the replacement of the text part in
	/// the edit handle went.
	/// </summary>
	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ITextEdit.ReplaceStatus atv(ITextEdit* p0, EditElementHandle* p1, ITextPartId* p2, TextBlock* p3);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnFont* atw();

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bn* atx(bn* p0, Bentley.DgnPlatform.DgnFile* p1, DgnFontFilter p2);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aty(MSElementDescr* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Bentley.DgnPlatform.ElementRefBase* atz(Bentley.DgnPlatform.DisplayPath* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Bentley.DgnPlatform.ElementRefBase* aua(Bentley.DgnPlatform.DisplayPath* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool aub(Viewport* p0, RgbColorDef* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Bentley.DgnPlatform.DgnModelRef* auc(Viewport* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aud(RunPropertiesBase* p0, _dPoint2d* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool aue(ModelInfo* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe double auf(ModelInfo* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aug(DgnTool* p0, DgnButtonEvent* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void auh(RedrawElems* p0, IndexedViewSet* p1, Viewport* p2);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aui(RedrawElems* p0, ElementHandle* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int auj(DgnElementSetTool* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnElementSetTool* auk(DgnElementSetTool* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void aul(DgnElementSetTool* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe bs* aum(bs* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int aun(Bentley.DgnPlatform.DgnModelRef* p0, int p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe DgnModel* auo(Bentley.DgnPlatform.DgnModelRef* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ModelInfo* aup(Bentley.DgnPlatform.DgnModelRef* p0);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe TextStyleCollection* auq(TextStyleCollection* p0, Bentley.DgnPlatform.DgnFile* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe TextStyleIterator* aur(TextStyleCollection* p0, TextStyleIterator* p1);

	[DllImport("ustation.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe TextStyleIterator* aus(TextStyleCollection* p0, TextStyleIterator* p1);

	/// <summary>
	/// The two aut overloads differ in arity: this one takes a second exception pointer, and the
	/// next takes only the object pointer.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe exception* aut(exception* p0, exception* p1);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe exception* aut(exception* p0);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void auu(exception* p0);

	/// <summary>
	/// PreserveSig passes the raw pointer result through unchanged; it takes no arguments.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _getFiberPtrId();

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int p0);

	/// <summary>
	/// PreserveSig is set here as well; the call takes no arguments and returns nothing.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint p0);

	/// <summary>
	/// Initialize reports a startup failure through this two-argument form. It passes the message
	/// stored in the MessageHandle together with the caught exception, or null when the thrown
	/// object was not an Exception.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void auv(string p0, Exception p1);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void auv(string p0);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void auw();

	/// <summary>
	/// Cleanup passes the exception that led to cleanup as the first argument and the one thrown
	/// during cleanup, or null, as the second.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void aux(Exception p0, Exception p1);

	/// <summary>
	/// InitializeUninitializer passes DomainUnload here as an EventHandler delegate.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void auy(EventHandler p0);

	/// <summary>
	/// NativeUninitialize calls this only while startedCRuntime is true, and clears that flag right
	/// after the call.
	/// </summary>
	[DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _cexit();

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	/// <summary>
	/// _initatexit_m and _initatexit_app_domain store only the value returned here, never the raw
	/// block address.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _encode_pointer(void* p0);

	/// <summary>
	/// Reverses _encode_pointer; the exit-list pointers must go through this before they are used
	/// as memory.
	/// </summary>
	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _decode_pointer(void* p0);

	[DllImport("VCRUNTIME140.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _encoded_null();

	/// <summary>
	/// Constructs a WString in the memory that self points to, by reinterpreting it and handing it
	/// to amz. Returning self lets a caller construct and pass the object in a single expression.
	/// </summary>
	internal static unsafe WString* ConstructWString(WString* self)
	{
		amz((Bentley.bentley_containers.h*)self);
		return self;
	}

	/// <summary>
	/// Building the handle with two null references leaves an ElementHandle that refers to no
	/// element and no model. EditElementHandle construction reuses this step.
	/// </summary>
	internal static unsafe ElementHandle* ConstructElementHandle(ElementHandle* self)
	{
		asd(self, null, null);
		return self;
	}

	/// <summary>
	/// Reads the first 16 bits at the address afh returns as an unsigned value and widens it to
	/// int. For example, the little-endian bytes 0x11 0x00 give 17, and a 16-bit value above 32767
	/// still comes out positive.
	/// </summary>
	internal static unsafe int GetElementType(ElementHandle* self)
	{
		return *(ushort*)afh(self);
	}

	/// <summary>
	/// Reusing ConstructElementHandle relies on EditElementHandle starting with the ElementHandle
	/// layout, so the cast pointer addresses the same bytes.
	/// </summary>
	internal static unsafe EditElementHandle* ConstructEditElementHandle(EditElementHandle* self)
	{
		ConstructElementHandle((ElementHandle*)self);
		return self;
	}

	/// <summary>
	/// Destruction passes the iterator to afe as an ElementHandle, which requires ChildElemIter to
	/// start with that layout; DestroyEditElementHandle does the same for an edit handle.
	/// </summary>
	internal static unsafe void DestroyChildElemIter(ChildElemIter* self)
	{
		afe((ElementHandle*)self);
	}

	internal static unsafe void DestroyEditElementHandle(EditElementHandle* self)
	{
		afe((ElementHandle*)self);
	}

	/// <summary>
	/// Sized release: the size passed to aqu must be the byte count the memory was allocated with.
	/// </summary>
	internal static unsafe void OperatorDelete(void* rawMemory, ulong size)
	{
		aqu(rawMemory, size);
	}

	/// <summary>
	/// Does nothing with the viewport; tools that need cleanup must supply their own handler.
	/// </summary>
	internal static unsafe void OnViewportCleanup(DgnTool* self, Viewport* vp)
	{
	}

	/// <summary>
	/// Like the button, wheel, touch and gesture callbacks after it, this reads none of its
	/// arguments and returns false. The U1 return attribute hands the result back as a one-byte C++
	/// bool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnResetButtonUp(DgnTool* self, DgnButtonEvent* ev)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnDataButtonUp(DgnTool* self, DgnButtonEvent* ev)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnMiddleButton(DgnTool* self, DgnButtonEvent* ev)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnMiddleButtonUp(DgnTool* self, DgnButtonEvent* ev)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnModelStartDrag(DgnTool* self, DgnButtonEvent* ev)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnModelEndDrag(DgnTool* self, DgnButtonEvent* ev)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnMouseWheel(DgnTool* self, DgnMouseWheelEvent* ev)
	{
		return false;
	}

	/// <summary>
	/// The pressed state and key code are ignored, and every modifier change gets the same false
	/// result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnModifierKeyTransition(DgnTool* self, [MarshalAs(UnmanagedType.U1)] bool wentDown, int key)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool On3DInputEvent(DgnTool* self, Dgn3DInputEvent* inputEvent)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnUndoPreviousStep(DgnTool* self)
	{
		return false;
	}

	/// <summary>
	/// Returns the constant 32768 for every index; GetSetToolHelpId and ProcessEditElement return
	/// the same constant.
	/// </summary>
	internal static unsafe int GetToolHelpId(DgnTool* self, int index)
	{
		return 32768;
	}

	/// <summary>
	/// Leaves both cursor output pointers unwritten, so the caller keeps whatever values it stored
	/// there before the call.
	/// </summary>
	internal static unsafe void GetToolCursors(DgnTool* self, Viewport* viewport, HICON__** active, HICON__** inactive)
	{
	}

	/// <summary>
	/// Returns false without writing through testDefault, so the caller's flag is left unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CheckDefaultCursor(DgnTool* self, Viewport* viewport, bool* testDefault)
	{
		return false;
	}

	/// <summary>
	/// Returns a null cursor and leaves allowDynamics unwritten; a caller must handle the null
	/// result.
	/// </summary>
	internal static unsafe HICON__* GetToolCursor(DgnTool* self, bool* allowDynamics, Viewport* viewport)
	{
		return null;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnTouch(DgnTool* self, DgnTouchEvent* ev)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnViewportMessage(DgnTool* self, IndexedViewport* viewport, long message)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnGesture(DgnTool* self, DgnGestureEvent* ev)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnFlick(DgnTool* self, DgnFlickEvent* ev)
	{
		return false;
	}

	/// <summary>
	/// The four Wants callbacks that follow on DgnTool also return false, whereas the element-set
	/// versions SetToolWantsAutoLocate, SetToolWantsDynamics and SetToolWantsAccuSnap return true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WantsAccuSnap(DgnTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WantsDynamics(DgnTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WantsAutoLocate(DgnTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WantsUndo(DgnTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WantsTouchInput(DgnTool* self)
	{
		return false;
	}

	/// <summary>
	/// Returns no agenda, so a caller that draws from it must check for null before use.
	/// </summary>
	internal static unsafe IDrawElementAgenda* GetDrawAgenda(DgnPrimitiveTool* self)
	{
		return null;
	}

	/// <summary>
	/// Empty cleanup paired with IsModifyActive, which always returns false for any ModifyOp.
	/// </summary>
	internal static unsafe void OnModifyCleanup(ModifyOp* self)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsModifyActive(ModifyOp* self)
	{
		return false;
	}

	/// <summary>
	/// Returns true, in contrast to the false returned by WantsAutoLocate for a plain DgnTool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetToolWantsAutoLocate(DgnElementSetTool* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetToolWantsDynamics(DgnElementSetTool* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NeedsPointForSelection(DgnElementSetTool* self)
	{
		return false;
	}

	/// <summary>
	/// Draws nothing, and DrawSetDynamics below returns 0 without touching the context.
	/// </summary>
	internal static unsafe void DrawSetDecoration(DgnElementSetTool* self, ViewContext* context)
	{
	}

	internal static unsafe int DrawSetDynamics(DgnElementSetTool* self, ViewContext* context)
	{
		return 0;
	}

	/// <summary>
	/// Every tool that uses this default gets RefLocateEditable as its reference-locate option.
	/// </summary>
	internal static unsafe DgnElementSetTool.RefLocateOption GetRefLocateOption(DgnElementSetTool* self)
	{
		return DgnElementSetTool.RefLocateOption.RefLocateEditable;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsModifyOriginal(DgnElementSetTool* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnSetToolDataPoint(DgnElementSetTool* self, DgnButtonEvent* ev)
	{
		return false;
	}

	/// <summary>
	/// Returns UsesDragSelectLine no matter what state the tool is in.
	/// </summary>
	internal static unsafe DgnElementSetTool.UsesDragSelect GetDragSelectMode(DgnElementSetTool* self)
	{
		return DgnElementSetTool.UsesDragSelect.UsesDragSelectLine;
	}

	/// <summary>
	/// Ignores the agenda, the operation and the event argument and returns false for every
	/// combination.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnAgendaModify(DgnElementSetTool* self, ElementAgenda* agenda, AgendaOperation operation, AgendaModify modify, AgendaEvent agendaEvent, void* eventArg)
	{
		return false;
	}

	/// <summary>
	/// AgendaOperationNotSupported is returned for every tool that relies on this default.
	/// </summary>
	internal static unsafe AgendaOperation GetAgendaOperation(DgnElementSetTool* self)
	{
		return AgendaOperation.AgendaOperationNotSupported;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllowsFenceClip(DgnElementSetTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NeedsAdditionalPoint(DgnElementSetTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsSingleShot(DgnElementSetTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetToolWantsAccuSnap(DgnElementSetTool* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WantsFenceOverlap(DgnElementSetTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WantsSelectionClear(DgnElementSetTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NeedsAcceptPoint(DgnElementSetTool* self)
	{
		return false;
	}

	/// <summary>
	/// Returns true whether or not the event comes from dynamics, so every button event is
	/// accepted.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AcceptButtonEvent(DgnElementSetTool* self, DgnButtonEvent* ev, [MarshalAs(UnmanagedType.U1)] bool isDynamics)
	{
		return true;
	}

	/// <summary>
	/// ClipResultNewElements is returned without looking at the tool.
	/// </summary>
	internal static unsafe DgnElementSetTool.ClipResult GetClipResult(DgnElementSetTool* self)
	{
		return DgnElementSetTool.ClipResult.ClipResultNewElements;
	}

	internal static unsafe int GetSetToolHelpId(DgnElementSetTool* self)
	{
		return 32768;
	}

	/// <summary>
	/// Reports a locate count of 1 for every element-set tool using this default.
	/// </summary>
	internal static unsafe uint GetLocateCount(DgnElementSetTool* self)
	{
		return 1u;
	}

	/// <summary>
	/// The message and both parameters are ignored, and false is returned for every window message.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnWindowMessage(BaseDgnViewTextToolHost* self, uint msg, ulong wParam, ulong lParam)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEditorReadOnly(BaseDgnViewTextToolHost* self)
	{
		return false;
	}

	/// <summary>
	/// Returns a fixed editor font size of 12 for every host.
	/// </summary>
	internal static unsafe int GetEditorFontSize(BaseDgnViewTextToolHost* self)
	{
		return 12;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsSimpleEditor(BaseDgnViewTextToolHost* self)
	{
		return false;
	}

	/// <summary>
	/// Accepts entry points 1 and 7 through their case labels. Every other value goes through the
	/// default range test, which accepts only 19, 20, 22, 23, 24, 26 and 27. For example, 21 fails
	/// because it is above 20 and at most 21, 25 fails because it is above 24 and at most 25, and
	/// 28 fails because it is above 27; zero and negative values fail the first test, which rejects
	/// everything at or below 18.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsEntryPoint(BaseDgnViewTextToolHost* self, FullTextEditorUIEntryPoint entryPoint)
	{
		switch ((int)entryPoint)
		{
		default:
			if ((int)entryPoint <= 18 || (int)entryPoint > 20 && ((int)entryPoint <= 21 || (int)entryPoint > 24 && ((int)entryPoint <= 25 || (int)entryPoint > 27)))
			{
				return false;
			}
			break;
		case 1:
		case 7:
			break;
		}
		return true;
	}

	/// <summary>
	/// Returns the constant flag value 16 regardless of host state.
	/// </summary>
	internal static unsafe uint GetEditorFlags(BaseDgnViewTextToolHost* self)
	{
		return 16u;
	}

	internal static unsafe void OnTextStyleChanged(BaseDgnViewTextToolHost* self, DgnTextStyle* style)
	{
	}

	/// <summary>
	/// Accepts every fraction creation mode without examining it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsFractionMode(BaseDgnViewTextToolHost* self, FullEditorFractionCreateMode mode)
	{
		return true;
	}

	/// <summary>
	/// Writes the enum outputs as raw 32-bit ints, setting the type to 2 and the alignment to 1.
	/// This relies on both enums being int-sized.
	/// </summary>
	internal static unsafe void GetStackedFractionDefaults(BaseDgnViewTextToolHost* self, StackedFractionType* fractionType, StackedFractionAlignment* fractionAlignment)
	{
		*(int*)fractionType = 2;
		*(int*)fractionAlignment = 1;
	}

	internal static unsafe void OnEditorClosed(BaseDgnViewTextToolHost* self)
	{
	}

	/// <summary>
	/// Returns ERROR without writing any of the four path strings, so callers must not read them
	/// after this result.
	/// </summary>
	internal static unsafe BentleyStatus GetSpellCheckPaths(BaseDgnViewTextToolHost* self, WString* affixPath, WString* languageDictionaryPath, WString* sharedDictionaryPaths, WString* userDictionaryPath)
	{
		return BentleyStatus.ERROR;
	}

	/// <summary>
	/// Goes through the same destroy export as the base editor host, casting the full host pointer
	/// to the base host pointer type.
	/// </summary>
	internal static unsafe void DestroyFullTextEditorHost(IFullDgnTextEditorHost* self)
	{
		dgnTextEditorHost_destroy((Bentley.DgnPlatform.TextEditor.IDgnTextEditorHost*)self);
	}

	internal static unsafe void DestroyTextStyleCollection(TextStyleCollection* self)
	{
		// The collection releases its file reference using the same layout as FileReference, with the file
		// pointer as its first field.
		ReleaseFileReference((FileReference*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OnPlaceTextReset(DgnViewPlaceTextTool* self, DgnButtonEvent* ev)
	{
		return false;
	}

	internal static unsafe void OnEditTextCleanup(DgnViewEditTextTool* self)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EditTextWantsDynamics(DgnViewEditTextTool* self)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EditTextIsSingleShot(DgnViewEditTextTool* self)
	{
		return false;
	}

	/// <summary>
	/// The edit-text tool defaults to UsesFenceRequired for fences and, below, to UsesSelectionNone
	/// for selection sets.
	/// </summary>
	internal static unsafe DgnElementSetTool.UsesFence GetFenceUsage(DgnViewEditTextTool* self)
	{
		return DgnElementSetTool.UsesFence.UsesFenceRequired;
	}

	internal static unsafe DgnElementSetTool.UsesSelection GetSelectionUsage(DgnViewEditTextTool* self)
	{
		return DgnElementSetTool.UsesSelection.UsesSelectionNone;
	}

	/// <summary>
	/// Returns 32768 without touching the edit handle.
	/// </summary>
	internal static unsafe int ProcessEditElement(DgnViewEditTextTool* self, EditElementHandle* eeh)
	{
		return 32768;
	}

	/// <summary>
	/// Treats the first 8 bytes at self as the file pointer and passes it to atq only when it is
	/// nonzero. The field is not cleared afterwards, so each reference must be released only once.
	/// </summary>
	internal static unsafe void ReleaseFileReference(FileReference* self)
	{
		ulong file = (ulong)(*(long*)self);
		if (file != 0)
		{
			atq((DgnFileBase*)file);
		}
	}

	/// <summary>
	/// GCHandle.Alloc with null creates a normal handle that has no target yet, and its IntPtr form
	/// is stored in the first 8 bytes. AssignEditor later sets the target, and DestroyEditorHandle
	/// must free the handle.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe EditorHandle* ConstructEditorHandle(EditorHandle* self)
	{
		nint handle = (nint)GCHandle.Alloc(null);
		*(long*)self = (long)handle;
		return self;
	}

	[DebuggerStepThrough]
	internal static unsafe void DestroyEditorHandle(EditorHandle* self)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(long*)self = 0L;
	}

	/// <summary>
	/// Setting Target replaces any earlier editor. The normal handle keeps the new editor reachable
	/// for the garbage collector until the handle is freed.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe EditorHandle* AssignEditor(EditorHandle* self, IFullDgnTextEditor editor)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Target = editor;
		return self;
	}

	/// <summary>
	/// A null target comes back as null; a target of any other type makes the cast throw
	/// InvalidCastException.
	/// </summary>
	internal static unsafe IFullDgnTextEditor GetEditor(EditorHandle* self)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		return (IFullDgnTextEditor)handle.Target;
	}

	/// <summary>
	/// Takes the same steps as GetEditor: it rebuilds the handle from the first 8 bytes and casts
	/// its target.
	/// </summary>
	internal static unsafe IFullDgnTextEditor GetEditorTarget(EditorHandle* self)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		return (IFullDgnTextEditor)handle.Target;
	}

	/// <summary>
	/// The three FreeGcHandle overloads differ only in parameter type. Each frees the GCHandle held
	/// in the first 8 bytes and then zeroes that slot.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void FreeGcHandle(bg* self)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(long*)self = 0L;
	}

	[DebuggerStepThrough]
	internal static unsafe void FreeGcHandle(bh* self)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(long*)self = 0L;
	}

	[DebuggerStepThrough]
	internal static unsafe void FreeGcHandle(bi* self)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(long*)self = 0L;
	}

	/// <summary>
	/// A null block pointer skips the release entirely. Otherwise the size passed on is the count
	/// times 8 bytes; for example, 4 blocks release 32 bytes. The self argument is not used.
	/// </summary>
	internal static unsafe void DeallocateBlocks(Bentley.bentley_containers.bt* self, bj* __p, ulong __n)
	{
		if (__p != null)
		{
			ard(__p, __n * 8);
		}
	}

	/// <summary>
	/// A count of exactly 1 goes to the two-pointer aqk overload. Every other count, 0 included,
	/// goes to aqm with the count unchanged.
	/// </summary>
	internal static unsafe void CopyCharacters(char* __d, char* __s, ulong __n)
	{
		if (__n == 1)
		{
			aqk(__d, __s);
		}
		else
		{
			aqm(__d, __s, __n);
		}
	}

	/// <summary>
	/// Runs ans on the object first, then frees its memory only when bit 0 of flags is set. For
	/// example, flags 1 frees the memory, while flags 0 or 2 leave it with the caller. self is
	/// returned in both cases, so after a free the result must not be dereferenced.
	/// </summary>
	internal static unsafe void* DeletingDestructor(bj* self, uint flags)
	{
		ans(self);
		if ((flags & 1) != 0)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// The empty tag value only steers overload resolution to CopyRangeDispatch. The tag carries no
	/// data.
	/// </summary>
	internal static unsafe char* CopyRange(char* __beg, char* __end, Bentley.j* __a)
	{
		std.tr1.k tag = default(std.tr1.k);
		return CopyRangeDispatch(__beg, __end, __a, tag);
	}

	/// <summary>
	/// The incoming tag is ignored, and a default forward_iterator_tag selects the aol overload
	/// that does the copy.
	/// </summary>
	internal static unsafe char* CopyRangeDispatch(char* __beg, char* __end, Bentley.j* __a, std.tr1.k unused)
	{
		forward_iterator_tag tag = default(forward_iterator_tag);
		return aol(__beg, __end, __a, tag);
	}

	/// <summary>
	/// uint.MaxValue acts as the marker for "no reason recorded". With no DllMain reason, or with a
	/// vcclrit reason present, the result is true. Otherwise it is true only for a DllMain reason
	/// other than 0 and 1; for example, reason 2 gives true and reason 1 gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeDllStateValid()
	{
		int inDllMain;
		if (__native_dllmain_reason == uint.MaxValue)
		{
			inDllMain = 0;
		}
		else
		{
			inDllMain = 1;
		}
		if ((byte)inDllMain == 0)
		{
			return true;
		}
		int inVcclrit;
		if (__native_vcclrit_reason == uint.MaxValue)
		{
			inVcclrit = 0;
		}
		else
		{
			inVcclrit = 1;
		}
		if ((byte)inVcclrit != 0)
		{
			return true;
		}
		int valid;
		if (__native_dllmain_reason != 1 && __native_dllmain_reason != 0)
		{
			valid = 1;
		}
		else
		{
			valid = 0;
		}
		return (byte)valid != 0;
	}

	/// <summary>
	/// Passes a boxed int.MaxValue to GC.KeepAlive, ignores the cookie and returns 0.
	/// </summary>
	internal static unsafe int KeepAliveCallback(void* cookie)
	{
		GC.KeepAlive((object)int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsNativeInitialization()
	{
		int needed;
		// Native initialization is needed in two cases. The first is when aov holds and nativeStartedInProcess is not
		// yet set. The second is when aow holds, nativeStartedInSecondDomain is not set and native startup has not begun,
		// which keeps a second domain from repeating startup that is already done.
		if ((aov() && !nativeStartedInProcess) || (aow() && !nativeStartedInSecondDomain && __native_startup_state == __enative_startup_state.__uninitialized))
		{
			needed = 1;
		}
		else
		{
			needed = 0;
		}
		return (byte)needed != 0;
	}

	internal static void ResetDomainEntered()
	{
		domainEntered = 0;
	}

	internal static void ResetDomainExited()
	{
		domainExited = 0;
	}

	internal static void ResetIsDefaultDomain()
	{
		isDefaultDomain = false;
	}

	/// <summary>
	/// Progress.State.not_started is the starting value for each initialization tracker, and each
	/// Reset method restores one of them.
	/// </summary>
	internal static void ResetInitializedVtables()
	{
		initializedVtables = Progress.State.not_started;
	}

	internal static void ResetInitializedPerProcess()
	{
		initializedPerProcess = Progress.State.not_started;
	}

	internal static void ResetInitializedPerAppDomain()
	{
		initializedPerAppDomain = Progress.State.not_started;
	}

	internal static void ResetInitializedNative()
	{
		initializedNative = Progress.State.not_started;
	}

	/// <summary>
	/// The message is stored before aoy runs. If aoy throws and the exception reaches Initialize's
	/// handler, the text reported there is this one, because SetMessage replaces the handle's
	/// earlier target.
	/// </summary>
	internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* self)
	{
		SetMessage((MessageHandle*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		aoy();
	}

	/// <summary>
	/// Stores the failure text for this step first, then registers DomainUnload through auy.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void InitializeUninitializer(LanguageSupport* self)
	{
		SetMessage((MessageHandle*)self, "The C++ module failed to load during registration for the unload events.\n");
		auy(DomainUnload);
	}

	internal static void RunAppExitCallbacks()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// The exit callbacks run before any flags are cleared. The cookie is ignored, and the result
	/// is always 0.
	/// </summary>
	internal static unsafe int NativeUninitialize(void* cookie)
	{
		_exit_callback();
		nativeStartedInProcess = false;
		// The C runtime is shut down only when startedCRuntime is set. After that the startup state goes back
		// to uninitialized, which allows a later load to initialize native state again.
		if (startedCRuntime)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			startedCRuntime = false;
		}
		nativeStartedInSecondDomain = false;
		return 0;
	}

	/// <summary>
	/// The reliability contract and PrePrepareMethod let the runtime prepare this handler ahead of
	/// time, so it does not need JIT compilation while the domain is unloading.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		// Interlocked.Exchange returns the previous value, so only the first caller that finds 0
		// goes on. Any later unload notification finds 1 and leaves the reference count unchanged.
		if (domainEntered != 0 && Interlocked.Exchange(ref domainExited, 1) == 0)
		{
			// The decrement result is captured before the app-domain exit callbacks run.
			// Process-wide teardown (TeardownProcess) then happens only when this was the last reference, and
			// only after this domain's callbacks have finished.
			bool lastReference = Interlocked.Decrement(ref loadedDomainCount) == 0;
			_app_exit_callback();
			if (lastReference)
			{
				TeardownProcess();
			}
		}
	}

	/// <summary>
	/// Lowers the reference count taken by Initialize and runs the exit callbacks. Any exception
	/// from these steps is passed to aux together with the exception that caused the cleanup, and
	/// the untyped catch also covers thrown objects that are not Exceptions.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void Cleanup(LanguageSupport* self, Exception innerException)
	{
		try
		{
			bool lastReference = Interlocked.Decrement(ref loadedDomainCount) == 0;
			RunAppExitCallbacks();
			if (lastReference)
			{
				TeardownProcess();
			}
		}
		catch (Exception exception)
		{
			aux(innerException, exception);
		}
		catch
		{
			aux(innerException, null);
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void Initialize(LanguageSupport* self)
	{
		bool referenceAdded = false;
		// PrepareConstrainedRegions marks the following try as a constrained region, so the
		// runtime prepares its finally and catch code before the try is entered.
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// Setting the generic text first means that a failure before any later step replaces
			// it still reports a message.
			SetMessage((MessageHandle*)self, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// The increment happens inside a finally block so it cannot be cut off halfway by
				// an asynchronous abort. referenceAdded is set in that same block, so it is true exactly
				// when the count was raised. The catch handlers rely on this to undo the increment
				// only when it actually happened.
				Interlocked.Increment(ref loadedDomainCount);
				referenceAdded = true;
			}
			// Any exception from RunStartupSteps is caught below. Cleanup runs first to balance the reference
			// count, and then the failure is reported together with the stored message.
			RunStartupSteps(self);
		}
		catch (Exception fault)
		{
			if (referenceAdded)
			{
				Cleanup(self, fault);
			}
			auv(GetMessage((MessageHandle*)self), fault);
		}
		catch
		{
			if (referenceAdded)
			{
				Cleanup(self, null);
			}
			auv(GetMessage((MessageHandle*)self), null);
		}
	}

	/// <summary>
	/// LanguageSupport starts with a MessageHandle slot, so constructing it only allocates that
	/// handle, and DestroyLanguageSupport frees it.
	/// </summary>
	internal static unsafe LanguageSupport* ConstructLanguageSupport(LanguageSupport* self)
	{
		ConstructMessageHandle((MessageHandle*)self);
		return self;
	}

	internal static unsafe void DestroyLanguageSupport(LanguageSupport* self)
	{
		DestroyMessageHandle((MessageHandle*)self);
	}

	/// <summary>
	/// Allocates a normal GCHandle with no target and stores its IntPtr form in the first 8 bytes;
	/// SetMessage fills the target later.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe MessageHandle* ConstructMessageHandle(MessageHandle* self)
	{
		nint handle = (nint)GCHandle.Alloc(null);
		*(long*)self = (long)handle;
		return self;
	}

	[DebuggerStepThrough]
	internal static unsafe void DestroyMessageHandle(MessageHandle* self)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(long*)self = 0L;
	}

	/// <summary>
	/// Replaces the handle's target with the new string, so GetMessage returns the most recent text
	/// that was set.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe MessageHandle* SetMessage(MessageHandle* self, string message)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Target = message;
		return self;
	}

	/// <summary>
	/// Casts the handle target to string. A target that was never set gives null, and a target of
	/// any other type throws InvalidCastException.
	/// </summary>
	internal static unsafe string GetMessage(MessageHandle* self)
	{
		nint pointer = new IntPtr(*(long*)self);
		GCHandle handle = (GCHandle)pointer;
		return (string)handle.Target;
	}

	/// <summary>
	/// The return type is ValueType so that the method can return either a boxed GCHandle or null;
	/// a null domainHandle is what selects null.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe ValueType GetDomainHandle()
	{
		if (domainHandle != null)
		{
			IntPtr pointer = new IntPtr(domainHandle);
			return (ValueType)(object)GCHandle.FromIntPtr(pointer);
		}
		return null;
	}

	/// <summary>
	/// The result is true exactly when GetCurrentDomainHandle returns a non-null value.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasDomain()
	{
		int present;
		if (GetCurrentDomainHandle() == null)
		{
			present = 0;
		}
		else
		{
			present = 1;
		}
		return (byte)present != 0;
	}

	[DebuggerStepThrough]
	internal static unsafe void AddDomainReference()
	{
		// When no domain exists yet, a new one is registered through SetDomainHandle and the count restarts at
		// 0. The increment below then brings it to 1 for this first caller.
		if (!HasDomain())
		{
			object domain = new object();
			// domainHandle is cleared before SetDomainHandle receives the new domain object, so
			// GetDomainHandle returns null until that call has stored a handle.
			domainHandle = null;
			SetDomainHandle(domain);
			domainRefCount = 0;
		}
		domainRefCount++;
	}

	/// <summary>
	/// The count is raised before the check, so it has already gone up even when HasDomain then
	/// returns false.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryAddDomainReference()
	{
		AddDomainReference();
		return HasDomain();
	}

	[DebuggerStepThrough]
	internal static void ReleaseDomainReference()
	{
		// Each call must pair with an earlier AddDomainReference. When the count reaches zero, the
		// domain is released through FreeDomainHandle. Calling this more times than the reference was added
		// drives the count negative.
		domainRefCount--;
		if (domainRefCount == 0)
		{
			FreeDomainHandle();
		}
	}

	/// <summary>
	/// Allocates a 256-byte block, which holds 32 function pointers of 8 bytes each, and stores its
	/// encoded address as both the begin and the end pointer of an empty list. Returns 1 on success
	/// and 0 when no domain reference could be added. A failed allocation throws
	/// OutOfMemoryException.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{
		int result = 0;
		if (TryAddDomainReference())
		{
			IntPtr block = Marshal.AllocHGlobal(256);
			__onexitbegin_m = (delegate*<void>*)_encode_pointer(block.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size = 32uL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Builds the app-domain exit list the same way as _initatexit_m, but returns 1 even when
	/// TryAddDomainReference reports no domain, in which case the list pointers are left unchanged.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_app_domain()
	{
		if (TryAddDomainReference())
		{
			IntPtr block = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(block.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	/// <summary>
	/// Uses the module that defines ThisModule, so tokens resolved through this handle must come
	/// from that module's metadata.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// The argument is a metadata method token carried in a function-pointer slot. It is cast
	/// through nint to int, which keeps only its low 32 bits. The token is then resolved to a
	/// RuntimeMethodHandle in this module, whose GetFunctionPointer value is returned as a callable
	/// pointer. A token that does not name a method in this module makes ResolveMethodHandle throw.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		IntPtr pointer;
		RuntimeMethodHandle method;
		ModuleHandle module = GetModuleHandle();
		method = module.ResolveMethodHandle((int)(nint)methodToken);
		pointer = method.GetFunctionPointer();
		return (delegate*<void*>)pointer.ToPointer();
	}
}
