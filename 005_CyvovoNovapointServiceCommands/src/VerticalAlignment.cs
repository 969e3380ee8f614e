namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// This enumeration controls the vertical aligment of text.
    /// </summary>
    public enum VerticalAlignment
    {
        /// <summary>
        /// The explicit values 0 to 3 are what gets exchanged on the wire. BASE is separate from
        /// BOTTOM, which typically means aligning to the text baseline instead of the lowest point.
        /// </summary>
        VALIGN_TOP_T = 0,
        VALIGN_MIDDLE_T  = 1,
        VALIGN_BOTTOM_T  = 2,
        VALIGN_BASE_T    = 3
    }
}
