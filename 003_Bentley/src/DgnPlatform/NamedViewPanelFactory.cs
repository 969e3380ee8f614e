/*
 * Supplies the explore panel with a named-view sub-panel bound to the given viewport.
 */
using Bentley.UI.Controls.WinForms;

namespace Bentley.DgnPlatform
{
 internal class NamedViewPanelFactory : IDgnViewSubPanelFactory
    {
    public virtual unsafe ISubPanel CreateSubPanel (IndexedViewport* viewport)      {return new NamedViewPanel (viewport);}
    }
}
