namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// This enumeration controls the horizontal aligment of text.
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// These values are explicit so that they stay stable on the wire even if members are
        /// reordered; 0 means left.
        /// </summary>
        HALIGN_LEFT_T = 0,
        HALIGN_CENTER_T = 1,
        HALIGN_RIGHT_T = 2
    }
}
