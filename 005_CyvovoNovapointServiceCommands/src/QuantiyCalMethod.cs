namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Quantiy Calculation Method, to use get quantity or list of quantity.
    /// </summary>
    public enum QuantiyCalMethod
    {
        /// <summary>
        /// calculate volume based on Geometry
        /// </summary>
        GEOMETRY_T,
        /// <summary>
        /// calculate volume based on cross section base.
        /// </summary>
        SECTION_BASE_T

    }
}
