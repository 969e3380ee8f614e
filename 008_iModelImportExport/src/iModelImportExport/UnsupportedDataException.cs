using System;

namespace iModelImportExport
{
    /// <summary>
    /// Thrown when repository data cannot be turned into the host's form; the message is shown to the user.
    /// </summary>
    public class UnsupportedDataException : Exception
    {
        public UnsupportedDataException(string message)
            : base(message)
        {
        }
    }
}
