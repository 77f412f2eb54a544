using System;
using ServiceStudio.Mcp.Tools;

namespace ServiceStudio.Mcp.References
{
    /// <summary>
    /// The one-call replacement for Studio's manual "Refresh All" references action
    /// </summary>
    public interface IRefreshReferencesProvider
    {
        /// <summary>
        /// Re-resolves every open module's references
        /// </summary>
        RefreshReferencesResult RefreshAllReferences(Guid moduleInstanceId);
    }
}
