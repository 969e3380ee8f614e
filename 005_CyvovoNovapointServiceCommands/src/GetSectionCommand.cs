/*
 * Requests cross sections for a task along a baseline of horizontal alignment elements, shaped by
 * a station range, step, side widths, offset, method, composed-section flags, computation mode and
 * cutting sections; the result returns Section objects and an error code. Encode writes the base
 * fields, the baseline as a count and elements, five doubles, the int offset, three enums as
 * uints, the cutting sections as a count and items, the GUID text, the illustration flag, then the
 * result. Decode reads every field in that order, so both methods must change together.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetSectionCommand : NovapointCommandBase
    {
        /// <summary>
        /// Marked as flags, so members can be combined: SumOfTerrain | SumOfTerrainAndStringModel
        /// is 3, and it is written and read back as the uint 3.
        /// </summary>
        [System.Flags]
        public enum ComposedSection : uint
        {
            NoComposedSection = 0,
            SumOfTerrain = 1,
            SumOfTerrainAndStringModel = 2
        }

        public enum OperatingMethod : uint
        {
            ALongBaseLine = 0,
            ACrossBaseLine = 1
        }

        public enum ComputationMode : uint
        {
            SingleComputation = 0,
            FirstComputation = 1,
            LastComputation = 2
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result
        {
            get { return m_result; }
        }
        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_SECTION;
            }
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // A baseline of two elements writes 2 and then each element's own encoding; an empty
            // baseline writes just 0.
            stream.Write(BaseLine.Count);
            foreach (HorizontalAlignmentElement item in BaseLine)
            {
                item.Encode(stream);
            }
            stream.Write(FromStation);
            stream.Write(ToStation);
            stream.Write(Step);
            stream.Write(LeftSectionWidth);
            stream.Write(RightSectionWidth);
            // The offset is an int, not a double like the widths before it, so it uses the int
            // overload on both sides.
            stream.Write(m_offset);
            stream.Write((uint)Method);
            stream.Write((uint)ComposedSectionFlags);
            stream.Write((uint)m_computationMode);
            stream.Write(CuttingSectionList.Count);
            foreach (CuttingSection item in CuttingSectionList)
            {
                item.Encode(stream);
            }
            stream.Write(m_taskGuid.ToString());
            stream.Write(m_ignoreIllustrationObjects);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int count;
            stream.Read(out count);
            // BaseLine is cleared in place, so a list assigned through the setter is emptied and
            // refilled; CuttingSectionList is handled the same way below.
            BaseLine.Clear();
            uint writeMethod;
            uint composedSectFlag;
            uint computationMode;
            int cuttingSectionCount;
            for (int i = 0; i < count; i++)
            {
                HorizontalAlignmentElement item = new HorizontalAlignmentElement();
                item.Decode(stream);
                BaseLine.Add(item);
            }
            stream.Read(out m_fromStation);
            stream.Read(out m_toStation);
            stream.Read(out m_step);
            stream.Read(out m_leftSectionWidth);
            stream.Read(out m_rightSectionWidth);
            stream.Read(out m_offset);
            stream.Read(out writeMethod);
            // The enum casts do not validate, so unknown numbers give undefined enum values rather
            // than errors.
            m_method = (OperatingMethod)writeMethod;
            stream.Read(out composedSectFlag);
            m_composedSectionFlag = (ComposedSection)composedSectFlag;
            stream.Read(out computationMode);
            m_computationMode = (ComputationMode)computationMode;
            stream.Read(out cuttingSectionCount);
            CuttingSectionList.Clear();
            for (int i = 0; i < cuttingSectionCount; i++)
            {
                CuttingSection item = new CuttingSection();
                item.Decode(stream);
                CuttingSectionList.Add(item);
            }
            string temp;
            stream.Read(out temp);
            m_taskGuid = new Guid(temp);
            stream.Read(out m_ignoreIllustrationObjects);
            m_result.Decode(stream);
        }

        public List<HorizontalAlignmentElement> BaseLine
        {
            // The ?? assignment creates the list on first access, so BaseLine is never null for
            // callers, even after null is assigned.
            get { return m_baseLine ?? (m_baseLine = new List<HorizontalAlignmentElement>()); }
            set { m_baseLine = value; }
        }
        private List<HorizontalAlignmentElement> m_baseLine;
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
            // This uses the same lazy creation as BaseLine, which Encode and Decode rely on when
            // they read Count or call Clear.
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
        public ComputationMode SectionComputationMode
        {
            get { return m_computationMode; }
            set { m_computationMode = value; }
        }
        public bool IgnoreIllustrationObjects
        {
            get { return m_ignoreIllustrationObjects; }
            set { m_ignoreIllustrationObjects = value; }
        }
        private List<CuttingSection> m_sections;
        private double m_fromStation;
        private double m_toStation;
        /// <summary>
        /// These defaults apply to commands built in code: step 0.5, widths of 10.0 each, method
        /// ACrossBaseLine and no composed section. Decode overwrites all of them.
        /// </summary>
        private double m_step = 0.5;
        private double m_leftSectionWidth = 10.0;
        private double m_rightSectionWidth = 10.0;
        private int m_offset;
        private ComposedSection m_composedSectionFlag = ComposedSection.NoComposedSection;
        private OperatingMethod m_method = OperatingMethod.ACrossBaseLine;
        private Guid m_taskGuid = Guid.Empty;
        /// <summary>
        /// Left at its default, which is SingleComputation, the member with value 0.
        /// </summary>
        private ComputationMode m_computationMode;
        private bool m_ignoreIllustrationObjects;
        private readonly GetSectionCommandResult m_result = new GetSectionCommandResult();

    }

    public class GetSectionCommandResult : ICommandResult
    {
        /// <summary>
        /// Unlike the command's lists, this one is created eagerly, and Decode replaces it with a
        /// new list instead of clearing it.
        /// </summary>
        private List<Section> m_sections = new List<Section>();
        /// <summary>
        /// No constructor resets this, so a new result reports -1 until ErrorCode is set or Decode
        /// reads a value.
        /// </summary>
        private int m_ErrorCode = -1;

        public void Encode(BinaryStream stream)
        {
            stream.Write(Sections.Count);
            foreach (Section item in Sections)
            {
                item.Encode(stream);
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            m_sections = new List<Section>();
            for (int i = 0; i < count; i++)
            {
                Section item = new Section();
                // Each section is added before its Decode runs, so a throwing Decode leaves the
                // partly read section in the new list.
                m_sections.Add(item);
                item.Decode(stream);
            }
            stream.Read(out m_ErrorCode);
        }

        public List<Section> Sections
        {
            get { return m_sections; }
            set { m_sections = value; }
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
