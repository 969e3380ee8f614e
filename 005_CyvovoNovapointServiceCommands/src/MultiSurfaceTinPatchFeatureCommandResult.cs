using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Resulatet at indlaesning af multi-surface objekt der KAN indeholder TIN-wires i DB.
    /// </summary>
    public class MultiSurfaceTinPatchFeatureCommandResult : ICommandResult
    {
        #region Fields
        /// <summary>
        /// Attributter
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes { get; set; } = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// TIN-overflader
        /// </summary>
        public List<TinSurfaceWithInnerBoundaries> TinSurfacePatches { get; set; } = new List<TinSurfaceWithInnerBoundaries>();

        /// <summary>
        /// Fejkode fra Novapoint API
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Novapoint ObjectId
        /// </summary>
        public long ObjectId { get; set; }

        /// <summary>
        /// Type id
        /// </summary>
        public long TypeId { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public long Version { get; set; }
        #endregion

        /// <inheritdoc />
        public MultiSurfaceTinPatchFeatureCommandResult()
        {
            // -100 marks a result the service never filled in; any decoded value replaces it.
            ErrorCode = -100; // Intial kode for ikke kald og den faktiske service
        }


        #region Implementering af IStreaming

        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            // The result leads with the error code, then three longs: ObjectId, TypeId, Version.
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
            stream.Write(Attributes.Count);
            foreach (var attr in Attributes)
            {
                stream.Write(attr.Key);
                stream.Write(attr.Value);
            }
            stream.Write(TinSurfacePatches.Count);
            foreach (var tinSurface in TinSurfacePatches)
            {
                tinSurface.Encode(stream);
            }
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            int a;
            stream.Read(out a); ErrorCode = a;
            long objectId;
            stream.Read(out objectId); ObjectId = objectId;
            // One long temporary is reused; the read order alone maps the values to TypeId and
            // then Version.
            stream.Read(out objectId); TypeId = objectId;
            stream.Read(out objectId); Version = objectId;
            int count;
            // Both lists are cleared, so decoding into a reused result replaces what is there.
            Attributes.Clear();
            TinSurfacePatches.Clear();
            stream.Read(out count);
            for (var i = 0; i < count; i++)
            {
                string key, value;
                stream.Read(out key);
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }
            stream.Read(out count);

            for (var i = 0; i < count; i++)
            {
                var tinSurface = new TinSurfaceWithInnerBoundaries();
                tinSurface.Decode(stream);
                TinSurfacePatches.Add(tinSurface);
            }
        }

        #endregion


    }
}
