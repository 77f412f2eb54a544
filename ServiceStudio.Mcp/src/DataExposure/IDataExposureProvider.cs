using ServiceStudio.Mcp.Tools;

namespace ServiceStudio.Mcp.DataExposure
{
    /// <summary>
    /// Abstraction for Data Exposure logic
    /// </summary>
    public interface IDataExposureProvider
    {
        /// <summary>
        /// The eSpace name selects the module, and the two flags widen what is reported.
        /// </summary>
        GetDataExposureResult GetDataExposure(string eSpaceName, bool includeServerSide, bool includeSources);
    }
}
