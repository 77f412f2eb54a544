// ToolsViewDialogConfiguration.cs - V11 Avalonia
namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Empty subclass that relies on the base class for all dialog settings.
/// </summary>
class ToolsViewDialogConfiguration : Framework.DialogConfiguration
{
}
