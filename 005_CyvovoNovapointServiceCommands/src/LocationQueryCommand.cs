using System;
using System.Linq;
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	/// <summary>
	/// Command class.
	/// </summary>
	public class LocationQueryCommand : NovapointCommandBase
	{
        /// <summary>
        /// The uint base matches the uint written on the stream. A value outside 0 to 2 still casts
        /// without error.
        /// </summary>
        public enum Mode :uint
        {
            MODE_GET = 0,
            MODE_UPDATE = 1,
            MODE_DELETE = 2
        }

        /// <summary>
        /// Read-only and created up front, so Result is never null.
        /// </summary>
        readonly private LocationQueryCommandResult m_result = new LocationQueryCommandResult();

		/// <summary>
		/// Invoke command via given invoker.
		/// </summary>
		/// <param name="invokerStrategy">Invoker to use.</param>
		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		/// <summary>
		/// Command result.
		/// </summary>
		public override ICommandResult Result
		{
			get { return m_result; }
		}

		/// <summary>
		/// Unique command id.
		/// </summary>
		public override CommandIds CommandId
		{
            get { return CommandIds.LOCATION_QUERY; }
		}

		/// <summary>
		/// The command mode.
		/// </summary>
		public Mode CommandMode { get; set; }

        /// <summary>
        /// Nova task guid.
        /// </summary>
        public Guid TaskGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The query name.
		/// </summary>
        public string QueryName { get; set; } = "";

        /// <summary>
        /// The location query. 
        /// </summary>
        public LocationQuery LocationQuery { get; set; } = new LocationQuery();

		/// <summary>
		/// Encode command in binary format.
		/// </summary>
		/// <param name="stream">Stream to write encdoded data to.</param>
		public override void Encode(BinaryStream stream)
		{
            base.Encode(stream);
   
            // Mode is sent as a raw uint, and Decode casts it back without range checking.
            stream.Write((uint)CommandMode);
			// Unlike most commands here, the GUID is written as a Guid, not as a string. The peer
			// must use the matching Read overload.
			stream.Write(TaskGuid);
			stream.Write(QueryName);

            // The query body comes last, after mode, GUID and name.
            this.LocationQuery.Encode(stream);

		}

		/// <summary>
		/// Decode command from binary stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		public override void Decode(BinaryStream stream)
		{
            base.Decode(stream);

            uint mode;
            stream.Read(out mode);
            CommandMode = (Mode)mode;

			Guid taskGUID;
			stream.Read(out taskGUID);
            TaskGuid = taskGUID;

			string queryName;
			stream.Read(out queryName);
            QueryName = queryName;

            // A new LocationQuery is decoded and then assigned, replacing the instance held
            // before.
            var locationQuery = new LocationQuery();
            locationQuery.Decode(stream);
            this.LocationQuery = locationQuery;
		}

	}
}
