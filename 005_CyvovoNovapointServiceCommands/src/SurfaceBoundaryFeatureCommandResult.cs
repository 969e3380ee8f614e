/*
 * Carries the outcome of a surface boundary feature request: the error code, the object, type and
 * version ids, the attributes and the boundaries. Encode and Decode share one fixed layout: an int
 * error code, three longs, counted key/value pairs, then counted SurfaceBoundary entries. A change
 * on one side must be made at the same place on the other.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Result of a command <see cref="SurfaceBoundaryFeatureCommand"/>
    /// </summary>
    public class SurfaceBoundaryFeatureCommandResult : ICommandResult, IStreaming
    {
        #region Ctor
        /// <inheritdoc />
        public SurfaceBoundaryFeatureCommandResult()
        {
            // -100 remains until Decode reads the code; ObjectId, TypeId and Version keep the long
            // default of 0.
            ErrorCode = -100;
            Attributes = new List<KeyValuePair<string, string>>();
            // Both lists start empty, never null, so Encode can take their counts directly.
            SurfaceBoundaries = new List<SurfaceBoundary>();
        }
        #endregion Ctor

        #region Properties
        /// <summary>
        /// Error code, nominal = 0;
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>Feature object Id.</summary>
        public long ObjectId { get; set; }

        /// <summary>Type id.</summary>
        public long TypeId { get; set; }

        /// <summary>Feature version.</summary>
        public long Version { get; set; }

        /// <summary>List of attributes of the feature.</summary>
        public List<KeyValuePair<string, string>> Attributes { get; set; }

        /// <summary>Surface boundaries.</summary>
        public List<SurfaceBoundary> SurfaceBoundaries { get; set; }
        #endregion Properties

        #region Streaming
        /// <inheritdoc />
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);

            // Two attributes stream as 2, key1, value1, key2, value2.
            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> a in Attributes)
            {
                stream.Write(a.Key);
                stream.Write(a.Value);
            }

            // Each boundary encodes itself; only its count is written here.
            stream.Write(SurfaceBoundaries.Count);
            foreach (SurfaceBoundary sb in SurfaceBoundaries)
            {
                sb.Encode(stream);
            }
        }

        /// <inheritdoc />
        public void Decode(BinaryStream stream)
        {
            stream.Read(out int tmpInt);
            ErrorCode = tmpInt;
            // The three ids share one long temporary and are read in the order they were written.
            stream.Read(out long tmpLong);
            ObjectId = tmpLong;
            stream.Read(out tmpLong);
            TypeId  = tmpLong;
            stream.Read(out tmpLong);
            Version = tmpLong;

            // Attributes and boundaries are cleared before decoding.
            Attributes.Clear();
            {
                // The braces scope n to the attribute loop.
                stream.Read(out int n);
                for (int i = 0; i < n; ++i)
                {
                    stream.Read(out string key);
                    stream.Read(out string value);
                    Attributes.Add(new KeyValuePair<string, string>(key, value));
                }
            }

            SurfaceBoundaries.Clear();
            // tmpInt, which first held the error code, now holds the boundary count.
            stream.Read(out tmpInt);
            {
                for (int i = 0; i < tmpInt; ++i)
                {
                    var sb = new SurfaceBoundary();
                    // Every boundary is decoded into a new instance before it is added.
                    sb.Decode(stream);
                    SurfaceBoundaries.Add(sb);
                }
            }
        }
        #endregion Streaming
    }
}
