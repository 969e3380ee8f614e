using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	/// <summary>
	/// Command class.
	/// </summary>
	public class UpdateAssociationsFromCurvesCommand : NovapointCommandBase
	{
        /// <summary>
        /// Assigned in the constructor, never null afterwards.
        /// </summary>
        private UpdateAssociationsFromCurvesCommandResult m_result;

		public UpdateAssociationsFromCurvesCommand()
		{
            Curves = new List<int>();
            m_result = new UpdateAssociationsFromCurvesCommandResult();
		}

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
			get { return CommandIds.UPDATE_ASSOCIATIONS_FROM_CURVES; }
		}

		/// <summary>
		/// Encode command in binary format.
		/// </summary>
		/// <param name="stream">Stream to write encdoded data to.</param>
		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);
            // The GUID is written as a string, then the count and the ints.
            stream.Write(TaskGUID.ToString());
            stream.Write(Curves.Count);
            foreach(int c in Curves)
            {
                stream.Write(c);
            }
            m_result.Encode(stream);
		}

		/// <summary>
		/// Decode command from binary stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);
			string stringGuid;
			stream.Read(out stringGuid);
			// This throws on an invalid or empty GUID string.
			TaskGUID = new Guid(stringGuid);

            // Cleared first so repeated decoding does not append.
            Curves.Clear();
            int count;
            stream.Read(out count);
            for(int i =0 ; i < count; i++)
            {
                int c;
                stream.Read(out c);
                Curves.Add(c);
            }
            m_result.Decode(stream);
		}

		/// <summary>
		/// Nova task GUID.
		/// </summary>
		public Guid TaskGUID {get;set;}

        public List<int> Curves { get; set; }

	}
}
