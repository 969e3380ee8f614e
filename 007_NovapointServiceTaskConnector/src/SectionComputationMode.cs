namespace Novapoint.Service.TaskConnector
{
    /// <summary>
    /// Specifies what type of action that shall be performed for previously computed sections.
    /// </summary>
    public enum SectionComputationMode : uint
    {
        /// <summary>
        /// Computes sections, resets computation statuses, and deletes listed objects included.
        /// </summary>
        FirstComputation = 1,
        /// <summary>
        /// Same as the FirstComputation but the AlignInLastComputation status is NOT reset.
        /// </summary>
        LastComputation = 2,
        /// <summary>
        /// Computes, deletes listed objects included. No status is reset.
        /// </summary>
        SingleComputation = 0
    }
}
