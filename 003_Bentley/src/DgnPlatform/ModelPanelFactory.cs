/*
 * Supplies the explore panel with a model sub-panel bound to the given viewport.
 */
using Bentley.UI.Controls.WinForms;

namespace Bentley.DgnPlatform
{
 internal class ModelPanelFactory : IDgnViewSubPanelFactory
    {
    public virtual unsafe ISubPanel CreateSubPanel (IndexedViewport* viewport)       {return new ModelPanel (viewport);}
    }
}
