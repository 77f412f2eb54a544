/*
 * Base for commands bound to one target type. The untyped ICommand members take an ICommandTarget,
 * convert it to TargetType and forward it to protected virtual overloads; by default those
 * overloads read name, icon, shortcuts, visibility and flags from the command's attribute.
 * Applicability passes through Command.MayApplyTo, the model feature check, the type test and
 * finally a shared applier, and exceptions turn into false unless profile mode is on. Execution
 * checks access, wraps the run in telemetry and records it when the recorder is active. It then
 * runs the action directly or inside Command's read-only or normal execution, and stamps the
 * presenter's merge context on the result.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.ModelFeatures;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter;
using ServiceStudio.Common;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands {

    /// <summary>
    /// Uses AnyRuntimeApplier as the applier when a command names only its target type.
    /// </summary>
    public abstract class ParameterizedCommand<TargetType> : ParameterizedCommand<TargetType, AnyRuntimeApplier>
        where TargetType : class, ICommandTarget {
    }

    public abstract class ParameterizedCommand<TargetType, ApplierType> : ICommand, ICommandShortcutAttributes, IParameterizedCommand, IHasAttribute<CommandAttribute>
        where TargetType : class, ICommandTarget
        where ApplierType : IApplier, new() {
        /// <summary>
        /// The field is static in a generic class, so there is one applier per TargetType and
        /// ApplierType pair, shared by all commands with those arguments.
        /// </summary>
        static readonly ApplierType Applier = new ApplierType();
        /// <summary>
        /// Holds the base order only; the Order getter adds GetSpecificOrder on top of it.
        /// </summary>
        protected InteractionItemOrder order;

        protected static bool CommandAppliesTo(AbstractObject target) {
            return Applier.AppliesTo(target);
        }

        /// <summary>
        /// Without a registered order the field keeps its default value.
        /// </summary>
        protected ParameterizedCommand() {
            InteractionItemOrder? order = Command.GetOrderForParameterizedCommand(this);

            if (order.HasValue) {
                Order = order.Value;
            }
        }

        #region DISPLAY NAME

        /// <summary>
        /// The as conversion hands a target of another type to the typed overload as null, so
        /// overrides must cope with null.
        /// </summary>
        public string GetDisplayName(ICommandTarget target, IPresenter targetPresenter) {
            return GetDisplayName(target as TargetType, targetPresenter);
        }

        protected virtual string GetDisplayName(TargetType target, IPresenter targetPresenter) {
            return this.GetAttributeDisplayName();
        }
        #endregion

        #region PARENT DISPLAY NAME

        public string GetParentDisplayName(ICommandTarget target, IPresenter targetPresenter) {
            return GetParentDisplayName(target as TargetType, targetPresenter);
        }

        protected virtual string GetParentDisplayName(TargetType target, IPresenter targetPresenter) {
            return this.GetAttributeParentDisplayName();
        }
        #endregion

        #region ICON
        public Icon GetIcon(ICommandTarget target, IPresenter targetPresenter) {
            return GetIcon(target as TargetType, targetPresenter);
        }

        protected virtual Icon GetIcon(TargetType target, IPresenter targetPresenter) {
            return this.GetAttributeIcon();
        }
        #endregion

        #region PARENT ICON
        public Icon GetParentIcon(ICommandTarget target, IPresenter targetPresenter) {
            return GetParentIcon(target as TargetType, targetPresenter);
        }

        protected virtual Icon GetParentIcon(TargetType target, IPresenter targetPresenter) {
            return this.GetAttributeParentIcon();
        }
        #endregion

        #region SHORTCUT KEY
        public virtual ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings) {
            return this.GetAttributeShortcutKey(mappings);
        }

        public virtual ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings) {
            return this.GetAttributeAlternativeShortcutKey(mappings);
        }
        #endregion

        #region ONLY SHOW ICON IN TOOLBAR
        public virtual bool GetOnlyShowIconInToolbar(ICommandTarget target, IPresenter targetPresenter) {
            return this.GetAttributeOnlyShowIconInToolbar();
        }
        #endregion

        #region ORDER
        /// <summary>
        /// The setter stores only the base part, so reading Order back gives the stored value plus
        /// GetSpecificOrder, not necessarily the value that was set.
        /// </summary>
        public virtual InteractionItemOrder Order {
            get {
                return order + GetSpecificOrder();
            }
            set {
                order = value;
            }
        }

        protected virtual InteractionItemOrder GetSpecificOrder() {
            return default;
        }
        #endregion

        #region IS VISIBLE
        public virtual bool IsVisible {
            get {
                return this.GetAttributeIsVisible();
            }
        }
        #endregion

        #region IS READ ONLY
        /// <summary>
        /// A ParameterizedCommand is read-only if it's command description indicates, unless "command execution logic is bypassed".
        /// </summary>
        public virtual bool IsReadOnly {
            get {
                return this.GetAttributeIsReadOnly();
            }
        }
        #endregion

        #region IS AVAILABLE IN MERGE
        /// <summary>
        /// A ParameterizedCommand is available in merge if it's command description indicates.
        /// </summary>
        public virtual bool IsAvailableInMerge {
            get {
                return this.GetAttributeIsAvailableInMerge();
            }
        }
        #endregion

        #region CUSTOM COMMAND
        public virtual bool IsCustomCommand => false;
        #endregion

        /// <summary>
        /// By default a command may act in read-only presenters exactly when it is itself
        /// read-only.
        /// </summary>
        public virtual bool MayApplyToReadOnlyPresenters => IsReadOnly;

        #region MODEL FEATURE

        public virtual ModelFeature ModelFeature => ModelFeatures.ModelFeatures.GetModelFeature(this);

        #endregion

        #region ONLY SHOW ICON IN TOOLBAR
        /// <summary>
        /// <example>If a command is not nameable it must overwrite this property to true so that it can be shown in the toolbar</example>
        /// </summary>
        public virtual bool OnlyShowIconInToolbar {
            get {
                return this.GetAttributeOnlyShowIconInToolbar();
            }
        }
        #endregion

        #region APPLIES TO AND CAN EXECUTE
        public virtual bool AppliesTo(InteractionType interactionType) {
            return this.GetAttributeHasInteractionType(interactionType);
        }

        /// <summary>
        /// Command.MayApplyTo is checked outside the exception wrapper. In profile mode exceptions
        /// propagate; otherwise SafeExecute runs the check with a silent exception type and a
        /// handler that answers false.
        /// </summary>
        public bool AppliesTo(ICommandTarget target, IPresenter targetPresenter) {
            if (!Command.MayApplyTo(this, target, targetPresenter)) {
                return false;
            }

            if (ProfileMode.IsActive) {
                return AppliesToWrapper(target, targetPresenter);
            } else {
                return Runtime.SafeExecute(ExceptionType.Silent, _ => false, () => AppliesToWrapper(target, targetPresenter), targetPresenter.GetPresenterContext());
            }
        }

        bool AppliesToWrapper(ICommandTarget target, IPresenter targetPresenter) {
            return InnerAppliesTo(target, targetPresenter);
        }

        /// <summary>
        /// A missing model feature, or a null answer from it, counts as allowed; only an explicit
        /// false blocks the command. A null target passes a null eSpace here and then fails the
        /// type test.
        /// </summary>
        protected bool InnerAppliesTo(ICommandTarget target, IPresenter targetPresenter) {
            if (!(ModelFeature?.CanBeUsedInServiceStudio(target?.OwnerESpace) ?? true)) {
                return false;
            }
            return target is TargetType
                   && InnerAppliesTo((TargetType) target, targetPresenter);
        }

        /// <summary>
        /// Default chain: the presenter-aware overload calls the target-only overload, which asks
        /// the shared applier.
        /// </summary>
        protected virtual bool InnerAppliesTo(TargetType target, IPresenter targetPresenter) {
            return InnerAppliesTo(target);
        }

        protected virtual bool InnerAppliesTo(TargetType target) {
            return Applier.AppliesTo(target);
        }

        /// <summary>
        /// Unlike AppliesTo, there is no MayApplyTo gate here; the same profile-mode and
        /// silent-false handling applies.
        /// </summary>
        public bool CanExecute(ICommandTarget target, IPresenter targetPresenter) {
            if (ProfileMode.IsActive) {
                return CanExecuteWrapper(target, targetPresenter);
            } else {
                return Runtime.SafeExecute(ExceptionType.Silent, _ => false, () => CanExecuteWrapper(target, targetPresenter), targetPresenter.GetPresenterContext());
            }
        }

        bool CanExecuteWrapper(ICommandTarget target, IPresenter targetPresenter) {
            return InnerCanExecute(target, targetPresenter);
        }

        protected bool InnerCanExecute(ICommandTarget target, IPresenter targetPresenter) {
            return target is TargetType
                   && InnerCanExecute((TargetType)target, targetPresenter);
        }

        protected virtual bool InnerCanExecute(TargetType target, IPresenter targetPresenter) {
            return InnerCanExecute(target);
        }

        /// <summary>
        /// Once a target of the right type is given, execution is allowed unless a subclass says
        /// otherwise.
        /// </summary>
        protected virtual bool InnerCanExecute(TargetType target) {
            return true;
        }
        #endregion

        #region EXECUTE
        public CommandResult Execute(ICommandTarget target, IPresenter targetPresenter) {
            return InternalExecute(InnerExecute, target, targetPresenter);
        }

        /// <summary>
        /// Access is checked before telemetry, recording or execution. A denied command therefore
        /// records nothing, runs an empty read-only step under its name and returns null. The flag
        /// passed to CheckAccess is true when no attribute exists; otherwise it is the attribute's
        /// ThrowExceptionOnAccessDenied.
        /// </summary>
        protected CommandResult InternalExecute(Func<TargetType, IPresenter, CommandResult> action, ICommandTarget target, IPresenter targetPresenter) {
            CommandAttribute attr = this.GetAttribute();
            PresenterContext presenterContext = targetPresenter.GetPresenterContext();

            if (!Command.CheckAccess(this, target, targetPresenter, attr == null || attr.ThrowExceptionOnAccessDenied)) {
                Command.ExecuteReadOnly(presenterContext, GetDisplayName(target, targetPresenter), () => { }, false, false);
                return null;
            }
            // Telemetry is tagged with the eSpace of the source top-level presenter, or null when
            // the context or that presenter is missing.
            ESpace affectedESpace = presenterContext?.SourceTopLevelPresenter?.OwnerESpace;

            return TelemetryUtils.Command(GetDisplayName(target, targetPresenter), target, targetPresenter, GetType().Name, affectedESpace, () => {
                // Recording and bypass both need the attribute, so a command without one goes
                // straight to read-only or normal execution.
                if (attr != null) {
                    if (Runtime.Instance.Recorder.IsActive && attr.IsRecordable) {
                        RecordCommand(Runtime.Instance.Recorder, target, targetPresenter);
                    }

                    // Bypass runs the action without Command.Execute and then performs the
                    // end-of-command cleanup itself; any error is shown as a developer error and
                    // yields a null result.
                    if (attr.BypassCommandExecutionLogic) {
                        return
                            Safe.Function(() =>
                            {
                                CommandResult result = SetMergeContext(targetPresenter, action((TargetType)target, targetPresenter));

                                Command.EndCommandCleanup(false, targetPresenter.Aggregator);

                                return result;
                            })
                            .OnError(_ => null as CommandResult)
                            .ExecuteWithFullyVisibleErrorHandling("BypassCommandExecutionLogic", ExceptionType.Developer, null);
                    }
                }

                // IsReadOnly chooses read-only or normal execution. In every branch the direct
                // cast needs a target of TargetType or null, and any other type throws.
                if (IsReadOnly) {
                    return Command.ExecuteReadOnly(presenterContext, GetDisplayName(target, targetPresenter), () => SetMergeContext(targetPresenter, action((TargetType)target, targetPresenter)));
                } else {
                    return Command.Execute(presenterContext, GetDisplayName(target, targetPresenter), () => SetMergeContext(targetPresenter, action((TargetType) target, targetPresenter)));
                }
            });
        }

        /// <summary>
        /// Copies the presenter's merge context onto a non-null result; a null result passes
        /// through unchanged.
        /// </summary>
        CommandResult SetMergeContext(IPresenter targetPresenter, CommandResult result) {
            if (result != null) {
                result.MergeContext = targetPresenter.MergeContext;
            }

            return result;
        }

        /// <summary>
        /// The extra recorder information is ignored by default; replay runs the same Execute path,
        /// access check included.
        /// </summary>
        public virtual CommandResult RecorderExecute(ICommandTarget target, IPresenter targetPresenter, string additionalInfo = null) {
            return Execute(target, targetPresenter);
        }

        protected virtual void RecordCommand(EventRecorder recorder, ICommandTarget target, IPresenter targetPresenter) {
            recorder.RecordCommand(this, target, targetPresenter);
        }

        protected virtual CommandResult InnerExecute(TargetType target, IPresenter targetPresenter) {
            return InnerExecute(target);
        }

        protected virtual CommandResult InnerExecute(TargetType target) {
            return null;
        }
        #endregion

        #region CUSTOMIZE INTERACTION ITEM

        /// <summary>
        /// Uses a direct cast, unlike the as conversion in the other public members, so a target of
        /// another type throws here.
        /// </summary>
        public void CustomizeInteractionItem(InteractionItem interactionItem, ICommandTarget target, IPresenter targetPresenter, InteractionType interactionType) {
            CustomizeInteractionItem(interactionItem, (TargetType) target, targetPresenter, interactionType);
        }

        protected virtual void CustomizeInteractionItem(InteractionItem interactionItem, TargetType target, IPresenter targetPresenter, InteractionType interactionType) {

        }

        #endregion

        #region IShortcutCommand

        public ShortcutGroup ShortcutGroup {
            get {
                return this.GetAttributeShortcutGroup();
            }
        }

        public string ShortcutDescription {
            get {
                return this.GetAttributeShortcutDescription();
            }
        }

        public int ShortcutPosition {
            get {
                return this.GetAttributeShortcutPosition();
            }
        }

        /// <summary>
        /// These overloads read the same attribute values as the target-aware ones, without a
        /// target or presenter.
        /// </summary>
        public ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings) {
            return this.GetAttributeShortcutKey(mappings);
        }

        public ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings) {
            return this.GetAttributeAlternativeShortcutKey(mappings);
        }

        /// <summary>
        /// The presenter is not used; the attribute's description is returned as is.
        /// </summary>
        public string GetShortcutDescription(IBaseTopLevelPresenter targetPresenter) {
            return ShortcutDescription;
        }

        #endregion
    }
}
