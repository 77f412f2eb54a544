/*
 * Command that adds a new-runtime WebFlow to an eSpace and opens it. Unlike the select-only
 * commands, it fills the flow with its standard nodes first and returns an open result. It uses
 * the create-new-element shortcut.
 */
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using WebFlow = ServiceStudio.Model.NRFlows.WebFlow;


namespace ServiceStudio.Commands.NewRuntime
{
    public static partial class NewESpaceChildCommands
    {
        public sealed class AddWebFlow : NewNRESpaceChildCommand<AddWebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get => AbstractScreenFlowKind<WebFlow.Kind>.Instance;
            }

            protected override CommandResult InnerExecute(ESpace target, IPresenter targetPresenter)
            {
                WebFlow newTarget = new WebFlow(target, null);
                // Runs before OpenNew so the flow is already populated with its standard nodes
                // when it opens.
                newTarget.CreateStandardNodes();
                return CommandResult.OpenNew(newTarget);
            }

            protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }

            protected override Icon GetIcon(ESpace target, IPresenter targetPresenter)
            {
                // The icon comes from the flow kind, computed for the target eSpace.
                return AbstractObjectKind.GetIconForObject(target);
            }

        }
    }
}
