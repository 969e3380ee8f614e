#pragma warning disable 1591

namespace CivilDifferencingNavigator
{
    /// <summary>Return code to control program flow</summary>
    public enum ProgramExitCode
    {
        /// <summary>The command completed successfully</summary>
        Success = 0,
        /// <summary>
        /// Nonzero values report the reason the command did not succeed.
        /// </summary>
        ReadTempAppFile=1,
        Canceled=2,
        Error=3,
    }

    /// <summary>Returns which mode the the program is currently running in</summary>
    public enum ProgramMode
    {
        /// <summary>
        /// Explicit values keep each mode's number fixed if members are reordered.
        /// </summary>
        Normal = 0,
        Push = 1,
        Pull = 2,
        Revision = 3
    }
}
