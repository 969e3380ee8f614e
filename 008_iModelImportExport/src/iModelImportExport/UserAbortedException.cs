using System;

namespace iModelImportExport
{
    /// <summary>
    /// Thrown when a progress visitor reports that the user cancelled.
    /// </summary>
    public class UserAbortedException : Exception
    {
        public UserAbortedException()
        {
        }
    }
}
