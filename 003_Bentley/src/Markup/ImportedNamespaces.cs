// Namespaces of the outside framework that files of this project import without using any of
// their types. An empty declaration lets those using directives resolve.
namespace Bentley.Windows.UI { }
namespace Bentley.MstnPlatformNET { }
namespace DgnDisplayCSUI2 { }
