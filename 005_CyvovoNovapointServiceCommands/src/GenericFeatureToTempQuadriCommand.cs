/*
 * Sends a single feature's data: a database GUID, object and type IDs, attribute pairs and an
 * insertion point, followed by the embedded result. Unlike GenericFeatureCommand it carries no
 * mode, task GUID or update mode, so its stream layout is shorter and each command's Decode only
 * fits its own layout. The constructor builds the list, the point and the result for direct use.
 * Decode reads in Encode's order and clears Attributes before refilling it.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GenericFeatureToTempQuadriCommand : NovapointCommandBase
    {
        #region Constructors

        public GenericFeatureToTempQuadriCommand()
        {
            // Auto-properties start null, so the list and the point are created here before any
            // Encode or Decode.
            Attributes = new List<KeyValuePair<string, string>>();
            InsertionPoint = new Point();
            m_result = new GenericFeatureToTempQuadriCommandResult();
        }
        #endregion

        #region Methods

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GENERIC_FEATURE_TO_TEMP_QUADRI;
            }
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID is written as a string; Decode parses it back with new Guid, which throws
            // FormatException on malformed text.
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(TypeId);
            // Length-prefixed pairs: e.g. one attribute is written as 1, key, value.
            stream.Write(Attributes.Count);

            foreach (KeyValuePair<string, string> pair in Attributes)
            {
                stream.Write(pair.Key);
                stream.Write(pair.Value);
            }

            InsertionPoint.Encode(stream);

            m_result.Encode(stream);
        }

        /// <summary>
        /// Деокдирует команду
        /// </summary>
        /// <param name="stream">Поток для декодирования</param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            {
                string strGuid;
                int tmpAttrCnt;

                stream.Read(out strGuid);
                DBGUID = new Guid(strGuid);

                long tmpLong;
                stream.Read(out tmpLong);
                ObjectId = tmpLong;

                stream.Read(out tmpLong);
                TypeId = tmpLong;

                // Clearing first leaves a reused command with only the decoded pairs.
                Attributes.Clear();
                stream.Read(out tmpAttrCnt); // number of std::pair

                for (int i = 0; i < tmpAttrCnt; ++i)
                {
                    string key, value;
                    stream.Read(out key);
                    stream.Read(out value);
                    Attributes.Add(new KeyValuePair<string, string>(key, value));
                }

            }

            // The point decodes into its existing instance, after the attributes, as Encode wrote
            // it.
            InsertionPoint.Decode(stream);

            // The result comes last, matching Encode.
            m_result.Decode(stream);
        }
        #endregion

        #region Properties
        public Guid DBGUID
        {
            get;
            set;
        }

        public long ObjectId
        {
            get;
            set;
        }

        public long TypeId
        {
            get;
            set;
        }

        public List<KeyValuePair<string, string>> Attributes
        {
            get;
            set;
        }

        public Point InsertionPoint
        {
            get;
            set;
        }
        #endregion
        private GenericFeatureToTempQuadriCommandResult m_result;
    }
}
