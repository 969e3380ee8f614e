/*
 * Carries a surface patch request with its attributes, outer boundary, inner boundary rings,
 * vertex points and an integer index list, and writes it to or reads it from a BinaryStream.
 * Encode and Decode must keep the same field order: Mode, task GUID text, DB GUID text, ObjectId,
 * then each list as a count followed by its items, then UpdateMode, and last the attached result.
 * Point encodes and decodes itself. The result object is created once and reused on every Decode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
	/// <summary>
	/// Command class.
	/// </summary>
	public class TinSurfacePatchFeatureCommand : NovapointCommandBase
	{
        private TinSurfacePatchFeatureCommandResult m_result = null;

		/// <summary>
		/// Every list starts empty rather than null because Encode reads Count on each one, so
		/// assigning null through a setter would make Encode throw.
		/// </summary>
		public TinSurfacePatchFeatureCommand()
		{
            Attributes = new List<KeyValuePair<string, string>>();
            Boundary = new List<Point>();
            InnerBoundaries = new List<List<Point>>();
            Vertexes = new List<Point>();
            Index = new List<int>();
            m_result = new TinSurfacePatchFeatureCommandResult();
		}

        /// <summary>
		/// Invoke command via given invoker.
		/// </summary>
		/// <param name="invokerStrategy">Invoker to use.</param>
		public override void Invoke(ICommandInvokerStrategy invokerStrategy)
		{
			invokerStrategy.Invoke(this);
		}

		/// <summary>
		/// Command result.
		/// </summary>
		public override ICommandResult Result
		{
			get { return m_result; }
		}

		/// <summary>
		/// Unique command id.
		/// </summary>
		public override CommandIds CommandId
		{
			get { return CommandIds.TIN_SURFACE_PATCH_FEATURE; }
		}

		/// <summary>
		/// Encode command in binary format.
		/// </summary>
		/// <param name="stream">Stream to write encdoded data to.</param>
		public override void Encode(BinaryStream stream)
		{
			base.Encode(stream);
            stream.Write(Mode);
            // The GUIDs are written as strings, so Decode must parse them back rather than read a
            // binary Guid.
            stream.Write(this.TaskGUID.ToString());
            stream.Write(this.DBGUID.ToString());
            stream.Write(ObjectId);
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
            
            // Inner rings use nested counts: two rings of 3 and 4 points write 2, then 3 and three
            // points, then 4 and four points.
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

            // UpdateMode follows the index list and comes before the result, and Decode reads it
            // at the same position.
            stream.Write(UpdateMode);

            // The result's fields follow the command's own fields, so a reader must decode the
            // whole command before it can reach the result.
            m_result.Encode(stream);
		}

		/// <summary>
		/// Decode command from binary stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		public override void Decode(BinaryStream stream)
		{
			base.Decode(stream);

            string sGUID;
            int mode;
            stream.Read(out mode);
            Mode = mode;

			stream.Read(out sGUID);
            // A blank or whitespace-only string leaves TaskGUID at its current value, which is
            // Guid.Empty on a new instance. Any other text that is not a GUID makes the Guid
            // constructor throw.
            if (!String.IsNullOrWhiteSpace(sGUID))
            {
                TaskGUID = new Guid(sGUID);
            }

            stream.Read(out sGUID);
            // The same blank-string rule applies to DBGUID.
            if (!String.IsNullOrWhiteSpace(sGUID))
            {
                DBGUID = new Guid(sGUID);
            }
            
            long ObjectID;
            stream.Read(out ObjectID);
            this.ObjectId = ObjectID;

            int count;

            // Each list is cleared before it is filled, so decoding into a reused instance
            // replaces its contents rather than appending to them. Attributes is a list of pairs,
            // so duplicate keys and their order are kept as read.
            Attributes.Clear();
            stream.Read(out count);
            for(int i = 0 ; i< count; ++i)
            {
                string sKey;
                string sValue;
                stream.Read(out sKey);
                stream.Read(out sValue);
                Attributes.Add(new KeyValuePair<string, string>(sKey, sValue));
            }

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
            // a new list that is added as one ring.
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

            Index.Clear();
            stream.Read(out count);
            for(int i = 0;i < count; i++)
            {
                int index;
                stream.Read(out index);
                Index.Add(index);
            }
            
            // The count variable is reused here to hold the UpdateMode integer.
            stream.Read(out count);
            UpdateMode = count;

            // The result is decoded into the existing result object, and its fields are
            // overwritten.
            m_result.Decode(stream);
		}

        /// <summary>
        /// Written as an int right after the base command data. Its values are not interpreted
        /// anywhere in this class.
        /// </summary>
        public int Mode
        {
            get;
            set;
        }
		public Guid TaskGUID {get;set;}

        public Guid DBGUID { get; set; }

        public long ObjectId { get; set; }

        /// <summary>
        /// Written in list order, with the key string followed by the value string.
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes { get; set; }

        /// <summary>
        /// Boundary for integrate with ProSite
        /// </summary>
        public List<Point> Boundary { get; set; }

        public List<List<Point>> InnerBoundaries { get; set; }

        public List<Point> Vertexes { get; set; }

        public List<int> Index { get; set; }

        public int UpdateMode
        {
            get;
            set;
        }
	}
}
