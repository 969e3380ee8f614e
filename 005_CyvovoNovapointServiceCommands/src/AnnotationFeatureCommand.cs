/*
 * Builds, invokes and serializes an annotation feature request together with its reply, which is a
 * separate result object holding the same annotation fields plus an error code, type id and
 * version. The command writes the base fields, then its own scalars, four count-prefixed lists,
 * three geometry objects, and finally its embedded result, so one BinaryStream carries both
 * request and reply. Decode reads in exactly that order into the existing instance. Invoke hands
 * the command to a strategy object, and the reply that strategy produces is read back through
 * Result, which returns the same result object that Encode and Decode carry.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System;
    using System.Collections.Generic;
    using Cyvovo.Novapoint.Service.Streaming;

    ///<summary> Annotation feature command</summary>
    public class AnnotationFeatureCommand : NovapointCommandBase
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so Result, Encode and Decode always
        /// work on this same object, which forms the trailing part of every encoded command.
        /// </summary>
        private AnnotationFeatureCommandResult m_result;

        ///<summary>AnnotationFeatureCommand constructor.</summary>
        public AnnotationFeatureCommand()
            : base()
        {
            // These defaults leave every list and geometry object non-null, because Encode reads
            // Count on each list and calls Encode on each object, and Decode fills the existing
            // instances in place.
            TextList = new List<string>();
            Font = string.Empty;
            Height = 1.0;
            Width = 1.0;
            Blocking = 1;
            ReferenceScale = 1;
            AnnotationOn = true;
            SymbolMode = true;
            Attributes = new List<KeyValuePair<string, string>>();
            RepresentationPoint = new Point();
            InsertionPoints = new List<Point>();
            ShiftSet = new List<double>();
            Polyline = new Polyline();
            Leader = new Polyline();
            TextRefX = HorizontalAlignment.HALIGN_LEFT_T;
            TextRefY = VerticalAlignment.VALIGN_BASE_T;
            m_result = new AnnotationFeatureCommandResult();
        }

        ///<summary>Command invoke.</summary>
        ///<param name="invokerStrategy">Command invoke strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // Double dispatch: the strategy picks its handler from the concrete type of this
            // command, and that handler fills in m_result.
            invokerStrategy.Invoke(this);
        }

        ///<summary>Annotation feature command.</summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        ///<summary>Command Id.</summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.ANNOTATION_FEATURE; }
        }

        ///<summary>Mode.</summary>
        public int Mode { get; set; }

        ///<summary>Task GUID.</summary>
        public Guid TaskGUID { get; set; }
        ///<summary>Database GUID.</summary>
        public Guid DBGUID { get; set; }

        ///<summary>Object Id</summary>
        public long ObjectId { get; set; }

        ///<summary>Annotation text.</summary>
        public List<string> TextList { get; set; }
        ///<summary>Font style.</summary>
        public string Font { get; set; }
        ///<summary>Height of the annotation text.</summary>
        public double Height { get; set; }
        ///<summary>Width of the annotation text.</summary>
        public double Width { get; set; }
        ///<summary>Annotation blocking type (SDK Enum Annotation_Column_Blocking_Type).</summary>
        public int Blocking { get; set; }
        ///<summary>Annotation reference scale.</summary>
        public int ReferenceScale { get; set; }
        ///<summary>If annotations are to be resized (only valid when UpdateMode = MODE_CREATE and ReferenceScale=0).</summary>
        public bool AnnotationOn { get; set; }
        ///<summary>Annotation Symbol mode.</summary>
        public bool SymbolMode { get; set; }
        ///<summary>Horizontal alignment.</summary>
        public HorizontalAlignment TextRefX { get; set; }
        ///<summary>Vertical alignment.</summary>
        public VerticalAlignment TextRefY { get; set; }
        ///<summary>Task definition index for update</summary>
        public int UpdateMode { get; set; }

        ///<summary>Data attributes for annotation.</summary>
        public List<KeyValuePair<string, string>> Attributes { get; set; }
        ///<summary>Represent point.</summary>
        public Point RepresentationPoint { get; set; }
        ///<summary>Array of extra insertion point (Annotation Name).</summary>
        public List<Point> InsertionPoints { get; set; }

        ///<summary>Annotation shift info.</summary>
        public List<double> ShiftSet { get; set; }

        ///<summary>Annotation polyline</summary>
        public Polyline Polyline { get; set; }

        ///<summary>Annotation leader</summary>
        public Polyline Leader { get; set; }

        ///<summary>Encode the AnnotationFeatureCommand to stream</summary>
        public override void Encode(BinaryStream stream)
        {
            // The base class fields go first; Decode reads them back in the same position, so the
            // order of the writes below is the wire format.
            base.Encode(stream);

            stream.Write(Mode);
            // Each GUID is sent as its string form, and Decode turns it back with new
            // Guid(string).
            stream.Write(TaskGUID.ToString());
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(Font);
            stream.Write(Height);
            stream.Write(Width);
            stream.Write(Blocking);
            stream.Write(ReferenceScale);
            // Booleans travel as 16-bit values: true becomes 1 and false becomes 0.
            stream.Write(AnnotationOn ? (short)1 : (short)0);
            stream.Write(SymbolMode ? (short)1 : (short)0);
            // Both alignments are written as Int16, and Decode reads them back as short values
            // before casting them to the enum.
            stream.Write((Int16)TextRefX);
            stream.Write((Int16)TextRefY);
            // UpdateMode is the last scalar field; the result layout has no UpdateMode at all.
            stream.Write(UpdateMode);

            // Each list is written as its count followed by its items, so TextList ["A","B"]
            // becomes 2, "A", "B", and an empty list is just 0.
            stream.Write(TextList.Count);
            foreach (var text in TextList)
            {
                stream.Write(text);
            }

            stream.Write(InsertionPoints.Count);

            foreach (var point in InsertionPoints)
            {
                // Each Point writes its own layout, so the number of bytes per entry depends on
                // Point.Encode.
                point.Encode(stream);
            }

            stream.Write(Attributes.Count);
            foreach (var attribute in Attributes)
            {
                // Each pair is written as its key and then its value; because Attributes is a list
                // and not a dictionary, duplicate keys are kept and sent in list order.
                stream.Write(attribute.Key);
                stream.Write(attribute.Value);
            }

            stream.Write(ShiftSet.Count);
            foreach (var value in ShiftSet)
            {
                stream.Write(value);
            }

            // These three objects have no count prefix and are always present, so Decode always
            // reads exactly one of each.
            RepresentationPoint.Encode(stream);
            Polyline.Encode(stream);
            Leader.Encode(stream);
            // The result comes after all request fields, so a stream written here carries the
            // reply slot as well, whether or not it has been filled yet.
            m_result.Encode(stream);
        }

        ///<summary>Decode the AnnotationFeatureCommand from stream</summary>
        public override void Decode(BinaryStream stream)
        {
            // Every read must match the write at the same position in Encode; if one field is read
            // as the wrong type or out of order, every later field is misread.
            base.Decode(stream);

            int valueInt;
            double valueDouble;
            string value;
            short valueShort;
            stream.Read(out valueInt);
            Mode = valueInt;

            stream.Read(out value);
            // new Guid(string) throws a FormatException if the text is not a valid GUID string.
            TaskGUID = new Guid(value);

            stream.Read(out value);
            DBGUID = new Guid(value);

            long id;
            stream.Read(out id);
            ObjectId = id;

            string font;
            stream.Read(out font);
            Font = font;
            stream.Read(out valueDouble);
            Height = valueDouble;
            stream.Read(out valueDouble);
            Width = valueDouble;
            stream.Read(out valueInt);
            Blocking = valueInt;
            stream.Read(out valueInt);
            ReferenceScale = valueInt;
            stream.Read(out valueShort);
            // Only exactly 1 gives true; 0 or any other short value gives false.
            AnnotationOn = valueShort == 1;
            stream.Read(out valueShort);
            SymbolMode = valueShort == 1;
            stream.Read(out valueShort);
            // The short is cast straight to the enum, so a number with no named member is stored
            // unchanged.
            TextRefX = (HorizontalAlignment)valueShort;
            stream.Read(out valueShort);
            TextRefY = (VerticalAlignment)valueShort;
            stream.Read(out valueInt);
            UpdateMode = valueInt;

            // Clearing first means that decoding into a reused command replaces the old entries
            // instead of appending to them.
            TextList.Clear();
            stream.Read(out valueInt);
            int j;
            // The count comes first. With 0 or a negative count the loop does not run and the list
            // stays empty.
            for (j = 0; j < valueInt; j++)
            {
                // The local font is reused only as a buffer here; Font was already assigned above,
                // so these reads do not change it.
                stream.Read(out font);
                TextList.Add(font);
            }

            InsertionPoints.Clear();
            stream.Read(out valueInt);
            for (int i = 0; i < valueInt; i++)
            {
                // Each entry gets a new Point, so the list items are separate objects and none of
                // them shares state with RepresentationPoint.
                var point = new Point();
                point.Decode(stream);
                InsertionPoints.Add(point);
            }

            Attributes.Clear();
            stream.Read(out valueInt);
            string key;
            for (j = 0; j < valueInt; j++)
            {
                stream.Read(out key);
                stream.Read(out value);
                // Pairs are added in stream order, and a repeated key becomes a second entry.
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }

            ShiftSet.Clear();
            stream.Read(out valueInt);
            for (int i = 0; i < valueInt; i++)
            {
                stream.Read(out valueDouble);
                ShiftSet.Add(valueDouble);
            }

            // These objects are decoded in place rather than recreated, so they must still be the
            // non-null instances that the constructor set up.
            RepresentationPoint.Decode(stream);
            Polyline.Decode(stream);
            Leader.Decode(stream);
            // Reads the trailing reply section, which mirrors the last write in Encode.
            m_result.Decode(stream);
        }
    }

    ///<summary>Result for AnnotationCommand</summary>
    public class AnnotationFeatureCommandResult : ICommandResult
    {
        ///<summary>Constructor</summary>
        public AnnotationFeatureCommandResult()
        {
            // Until a reply is decoded or set, ErrorCode stays at -100. The other defaults match
            // those of the command, so Encode never meets a null list or object.
            ErrorCode = -100;
            TextList = new List<string>();
            Font = string.Empty;
            Height = 1.0;
            Width = 1.0;
            Blocking = 1;
            ReferenceScale = 1;
            AnnotationOn = true;
            SymbolMode = true;
            Attributes = new List<KeyValuePair<string, string>>();
            RepresentationPoint = new Point();
            InsertionPoints = new List<Point>();
            ShiftSet = new List<double>();
            Polyline = new Polyline();
            Leader = new Polyline();
            TextRefX = HorizontalAlignment.HALIGN_LEFT_T;
            TextRefY = VerticalAlignment.VALIGN_BASE_T;
        }

        ///<summary>Error Code of Command.</summary>
        public int ErrorCode { get; set; }

        ///<summary>Object Id</summary>
        public long ObjectId { get; set; }

        ///<summary>Database  type id</summary>
        public long TypeId { get; set; }

        /// <summary>
        /// Database change version
        /// </summary>
        public long Version { get; set; }

        ///<summary>Annotation text.</summary>
        public List<string> TextList { get; set; }
        ///<summary>Font style.</summary>
        public string Font { get; set; }
        ///<summary>Height of the annotation text.</summary>
        public double Height { get; set; }
        ///<summary>Width of the annotation text.</summary>
        public double Width { get; set; }
        ///<summary>Annotation blocking type (SDK Enum Annotation_Column_Blocking_Type).</summary>
        public int Blocking { get; set; }
        ///<summary>Annotation reference scale.</summary>
        public int ReferenceScale { get; set; }
        ///<summary>If annotations are to be resized (only valid when UpdateMode = MODE_CREATE and ReferenceScale=0).</summary>
        public bool AnnotationOn { get; set; }
        ///<summary>Annotation Symbol mode.</summary>
        public bool SymbolMode { get; set; }
        ///<summary>Horizontal alignment.</summary>
        public HorizontalAlignment TextRefX { get; set; }
        ///<summary>Vertical alignment.</summary>
        public VerticalAlignment TextRefY { get; set; }

        ///<summary>Data attributes for annotation.</summary>
        public List<KeyValuePair<string, string>> Attributes { get; set; }
        ///<summary>Represent point.</summary>
        public Point RepresentationPoint { get; set; }
        ///<summary>Array of extra insertion point (Annotation Name).</summary>
        public List<Point> InsertionPoints { get; set; }

        ///<summary>Annotation shift info.</summary>
        public List<double> ShiftSet { get; set; }

        ///<summary>Annotation polyline</summary>
        public Polyline Polyline { get; set; }

        ///<summary>Annotation leader</summary>
        public Polyline Leader { get; set; }

        /// <summary>
        /// Encode the AnnotationFeatureCommandResult to stream
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            // The reply layout is ErrorCode, ObjectId, TypeId and Version, then the same
            // annotation fields as the command, without Mode, the two GUIDs or UpdateMode.
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
            stream.Write(Font);
            stream.Write(Height);
            stream.Write(Width);
            stream.Write(Blocking);
            stream.Write(ReferenceScale);
            stream.Write(AnnotationOn ? (short)1 : (short)0);
            stream.Write(SymbolMode ? (short)1 : (short)0);
            stream.Write((Int16)TextRefX);
            stream.Write((Int16)TextRefY);

            // The lists use the same count-then-items form and the same order as in the command:
            // texts, insertion points, attributes, shifts.
            stream.Write(TextList.Count);
            foreach (var text in TextList)
            {
                stream.Write(text);
            }

            stream.Write(InsertionPoints.Count);
            foreach (var point in InsertionPoints)
            {
                point.Encode(stream);
            }

            stream.Write(Attributes.Count);
            foreach (var attribute in Attributes)
            {
                stream.Write(attribute.Key);
                stream.Write(attribute.Value);
            }

            stream.Write(ShiftSet.Count);
            foreach (var value in ShiftSet)
            {
                stream.Write(value);
            }

            // As in the command, the three geometry objects come last and have no presence flag.
            RepresentationPoint.Encode(stream);
            Polyline.Encode(stream);
            Leader.Encode(stream);
        }

        /// <summary>
        /// Decode the AnnotationFeatureCommandResult from stream
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            // The int local is reused for the error code, for Blocking and ReferenceScale, and
            // later for every list count, so each read overwrites the last one.
            int value;
            stream.Read(out value);
            ErrorCode = value;
            long vallong;
            stream.Read(out vallong);
            ObjectId = vallong;
            stream.Read(out vallong);
            TypeId = vallong;
            stream.Read(out vallong);
            Version = vallong;

            short valueShort;
            double valueDouble;
            string valuestring;
            stream.Read(out valuestring);
            Font = valuestring;
            stream.Read(out valueDouble);
            Height = valueDouble;
            stream.Read(out valueDouble);
            Width = valueDouble;
            stream.Read(out value);
            Blocking = value;
            stream.Read(out value);
            ReferenceScale = value;
            stream.Read(out valueShort);
            // Any value other than 1 decodes as false.
            AnnotationOn = valueShort == 1;
            stream.Read(out valueShort);
            SymbolMode = valueShort == 1;
            stream.Read(out valueShort);
            TextRefX = (HorizontalAlignment)valueShort;
            stream.Read(out valueShort);
            TextRefY = (VerticalAlignment)valueShort;

            // The list is cleared so that repeated decoding into the same result does not pile up
            // entries.
            TextList.Clear();
            stream.Read(out value);
            int j;
            for (j = 0; j < value; j++)
            {
                stream.Read(out valuestring);
                TextList.Add(valuestring);
            }

            InsertionPoints.Clear();
            stream.Read(out value);
            for (j = 0; j < value; j++)
            {
                var point = new Point();
                point.Decode(stream);
                InsertionPoints.Add(point);
            }

            Attributes.Clear();
            stream.Read(out value);
            string key;
            string attributevalue;
            for (j = 0; j < value; j++)
            {
                stream.Read(out key);
                stream.Read(out attributevalue);
                Attributes.Add(new KeyValuePair<string, string>(key, attributevalue));
            }

            ShiftSet.Clear();
            stream.Read(out value);
            for (j = 0; j < value; j++)
            {
                stream.Read(out valueDouble);
                ShiftSet.Add(valueDouble);
            }

            // The existing geometry instances are filled in place, which relies on the constructor
            // having created them.
            RepresentationPoint.Decode(stream);
            Polyline.Decode(stream);
            Leader.Decode(stream);
        }
    }
}
