/*
 * Command that adds a new-runtime Theme to an eSpace and selects it as a new object. It is bound
 * to the create-new-element shortcut from the mappings.
 */
using ServiceStudio.Model;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;
using ServiceStudio.Model.NewRuntime;
using Theme = ServiceStudio.Model.NewRuntime.Theme;

namespace ServiceStudio.Commands.NewRuntime
{
    public static partial class NewESpaceChildCommands
    {
        public sealed class AddThemeNewRuntime : NewNRESpaceChildCommand<AddThemeNewRuntime>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                // Theme is aliased to ServiceStudio.Model.NewRuntime.Theme, and the kind is
                // qualified from global:: so both resolve to the same namespace.
                get => global::ServiceStudio.Model.NewRuntime.AbstractThemeKind<Theme.Kind>.Instance;
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                return CommandResult.SelectNew(new Theme(target, null));
            }
            
            protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
    }
}
