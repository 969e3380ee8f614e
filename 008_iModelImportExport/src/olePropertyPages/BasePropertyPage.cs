/*
 * Lets a WinForms UserControl act as an OLE property page. The site first calls SetPageSite and
 * SetObjects, then Activate, which goes through the overridable OnActivate to reparent and size
 * the control. IsPageDirty and Apply turn the bool results of OnIsPageDirty and OnApply into S_OK
 * or S_FALSE. Show, Move and Deactivate map onto the control's Visible flag and bounds.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace olePropertyPages
{
    /// <summary>
    /// A WinForms control that serves as an OLE property page. Derived pages read the objects from
    /// m_unks when activated and override the dirty, apply and activate steps.
    /// </summary>
    [ComVisible(true)]
    public class BasePropertyPage : UserControl, IPropertyPage
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        /// <summary>
        /// Set only by SetPageSite; this class never calls it.
        /// </summary>
        protected IPropertyPageSite m_site;
        /// <summary>
        /// Null until SetObjects runs, so derived pages must not read it before that.
        /// </summary>
        protected object[] m_unks;

        /// <summary>
        /// Field order and types must match the native PROPPAGEINFO, because StructureToPtr copies
        /// the fields in this order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PROPPAGEINFO
        {
            public uint cb;
            public IntPtr pszTitle;
            public int width;
            public int height;
            public IntPtr pszDocString;
            public IntPtr pszHelpFile;
            public uint dwHelpContext;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        #region Overridables

        protected virtual bool OnIsPageDirty()
        {
            return false;
        }

        protected virtual bool OnApply()
        {
            return true;
        }

        /// <summary>Places the page in the site's window; derived pages then fill their controls.</summary>
        protected virtual void OnActivate(IntPtr hWndParent, RECT pRect, bool bModal)
        {
            // With no parent window the control is not reparented, but it is still sized to pRect.
            if (hWndParent != IntPtr.Zero)
                SetParent(Handle, hWndParent);
            Move(pRect);
        }

        #endregion

        #region IPropertyPage Members

        public void SetPageSite(IPropertyPageSite pPageSite)
        {
            m_site = pPageSite;
        }

        public void Activate(IntPtr hWndParent, RECT pRect, bool bModal)
        {
            OnActivate(hWndParent, pRect, bModal);
        }

        public void Deactivate()
        {
            Visible = false;
        }

        /// <summary>Title from Text, size from Width and Height; the strings are the caller's to free.</summary>
        public void GetPageInfo(IntPtr pPageInfo)
        {
            var info = new PROPPAGEINFO();
            // cb tells the caller which structure size it received.
            info.cb = (uint)Marshal.SizeOf(typeof(PROPPAGEINFO));
            info.pszTitle = Marshal.StringToCoTaskMemUni(Text);
            info.width = Width;
            info.height = Height;
            // fDeleteOld is false because the caller's buffer holds no earlier managed copy to
            // free.
            Marshal.StructureToPtr(info, pPageInfo, false);
        }

        public void SetObjects(uint cObjects, object[] ppunk)
        {
            m_unks = ppunk;
        }

        public void Show(uint nCmdShow)
        {
            // Any non-zero show command makes the page visible.
            Visible = nCmdShow != 0;
        }

        public void Move(RECT rect)
        {
            // RECT holds edges, and SetBounds takes a size: for left 10, right 110 the width is
            // 100.
            SetBounds(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
        }

        public int IsPageDirty()
        {
            // A dirty page answers S_OK, a clean one S_FALSE.
            return OnIsPageDirty() ? S_OK : S_FALSE;
        }

        public int Apply()
        {
            return OnApply() ? S_OK : S_FALSE;
        }

        public void Help(string pszHelpDir)
        {
            throw new COMException("Help is not supported.", unchecked((int)0x80004001));
        }

        public int TranslateAccelerator(MSG[] msgs)
        {
            // Always S_FALSE: the page handles no keystroke, so the site processes it.
            return S_FALSE;
        }

        #endregion
    }
}
