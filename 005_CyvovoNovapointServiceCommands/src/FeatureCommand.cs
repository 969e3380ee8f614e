using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Commands;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class FeatureCommand : NovapointCommandBase
    {
        public uint Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }
        // used to define which operation will be executed instering new entities, deleting or converting
        public const uint MODE_MASK = 0xffff;
        // extra flag for MODE_MASK
        public const uint MODE_FLAG_MASK = 0xffff0000;

        // Add new geomtry object to the database
        public const uint MODE_CREATE = 0x00000000;

        //Edit & Save a geometry conversion file
        public const uint MODE_EDIT_CONVERSION_FILE = 0x00000001;

        // Enter Entity type in a conversion file, save it, and convert the entire database to the new entity type.
        public const uint MODE_EDIT_CONVERSION_FILE_AND_CONVERT = 0x00000002;

        // Remove all task spatial db objects
        public const uint MODE_DELETE_ALL_TASK_RESULT_FEATURES = 0x00000003;

        // Convert all task spatial db objects
        public const uint MODE_CONVERT = 0x00000004;

        // get the id pair of inserted feature
        public const uint MODE_GET_ID_PAIR = 0x00000005;

        // Delete a saved object from the spatial database
        public const uint MODE_DELETE_FEATURE_BY_REALWORLD_IDS = 0x00000006;

        // extracts objects by using query imagination flag
        public const uint MODE_GET_FEATURES = 0x00000008;

        // Delete a saved object from the spatial database based on given ids
        public const uint MODEL_DELETE_FEATURE_BY_IDS = 0x00000009;

        // Delete a saved object from the spatial database based on given externalids
        public const uint MODEL_DELETE_FEATURE_BY_EXTERNALIDS = 0x0000000A;

        // extra mode falgs
        public const int MODE_FLAG_CREATENEW_IF_DELETED = 0x00010000;

        #region member variables

        private uint m_mode;

        // The TaskGuid
        private Guid m_taskGuid = System.Guid.Empty;

        // The Temp db guid
        private Guid m_tempDbGuid = System.Guid.Empty;

        /// <summary>
        /// the Weird list of attributes. key - field_name, value - field_value
        /// </summary>
        private List<KeyValuePair<string, string>> m_attributes;

        private Cyvovo.Novapoint.Service.Geometry.Geometry m_geometry;

        /// <summary>
        /// the real world object id
        /// ( 32 bytes )
        /// </summary>
        private string m_realWorlObjId;

        /// <summary>
        /// use this function do delete features in realWorldObject Ids list.
        /// </summary>
        private List<string> m_realWorldObjIds2Del;
        private string m_plugin;
        private string m_queryName;
        #endregion

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        // The result
        private FeatureCommandResult m_result = new FeatureCommandResult();
        public override ICommandResult Result
        {
            get { return m_result; }
        }
        public override CommandIds CommandId
        {
            get { return CommandIds.FEATURE_COMMAND; }
        }
        /// <summary>
        /// Order: mode, task GUID, temp db GUID, attributes, real world id, geometry, delete-id
        /// count and ids, plugin. m_queryName is not written.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_mode);
            stream.Write(m_taskGuid.ToString());
            stream.Write(m_tempDbGuid.ToString());
            stream.Write(m_attributes);  // the weind list of stuff
            stream.Write(m_realWorlObjId);
            // the geometry;
            Geometry.Geometry.SaveToStream(stream, m_geometry);
            // A null delete list is written as count 0.
            int nRealWorldObjIds2Del = m_realWorldObjIds2Del == null ? 0 : m_realWorldObjIds2Del.Count;
            stream.Write(nRealWorldObjIds2Del);
            for (int i = 0; i < nRealWorldObjIds2Del; i++)
                stream.Write(m_realWorldObjIds2Del[i]);
            stream.Write(m_plugin);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // Decode has to follow the Encode order exactly, since every field comes back in
            // sequence.
            stream.Read(out m_mode);

            string guidString;
            stream.Read(out guidString);
            this.m_taskGuid = new Guid(guidString);
            stream.Read(out guidString);
            this.m_tempDbGuid = new Guid(guidString);
            stream.Read(ref m_attributes);
            stream.Read(out m_realWorlObjId);
            m_geometry = Geometry.Geometry.CreateFromStream(stream);
            int nRealWorldObjIds = 0;
            stream.Read(out nRealWorldObjIds);
            // A count of zero or less sets the delete list to null, not an empty list, so callers
            // must check for null.
            if (nRealWorldObjIds > 0)
            {
                if (m_realWorldObjIds2Del == null)
                {
                    // The list is pre-sized to the count read from the stream.
                    m_realWorldObjIds2Del = new List<string>(nRealWorldObjIds);
                }
                else
                {
                    // Reusing an existing list drops the ids from any earlier decode.
                    m_realWorldObjIds2Del.Clear();
                }
                for (int i = 0; i < nRealWorldObjIds; i++)
                {
                    stream.Read(out guidString);
                    m_realWorldObjIds2Del.Add(guidString);
                }
            }
            else
            {
                m_realWorldObjIds2Del = null;
            }
            stream.Read(out m_plugin);
        }

        /// <summary>
        /// Command Id - the guid of the task.
        /// </summary>
        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }

        /// <summary>
        /// Command Id - the temp db guid of the target.
        /// </summary>
        public Guid TempDbGuid
        {
            get { return m_tempDbGuid; }
            set { m_tempDbGuid = value; }
        }

        /// <summary>
        /// get the attributes
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes
        {
            get { return m_attributes; }
            set { m_attributes = value; }
        }

        /// <summary>
        /// Set & Get the spatial attribute of this geoemtry
        /// </summary>
        public Cyvovo.Novapoint.Service.Geometry.Geometry SpatialAttribute
        {
            get { return m_geometry; }
            set { m_geometry = value; }
        }

        /// <summary>
        /// get or set the realworld object id
        /// </summary>
        public string RealWorlObjId
        {
            get { return m_realWorlObjId; }
            set { m_realWorlObjId = value; }
        }

        /// <summary>
        /// get or set the realWordObjIds2Del. these are the objects to delete.
        /// 
        /// </summary>
        public List<string> RealWorldObjIds2Del
        {
            get { return m_realWorldObjIds2Del; }
            set { m_realWorldObjIds2Del = value; }
        }

        /// <summary>
        /// get or set the plugin
        /// </summary>
        public string Plugin
        {
            get { return m_plugin; }
            set { m_plugin = value; }
        }

        // Getter/Setter
        public string QueryName
        {
            get { return m_queryName; }
            set { m_queryName = value; }
        }
    }
} // Commands
