// Stand-in for the CAD platform's DGN EC plug-in (Bentley.DgnECPlugin): the DGN side of a repository
// connection, giving its model (and so the model's master unit).
using Bentley.Collections;
using Bentley.DgnPlatformNET;
using Bentley.ECSystem.Repository;

namespace Bentley.DgnECPlugin
{
    public class DgnRepositoryConnection
    {
        public DgnRepositoryConnection(RepositoryConnection connection)
        {
            Connection = connection;
            DgnModel = new DgnModel(connection.File);
        }

        public RepositoryConnection Connection { get; private set; }

        public DgnModel DgnModel { get; private set; }
    }

    /// <summary>Gets a connection's DgnRepositoryConnection (present when opened through a DGN EC plug-in).</summary>
    public class DgnRepositoryConnectionAccessor : NamedValueAccessor<DgnRepositoryConnectionAccessor, DgnRepositoryConnection>
    {
    }
}

namespace Bentley.ECPluginsDgn
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class PluginsDgnNamespace { }
}

namespace Bentley.ECServices.CustomAttributes
{
    /// <summary>Placeholder: the namespace is imported by the navigator, which uses none of its members.</summary>
    internal static class CustomAttributesNamespace { }
}
