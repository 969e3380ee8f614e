namespace Novapoint.Service.TaskConnector
{
    /// <summary>
    /// Specifies the possible types of alignments that can be set to an SSlManager task.
    ///<para> Overview of the parameter(s) for the command: SET_ALIGNMENT_TYPE in the Calranex help.</para>
    /// </summary>
    public enum AlignmentType : uint
    {
        /// <summary>
        /// Road alignment.
        /// </summary>
        Road = 1,
        /// <summary>
        /// Railway alignment.
        /// </summary>
        Railway = 2,
        /// <summary>
        /// Utilities alignment.
        /// </summary>
        Utilities = 3,
        /// <summary>
        /// Sea alignment.
        /// </summary>
        Sea = 4,
        /// <summary>
        /// Air alignment.
        /// </summary>
        Air = 5,
        /// <summary>
        /// Other type of alignment.
        /// </summary>
        Other = 99
    }
}
