// Stands in for platform namespaces that the text-editor/view UI (003) imports without naming any of their types.
// A namespace only exists in an assembly through a type, so each holds one internal marker.
namespace Bentley.UI.Mvvm { internal static class DgnDisplayNamespaceMarker { } }
namespace Bentley.UI.ConfigurationData { internal static class DgnDisplayNamespaceMarker { } }
namespace Bentley.UI.Wpf { internal static class DgnDisplayNamespaceMarker { } }
namespace Bentley.Exceptions { internal static class DgnDisplayNamespaceMarker { } }
namespace Bentley.DgnPlatform.Tools { internal static class DgnDisplayNamespaceMarker { } }
namespace Bentley.DgnPlatform.TextAnnotations { internal static class DgnDisplayNamespaceMarker { } }
namespace Bentley.DgnPlatform.Formatting { internal static class DgnDisplayNamespaceMarker { } }
namespace Bentley.DgnPlatform.FieldFormatter { internal static class DgnDisplayNamespaceMarker { } }
