using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Requests an operation on a single feature: a mode, task and database GUIDs, object and type
    /// IDs, a list of attribute pairs, an update mode and an insertion point, followed by the
    /// embedded result. The constructor creates the list, the point and the result, so Encode and
    /// Decode use them without null checks. Decode mirrors Encode field by field, and both must
    /// keep the same sequence for the stream to line up.
    /// </summary>
    public class GenericFeatureCommand : NovapointCommandBase
    {
        #region Constructors

        public GenericFeatureCommand()
        {
            // Auto-properties start null, so the attribute list and the point are created here.
            Attributes = new List<KeyValuePair<string, string>>();
            InsertionPoint = new Point();
            m_result = new GenericFeatureCommandResult();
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
                return CommandIds.GENERIC_FEATURE;
            }
        }
        public override void Encode(BinaryStream stream)
        {
           base.Encode(stream);

           stream.Write(Mode);
           // Both GUIDs are written as their string forms and parsed back with the Guid
           // constructor in Decode.
           stream.Write(TaskGUID.ToString());
           stream.Write(DBGUID.ToString());
           stream.Write(ObjectId);
           stream.Write(TypeId);
           // Attributes are length-prefixed: the count, then key and value alternately, e.g. two
           // pairs are written as 2, k1, v1, k2, v2.
           stream.Write(Attributes.Count);

            foreach (KeyValuePair<string, string> pair in Attributes)
            {
               stream.Write(pair.Key);
               stream.Write(pair.Value);
            }

           // The update mode comes after the attributes and before the point, matching the order
           // Decode uses.
           stream.Write(UpdateMode);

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
                // tmpAttrCnt is a scratch int reused for Mode, the attribute count and UpdateMode.
                int tmpAttrCnt;

                stream.Read(out tmpAttrCnt);
                Mode = tmpAttrCnt;

                stream.Read(out strGuid);
                // new Guid throws FormatException on malformed text; Mode, read just before, keeps
                // its newly decoded value.
                TaskGUID = new Guid(strGuid);

                stream.Read(out strGuid);
                DBGUID = new Guid(strGuid);

                long tmpLong;

                stream.Read(out tmpLong);
                ObjectId = tmpLong;

                stream.Read(out tmpLong);
                TypeId = tmpLong;

                // Clearing first makes Decode replace the attributes rather than append to them.
                Attributes.Clear();
                stream.Read(out tmpAttrCnt); // number of std::pair

                for (int i = 0; i < tmpAttrCnt; ++i)
                {
                    string key, value;
                    stream.Read(out key);
                    stream.Read(out value);
                    Attributes.Add(new KeyValuePair<string, string>(key, value));
                }

                stream.Read(out tmpAttrCnt);
                UpdateMode = tmpAttrCnt;
            }

            // The point decodes into the instance made by the constructor.
            InsertionPoint.Decode(stream);

            m_result.Decode(stream);
        }
        #endregion

        #region Properties
        public int Mode
        {
            get;
            set;
        }

        public Guid TaskGUID
        {
            get;
            set;
        }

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

        public int UpdateMode
        {
            get;
            set;
        }
        #endregion
        private GenericFeatureCommandResult m_result;
    }
}
