namespace Cyvovo.Novapoint.Service.Geometry
{
    using Streaming;
    using System.Collections.Generic;

    ///<summary>Class used to describe a texture.</summary>
    public class Texture : IStreaming
    {
        #region Properties

        /// <summary>
        /// Sums the sizes of the fields in the order Encode writes them, so any new field in Encode
        /// or Decode needs a matching line here.
        /// </summary>
        public int StreamSize
        {
            get
            {
                var size = DataSize.SizeOf(m_uri);
                size += DataSize.SizeOf(m_coordinates);
                size += DataSize.SizeOf(m_indexes);
                size += Center.StreamSize;
                // Five doubles are written after Center: rotation, scale x, scale y, translate x
                // and translate y. Each has the same size as m_rotation.
                size += 5 * DataSize.SizeOf(m_rotation);
                // Each of the two repeat flags counts as one byte.
                size += 2; // m_repeatS and m_repeatT

                return size;
            }
        }

        ///<summary>Gets or sets the path to the texture file.</summary>
        public string Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        ///<summary>Gets the point coordinates used to transform the texture.</summary>
        public List<NDAPI_Point> Coordinates
        {
            get { return m_coordinates; }
        }

        ///<summary>Adds a coordinate to the list of coordinates used to transform the texture.</summary>
        public void AddCoordinate(double x, double y)
        {
            // Always appends, so repeated calls build up the list in call order.
            m_coordinates.Add(new NDAPI_Point(x, y));
        }

        ///<summary>Gets the indexes used to transform the texture.</summary>
        public List<uint> Indexes
        {
            get { return m_indexes; }
        }

        ///<summary>Gets or sets the center.</summary>
        public NDAPI_Point Center = new NDAPI_Point(0, 0);

        ///<summary>Gets or sets the texture rotation (in degrees).</summary>
        public double Rotation
        {
            get { return m_rotation; }
            set { m_rotation = value; }
        }

        ///<summary>Gets or sets the scale in x.</summary>
        public double ScaleX
        {
            get { return m_scaleX; }
            set { m_scaleX = value; }
        }

        ///<summary>Gets or sets the scale in y.</summary>
        public double ScaleY
        {
            get { return m_scaleY; }
            set { m_scaleY = value; }
        }

        ///<summary>Gets or sets the translation in x.</summary>
        public double TranslateX
        {
            get { return m_translateX; }
            set { m_translateX = value; }
        }

        ///<summary>Gets or sets the translation in y.</summary>
        public double TranslateY
        {
            get { return m_translateY; }
            set { m_translateY = value; }
        }

        ///<summary>Gets or sets if it is to repeat s.</summary>
        public bool RepeatS
        {
            get { return m_repeatS; }
            set { m_repeatS = value; }
        }

        ///<summary>Gets or sets if it is to repeat t.</summary>
        public bool RepeatT
        {
            get { return m_repeatT; }
            set { m_repeatT = value; }
        }
        #endregion

        #region members

        /// <summary>
        /// The defaults give an identity transform (scale 1, no rotation or translation) with
        /// repeat on in both directions.
        /// </summary>
        private string m_uri = string.Empty;
        private List<NDAPI_Point> m_coordinates = new List<NDAPI_Point>();
        private List<uint> m_indexes = new List<uint>();
        private double m_rotation;
        private double m_scaleX = 1.0;
        private double m_scaleY = 1.0;
        private double m_translateX;
        private double m_translateY;
        private bool m_repeatS = true;
        private bool m_repeatT = true;
        #endregion

        #region Encode/Decode IStreaming

        /// <summary>
        /// The field order here is the wire format, and Decode must read the fields back in exactly
        /// this order.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_uri);
            int size = m_coordinates.Count;
            // A count prefix lets Decode know how many points follow. An empty list writes only
            // the count 0.
            stream.Write(size);
            foreach (var item in m_coordinates)
            {
                item.Encode(stream);
            }

            size = m_indexes.Count;
            stream.Write(size);
            foreach (var item in m_indexes)
            {
                stream.Write(item);
            }

            Center.Encode(stream);

            stream.Write(m_rotation);
            stream.Write(m_scaleX);
            stream.Write(m_scaleY);
            stream.Write(m_translateX);
            stream.Write(m_translateY);
            // RepeatT is written before RepeatS. Decode reads them in the same order, so swapping
            // only one side would exchange the two flags.
            stream.Write(m_repeatT);
            stream.Write(m_repeatS);
        }

        /// <summary>
        /// The lists are cleared before reading, so decoding into an existing instance replaces its
        /// contents rather than appending to them.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int size = 0;
            stream.Read(out m_uri);
            stream.Read(out size);
            m_coordinates.Clear();
            for (int i = 0; i < size; i++)
            {
                // Points are read through the Geometry factory and cast. The stream must therefore
                // hold each point in the form that factory expects.
                m_coordinates.Add((NDAPI_Point)Geometry.CreateFromStream(stream));
            }

            stream.Read(out size);
            m_indexes.Clear();
            for (int i = 0; i < size; i++)
            {
                uint item = 0;
                stream.Read(out item);
                m_indexes.Add(item);
            }

            // Center is replaced with a new object instead of being decoded in place.
            Center = (NDAPI_Point)Geometry.CreateFromStream(stream);

            stream.Read(out m_rotation);
            stream.Read(out m_scaleX);
            stream.Read(out m_scaleY);
            stream.Read(out m_translateX);
            stream.Read(out m_translateY);
            stream.Read(out m_repeatT);
            stream.Read(out m_repeatS);
        }

        #endregion Encode/Decode IStreaming

        #region Static helper methods

        /// <summary>
        /// Returns the serialized data size in bytes.
        /// </summary>
        /// <param name="texture">Texture to check data size (can be null).</param>
        public static int CalcStreamSize(Texture texture)
        {
            // The one-byte flag is always counted, even when texture is null, so a null texture
            // costs exactly 1 byte.
            var size = 1;   // flag to indicate that is null
            if (texture != null)
            {
                size += texture.StreamSize;
            }

            return size;
        }

        /// <summary>
        /// Encodes a Texture to the stream. Null values can be transmitted.
        /// </summary>
        /// <param name="texture">Texture to encode (can be null).</param>
        /// <param name="stream">Stream target.</param>
        public static void WriteToStream(Texture texture, BinaryStream stream)
        {
            // The flag is true when the texture is null. This inverted sense must stay the same in
            // CreateFromStream.
            bool flag = texture == null;
            stream.Write(flag);
            if (!flag)
            {
                texture.Encode(stream);
            }
        }

        /// <summary>
        /// Creates a texture and populate its internal state with the stream. Null values can be returned.
        /// </summary>
        /// <param name="stream">Stream source.</param>
        /// <returns>A new Texture or a null value.</returns>
        public static Texture CreateFromStream(BinaryStream stream)
        {
            bool flag = false;
            stream.Read(out flag);
            // A false flag means a texture follows. A true flag means null, and no further bytes
            // are read.
            if (!flag)   // check it is not null
            {
                var texture = new Texture();
                texture.Decode(stream);
                return texture;
            }

            return null;
        } 
        #endregion
    }
}
