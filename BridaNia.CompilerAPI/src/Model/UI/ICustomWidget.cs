using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model.UI
{
    /// <summary>
    /// Interface that represents the data-sets that needs to be provided at runtime by the C# implementation.
    /// </summary>
    public interface ICustomWidget : IWidget, ICustomObjectWithProperties
    {
        /// <summary>
        /// Layout values are strings rather than numbers, so unit text passes through as given.
        /// </summary>
        string Width { get; }

        string MarginLeft { get; }

        string MarginTop { get; }
    }

}
