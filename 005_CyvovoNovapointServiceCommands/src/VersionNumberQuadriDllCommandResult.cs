using System.Diagnostics;
using System.Reflection;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Resultat af hentning af versionsnummeret på Quadri.DLL
    /// </summary>
    public class VersionNumberQuadriDllCommandResult : ICommandResult
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of <see cref="VersionNumberQuadriDllCommandResult"/>
        /// </summary>
        public VersionNumberQuadriDllCommandResult()
        {
            // -100 stays until Decode or a caller sets another code.
            ErrorCode = -100;
            // A four-part zero version lets Encode write all four parts; the two-part Version
            // constructor would leave Build and Revision at -1.
            QuadriDllVersion = new System.Version(0, 0, 0, 0);
        }

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            stream.Write(QuadriDllVersion.Major);
            stream.Write(QuadriDllVersion.Minor);
            stream.Write(QuadriDllVersion.Build);
            stream.Write(QuadriDllVersion.Revision);
            stream.Write(ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            int major = 0;
            int minor = 0;
            int build = 0;
            int revision = 0;
            int errorCode = 0;
            stream.Read(out major);
            stream.Read(out minor);
            stream.Read(out build);
            stream.Read(out revision);
            stream.Read(out errorCode);
            // The Version constructor throws ArgumentOutOfRangeException for any negative part, so
            // a stream carrying -1 for build or revision fails here, and ErrorCode is not updated.
            QuadriDllVersion = new System.Version(major, minor, build, revision);
            ErrorCode = errorCode;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Set by the constructor and by Decode; Encode dereferences it, so it must not be null.
        /// </summary>
        public System.Version QuadriDllVersion { get; set; }

        /// <summary>
        /// File version of the assembly that contains this class, built from the FileMajorPart,
        /// FileMinorPart, FileBuildPart and FilePrivatePart values.
        /// </summary>
        public System.Version TaskConnectorVersion
        {
            get
            {

                System.Version version = new System.Version(0, 0, 0, 0);

                try
                {
                    if (version.Major == 0 && version.Minor == 0)
                    {
                        // we compute our data ..
                        var thisAssemnlyVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                        version = new System.Version(thisAssemnlyVersionInfo.FileMajorPart, thisAssemnlyVersionInfo.FileMinorPart, thisAssemnlyVersionInfo.FileBuildPart, thisAssemnlyVersionInfo.FilePrivatePart);
                    }
                }
                catch
                {
                }
                return version;
            }
        }

        /// <summary>
        /// Same lookup as TaskConnectorVersion, but for the assembly that defines Point, with the
        /// same fallback to 0.0.0.0.
        /// </summary>
        public System.Version CallingAssemblyVersion
        {
            get
            {
                System.Version version = new System.Version(0, 0, 0, 0);

                try
                {
                    if (version.Major == 0 && version.Minor == 0)
                    {
                        // we compute our data ..
                        var assemblyVersionInfo = FileVersionInfo.GetVersionInfo(typeof(Point).Assembly.Location);
                        version = new System.Version(assemblyVersionInfo.FileMajorPart, assemblyVersionInfo.FileMinorPart, assemblyVersionInfo.FileBuildPart, assemblyVersionInfo.FilePrivatePart);
                    }
                }
                catch
                {
                }
                return version;
            }
        }

        #endregion
    }
}
