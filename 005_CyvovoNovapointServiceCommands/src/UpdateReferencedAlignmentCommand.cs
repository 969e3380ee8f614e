/*
 * Sends an alignment update made of a target task GUID and name, horizontal elements, vertical
 * elements, vertical PI elements, a flag choosing PI or plain vertical data, an update mode and an
 * alignment type. Encode writes these after the base header, each list as a count followed by its
 * elements' own encodings, then the result; Decode reads the same order and builds a new instance
 * for each element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class UpdateReferencedAlignmentCommand : NovapointCommandBase
	{
		public UpdateReferencedAlignmentCommand()
		{
			m_result = new UpdateReferencedAlignmentCommandResult();

			Horizontal = new List<HorizontalAlignmentElement>();
			Vertical = new List<VerticalAlignmentElement>();
			VerticalPI = new List<VerticalAlignmentPIElement>();

			UseVerticalPI = false;

			TaskName = "";

			// The alignment type starts at 1; UpdateMode keeps its default of 0.
			AlignmentType = 1;
		}

		public string TaskName
		{
			get;
			set;
		}

		public Guid AlignmentTaskGUID
		{
			get;
			set;
		} = Guid.Empty;

		private readonly UpdateReferencedAlignmentCommandResult m_result;

		public override ICommandResult Result
		{
			get
			{
				return m_result;
			}
		}

		public override CommandIds CommandId
		{
			get { return CommandIds.UPDATE_REFERENCED_ALIGNMENT; }
		}

		public List<HorizontalAlignmentElement> Horizontal
		{
			get;
			set;
		}

		public List<VerticalAlignmentElement> Vertical
		{
			get;
			set;
		}

		public List<VerticalAlignmentPIElement> VerticalPI
		{
			get;
			set;
		}

		public bool UseVerticalPI
		{
			get;
			set;
		}

		public int UpdateMode
		{
			get;
			set;
		}

		public int AlignmentType
		{
			get;
			set;
		}

		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);

			// Alignment task guid
			string taskGUID;
			stream.Read(out taskGUID);
			// new Guid(string) throws FormatException if the text is not a GUID, and every later
			// field is then left unread.
			AlignmentTaskGUID = new Guid(taskGUID);

			// Task name
			string taskName;
			stream.Read(out taskName);
			TaskName = taskName;

			// Horizontal elements
			Horizontal.Clear();
			// All three lists are cleared and refilled in place, so Horizontal, Vertical and
			// VerticalPI must be non-null here; the constructor creates them.
			int numHorizontalElements;
			stream.Read(out numHorizontalElements);
			for (var i = 0; i < numHorizontalElements; i++)
			{
				var element = new HorizontalAlignmentElement();
				element.Decode(stream);
				Horizontal.Add(element);
			}

			// Vertical elements
			Vertical.Clear();
			int numVertElements;
			stream.Read(out numVertElements);
			for (var i = 0; i < numVertElements; i++)
			{
				var element = new VerticalAlignmentElement();
				element.Decode(stream);
				Vertical.Add(element);
			}

			VerticalPI.Clear();
			int numPIElements;
			stream.Read(out numPIElements);
			for (var i = 0; i < numPIElements; i++)
			{
				var element = new VerticalAlignmentPIElement();
				element.Decode(stream);
				VerticalPI.Add(element);
			}

			// Use vertical PI or the Vertical
			bool usePI;
			stream.Read(out usePI);
			UseVerticalPI = usePI;

			int updateMode;
			stream.Read(out updateMode);
			UpdateMode = updateMode;

			// Alignment type
			int alignmentType;
			stream.Read(out alignmentType);
			AlignmentType = alignmentType;

			m_result.Decode(stream);
		}

		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);

			stream.Write(AlignmentTaskGUID.ToString());

			stream.Write(TaskName);

			// Horizontal must be non-null here, whereas a null Vertical or VerticalPI is written
			// as count 0 and decodes as an empty list.
			stream.Write(Horizontal.Count);
			foreach (var element in Horizontal)
			{
				element.Encode(stream);
			}

			if (Vertical == null)
				stream.Write(0);
			else
			{
				stream.Write(Vertical.Count);
				foreach (var element in Vertical)
				{
					element.Encode(stream);
				}
			}

			if (VerticalPI == null)
				stream.Write(0);
			else
			{
				stream.Write(VerticalPI.Count);
				foreach (var element in VerticalPI)
				{
					element.Encode(stream);
				}
			}

			// Both vertical lists are written whatever the value of this flag.
			stream.Write(UseVerticalPI);
			stream.Write(UpdateMode);

			stream.Write(AlignmentType);

			m_result.Encode(stream);
		}

		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}
	}
}
