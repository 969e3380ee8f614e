/*
 * Requests the features of a task and carries back their attributes, geometry, render info and
 * lists of object ids with their indexes. GetFeatureCommand serializes the task GUID, a mode, two
 * id arrays and four flags, and its result is not appended to that stream. GetFeatureCommandResult
 * writes its features into the BinaryStream directly, unless FileResult holds a non-blank path. In
 * that case only the error code and path go into the stream, and the features and id lists go into
 * that file, which Decode reads and then deletes. Each nested FeatureInfo encodes its id,
 * attributes, geometry and render-info lists in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeatureCommand : NovapointCommandBase
    {
        /// <summary>
        /// Values for Mode. Encode writes Mode as given and does not check that it is one of these.
        /// </summary>
        public const int MODE_GET_FEATUREIDS_OF_SELECTED_TASK = 0;
        public const int MODE_GET_FEATUREIDS_OF_SELECTED_TASK_AND_SUBTASK = 1;
        public const int MODE_GET_FEATURE_WITH_RENDERING_INFO = 2;
        public const int MODE_GET_ALL_FEATURE_WITH_RENDERING_INFO = 3;
        public const int MODE_GET_TASK_ALIGNMENT_CURVE = 4;

        private GetFeatureCommandResult m_result;

        public Guid TaskGUID
        {
            get;
            set;
        }

        public int Mode
        {
            get;
            set;
        }

        public int[] ObjectIds
        {
            get;
            set;
        }

        public string[] EncodedObjectIds
        {
            get;
            set;
        }

        public string UserConversionFile
        {
            get;
            set;
        }

        public bool ExtractRenderInfo
        {
            get;
            set;
        }

        public bool ExtractGeometry
        {
            get;
            set;
        }

        public bool ConvertSurfaceToTin
        {
            get;
            set;
        }

        public bool IgnoreGeometryWithouZValue
        {
            get;
            set;
        }

        /// <summary>
        /// By default geometry is extracted and render info is not. Both id arrays start as the
        /// shared empty arrays, so Encode can write their Length without a null check.
        /// </summary>
        public GetFeatureCommand()
        {
            m_result = new GetFeatureCommandResult();
            UserConversionFile = null;
            ExtractRenderInfo = false;
            ExtractGeometry = true;
            ConvertSurfaceToTin = false;
            IgnoreGeometryWithouZValue = false;
            ObjectIds = m_emptyIntArr;
            EncodedObjectIds = m_emptyStringArr;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result { get { return m_result; } }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_FEATURE_COMMAND; }
        }

        /// <summary>
        /// This order is the wire format and must match Decode: base header, GUID as text, Mode,
        /// encoded-id count and ids, int-id count and ids, conversion file, then the four flags.
        /// Example: two encoded ids "a" and "b" and no int ids give ..., 2, "a", "b", 0, .... The
        /// result is not written here.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID travels in its string form. Decode parses it with new Guid, which throws
            // FormatException if the text is not a GUID.
            stream.Write(TaskGUID.ToString());
            stream.Write(Mode);
            stream.Write(EncodedObjectIds.Length);
            // Both arrays must be non-null here. The constructor and Decode never leave them null.
            foreach (String objectId in EncodedObjectIds)
            {
                stream.Write(objectId);
            }

            stream.Write(ObjectIds.Length);
            foreach (int objectId in ObjectIds)
            {
                stream.Write(objectId);
            }

            stream.Write(UserConversionFile);
            stream.Write(ExtractRenderInfo);
            stream.Write(ExtractGeometry);
            stream.Write(ConvertSurfaceToTin);
            stream.Write(IgnoreGeometryWithouZValue);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string guidstring;
            stream.Read(out guidstring);
            TaskGUID = new Guid(guidstring);

            int intValue;
            stream.Read(out intValue);
            Mode = intValue;

            int count;
            stream.Read(out count);

            // A count of zero or less yields the shared empty array instead of a new one, so a
            // decoded empty list allocates nothing.
            if (count > 0)
            {
                EncodedObjectIds = new string[count];
                for (int i = 0; i < count; ++i)
                {
                    string objectId;
                    stream.Read(out objectId);
                    EncodedObjectIds[i] = objectId;
                }
            }
            else
            {
                EncodedObjectIds = m_emptyStringArr;
            }
            
            // The same count variable is reused for the int ids. The int ids follow the encoded
            // ids, matching Encode.
            stream.Read(out count);
            if (count > 0)
            {
                ObjectIds = new int[count];
                for (int i = 0; i < count; ++i)
                {
                    int objectId;
                    stream.Read(out objectId);
                    ObjectIds[i] = objectId;
                }
            }
            else
            {
                ObjectIds = m_emptyIntArr;
            }

            // The four flags are read in the order Encode writes them: ExtractRenderInfo,
            // ExtractGeometry, ConvertSurfaceToTin, IgnoreGeometryWithouZValue.
            string tempFile;
            stream.Read(out tempFile);
            UserConversionFile = tempFile;

            bool flag;
            stream.Read(out flag);
            ExtractRenderInfo = flag;
            stream.Read(out flag);
            ExtractGeometry = flag;
            stream.Read(out flag);
            ConvertSurfaceToTin = flag;
            stream.Read(out flag);
            IgnoreGeometryWithouZValue = flag;
        }
        /// <summary>
        /// Shared zero-length arrays used by every instance as the empty value. Static initializers
        /// run before any constructor, so they already exist when the constructor assigns them.
        /// </summary>
        private static int[] m_emptyIntArr = new int[0];
        private static string[] m_emptyStringArr = new string[0];

    }
    public class GetFeatureCommandResult : ICommandResult
    {
        /// <summary>
        /// One feature in the result. It has a long ObjectId, its encoded id string, attribute
        /// pairs, a geometry and zero or more render-info pair lists.
        /// </summary>
        public class FeatureInfo : IStreaming
        {
            public long ObjectId
            {
                get;
                set;
            }
            public string EncodedObjectId
            {
                get;
                set;
            }

            public List<KeyValuePair<string, string>> Attributes;
            public List<List<KeyValuePair<string, string>>> RenderInfos;
            public Geometry.Geometry Geom
            {
                get;
                set;
            }

            public int StreamSize
            {
                // Adds Geometry.DataSize.SizeOf over the attributes, render infos, both ids and
                // the geometry.
                get { return Geometry.DataSize.SizeOf(Attributes) + Geometry.DataSize.SizeOf(RenderInfos) + Geometry.DataSize.SizeOf(ObjectId) + Geometry.DataSize.SizeOf(EncodedObjectId) + Geometry.DataSize.SizeOf(Geom); }
            }

            /// <summary>
            /// Layout: ObjectId, EncodedObjectId, Attributes, geometry through
            /// Geometry.SaveToStream, then the render-info count and each list. A null RenderInfos
            /// is written as count 0, so no render entries follow.
            /// </summary>
            public void Encode(BinaryStream stream)
            {
                stream.Write(ObjectId);
                stream.Write(EncodedObjectId);
                stream.Write(Attributes);
                Geometry.Geometry.SaveToStream(stream, Geom);
                if (RenderInfos == null)
                {
                    stream.Write(0);
                    return;
                }

                stream.Write(RenderInfos.Count);
                foreach (List<KeyValuePair<string, string>> info in RenderInfos)
                {
                    stream.Write(info);
                }
            }

            public void Decode(BinaryStream stream)
            {
                int i;
                long l;
                stream.Read(out l);
                ObjectId = l;
                string s;
                stream.Read(out s);
                EncodedObjectId = s;
                // Attributes is passed by ref, so the reader can fill or replace the list this
                // field already holds.
                stream.Read(ref Attributes);
                Geom = Geometry.Geometry.CreateFromStream(stream);
                int count;
                stream.Read(out count);
                // Count 0 empties an existing RenderInfos but leaves a null one null. After
                // decoding, RenderInfos may therefore be either null or empty.
                if (count == 0)
                {
                    if (RenderInfos != null)
                    {
                        RenderInfos.Clear();
                    }
                    return;
                }

                // An existing list is cleared and reused. Otherwise a new one is created with
                // capacity count.
                if (RenderInfos != null)
                {
                    RenderInfos.Clear();
                }
                else
                {
                    RenderInfos = new List<List<KeyValuePair<string, string>>>(count);
                }

                for (i = 0; i < count; i++)
                {
                    List<KeyValuePair<string, string>> info = null;
                    stream.Read(ref info);
                    // Entries that come back null are dropped, so RenderInfos can end up with
                    // fewer than count lists.
                    if (info != null)
                        RenderInfos.Add(info);
                }
            }
        }

        public int ErrorCode
        {
            get;
            set;
        }

        public const int MaxStreamSize = 104857600;

        /// <summary>
        /// Each pair links a string object id to a list of int indexes. Null means no pairs, and
        /// Encode writes it as count 0.
        /// </summary>
        public List<KeyValuePair<String, List<int>>> FeatureIds;
        /// <summary>
        /// When non-blank, this is the path of a side file that holds the features and id pairs
        /// instead of the stream.
        /// </summary>
        public string FileResult;
        protected List<FeatureInfo> m_featureInfoList = new List<FeatureInfo> ();

        /// <summary>
        /// Clears all state so one instance can be reused: error code 0, no features, no id pairs,
        /// no file.
        /// </summary>
        public void Reset()
        {
            ErrorCode = 0;
            m_featureInfoList.Clear();
            FeatureIds = null;
            FileResult = null;
        }

        public List<FeatureInfo> FeatureInfoList
        {
            get { return m_featureInfoList; }
        }

        /// <summary>
        /// ErrorCode and FileResult go into the stream first in both modes. This lets Decode make
        /// the same IsNullOrWhiteSpace test and pick the matching layout.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(FileResult);
            if (!String.IsNullOrWhiteSpace(FileResult))
            {
                // File.Create makes the file or overwrites an existing one. File layout: an Int32
                // feature count, then for each feature an Int32 length and that many bytes, then
                // an Int32 pair count. If the pair count is nonzero, an Int32 length follows, then
                // a block that itself begins with the pair count and holds each key, index count
                // and indexes. Example: two features of 40 and 60 bytes and one pair give 2, 40,
                // [40 bytes], 60, [60 bytes], 1, N, [N bytes starting with 1].
                using (System.IO.BinaryWriter writer = new BinaryWriter(File.Create(FileResult)))
                {
                    // One scratch stream is reused for every feature. Seeking to 0 before each
                    // Encode makes CurrentPosition equal that feature's encoded length, and only
                    // that prefix of Data is copied.
                    BinaryStream featStream = new BinaryStream();
                    writer.Write(m_featureInfoList.Count);
                    foreach (var feature in m_featureInfoList)
                    {
                        featStream.Seek(0, SeekOrigin.Begin);
                        feature.Encode(featStream);
                        
                        writer.Write(featStream.CurrentPosition);
                        writer.Write(featStream.Data, 0, featStream.CurrentPosition);
                    }

                    // A pair count of 0 ends the file. Returning from inside the using block still
                    // disposes the writer, so the file is closed.
                    if (FeatureIds == null)
                    {
                        writer.Write(0);
                        return;
                    }

                    // The pairs are staged in the scratch stream first, so their total byte length
                    // can be written ahead of them.
                    featStream.Seek(0, SeekOrigin.Begin);
                    featStream.Write(FeatureIds.Count);
                    foreach (var pair in FeatureIds)
                    {
                        featStream.Write(pair.Key);
                        featStream.Write(pair.Value.Count);
                        foreach (var index in pair.Value)
                        {
                            featStream.Write(index);
                        }
                    }

                    writer.Write(FeatureIds.Count);
                    writer.Write(featStream.CurrentPosition);
                    writer.Write(featStream.Data, 0, featStream.CurrentPosition);
                }
            }
            else 
            {
                
                // Inline layout: feature count, each FeatureInfo, then the pair count and, for
                // each pair, its key, index count and indexes. There are no length prefixes, so
                // each FeatureInfo must read back exactly the bytes it wrote or everything after
                // it shifts.
                stream.Write(m_featureInfoList.Count);
                foreach (var feature in m_featureInfoList)
                {
                    feature.Encode(stream);
                }

                if (FeatureIds == null)
                {
                    stream.Write(0);
                    return;
                }

                stream.Write(FeatureIds.Count);
                foreach (var pair in FeatureIds)
                {
                    stream.Write(pair.Key);
                    stream.Write(pair.Value.Count);
                    foreach (var index in pair.Value)
                    {
                        stream.Write(index);
                    }
                }
            }
        }

        /// <summary>
        /// Reads ErrorCode and FileResult, then uses the same test as Encode to choose between the
        /// file layout and the inline layout.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            ErrorCode = count;
            stream.Read(out FileResult);
            if (!String.IsNullOrWhiteSpace(FileResult))
            {
                // If the named file does not exist, nothing more is read. FeatureInfoList and
                // FeatureIds then keep whatever they held before.
                if (System.IO.File.Exists(FileResult))
                {
                    // Features from the file are appended to whatever FeatureInfoList already
                    // holds. This path does not clear the list first.
                    using (BinaryReader reader = new BinaryReader(File.OpenRead(FileResult)))
                    {
                        BinaryStream featStream = new BinaryStream();
                        var featCount = reader.ReadInt32();
                        for (int i = 0; i < featCount; ++i)
                        {
                            // Each feature's bytes are loaded into the scratch stream at position
                            // 0, with TotalSize set to that length. FeatureInfo.Decode then reads
                            // only that one feature.
                            featStream.Seek(0, SeekOrigin.Begin);
                            var size = reader.ReadInt32();
                            featStream.TotalSize = size;
                            reader.Read(featStream.Data, 0, size);
                            FeatureInfo info = new FeatureInfo();
                            info.Decode(featStream);
                            m_featureInfoList.Add(info);
                        }

                        // This int is the pair count that Encode wrote before the length.
                        // Zero means there are no id pairs and nothing more follows.
                        var pairCount = reader.ReadInt32();
                        if (pairCount == 0)
                        {
                            FeatureIds = null;
                        }
                        else
                        {
                            featStream.Seek(0, SeekOrigin.Begin);
                            var size = reader.ReadInt32();
                            featStream.TotalSize = size;
                            reader.Read(featStream.Data, 0, size);
                            // Reads the copy of the pair count stored at the start of the block.
                            // This moves the stream past it, and the loop below counts with
                            // pairCount taken from the file.
                            featStream.Read(out count);

                            if (FeatureIds != null)
                            {
                                FeatureIds.Clear();
                            }
                            else
                            {
                                FeatureIds = new List<KeyValuePair<string, List<int>>>(pairCount);
                            }

                            for (int i = 0; i < pairCount; ++i)
                            {
                                String objectId;
                                featStream.Read(out objectId);
                                int indexCount;
                                featStream.Read(out indexCount);
                                int index;
                                List<int> indexes = new List<int>();
                                for (int j = 0; j < indexCount; ++j)
                                {
                                    featStream.Read(out index);
                                    indexes.Add(index);
                                }
                                FeatureIds.Add(new KeyValuePair<string, List<int>>(objectId, indexes));
                            }

                        }
                    }
                    // The file is deleted once it has been read, so the same side file can be
                    // decoded only once.
                    File.Delete(FileResult);
                    return;
                }

            }
            else 
            {
                // The inline path clears FeatureInfoList before appending count decoded features.
                stream.Read(out count);
                m_featureInfoList.Clear();
                for (int i = 0; i < count; ++i)
                {
                    FeatureInfo info = new FeatureInfo();
                    info.Decode(stream);
                    m_featureInfoList.Add(info);
                }

                int pairCount;
                stream.Read(out pairCount);
                // Zero pairs set FeatureIds to null. Otherwise an existing list is cleared and
                // reused, or a new one is created with capacity pairCount, and each key is read
                // with its index list.
                if (pairCount == 0)
                {
                    FeatureIds = null;
                }
                else
                {
                    if (FeatureIds != null)
                    {
                        FeatureIds.Clear();
                    }
                    else
                    {
                        FeatureIds = new List<KeyValuePair<string, List<int>>>(pairCount);
                    }

                    for (int i = 0; i < pairCount; ++i)
                    {
                        String objectId;
                        stream.Read(out objectId);
                        int indexCount;
                        stream.Read(out indexCount);
                        int index;
                        List<int> indexes = new List<int>();
                        for (int j = 0; j < indexCount; ++j)
                        {
                            stream.Read(out index);
                            indexes.Add(index);
                        }
                        FeatureIds.Add(new KeyValuePair<string, List<int>>(objectId, indexes));
                    }
                    
                }
            }
        }
    }
}
