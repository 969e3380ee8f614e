/*
 * Describes a request to compute cross sections from a task result and carries its reply in the
 * same serializable object. Callers fill the baseline, station range, step, widths and mode
 * options, then the invoker strategy dispatches the command by its CommandId. Encode and Decode
 * handle the base header, then every parameter in one fixed order, and finally the embedded
 * result, so one byte layout serves both the request and the filled-in reply. The two lists are
 * created lazily, so reading BaseLine or CuttingSectionList never returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetSectionFromResultCommand : NovapointCommandBase
    {
        /// <summary>
        /// Marked as flags, so the values 1 and 2 can be combined into 3 on the wire, and
        /// NoComposedSection is the empty set.
        /// </summary>
        [Flags]
        public enum ComposedSection : uint
        {
            NoComposedSection = 0,
            SumOfTerrain = 1,
            SumOfTerrainAndStringModel = 2
        }

        public enum ComputationMode : uint
        {
            SingleComputation = 0,
            FirstComputation = 1,
            LastComputation = 2
        }

        public enum OperatingMethod : uint
        {
            ALongBaseLine = 0,
            ACrossBaseLine = 1
        }

        /// <summary>
        /// Created on first read, so callers can Add to it without assigning a list first; after
        /// null is assigned, the next read creates a new empty list.
        /// </summary>
        public List<HorizontalAlignmentElement> BaseLine
        {
            get { return m_baseLine ?? (m_baseLine = new List<HorizontalAlignmentElement>()); }
            set { m_baseLine = value; }
        }

        public double FromStation
        {
            get { return m_fromStation; }
            set { m_fromStation = value; }
        }

        public double ToStation
        {
            get { return m_toStation; }
            set { m_toStation = value; }
        }

        public double Step
        {
            get { return m_step; }
            set { m_step = value; }
        }

        public double LeftSectionWidth
        {
            get { return m_leftSectionWidth; }
            set { m_leftSectionWidth = value; }
        }

        public double RightSectionWidth
        {
            get { return m_rightSectionWidth; }
            set { m_rightSectionWidth = value; }
        }

        public ComposedSection ComposedSectionFlags
        {
            get { return m_composedSectionFlag; }
            set { m_composedSectionFlag = value; }
        }

        public OperatingMethod Method
        {
            get { return m_method; }
            set { m_method = value; }
        }

        public List<CuttingSection> CuttingSectionList
        {
            get { return m_sections ?? (m_sections = new List<CuttingSection>()); }
            set { m_sections = value; }
        }

        public Guid TaskGUID
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }

        public int Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        public GetSectionFromResultCommand.ComputationMode SectionComputationMode
        {
            get { return m_computationMode; }
            set { m_computationMode = value; }
        }

        public bool IgnoreIllustrationObjects
        {
            get { return m_ignoreIllustrationObjects; }
            set { m_ignoreIllustrationObjects = value; }
        }

        #region ICommand Members

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Always the same readonly instance, so a reply decoded into it stays reachable through
        /// this property.
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_SECTIONFROMRESULT;
            }
        }

        #endregion

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // The count goes first so Decode knows how many elements to read back.
            stream.Write(this.BaseLine.Count);
            foreach(HorizontalAlignmentElement element in this.BaseLine)
            {
                element.Encode(stream);
            }
            stream.Write(this.FromStation);
            stream.Write(this.ToStation);
            stream.Write(this.Step);
            stream.Write(this.LeftSectionWidth);
            stream.Write(this.RightSectionWidth);
            stream.Write(this.Offset);
            // Enums are written as their uint values; Decode casts them back and keeps any number,
            // even one with no named member.
            stream.Write((uint)this.Method);
            stream.Write((uint)this.ComposedSectionFlags);
            stream.Write((uint)this.SectionComputationMode);

            stream.Write(this.CuttingSectionList.Count);
            foreach(CuttingSection cuttingSection in this.CuttingSectionList)
            {
                cuttingSection.Encode(stream);
            }

            // The GUID travels as text, so Decode must parse it with new Guid(string), which
            // throws FormatException on a malformed string.
            stream.Write(m_taskGuid.ToString());
            stream.Write(m_ignoreIllustrationObjects);

            // The result is appended after the parameters, so one buffer carries both the request
            // and the reply.
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int count;
            stream.Read(out count);
            // Clearing first keeps a reused instance from accumulating elements left over from an
            // earlier decode.
            this.BaseLine.Clear();
            for(int i = 0; i < count; ++i)
            {
                HorizontalAlignmentElement element = new HorizontalAlignmentElement();
                element.Decode(stream);
                this.BaseLine.Add(element);
            }

            stream.Read(out m_fromStation);
            stream.Read(out m_toStation);
            stream.Read(out m_step);

            stream.Read(out m_leftSectionWidth);
            stream.Read(out m_rightSectionWidth);
            stream.Read(out m_offset);

            UInt32 method;
            stream.Read(out method);
            m_method = (OperatingMethod)method;

            UInt32 composedSectionFlag;
            stream.Read(out composedSectionFlag);
            m_composedSectionFlag = (ComposedSection)composedSectionFlag;

            UInt32 sectionComputationMode;
            stream.Read(out sectionComputationMode);
            m_computationMode = (ComputationMode)sectionComputationMode;

            // Reuses count for the second list; its value now comes from the stream, not from the
            // baseline loop.
            stream.Read(out count);
            this.CuttingSectionList.Clear();
            for(int i = 0; i < count; ++i)
            {
                CuttingSection cuttingSection = new CuttingSection();
                cuttingSection.Decode(stream);
                this.CuttingSectionList.Add(cuttingSection);
            }

            string guid;
            stream.Read(out guid);
            m_taskGuid = new Guid(guid);

            stream.Read(out m_ignoreIllustrationObjects);

            // Must stay last to match Encode, which writes the result after the illustration flag.
            m_result.Decode(stream);
        }
        #region private members
        private List<HorizontalAlignmentElement> m_baseLine;
        private List<CuttingSection> m_sections;
        private double m_fromStation;
        private double m_toStation;
        /// <summary>
        /// These defaults apply when the caller sets nothing: a step of 0.5 and a width of 10.0 on
        /// each side.
        /// </summary>
        private double m_step = 0.5;
        private double m_leftSectionWidth = 10.0;
        private double m_rightSectionWidth = 10.0;
        int m_offset;
        private ComposedSection m_composedSectionFlag = ComposedSection.NoComposedSection;
        /// <summary>
        /// ACrossBaseLine is the default, not ALongBaseLine, the zero value an unset enum field
        /// would hold.
        /// </summary>
        private OperatingMethod m_method = OperatingMethod.ACrossBaseLine;
        private ComputationMode m_computationMode = ComputationMode.SingleComputation;
        private Guid m_taskGuid = Guid.Empty;
        private bool m_ignoreIllustrationObjects;

        /// <summary>
        /// Readonly and created with the command, so Encode and Decode never meet a null result.
        /// </summary>
        private readonly GetSectionFromResultCommandResult m_result = new GetSectionFromResultCommandResult();

        #endregion
    }
}
