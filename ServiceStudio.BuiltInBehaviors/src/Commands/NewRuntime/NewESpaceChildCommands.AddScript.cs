/*
 * Command that adds a new Script to an eSpace and selects it as a new object. The Script is
 * constructed with null as its second argument. The command uses the create-new-element key from
 * the shortcut mappings.
 */
using ServiceStudio.Model;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.NewRuntime
{
    public static partial class NewESpaceChildCommands
    {
        public sealed class AddScript : NewNRESpaceChildCommand<AddScript>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get => AbstractScriptKind<Script.Kind>.Instance;
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                return CommandResult.SelectNew(new Script(target, null));
            }
            protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
    }
}
