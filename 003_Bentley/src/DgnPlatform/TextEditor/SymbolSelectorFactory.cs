namespace Bentley.DgnPlatform.TextEditor
    {
    /// <summary>
    /// Factory class for use with SymbolSelectorControl (defined outside the assembly). 
    /// This class hides the public interface of SymbolSelectorControl (constructor).
    /// SymbolSelectorControl is still available to .NET 2.0 assemblies, but externally-defined 
    /// implementations of ISymbolSelectorHost currently work better with .NET 3.5. Therefore,
    /// we do not want to tell customers what assembly/class to use to instantiate the symbol selector.
    /// </summary>
    public static class SymbolSelectorFactory
        {
        /// <summary>
        /// Creates a SymbolSelector object.
        /// </summary>
        /// <param name="host">Required interface implementation</param>
        /// <returns>SymbolSelectorBase object, which is a control to be added to a WinForms container. </returns>
        /// <remarks>
        /// The clients must retain a reference to this object, in order to call Dispose when finished, 
        /// just as is done with plain a [WinForms] control. </remarks>
        public static SymbolSelectorBase Create(ISymbolSelectorHost host)
            {
            // The concrete control type stays hidden; callers only ever see the SymbolSelectorBase
            // returned here.
            SymbolSelectorControl ssc = new SymbolSelectorControl(host);
            // Renderers are initialized before the control is handed out, so a caller never
            // receives a selector that is not ready to draw.
            ssc.InitRenderers();
            return ssc;
            }
        } //SymbolSelectorFactory
    }
