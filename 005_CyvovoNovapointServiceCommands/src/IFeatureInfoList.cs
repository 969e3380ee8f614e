using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Interface for GetFeatureCatalogCommandResult. Define address for variable FeatureInfoList.
    /// </summary>
    public interface IFeatureInfoList : ICommandResult, IStreaming
    {
        /// <summary>
        /// The element type is nested in GetFeatureCommandResult, so both the catalog result and
        /// the feature result expose one shared FeatureInfo shape.
        /// </summary>
        List<GetFeatureCommandResult.FeatureInfo> FeatureInfoList { get; set; }
    }
}
