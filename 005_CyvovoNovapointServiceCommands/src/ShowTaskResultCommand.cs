using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command to show first features in a task in EDMSPC.
    /// </summary>
    public class ShowTaskResultCommand : NovapointCommandBase
    {
        #region Command implementation

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.SHOW_TASK_RESULT;
        #endregion Command implementation

        #region Streaming

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID is written with the Guid overload rather than as a string, unlike most
            // commands here, and Decode reads it with the matching overload.
            stream.Write(TaskGUID);
            stream.Write(WindowType);
            // Unlike the other commands, Encode writes no result, and Decode reads none back.
            stream.Write(DrawingRuleName);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            Guid tmpTaskGuid;
            stream.Read(out tmpTaskGuid);
            TaskGUID = tmpTaskGuid;
            string tmpString;
            stream.Read(out tmpString);
            // WindowType and DrawingRuleName have no default, so they are null until they are set
            // or decoded.
            WindowType = tmpString;
            stream.Read(out tmpString);
            DrawingRuleName = tmpString;
        }
        #endregion Streaming

        #region Properties
        /// <summary>Guid of the task result.</summary>
        public Guid TaskGUID { get; set; }

        /// <summary>Type of rendering. Ex: <code>2dsegment</code>.</summary>
        public string WindowType { get; set; }

        /// <summary>Drawing rule name to be used to render the features. See Novapoint documentation about the drawing rule.
        /// Ex: <code>novapoint-esquisseProjet</code></summary>
        /// <example>
        /// <code>
        /// cmd.WindowType = "2dsegment";
        /// cmd.DrawingRuleName = "novapoint-esquisseProjet";
        /// </code>
        /// </example>
        public string DrawingRuleName { get;set; }
        #endregion Properties

        #region Fields
        private ShowTaskResultCommandResult m_result = new ShowTaskResultCommandResult();
        #endregion Fields
    }
    /// <summary>
    /// Result of a <see cref="ShowTaskResultCommand"/>
    /// </summary>
    public class ShowTaskResultCommandResult : ICommandResult, IStreaming
    {
        /// <inheritdoc />
        public ShowTaskResultCommandResult()
        {
            // The result starts at 0, so it reads as success even if no reply has been decoded.
            ErrorCode = 0;
        }

        /// <summary>
        /// 0 = success.
        /// </summary>
        public int ErrorCode { get; set; }

        #region Streaming

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            int tmp;
            stream.Read(out tmp);
            ErrorCode = tmp;
        }
        #endregion Streaming
    }
}
