using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <inheritdoc/>
    public class SweepSolidCommandResult : ICommandResult
    {
        #region Properties
        /// <summary>The sweep solid command result.</summary>
        public SweepSolidCommandResult()
        {

        }

        #region Fields

        /// <summary>
        /// The error code.
        /// <para name="value">error code</para>
        /// <para name="return">A <see cref="System.Int32"/> value of the erroecode.</para>
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Starts as Guid.Empty until it is set or decoded.
        /// </summary>
        private Guid m_sweepTaskGuid = Guid.Empty;
        #endregion
        #endregion


        /// <summary>The decode.</summary>
        /// <param name="stream">The stream.</param>
        public void Decode(BinaryStream stream)
        {
            int error;
            stream.Read(out error);
            ErrorCode = error;
            // The guid goes through the stream's Guid overload, not a string, unlike the request
            // commands.
            stream.Read(out m_sweepTaskGuid);
        }

        /// <summary>The encode.</summary>
        /// <param name="stream">The stream.</param>
        public void Encode(BinaryStream stream)
        {
            // The error code comes before the guid, matching Decode.
            stream.Write(ErrorCode);
            stream.Write(m_sweepTaskGuid);
        }

        /// <summary>
        /// The sweep task guid.
        /// <para name="value">sweep task guid</para>
        /// <para name="return">A <see cref="System.Guid"/> value of the SweepTaskGuid.</para>
        /// </summary>
        public Guid SweepTaskGuid
        {
            get => this.m_sweepTaskGuid;
            set => this.m_sweepTaskGuid = value;
        }

    }
}
