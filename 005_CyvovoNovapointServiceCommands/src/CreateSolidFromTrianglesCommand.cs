/*
 * Sends a task GUID, a list of point lists and string attributes to build a solid, and receives
 * the created object's 64-bit id and an error code. Encode writes the base header, the GUID text,
 * the nested point lists, the attributes and finally the result. Decode mirrors that sequence
 * exactly. Each point serializes itself through its own Encode and Decode methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Commands;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateSolidFromTrianglesCommand : NovapointCommandBase
    {
        public CreateSolidFromTrianglesCommand()
            : base()
        {
            this.TaskGUID = Guid.Empty;
            // The lists are created here so Encode can count them and Decode can clear them on a
            // fresh instance.
            Triangles = new List<List<Point>>();
            Attributes = new List<KeyValuePair<string, string>>();
        }

        public Guid TaskGUID { get; set; }

        /// <summary>
        /// Each inner list is one triangle's points. The stream carries a separate count for every
        /// inner list, so the format itself does not fix how many points a triangle has.
        /// </summary>
        public List<List<Point>> Triangles { get; set; }

        public List<KeyValuePair<string, string>> Attributes { get; set; }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        private CreateSolidFromTrianglesCommandResult m_result = new CreateSolidFromTrianglesCommandResult();
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.CREATE_SOLID_FROM_TRIANGLES; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.TaskGUID.ToString());

            // The layout is the outer count, then for each triangle its point count followed by
            // its points. Two triangles of three points are written as 2, 3, p, p, p, 3, p, p, p.
            stream.Write(this.Triangles.Count);
            foreach (List<Point> triangle in Triangles)
            {
                stream.Write(triangle.Count);
                foreach (Point point in triangle)
                {
                    point.Encode(stream);
                }
            }

            stream.Write(this.Attributes.Count);
            foreach (KeyValuePair<string, string> attr in Attributes)
            {
                stream.Write(attr.Key);
                stream.Write(attr.Value);
            }

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string gString;
            stream.Read(out gString);
            this.TaskGUID = new Guid(gString);

            // Clearing first makes a decode into a reused command replace the old geometry instead
            // of appending to it.
            this.Triangles.Clear();
            int tcSize;
            stream.Read(out tcSize);
            for (int i = 0; i < tcSize; i++)
            {
                int triSize;
                stream.Read(out triSize);
                var points = new List<Point>();
                for (int j = 0; j < triSize; j++)
                {
                    var point = new Point();
                    point.Decode(stream);
                    points.Add(point);
                }
                Triangles.Add(points);
            }

            // The same key and value locals are reused on every pass, because each iteration reads
            // fresh values before constructing its pair.
            string key, value;
            this.Attributes.Clear();
            int attrSize;
            stream.Read(out attrSize);
            for (int i = 0; i < attrSize; i++)
            {
                stream.Read(out key);
                stream.Read(out value);

                this.Attributes.Add(new KeyValuePair<string, string>(key, value));
            }
            m_result.Decode(stream);
        }
    }

    public class CreateSolidFromTrianglesCommandResult : ICommandResult
    {
        private int m_ErrorCode = -1;

        /// <summary>
        /// The constructor sets the error code to 0 and the object id to 0, so a new result reports
        /// 0 and id 0 until it is filled in.
        /// </summary>
        public CreateSolidFromTrianglesCommandResult()
            : base()
        {
            m_ErrorCode = 0;
            ObjectId = 0;
        }

        /// <summary>
        /// The object id is written before the error code, and Decode reads them in that same
        /// order.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ObjectId);
            stream.Write(this.m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ObjectId);
            stream.Read(out m_ErrorCode);
        }

        private Int64 m_ObjectId = 0;
        // The ObjectId of the created solid
        public Int64 ObjectId
        {
            get { return m_ObjectId; }
            set { m_ObjectId = value; }
        }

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
    }
}
