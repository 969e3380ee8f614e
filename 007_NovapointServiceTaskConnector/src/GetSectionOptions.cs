/*
 * Plain settable values with no logic of their own; a new instance starts with stations, widths,
 * step and offset at zero.
 */
namespace Novapoint.Service.TaskConnector
{
    /// <summary>
    /// Options used when computing sections along an alignment.
    /// </summary>
    public class GetSectionOptions
    {
        public double FromStation { get; set; }

        public double ToStation { get; set; }

        public double LeftSectionWidth { get; set; }

        public double RightSectionWidth { get; set; }

        public double Step { get; set; }

        public int Offset { get; set; }

        public SectionComposedSection ComposedSection { get; set; }

        /// <summary>
        /// These three are the only non-default starting values: true, ACrossBaseLine and
        /// FirstComputation unless the caller overrides them.
        /// </summary>
        public bool IgnoreIllustrationObjects { get; set; } = true;

        public SectionMethod Method { get; set; } = SectionMethod.ACrossBaseLine;

        public SectionComputationMode ComputationMode { get; set; } = SectionComputationMode.FirstComputation;
    }
}
