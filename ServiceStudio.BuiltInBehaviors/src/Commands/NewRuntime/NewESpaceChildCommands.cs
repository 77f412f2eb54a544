/*
 * Command that adds a ClientActionFlow to an eSpace, fills it with its standard nodes and opens
 * it. It uses the shared create-new-element shortcut.
 */
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Model;
using ServiceStudio.Presenter;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Commands.NewRuntime
{
    public static partial class NewESpaceChildCommands
    {
        public sealed class AddClientActionFlow : NewESpaceChildCommand<AddClientActionFlow>
        {
            protected override bool InnerAppliesTo(ESpace target)
            {
                // Offered only when the owning eSpace is new-runtime or is ServiceCenter; any
                // other eSpace does not get the command.
                return target.OwnerESpace.IsNewRuntime || target.OwnerESpace.IsServiceCenter;
            }

            protected override AbstractObjectKind AbstractObjectKind
            {
                get => AbstractClientActionFlowKind<ClientActionFlow.Kind>.Instance;
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                ClientActionFlow newTarget = new ClientActionFlow(target, null);
                newTarget.CreateStandardNodes();
                return CommandResult.OpenNew(newTarget);
            }

            protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
    }
}
