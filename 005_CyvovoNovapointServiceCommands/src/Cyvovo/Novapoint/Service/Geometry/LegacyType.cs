namespace Cyvovo.Novapoint.Service.Geometry
{
    /// <summary>
    /// Legacy Type
    /// </summary>
    public enum LegacyType : uint
    {
        /// <summary>
        /// SOLID_T
        /// </summary>
        SOLID_T = 0,
        /// <summary>
        /// LAYER_T
        /// </summary>
        LAYER_T = 1
    }
}
