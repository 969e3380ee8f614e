/*
 * Holds the reply to a result-feature-ids request: a list of integer feature ids and an error
 * code. They are written as a count, that many integers, then the code.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
	using System;
	using System.Collections.Generic;

	using Cyvovo.Novapoint.Service.Streaming;

    public class GetResultFeatureIdsCommandResult : ICommandResult
    {
		#region Fields (2) 

		/// <summary>
		/// Created on first access through FeatureIdList.
		/// </summary>
		private List<int> m_featureIdList;
        private int m_ErrorCode = -1;

		#endregion Fields 

		#region Constructors (1) 

        public GetResultFeatureIdsCommandResult()
            : base()
        {
            // Overwrites the -1 initializer, so a new result reports 0.
            m_ErrorCode = 0;
		}
		#endregion Constructors 

        public void Encode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            stream.Write(FeatureIdList.Count);
            for (int i = 0; i < FeatureIdList.Count; ++i)
            {
                stream.Write(FeatureIdList[i]);
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(Cyvovo.Novapoint.Service.Streaming.BinaryStream stream)
        {
            int n;
            stream.Read(out n);
            // Clearing makes Decode replace the list. With n = 2, the next two integers become the
            // whole list; a count of 0 or less leaves it empty.
            FeatureIdList.Clear();
            for (int i = 0; i < n; ++i)
            {
                int featureId;
                stream.Read(out featureId);
                FeatureIdList.Add(featureId);
            }
            stream.Read(out m_ErrorCode);
        }

		#region Properties (2) 

        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }

		/// <summary>
		/// Creates an empty list on first read, and again after the setter was given null.
		/// </summary>
		public List<int> FeatureIdList
		{
			get
			{
				if (m_featureIdList == null)
				{
					m_featureIdList = new List<int>();
				}

				return m_featureIdList;
			}

			set
			{
				m_featureIdList = value;
			}
		}

		#endregion Properties 
    }
}
