namespace Novapoint.Service.TaskConnector
{
    /// <summary>
    /// Specifies what type of DTM that is returned when performing <see cref="ManMadeSectionsInSSLManager"/>.ComputeCrossSections.
    /// Also referred to as a composed section model.
    /// </summary>
    public enum SectionComposedSection : uint
    {
        /// <summary>
        /// No composed section model is output (specific for sections).
        /// </summary>
        NoComposedSection = 0,
        /// <summary>
        /// Specifies the sum of terrain model and sections models (specific for sections).
        /// </summary>
        SumOfTerrain = 1,
        /// <summary>
        /// Specifies the sum of terrain model and StringModel objects (specific for sections and TRA+ sections).
        /// </summary>
        SumOfTerrainAndStringModel = 2
    }
}
