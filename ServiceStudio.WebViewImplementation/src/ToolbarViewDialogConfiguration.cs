// ToolbarViewDialogConfiguration.cs - V11 Avalonia
namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Declares no members, so it behaves exactly as Framework.DialogConfiguration does.
/// </summary>
class ToolbarViewDialogConfiguration : Framework.DialogConfiguration
{
}
