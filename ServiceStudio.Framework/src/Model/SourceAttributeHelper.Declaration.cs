using ServiceStudio.Model.Interfaces;
using BridaNia.Internal.Db;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    /// This class handles all the logic related with Source Atts.
    /// Mainly:
    /// - Creating source att
    /// - Getting information about source atts
    /// </summary>
    internal static partial class SourceAttributeHelper
    {
    }
}
