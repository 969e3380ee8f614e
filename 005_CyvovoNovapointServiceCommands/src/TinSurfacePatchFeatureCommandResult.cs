/*
 * Holds the reply to a surface patch command: an error code, three long values for object id, type
 * id and version, and the same geometry lists that the command carries. Encode writes ErrorCode,
 * ObjectId, TypeId and Version first, then each list as a count followed by its items, with inner
 * boundaries written as a ring count and each ring prefixed by its own point count. Decode reads
 * everything back in exactly that order into the existing lists. Unlike the command, the reply
 * carries no mode, GUIDs or UpdateMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	/// <summary>
	/// Command result.
	/// </summary>
	public class TinSurfacePatchFeatureCommandResult : ICommandResult
	{
		/// <summary>
		/// ErrorCode starts at -100 and keeps that value until a handler sets it or Decode reads
		/// one in. The lists start empty so that Encode can read their counts.
		/// </summary>
		public TinSurfacePatchFeatureCommandResult()
		{
            Attributes = new List<KeyValuePair<string, string>>();
            Boundary = new List<Point>();
            InnerBoundaries = new List<List<Point>>();
            Vertexes = new List<Point>();
            Index = new List<int>();
            ErrorCode = -100;
		}


		/// <summary>
		/// Encode command in binary format.
		/// </summary>
		/// <param name="stream">Stream to write encdoded data to.</param>
		public void Encode(BinaryStream stream)
		{
			// The four scalar fields must stay first and in this order because Decode reads them
			// by position.
			stream.Write(ErrorCode);
			stream.Write(ObjectId);
			stream.Write(TypeId);
			stream.Write(Version);

            stream.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> attribute in Attributes)
            {
                stream.Write(attribute.Key);
                stream.Write(attribute.Value);
            }

            stream.Write(Boundary.Count);
            foreach (Point p in Boundary)
            {
                p.Encode(stream);
            }
            
            // Each ring is written as its point count followed by its points, so an empty ring
            // costs only a zero count.
            stream.Write(InnerBoundaries.Count);
            foreach(List<Point> interior in InnerBoundaries)
            {
                stream.Write(interior.Count);
                foreach(Point p in interior)
                {
                    p.Encode(stream);
                }
            }
            
            stream.Write(Vertexes.Count);
            foreach (Point p in Vertexes)
            {
                p.Encode(stream);
            }

            stream.Write(Index.Count);
            foreach (int i in Index)
            {
                stream.Write(i);
            }


        }

		/// <summary>
		/// Decode command from binary stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		public void Decode(BinaryStream stream)
		{
			int errorCode;
			stream.Read(out errorCode);
			this.ErrorCode = errorCode;

			// One long local is reused for all three values, and each value is copied to its
			// property before the next read.
			long featureId;
			stream.Read(out featureId);
			this.ObjectId = featureId;

			stream.Read(out featureId);
			this.TypeId = featureId;

			stream.Read(out featureId);
			this.Version = featureId;

            int count;
            Attributes.Clear();
            // The errorCode local is reused here as the attribute count. ErrorCode was already
            // stored, so the property is not changed.
            stream.Read(out errorCode);
            for(int i = 0 ; i< errorCode; ++i)
            {
                string sKey;
                string sValue;
                stream.Read(out sKey);
                stream.Read(out sValue);
                Attributes.Add(new KeyValuePair<string, string>(sKey, sValue));
            }

            // Each list is cleared first, so a second Decode into this object replaces its
            // geometry instead of adding to it.
            Boundary.Clear();
            stream.Read(out count);
            for (int i = 0; i< count; ++i)
            {
                Point p = new Point();
                p.Decode(stream);
                Boundary.Add(p);
            }

            InnerBoundaries.Clear();
            int interiorCount;
            stream.Read(out interiorCount);
            // For each ring the point count is read first, then that many points are decoded into
            // a new list.
            for (int i = 0; i < interiorCount; ++i)
            {
                int pointCount;
                stream.Read(out pointCount);
                List<Point> interior = new List<Point>();
                for (int j = 0; j < pointCount; ++j)
                {
                    Point p = new Point();
                    p.Decode(stream);
                    interior.Add(p);
                }
                InnerBoundaries.Add(interior);
            }

            Vertexes.Clear();
            stream.Read(out count);
            for(int i = 0; i < count; i++)
            {
                Point p = new Point();
                p.Decode(stream);
                Vertexes.Add(p);
            }

            // The index list is read last because nothing follows it in this result's layout.
            Index.Clear();
            stream.Read(out count);
            for(int i = 0;i < count; i++)
            {
                int index;
                stream.Read(out index);
                Index.Add(index);
            }
		}

		/// <summary>
		/// Error code as expected from inner code.
		/// </summary>
		public int ErrorCode { get; set; }

		/// <summary>
		/// Feature id.
		/// </summary>
		public long ObjectId { get; set; }

        /// <summary>
        /// Type Id
        /// </summary>
        public long TypeId { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public long Version { get; set; }

        /// <summary>
        /// Kept as a list of pairs so that duplicate keys and their order survive a round trip.
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes { get; set; }

        /// <summary>
        /// Boutdary for integrate with Prosite
        /// </summary>
        public List<Point> Boundary { get; set; }

        public List<List<Point>> InnerBoundaries { get; set; }

        public List<Point> Vertexes { get; set; }

        public List<int> Index { get; set; }
    }
}
