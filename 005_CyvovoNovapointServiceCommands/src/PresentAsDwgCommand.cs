/*
 * Carries the options for the GET_CURRENT_MAP_AS_DWG command and its sub-commands over a
 * BinaryStream, with a result that holds only an error code. A sub-command byte, written first,
 * decides the layout. Eight styling fields (3D flag, global and by-layer colour, prefix option,
 * suffix flag, name scheme, field-code layers) are on the wire only for SCM_GET_DWG. The GUID, the
 * two file names, NumSeg, Step, Tessellation and Unit are written for every sub-command. Decode
 * reads the byte first and applies the same test, so both sides agree on what comes next.
 */
using System;
using System.Drawing;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class PresentAsDwgCommand : NovapointCommandBase
    {
        #region Constants 

        /// <summary>
        /// These are values for SubCommandId. Only SCM_GET_DWG adds fields to the stream, and the
        /// other four share the shorter layout.
        /// </summary>
        public const byte SCM_GET_DWG = 0x00;
        public const byte SCM_GET_DRAWING_INFO = 0x01;
        public const byte SCM_SET_DRAWING_INFO = 0x02;
        public const byte SCM_EXTRACT_XLSX = 0x03;
        public const byte SCM_EXPORT_TO_XLSX = 0x04;

        /// <summary>
        /// PrefixOption is a plain int, and nothing in this code checks it against these values.
        /// </summary>
        public const int NO_PREFIX = 0;
        public const int OBJECT_GROUP_TYPE_NAME = 1;
        public const int OBJECT_TYPE_NAME = 2;
        public const int OBJECT_USE_ALL = 3;  
        #endregion
        #region Members

        private PresentAsDwgCommandResult m_result = new PresentAsDwgCommandResult();
        private Guid m_taskGuid = Guid.Empty;
        private string m_fileName;
        private string m_layerTableFilename;
        /// <summary>
        /// Defaults to 6 and is written for every sub-command, so it goes out as 6 unless changed.
        /// </summary>
        private int m_unit = 6;
        private bool m_drawIn3D;
        private bool m_useGlobalColor;
        /// <summary>
        /// A default Color, which ToArgb turns into 0 on the wire.
        /// </summary>
        private Color m_globalColor;
        private bool m_useByLayerColor;
        /// <summary>
        /// Defaults to 0, which equals SCM_GET_DWG, so an untouched command uses the longer layout
        /// with the styling fields.
        /// </summary>
        private byte m_subCommand;
        private string m_nameSchame;
        private int m_prefixOption;
        private bool m_useGeometryTypeAsSuffix;
        private bool m_useFieldCodeAsLayer;
        private uint m_numSeg;
        private uint m_tessellation;
        private double m_step;
        #endregion
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        #region Properties

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_CURRENT_MAP_AS_DWG; }
        }

        public byte SubCommandId
        {
            get => m_subCommand;
            set => m_subCommand = value;
        }

        public Guid TaskGUID
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }

        public string FileName
        {
            get => m_fileName;
            set => m_fileName = value;
        }

        public string LayerTableFileName
        {
            get => m_layerTableFilename;
            set => m_layerTableFilename = value;
        }

        public bool DrawIn3D
        {
            get => m_drawIn3D;
            set => m_drawIn3D = value;
        }

        public bool UseGlobalColor
        {
            get => m_useGlobalColor;
            set => m_useGlobalColor = value;
        }

        public Color GlobalColor
        {
            get => m_globalColor;
            set => m_globalColor = value;
        }

        public bool UseByLayerColor
        {
            get => m_useByLayerColor;
            set => m_useByLayerColor = value;
        }

        public int PrefixOption
        {
            get => m_prefixOption;
            set => m_prefixOption = value;
        }

        public bool UseGeometryTypeAsSuffix
        {
            get => m_useGeometryTypeAsSuffix;
            set => m_useGeometryTypeAsSuffix = value;
        }

        public string NameSchame
        {
            get => m_nameSchame;
            set => m_nameSchame = value;
        }

        public bool UseFieldCodeAsLayer
        {
            get => m_useFieldCodeAsLayer;
            set => m_useFieldCodeAsLayer = value;
        }

        public uint NumSeg
        {
            get => m_numSeg;
            set => m_numSeg = value;
        }

        public uint Tessellation
        {
            get => m_tessellation;
            set => m_tessellation = value;
        }

        public double Step
        {
            get => m_step;
            set => m_step = value;
        }

        public int Unit
        {
            get => m_unit;
            set => m_unit = value;
        }

        /// <summary>
        /// Overrides the base Version with 2.0, building a new Version object on each read.
        /// </summary>
        public override Version Version
        {
            get { return new Version(2, 0); }
        }

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_subCommand);
            // The GUID is sent as text. Decode parses it back and throws FormatException on
            // malformed text before reading the fields that follow.
            stream.Write(m_taskGuid.ToString());
            stream.Write(m_fileName);
            stream.Write(m_layerTableFilename);
            // This must match the test in Decode, or the reader would take later fields from the
            // wrong place in the stream. For example, SubCommandId 0x02 skips these eight fields
            // and goes straight to NumSeg.
            if (m_subCommand == SCM_GET_DWG)
            {
                stream.Write(m_drawIn3D);
                stream.Write(m_useGlobalColor);
                // The colour is sent as one 32-bit ARGB int.
                stream.Write(m_globalColor.ToArgb());
                stream.Write(m_useByLayerColor);
                stream.Write(m_prefixOption);
                stream.Write(m_useGeometryTypeAsSuffix);
                stream.Write(m_nameSchame);
                stream.Write(m_useFieldCodeAsLayer);
            }
            // These four follow for every sub-command in the order NumSeg, Step, Tessellation,
            // Unit, and the result comes after them.
            stream.Write(m_numSeg);
            stream.Write(m_step);
            stream.Write(m_tessellation);
            stream.Write(m_unit);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_subCommand);
            string task_guid;
            stream.Read(out task_guid);
            m_taskGuid = new Guid(task_guid);
            stream.Read(out m_fileName);
            stream.Read(out m_layerTableFilename);
            // Fields in this block are replaced only for SCM_GET_DWG. For other sub-commands they
            // keep their previous values on this object.
            if (m_subCommand == SCM_GET_DWG)
            {
                stream.Read(out m_drawIn3D);
                stream.Read(out m_useGlobalColor);
                int scol = 0;
                stream.Read(out scol);
                // Rebuilds the colour from ARGB only. A named colour such as Color.Red comes back
                // with the same ARGB but not as a named colour, so == against the original is
                // false while ToArgb values match.
                m_globalColor = Color.FromArgb(scol);
                stream.Read(out m_useByLayerColor);
                stream.Read(out m_prefixOption);
                stream.Read(out m_useGeometryTypeAsSuffix);
                stream.Read(out m_nameSchame);
                stream.Read(out m_useFieldCodeAsLayer);
            }
            stream.Read(out m_numSeg);
            stream.Read(out m_step);
            stream.Read(out m_tessellation);
            stream.Read(out m_unit);
            m_result.Decode(stream);
        }

        #endregion
    }

    public class PresentAsDwgCommandResult : ICommandResult
    {
        #region Members

        /// <summary>
        /// Starts at -1 and is the only field this result puts on the wire.
        /// </summary>
        private int m_errorCode = -1;
        #endregion
        #region Properties

        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        #endregion
        #region Streaming

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
        }

        #endregion
    }
}
