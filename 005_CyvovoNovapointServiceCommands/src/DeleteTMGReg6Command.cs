/*
 * Carries a delete request identified by one string key, plus its result, through a BinaryStream.
 * Encode writes the base fields, the key, then the result's error code. Decode reads them back in
 * that same order, so the two methods must change together.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;
using System.Text;

namespace Cyvovo.Novapoint.Service.Commands
{
	public class DeleteTMGReg6Command : NovapointCommandBase
	{
		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		public override ICommandResult Result
		{
			get { return m_result; }
		}

		public override CommandIds CommandId
		{
			get
			{
				return CommandIds.DELETE_TMGREG6;
			}
		}

		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);
			stream.Write(m_key);
			m_result.Encode(stream);
		}

		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);
			stream.Read(out m_key);
			m_result.Decode(stream);
		}

		public String Key
		{
			get { return m_key; }
			set { m_key = value; }
		}
		/// <summary>
		/// Starts empty rather than null, so Encode has a string to write even if Key is never set.
		/// </summary>
		private string m_key = "";

		private DeleteTMGReg6CommandResult m_result = new DeleteTMGReg6CommandResult();
	}

	public class DeleteTMGReg6CommandResult : ICommandResult
	{
		private int m_ErrorCode = -1;

		public DeleteTMGReg6CommandResult()
		{
			// The field initializer's -1 runs first and is overwritten here, so a fresh result
			// reports 0 until Decode reads a code.
			m_ErrorCode = 0;
		}

		public void Encode(BinaryStream stream)
		{
			stream.Write(m_ErrorCode);
		}

		public void Decode(BinaryStream stream)
		{
			stream.Read(out m_ErrorCode);
		}

		public String print()
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}
		public int ErrorCode
		{
			get { return m_ErrorCode; }
			set { m_ErrorCode = value; }
		}
	}
}
