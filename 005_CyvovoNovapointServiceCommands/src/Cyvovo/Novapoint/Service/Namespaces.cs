// Namespaces that files of this unit import with using lines but take no type from. Each holds
// one empty marker type so the using lines compile.
namespace Cyvovo.Novapoint.Service.Helper
{
    internal static class NamespaceMarker { }
}

namespace Cyvovo.Novapoint.Service.Connections
{
    internal static class NamespaceMarker { }
}

namespace Cyvovo.Novapoint.Service.Vision
{
    internal static class NamespaceMarker { }
}

namespace Cyvovo.Novapoint.Service.Reader
{
    internal static class NamespaceMarker { }
}

namespace Cyvovo.Novapoint.Service.Streaming.Exceptions
{
    internal static class NamespaceMarker { }
}

namespace Cyvovo.Novapoint.Common
{
    internal static class NamespaceMarker { }
}
