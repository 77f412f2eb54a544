/*
 * Module-menu commands for locking and unlocking a module, built on a shared base that decides
 * when they appear and when they can run. The base shows them in debug mode, or in support mode
 * when the user setting allows protected-module commands and the target has an owning eSpace. They
 * can run only while an active eSpace exists. LockModule hands the work to a dialog, while
 * UnlockModule unlocks the active eSpace directly, clears IsSUFree on both the eSpace and its OML
 * header, and reports a message.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Commands.SupportMode {
    public abstract class ProtectedModuleCommand<TConcreteCommandType> : AutoRegistryCommand<TConcreteCommandType, IAggregatorPresenter> where TConcreteCommandType : ProtectedModuleCommand<TConcreteCommandType>, new() {
        internal const string LockLabel = "Lock";
        internal const string UnlockLabel = "Unlock";
        internal const string Module = "module";
        internal const string UnlockSuccessMessage = "Module unlocked with success!";

        protected sealed override bool InnerAppliesTo(IAggregatorPresenter target)
        {
            // Because && binds tighter than ||, debug mode alone makes the command apply and skips
            // the setting, owner eSpace and base checks; without debug mode, all four support-mode
            // conditions must hold.
            return Runtime.Instance.DebugMode || Runtime.Instance.SupportMode && UserSettings.Settings.Instance.AllowProtectedModuleCommands && target.OwnerESpace != null && base.InnerAppliesTo(target);
        }

        protected sealed override bool InnerCanExecute(IAggregatorPresenter target)
        {
            // Applicability looks at OwnerESpace, but execution uses ActiveESpace, so this guard
            // keeps both subclasses from running without one.
            return target.ActiveESpace != null;
        }
    }

    [Command(InteractionType.ModuleMenu)]
    public class LockModule : ProtectedModuleCommand<LockModule>
    {
        protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            return Constants.Command_LockModule;
        }

        protected sealed override CommandResult InnerExecute(IAggregatorPresenter target)
        {
            LockModuleDialog.ShowLockModuleDialog(target, target.ActiveESpace);
            return null;
        }
    }
    [Command(InteractionType.ModuleMenu)]
    public sealed class UnlockModule : ProtectedModuleCommand<UnlockModule> {
        static string DisplayName() {
            return Constants.Command_UnlockModule;
        }
        protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter) {
            return DisplayName();
        }

        protected override CommandResult InnerExecute(IAggregatorPresenter target)
        {
            ESpace activeESpace = target.ActiveESpace;
            ((BridaNia.Model.IESpace)activeESpace).Unlock(Constants.Command_Unlock_Code);
            // The flag is cleared on the eSpace and on its OML header alike, so the two stay
            // consistent.
            activeESpace.IsSUFree = false;
            var omlHeader = activeESpace.Oml.Header;
            omlHeader.IsSUFree = false;
            Runtime.Instance.ShowMessage(target, PresenterMessageId.CustomObject_Info, DisplayName(), Constants.Command_UnlockModule_Process_Msg, string.Empty);
            return null;
        }
    }
}
