/*
 * Creates EDF editor windows for a native host. The ref overload builds and configures an
 * EdfModalEditor and returns it both as the window and as the editor. The other overload calls it
 * and then sets a Win32 owner on the returned window.
 */
using System;
using Bentley.DgnPlatform;
using Bentley.DgnPlatform.TextEditor;

public static class EdfEditorFactory
{
    public static unsafe IEdfEditor CreateEditor( IEdfEditorHost* host,
        IntPtr ownerHwnd, string edfValue, ulong edfLength, EdfJustification edfJustification,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool shouldAutoClose)
    {
        System.Windows.Window editorWindow = null;
        // The ref overload always assigns editorWindow before the WindowInteropHelper is built on
        // it.
        IEdfEditor returnValue = CreateEditor( ref editorWindow, host, edfValue, edfLength, edfJustification, shouldAutoClose);
        System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(editorWindow);
        helper.Owner = ownerHwnd;
        return returnValue;
    }

    public static unsafe IEdfEditor CreateEditor( ref System.Windows.Window editorWindow, IEdfEditorHost* host, string edfValue, ulong edfLength, EdfJustification edfJustification,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool shouldAutoClose)
        {
            Bentley.DgnPlatform.TextEditor.EdfModalEditor edfEditor = new Bentley.DgnPlatform.TextEditor.EdfModalEditor(false);
            edfEditor.EdfValue          = edfValue;
            // Length and justification are narrowed to byte. In an unchecked context a length
            // above 255 keeps only its low 8 bits, so 300 becomes 44.
            edfEditor.EdfLength         = (Byte)edfLength;
            edfEditor.EdfJustification  = (Byte)edfJustification;
            edfEditor.SetHost(host);
            edfEditor.SetShouldAutoClose(shouldAutoClose);
            editorWindow = edfEditor;
            return edfEditor;
        }
}
