using System.Collections.Generic;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Handles text resources whose files have one of HandledExtensions.
    /// </summary>
    public interface ITextResourcesHandler
    {
        bool IsSupported {get;}
        string DisplayName {get;}
        IEnumerable<string> HandledExtensions { get; }
    }
}
