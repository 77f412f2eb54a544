/*
 * Holds init-only properties panel settings, defaulting to showing the header with resizing and
 * compound data type edition turned off.
 */
namespace ServiceStudio.Presenter.PropertiesPanel
{
    public class PropertiesConfigurations : IDataTypeEditionConfiguration, IPresenterConfiguration
    {
        public PropertyFilter PropertyFilterOverride { get; init; }
        public bool ShowHeader { get; init; } = true;
        public bool IsResizeEnabled { get; init; } = false;
        public bool SupportsCompoundDataTypeEdition { get; init; } = false;
    }
}
