/*
 * Server-menu commands that lead to data integration. Two of them open the guided data dialog for
 * the owning eSpace when PGE_GuidedDataIntegration is on, and open a link from Settings otherwise.
 * The third always opens a help link. They attach either to the integration builder tree node,
 * which shows only behind a feature flag, or to the DATA folder.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter.GuidedDataIntegration;
using ServiceStudio.View;
using System;

namespace ServiceStudio.Presenter.Commands
{
  [CommandAttribute(InteractionType.ServerMenu, "New integration", "ServiceStudio.Presenter/Images/New.ico")]
  public class OpenIntegrationBuilderAppLink : ServiceStudio.Commands.AutoRegistryCommand<OpenIntegrationBuilderAppLink, IAdhocTreeViewNodeData>
  {
    /// <summary>
    /// Shown only when ShowIntegrationBuilderElement is on and the node is the integration builder
    /// element, matched by its display name.
    /// </summary>
    protected override bool InnerAppliesTo(IAdhocTreeViewNodeData target)
    {
      return FeaturesProvider.Values.ShowIntegrationBuilderElement &&
        target.DisplayName == PresenterConstants.IntegrationBuilderElementDisplayName;
    }

    protected override CommandResult InnerExecute(IAdhocTreeViewNodeData target, IPresenter targetPresenter)
    {
      if (FeaturesProvider.Values.PGE_GuidedDataIntegration)
      {
        // If the top-level presenter is not an ITopLevelPresenter, nothing happens and no link is
        // opened as a fallback.
        ITopLevelPresenter topLevelPresenter = targetPresenter.TopLevelPresenter as ITopLevelPresenter;
        if (topLevelPresenter != null)
        {
          GuidedDataIntegrationProvider.SafeShowGetYourDataDialog(topLevelPresenter, target.OwnerESpace);
        }
      }
      else
      {
        Runtime.Instance.Open(new Uri(Settings.BridaNiaIntegrationBuilderLink));
      }
      return null;
    }
  }

  [CommandAttribute(InteractionType.ServerMenu, "Integrate with External Databases...", "ServiceStudio.Presenter/Images/IntegrationConnector32.png")]
  public sealed class IntegrateWithExternalDatabases : AutoRegistryCommand<IntegrateWithExternalDatabases, IFolder>
  {
    protected override bool InnerAppliesTo(IFolder target)
    {
      // Applies only to a folder named exactly DATA in an eSpace whose runtime kind allows
      // entities.
      return Entity.Kind.Instance.IsAllowedInRuntimeKind(target.OwnerESpace, false, false, null) && target.Name == "DATA";
    }

    protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
    {
      if (FeaturesProvider.Values.PGE_GuidedDataIntegration)
      {
        // Same flow as OpenIntegrationBuilderAppLink, but the fallback opens the external-database
        // link instead.
        ITopLevelPresenter topLevelPresenter = targetPresenter.TopLevelPresenter as ITopLevelPresenter;
        if (topLevelPresenter != null)
        {
          GuidedDataIntegrationProvider.SafeShowGetYourDataDialog(topLevelPresenter, target.OwnerESpace);
        }
      }
      else
      {
        Runtime.Instance.Open(new Uri(Settings.BridaNiaIntegrationBuilder_IntegrateWhitExternalDBLink));
      }
      return null;
    }
  }

  [CommandAttribute(InteractionType.ServerMenu, "Learn how to integrate with external systems...", "ServiceStudio.Presenter/Images/HelpMenuGrey.ico")]
  public class OpenIntegrationBuilderHelpLink : ServiceStudio.Commands.AutoRegistryCommand<OpenIntegrationBuilderHelpLink, IAdhocTreeViewNodeData>
  {
    /// <summary>
    /// Same visibility rule as OpenIntegrationBuilderAppLink, so both entries appear on the same
    /// node.
    /// </summary>
    protected override bool InnerAppliesTo(IAdhocTreeViewNodeData target)
    {
      return FeaturesProvider.Values.ShowIntegrationBuilderElement &&
        target.DisplayName == PresenterConstants.IntegrationBuilderElementDisplayName;
    }

    protected override CommandResult InnerExecute(IAdhocTreeViewNodeData target, IPresenter targetPresenter)
    {
      // Opens the help link whatever the guided-integration flag says.
      Runtime.Instance.Open(new Uri(Settings.BridaNiaIntegrationBuilderHelpLink));
      return null;
    }
  }
}
