/*
 * Carries a multi-surface feature over a binary stream, together with its result: mode, task and
 * database GUIDs, object id, key/value attributes, TIN surface patches and an update mode. Each
 * list is written as a count followed by its items. Decode reads everything back in the same order
 * and clears both lists first, so a reused command holds only the decoded entries. A blank GUID
 * string leaves the matching GUID property unchanged.
 */
using System;
using System.Collections.Generic;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Indlaesning af Novapoint ovende multi-surface objekt der USKAL indeholder TIN-wires i DB.
    /// En UpdateSurfaceTriangleCommand vil vaere foerst.
    /// </summary>
    public class MultiSurfaceTinPatchFeatureCommand : NovapointCommandBase
    {
        #region Fields

        /// <summary>
        /// Hvilke features der skal indlæset fra Novapoint.
        /// </summary>
        public int Mode { get; set; }
        /// <summary>
        /// Task guid
        /// </summary>
        public Guid TaskGUID { get; set; }
        /// <summary>
        /// Database guid
        /// </summary>
        public Guid DBGUID { get; set; }
        /// <summary>
        /// Novapoint ObjectId
        /// </summary>
        public long ObjectId { get; set; }
        /// <summary>
        /// Attributter
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes { get; set; } = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
        /// <summary>
        /// TIN-overflader
        /// </summary>
        public List<TinSurfaceWithInnerBoundaries> TinSurfacePatches { get; set; } = new List<TinSurfaceWithInnerBoundaries>();
        /// <summary>
        /// Bestemmer hvilken opdateringsmetode, der skal benyttes, når den eksisterende 
        /// Novapoint-feature skal opdateres med en ny geometri.
        /// </summary>
        public int UpdateMode { get; set; }

        /// <summary>
        /// Readonly, so the result instance is never replaced, only filled in place by Decode.
        /// </summary>
        private readonly MultiSurfaceTinPatchFeatureCommandResult m_result = new MultiSurfaceTinPatchFeatureCommandResult();
        #endregion


        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.MULTISURFACE_TINPATCH_FEATURE;

        #region Implementering af IStreaming
        /// <inheritdoc />
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Mode);
            // GUIDs are sent as strings; Decode skips parsing a null, empty or whitespace string
            // instead of throwing.
            stream.Write(TaskGUID.ToString());
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            // The count prefix tells Decode how many pairs follow; for example, two attributes are
            // written as 2, key1, value1, key2, value2.
            stream.Write(Attributes.Count);
            foreach (var attr in Attributes)
            {
                stream.Write(attr.Key);
                stream.Write(attr.Value);
            }
            stream.Write(TinSurfacePatches.Count);
            foreach (var tinSurface in TinSurfacePatches)
            {
                // Each patch writes its own layout; Decode creates a fresh
                // TinSurfaceWithInnerBoundaries for each counted entry and lets it read that
                // layout back.
                tinSurface.Encode(stream);
            }
            // UpdateMode comes after both variable-length lists, so a reader can reach it only
            // after consuming both lists completely.
            stream.Write(UpdateMode);
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            int a;
            stream.Read(out a); Mode = a;
            string g;
            stream.Read(out g);
            // taskguid
            if (!string.IsNullOrWhiteSpace(g))
            {
                // With a blank string, TaskGUID keeps its value from before Decode, which is
                // Guid.Empty on a new command.
                TaskGUID = new System.Guid(g);
            }
            // dbguid
            stream.Read(out g);
            // The same blank-string rule applies to the database GUID.
            if (!string.IsNullOrWhiteSpace(g))
            {
                DBGUID = new System.Guid(g);
            }

            long objectId;
            stream.Read(out objectId); ObjectId = objectId;
            // Clearing first makes decoding into a reused command replace the attributes instead
            // of appending to them.
            Attributes.Clear();
            int attrLen;
            stream.Read(out attrLen);
            int count;
            for (var i = 0; i < attrLen; i++)
            {
                string key, value;
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new System.Collections.Generic.KeyValuePair<string, string>(key, value));
            }
            TinSurfacePatches.Clear();
            stream.Read(out count);
            for (var i = 0; i < count; i++)
            {
                var tinSurface = new TinSurfaceWithInnerBoundaries();
                tinSurface.Decode(stream);
                TinSurfacePatches.Add(tinSurface);
            }
            stream.Read(out a); UpdateMode = a;
            // The result is read last, matching Encode.
            m_result.Decode(stream);
        }

        #endregion


    }
}
