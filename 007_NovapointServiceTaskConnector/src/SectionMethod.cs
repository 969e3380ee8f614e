namespace Novapoint.Service.TaskConnector
{
    /// <summary>
    /// Specifies what type of method that shall be used for computation of a section.
    /// </summary>
    public enum SectionMethod : uint
    {
        /// <summary>
        /// Specifies A LongBaseLine used together with another BaseLine object (specific for sections and mass haul transport).
        /// </summary>
        ALongBaseLine = 0,
        /// <summary>
        /// Specifies A CrossBaseLine used together with another BaseLine object (specific for sections).
        /// </summary>
        ACrossBaseLine = 1
    }
}
