/*
 * Base classes for commands that register each constructed instance with Command and, by default,
 * answer display, icon, visibility and shortcut queries through the CommandAttribute extension
 * helpers. Each public member that takes an ICommandTarget casts it to TargetType and forwards to
 * a protected virtual overload. Most of these overloads chain down to a simpler one that ends in a
 * default, so a subclass overrides whichever level it needs. AppliesTo and CanExecute run their
 * checks inside Runtime.SafeExecute, so an exception becomes false, except in profile mode.
 * Execute checks access, then picks recording, a bypass path, a read-only run or a normal run
 * inside a telemetry wrapper.
 */
using System;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using JetBrains.Annotations;
using ServiceStudio.Common;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Two-argument form that fixes the applier to AnyRuntimeApplier.
    /// </summary>
    public abstract class AutoRegistryCommand<ConcreteCommandType, TargetType>
        : AutoRegistryCommand<ConcreteCommandType, TargetType, AnyRuntimeApplier>
        where ConcreteCommandType : AutoRegistryCommand<ConcreteCommandType, TargetType>, new()
        where TargetType : class, ICommandTarget
    { }

    /// <summary>
    /// ConcreteCommandType is the deriving class itself. ApplierType needs new() so that the static
    /// Applier field can be created without arguments.
    /// </summary>
    public abstract class AutoRegistryCommand<ConcreteCommandType, TargetType, ApplierType>
        : AutoRegistryType<ConcreteCommandType>, ICommand, ICommandShortcutAttributes, IHasAttribute<CommandAttribute>
        where ConcreteCommandType : AutoRegistryCommand<ConcreteCommandType, TargetType, ApplierType>, new()
        where TargetType : class, ICommandTarget
        where ApplierType : IApplier, new()
    {
        /// <summary>
        /// A static field in a generic class exists once per closed generic type, so all instances
        /// of one command share this applier. AppliesToWrapper consults it before the command's own
        /// rules.
        /// </summary>
        private static readonly ApplierType Applier = new ApplierType();

        /// <summary>
        /// Every construction, including through a subclass, calls Command.Register with the new
        /// instance.
        /// </summary>
        protected AutoRegistryCommand()
        {
            Command.Register(this);
        }

        /// <summary>
        /// The cast throws InvalidCastException for a non-null target of another type. The same
        /// holds for every public overload below that casts directly.
        /// </summary>
        public string GetDescription(ICommandTarget target, IPresenter targetPresenter)
        {
            return GetDescription((TargetType)target, targetPresenter);
        }

        /// <summary>
        /// By default the description equals the display name, so a subclass that overrides only
        /// GetDisplayName changes both.
        /// </summary>
        protected virtual string GetDescription(TargetType target, IPresenter targetPresenter)
        {
            return GetDisplayName(target, targetPresenter);
        }

        public string GetDisplayName(ICommandTarget target, IPresenter targetPresenter)
        {
            return GetDisplayName((TargetType)target, targetPresenter);
        }

        /// <summary>
        /// The default ignores target and presenter and defers to GetAttributeDisplayName.
        /// </summary>
        protected virtual string GetDisplayName(TargetType target, IPresenter targetPresenter)
        {
            return this.GetAttributeDisplayName();
        }

        public string GetParentDisplayName(ICommandTarget target, IPresenter targetPresenter)
        {
            return GetParentDisplayName((TargetType)target, targetPresenter);
        }

        protected virtual string GetParentDisplayName(TargetType target, IPresenter targetPresenter)
        {
            return this.GetAttributeParentDisplayName();
        }

        public Icon GetIcon(ICommandTarget target, IPresenter targetPresenter)
        {
            return GetIcon((TargetType)target, targetPresenter);
        }

        protected virtual Icon GetIcon(TargetType target, IPresenter targetPresenter)
        {
            return this.GetAttributeIcon();
        }

        public Icon GetParentIcon(ICommandTarget target, IPresenter targetPresenter)
        {
            return GetParentIcon((TargetType)target, targetPresenter);
        }

        protected virtual Icon GetParentIcon(TargetType target, IPresenter targetPresenter)
        {
            return this.GetAttributeParentIcon();
        }

        public ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter,
            ShortcutKeysMappings mappings)
        {
            return GetShortcutKey((TargetType)target, targetPresenter, mappings);
        }

        /// <summary>
        /// Target-aware override point. By default it falls back to the mapping-only
        /// GetShortcutKey, so a subclass can override either level.
        /// </summary>
        protected virtual ShortcutKey GetShortcutKey(TargetType target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
        {
            return GetShortcutKey(mappings);
        }

        public ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter,
            ShortcutKeysMappings mappings)
        {
            return GetAlternativeShortcutKey((TargetType)target, targetPresenter, mappings);
        }

        protected virtual ShortcutKey GetAlternativeShortcutKey(TargetType target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
        {
            return GetAlternativeShortcutKey(mappings);
        }

        public bool GetOnlyShowIconInToolbar(ICommandTarget target, IPresenter targetPresenter)
        {
            return GetOnlyShowIconInToolbar((TargetType)target, targetPresenter);
        }

        protected virtual bool GetOnlyShowIconInToolbar(TargetType target, IPresenter targetPresenter)
        {
            return this.GetAttributeOnlyShowIconInToolbar();
        }

        /// <summary>
        /// Plain settable property with no attribute fallback, unlike its neighbours.
        /// </summary>
        public virtual InteractionItemOrder Order { get; set; }

        public virtual bool IsVisible
        {
            get { return this.GetAttributeIsVisible(); }
        }

        public virtual bool IsReadOnly
        {
            get { return this.GetAttributeIsReadOnly(); }
        }

        public virtual bool IsAvailableInMerge
        {
            get { return this.GetAttributeIsAvailableInMerge(); }
        }

        /// <summary>
        /// Returns if the current command is custom.
        /// </summary>
        public bool IsCustomCommand
        {
            get
            {
                return false;
            }
        }

        public virtual ModelFeature ModelFeature
        {
            get { return ModelFeatures.ModelFeatures.GetModelFeature(this); }
        }

        /// <summary>
        /// By default a command may run on read-only presenters exactly when the command itself is
        /// read-only.
        /// </summary>
        public virtual bool MayApplyToReadOnlyPresenters
        {
            get
            {
                return IsReadOnly;
            }
        }

        public virtual bool AppliesTo(InteractionType interactionType)
        {
            return this.GetAttributeHasInteractionType(interactionType);
        }

        public bool AppliesTo(ICommandTarget target, IPresenter targetPresenter)
        {
			// MayApplyTo runs outside SafeExecute, so an exception from it reaches the caller.
			if (!Command.MayApplyTo(this, target, targetPresenter))
				return false;

            // In profile mode the check runs unguarded, so exceptions surface instead of becoming
            // false.
            if (ProfileMode.IsActive){
                return AppliesToWrapper(target,targetPresenter);
            }
            // Exceptions are handled as Silent, and the error callback maps them to false. The
            // presenter context is passed only when a presenter is given.
            return Runtime.SafeExecute<bool>(ExceptionType.Silent,
                _ => false,
                () => AppliesToWrapper(target, targetPresenter),
                targetPresenter?.GetPresenterContext());
        }

        private bool AppliesToWrapper(ICommandTarget target, IPresenter targetPresenter){

            // The applier is checked first and short-circuits, so InnerAppliesTo never runs for
            // targets the applier rejects.
            return Applier.AppliesTo(target) && InnerAppliesTo(target, targetPresenter);
        }

        protected bool InnerAppliesTo(ICommandTarget target, IPresenter targetPresenter)
        {
            var modelFeature = ModelFeature;
            // A model feature that cannot be used in the target's eSpace disables the command. A
            // null target passes null as the eSpace.
            if (modelFeature != null && !modelFeature.CanBeUsedInServiceStudio(target?.OwnerESpace))
            {
                return false;
            }

            // The is-check comes before the cast, so a null or wrongly typed target yields false
            // here instead of throwing.
            return target is TargetType && InnerAppliesTo((TargetType)target, targetPresenter);
        }

        /// <summary>
        /// Override this overload to inspect the presenter, or the single-argument one for
        /// target-only rules. Both return true by default.
        /// </summary>
        protected virtual bool InnerAppliesTo(TargetType target, IPresenter targetPresenter)
        {
            return InnerAppliesTo(target);
        }

        protected virtual bool InnerAppliesTo(TargetType target)
        {
            return true;
        }

        /// <summary>
        /// Unlike AppliesTo, this skips Command.MayApplyTo, the applier and the model feature
        /// check, so CanExecute returning true does not imply AppliesTo.
        /// </summary>
        public bool CanExecute(ICommandTarget target, IPresenter targetPresenter)
        {
            if (ProfileMode.IsActive){
                return CanExecuteWrapper(target, targetPresenter);
            }
            return Runtime.SafeExecute<bool>(ExceptionType.Silent,
                _ => false,
                () => CanExecuteWrapper(target, targetPresenter),
                targetPresenter?.GetPresenterContext());
        }

        private bool CanExecuteWrapper(ICommandTarget target, IPresenter targetPresenter)
        {
            return InnerCanExecute(target, targetPresenter);
        }

        protected bool InnerCanExecute(ICommandTarget target, IPresenter targetPresenter)
        {
            // Same type guard as InnerAppliesTo: a null or differently typed target cannot
            // execute.
            return target is TargetType && InnerCanExecute((TargetType)target, targetPresenter);
        }

        protected virtual bool InnerCanExecute(TargetType target, IPresenter targetPresenter)
        {
            return InnerCanExecute(target);
        }

        protected virtual bool InnerCanExecute(TargetType target)
        {
            return true;
        }

        public CommandResult Execute(ICommandTarget target, IPresenter targetPresenter)
        {
            // When the concrete command has no CommandAttribute, attr is null. The code then skips
            // recording and the bypass path, and asks CheckAccess to throw on denial.
            var attr = this.GetAttribute<CommandAttribute>();

            // The context is read before the access check because both the denied path and every
            // run path below use it.
            var presenterContext = targetPresenter.GetPresenterContext();

            // On denied access an empty action still goes through ExecuteReadOnly under the
            // command's description. Execute then returns null without calling InnerExecute.
            if (!Command.CheckAccess(this, target, targetPresenter, (attr == null || attr.ThrowExceptionOnAccessDenied)))
            {
                Command.ExecuteReadOnly(presenterContext, GetDescription(target, targetPresenter), () => { });
                return null;
            }

            // The telemetry eSpace comes from the source top-level presenter; a null at any link
            // gives null.
            var eSpace = presenterContext?.SourceTopLevelPresenter?.OwnerESpace;

            // Everything below runs inside TelemetryUtils.Command, which is given the display name
            // and the concrete class name.
            return TelemetryUtils.Command(GetDisplayName(target, targetPresenter), target, targetPresenter, GetType().Name, eSpace,
                () =>
                {
                    if (attr != null)
                    {
                        // Recording happens before execution, and only when the recorder is active
                        // and the attribute allows it. A command without the attribute is never
                        // recorded.
                        if (Runtime.Instance.Recorder.IsActive && attr.IsRecordable)
                        {
                            RecordCommand(Runtime.Instance.Recorder, target, targetPresenter);
                        }

                        // The bypass path calls InnerExecute directly instead of going through
                        // Command.Execute or ExecuteReadOnly, then calls EndCommandCleanup with
                        // false. Errors go through ExecuteWithFullyVisibleErrorHandling as
                        // Developer exceptions, and OnError turns the result into null.
                        if (attr.BypassCommandExecutionLogic)
                        {
                            return Safe
                                .Function(() =>
                                {
                                    var result = SetMergeContext(targetPresenter, InnerExecute((TargetType)target, targetPresenter));
                                    Command.EndCommandCleanup(false, targetPresenter.Aggregator);
                                    return result;
                                })
                                .OnError(_ => null)
                                .ExecuteWithFullyVisibleErrorHandling("BypassCommandExecutionLogic", ExceptionType.Developer);
                        }
                    }

                    // Read-only commands go through ExecuteReadOnly and others through
                    // Command.Execute. Both wrap the same InnerExecute call and stamp the merge
                    // context.
                    if (IsReadOnly)
                    {
                        return Command.ExecuteReadOnly(
                            presenterContext,
                            GetDescription(target, targetPresenter),
                            () => SetMergeContext(targetPresenter, InnerExecute((TargetType)target, targetPresenter)));
                    }

                    return Command.Execute(
                        presenterContext,
                        GetDescription(target, targetPresenter),
                        () => SetMergeContext(targetPresenter, InnerExecute((TargetType)target, targetPresenter)));
                });
        }

        /// <summary>
        /// Copies the presenter's MergeContext onto a non-null result; a null result passes through
        /// unchanged.
        /// </summary>
        private CommandResult SetMergeContext(IPresenter targetPresenter, CommandResult result)
        {
            if (result != null)
            {
                result.MergeContext = targetPresenter.MergeContext;
            }
            return result;
        }

        public CommandResult RecorderExecute(ICommandTarget target, IPresenter targetPresenter, [CanBeNull] String additionalInfo = null)
        {
            return RecorderExecute((TargetType)target, targetPresenter, additionalInfo);
        }

        /// <summary>
        /// The default ignores additionalInfo and calls Execute, so access checks, telemetry and
        /// recording run as in a normal execution.
        /// </summary>
        protected virtual CommandResult RecorderExecute(TargetType target, IPresenter targetPresenter, [CanBeNull] String additionalInfo = null)
        {
            return Execute(target, targetPresenter);
        }

        protected void RecordCommand(EventRecorder recorder, ICommandTarget target, IPresenter targetPresenter)
        {
            RecordCommand(recorder, (TargetType)target, targetPresenter);
        }

        /// <summary>
        /// The default records the command instance together with its typed target and presenter.
        /// </summary>
        protected virtual void RecordCommand(EventRecorder recorder, TargetType target, IPresenter targetPresenter)
        {
            recorder.RecordCommand(this, target, targetPresenter);
        }

        protected virtual CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
        {
            return InnerExecute(target);
        }

        /// <summary>
        /// Returns null by default, and Execute passes that back as the result. A subclass that
        /// overrides neither InnerExecute overload therefore does nothing.
        /// </summary>
        protected virtual CommandResult InnerExecute(TargetType target)
        {
            return null;
        }

        public void CustomizeInteractionItem(InteractionItem interactionItem, ICommandTarget target, IPresenter targetPresenter, InteractionType interactionType)
        {
            CustomizeInteractionItem(interactionItem, (TargetType)target, targetPresenter, interactionType);
        }

        /// <summary>
        /// Empty hook for adjusting a menu or toolbar item for a specific target.
        /// </summary>
        protected virtual void CustomizeInteractionItem(InteractionItem interactionItem, TargetType target, IPresenter targetPresenter, InteractionType interactionType)
        {
        }

        public virtual ShortcutGroup ShortcutGroup
        {
            get { return this.GetAttributeShortcutGroup(); }
        }

        public virtual string ShortcutDescription
        {
            get { return this.GetAttributeShortcutDescription(); }
        }

        public virtual int ShortcutPosition
        {
            get { return this.GetAttributeShortcutPosition(); }
        }

        public virtual ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
        {
            return this.GetAttributeShortcutKey(mappings);
        }

        public virtual ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
        {
            return this.GetAttributeAlternativeShortcutKey(mappings);
        }

        /// <summary>
        /// The default ignores the presenter and returns ShortcutDescription.
        /// </summary>
        public virtual string GetShortcutDescription(IBaseTopLevelPresenter targetPresenter)
        {
            return ShortcutDescription;
        }
    }
}
