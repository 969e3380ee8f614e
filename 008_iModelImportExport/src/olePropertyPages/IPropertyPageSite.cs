using System.Runtime.InteropServices;

namespace olePropertyPages
{
    /// <summary>
    /// Host-side site of a property page; slot order is fixed.
    /// </summary>
    [ComImport, Guid("B196B28C-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
    public interface IPropertyPageSite
    {
        // Methods
        /// <summary>
        /// Pages call this to signal a dirty state so the host can enable Apply.
        /// </summary>
        void OnStatusChange(uint flags);
        void GetLocaleID(out uint locale);
        void GetPageContainer(out object ppunk);
        [PreserveSig]
        int TranslateAccelerator(MSG[] msgs);
    }
}
