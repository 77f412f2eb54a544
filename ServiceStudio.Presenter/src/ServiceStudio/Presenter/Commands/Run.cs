/*
 * Decides whether the run-and-debug context menu command for the personal area is offered for a
 * presenter, and maps it to its shortcut key. The base class applicability test must pass first,
 * and then the target's module must allow running. A module whose runtime kind is Mobile always
 * qualifies. Other modules qualify only when either of two feature flags is on and the server
 * connection reports the new runtime enabled. The availability check is internal and is also
 * called by the module-menu run command.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ServerCommunications;
using ESpace = ServiceStudio.Model.ESpace;
using FeaturesProvider = ServiceStudio.Common.FeatureManagement.FeaturesProvider;

namespace ServiceStudio.Presenter.Commands
{
    [Command(InteractionType.ContextMenu, "Ru_n and Debug in the Personal Area", "ServiceStudio.Common/Images/Run.ico",
        ShortcutDescription = "Run and Debug in Personal Area", ShortcutGroup = ShortcutGroup.Run,
        ShortcutPosition = 1)]
    public class Run : Run<Run>
    {
        private static bool IsRunAllowedForTarget(IAggregatorPresenter target)
        {
            // A MockAggregatorPresenter passes even when the module check fails.
            return IsRunAvailableInSpace(target.OwnerESpace, target) || target is MockAggregatorPresenter;
        }

        internal static bool IsRunAvailableInSpace(ESpace espace, IAggregatorPresenter target)
        {
            // A null module skips the Mobile shortcut and is judged by the flags alone.
            if (espace != null && espace.RuntimeKind == RuntimeKind.Mobile)
            {
                return true;
            }

            // With both flags off, every non-mobile module is refused without asking the server.
            if (FeaturesProvider.Values.AllowRunInAllModuleKinds || FeaturesProvider.Values.NewPersonalAreaUX)
            {
                return target.ServerCommunicationsProvider.Concrete().IsNewRuntimePTAEnabled;
            }

            return false;
        }

        protected override bool InnerAppliesTo(IAggregatorPresenter target)
        {
            return base.InnerAppliesTo(target) && IsRunAllowedForTarget(target);
        }
    
        public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
        {
            return mappings.RunAndDebugPersonalAreaShortcutKey;
        }
    }
}
