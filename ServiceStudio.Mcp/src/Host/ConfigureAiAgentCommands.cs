using ServiceStudio.Commands;
using FeaturesProvider = ServiceStudio.Common.FeatureManagement.FeaturesProvider;
using ServiceStudio.Presenter;

namespace ServiceStudio.Mcp.Host
{
  /// <summary>
  /// Registers the "_MCP Server" command in the top bar menu
  /// (the Edit menu of the top bar, <see cref="InteractionType.EditMenu"/>, beside Preferences). Gated by the EnableExternalAIAgentAccess feature flag.
  /// </summary>
  public static class ConfigureAiAgentCommands
  {
    internal static bool IsAvailable => FeaturesProvider.Values.EnableExternalAIAgentAccess;

    [CommandAttribute(InteractionType.EditMenu, "_MCP Server", IsReadOnly = true)]
    public class ShowConfigureAiAgent
      : AutoRegistryCommand<ShowConfigureAiAgent, ITopLevelPresenter>
    {
      protected override bool InnerAppliesTo(ITopLevelPresenter target)
      {
        // The flag is read on each check, so the menu entry follows the current feature value
        // without re-registering the command.
        return IsAvailable;
      }

      protected override CommandResult InnerExecute(ITopLevelPresenter target)
      {
        return CommandResult.DisplayDialog(() => ConfigureAiAgentProvider.Show(target));
      }
    }
  }
}
