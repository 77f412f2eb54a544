using ServiceStudio.Presenter;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Commands Abstract for all Commands to create New Screens, Which follow  the same pattern.
    /// </summary>
    /// <typeparam name="TargetType">The TargetType for this Command</typeparam>
    /// <typeparam name="WebType">The Screen Type that this command should create (WebScreen)</typeparam>
    public abstract class NewEmptyScreenAbstract<ConcreteCommandType, TargetType, WebType> : NewObjectChildCommand<ConcreteCommandType, TargetType>
        where ConcreteCommandType : NewObjectChildCommand<ConcreteCommandType, TargetType>, new()
        where TargetType : class, IObject
        where WebType : AbstractObject, IWebScreen
    {
        /// <summary>
        /// Returns the same fixed label for every target and presenter.
        /// </summary>
        protected override string GetDisplayName(TargetType target, IPresenter targetPresenter)
        {
            return "Add Empty Screen";
        }

        /// <summary>
        /// Hidden, so the command is reached through its shortcut and not through visible menus.
        /// </summary>
        public override bool IsVisible => false;

        protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
        {
            // The target must implement IUIFlow, or the cast throws. When the created screen is
            // not a WebType, the command returns null and opens nothing.
            WebType screen = ((IUIFlow)target).CreateScreen(null, null) as WebType;
            if (screen == null) return null;

            // Subclasses can adjust the screen before it is opened in the editor.
            OnAfterCreateWebScreen(screen, target);

            return CommandResult.OpenNew(screen);
        }

        /// <summary>
        /// Does nothing by default. Override it to set up a screen right after it is created.
        /// </summary>
        protected virtual void OnAfterCreateWebScreen(WebType newWebScreen, TargetType target)
        {
        }

        public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
        {
            // Uses the shared create-new-element shortcut.
            return mappings.CreateNewElementShortcutKey;
        }
    }
}
