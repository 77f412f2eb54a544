/*
 * Context-menu commands that open documentation help topics: one for a folder named Database in
 * the eSpace tree, one for user, client and service API action flows, and one for execute-action
 * nodes that call such a flow. Each command registers through its Command attribute and
 * AutoRegistryCommand, decides visibility in InnerAppliesTo, and in InnerExecute passes a numeric
 * help id to ShowHelpTopic. ShowHelpTopic turns the id into a URL with Documentation.GetHelpUrl
 * and opens it through the runtime. The node command reuses the flow command's filter and help id,
 * so both menus lead to the same topic.
 */
using System;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public static class DocumentationCommands
    {
        private static void ShowHelpTopic(IPresenter presenter, int helpId)
        {
            // The direct cast throws InvalidCastException if the presenter's aggregator is not an
            // IBaseTopLevelPresenter.
            Runtime.Instance.Open((IBaseTopLevelPresenter)presenter.Aggregator, new Uri(Documentation.GetHelpUrl(helpId)));
        }

        [Command(InteractionType.ESpaceTreeContextMenu, "Learn How to Integrate with an External Database...", Icon = "ServiceStudio.Common/Images/HelpMenuGrey.ico", ModelFeature = "ModelFeature_ExternalDatabasesIntegration")]
        public sealed class OpenHowToIntegrateWithExternalDB : AutoRegistryCommand<OpenHowToIntegrateWithExternalDB, IFolder>
        {
            private const int HelpId = 30191;

            protected override bool InnerAppliesTo(IFolder target, IPresenter targetPresenter)
            {
                // The match is an exact, case-sensitive string comparison on the folder name.
                return target.Name == "Database";
            }

            protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
            {
                ShowHelpTopic(targetPresenter, HelpId);
                return null;
            }
        }

        [Command(InteractionType.ESpaceTreeContextMenu, "Learn how to Test this action...", Icon = "ServiceStudio.Common/Images/HelpMenuGrey.ico")]
        public sealed class HowToTestActionFlows : AutoRegistryCommand<HowToTestActionFlows, AbstractActionFlow>
        {
            /// <summary>
            /// Internal so that HowToTestActionNodes can open the same topic.
            /// </summary>
            internal const int HelpId = 30373;

            internal static bool IsActionAllowed(AbstractActionFlow target)
            {
                // Each is-test is false for null, so a null target yields false rather than
                // throwing.
                return target is AbstractUserAction || target is AbstractClientActionFlow || target is AbstractServiceAPIMethod;
            }

            protected override bool InnerAppliesTo(AbstractActionFlow target, IPresenter targetPresenter)
            {
                return base.InnerAppliesTo(target)
                    && IsActionAllowed(target);
            }

            protected override CommandResult InnerExecute(AbstractActionFlow target, IPresenter targetPresenter)
            {
                ShowHelpTopic(targetPresenter, HelpId);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Learn how to Test this action...", Icon = "ServiceStudio.Common/Images/HelpMenuGrey.ico")]
        public sealed class HowToTestActionNodes : AutoRegistryCommand<HowToTestActionNodes, AbstractExecuteAction>
        {
            protected override bool InnerAppliesTo(AbstractExecuteAction target, IPresenter targetPresenter)
            {
                if (base.InnerAppliesTo(target))
                {
                    // The as-cast gives null when the called action is not an AbstractActionFlow,
                    // and ?. gives null when the target is null; either way IsActionAllowed
                    // returns false and the command is hidden.
                    return HowToTestActionFlows.IsActionAllowed(target?.Action as AbstractActionFlow);
                }
                return false;
            }

            protected override CommandResult InnerExecute(AbstractExecuteAction target, IPresenter targetPresenter)
            {
                ShowHelpTopic(targetPresenter, HowToTestActionFlows.HelpId);
                return null;
            }
        }
    }
}
