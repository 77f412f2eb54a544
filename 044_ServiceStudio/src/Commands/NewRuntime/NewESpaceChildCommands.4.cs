using ServiceStudio.Model;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;
using ServiceStudio.Model.NewRuntime;

namespace ServiceStudio.Commands.NewRuntime
{
    public static partial class NewESpaceChildCommands
    {
        /// <summary>
        /// Adds a theme to a module and selects it without opening an editor.
        /// </summary>
        public sealed class AddThemeNewRuntime : NewNRESpaceChildCommand<AddThemeNewRuntime>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get => AbstractThemeKind<Theme.Kind>.Instance;
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                return CommandResult.SelectNew(new Theme(target));
            }
            
            protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
    }
}
