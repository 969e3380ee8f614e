/*
 * Declares the OLE property page interface that a host calls to give a page its site, activate it
 * in a parent window, pass it the objects to edit, and show, move, apply or deactivate it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace olePropertyPages
{
    [ComImport, Guid("B196B28D-BAB4-101A-B69C-00AA00341D07"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyPage
    {
        // Methods
        void SetPageSite(IPropertyPageSite pPageSite);
        void Activate(IntPtr hWndParent, RECT pRect, bool bModal);
        void Deactivate();
        void GetPageInfo(IntPtr pPageInfo);
        /// <summary>
        /// ppunk is marshalled as an array of IUnknown pointers whose length is read from cObjects,
        /// parameter 0.
        /// </summary>
        void SetObjects(uint cObjects, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 0)] object[] ppunk);
        void Show(uint nCmdShow);
        void Move(RECT rect);
        /// <summary>
        /// PreserveSig, here and on Apply and TranslateAccelerator, returns the raw HRESULT, so
        /// S_FALSE reaches the caller instead of reading as plain success.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int IsPageDirty();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Apply();
        void Help(string pszHelpDir);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int TranslateAccelerator(MSG[] msgs);
    }
}
