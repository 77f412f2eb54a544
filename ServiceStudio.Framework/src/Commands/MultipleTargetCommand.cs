/*
 * Defines a command whose logic is written once against RealTargetType and reused by several
 * per-target-type commands. The outer class is a self-typed singleton reached through
 * AutoRegistryType.Instance. Each nested InnerCommand subclass is registered for its own
 * TargetType and converts that target with GetRealTarget on every call. It then forwards
 * applicability, execution, naming, icons and interaction-item tweaks to the singleton's virtual
 * methods. Metadata such as visibility, read-only state and shortcuts comes from the outer type's
 * CommandAttribute, and the inner command's base behaviour is the fallback when that attribute is
 * absent or gives an empty result.
 */
using System;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using System.Runtime.CompilerServices;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using System.Security.Cryptography;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// The self-referencing constraint with new() ties each concrete subclass to its own
    /// AutoRegistryType registration, and inner commands reach that instance through Instance.
    /// </summary>
    public abstract class MultipleTargetCommand<
        ConcreteMultipleTargetCommandType,
        RealTargetType> :
        AutoRegistryType<ConcreteMultipleTargetCommandType>,
        IHasAttribute<CommandAttribute>
        where ConcreteMultipleTargetCommandType :
            MultipleTargetCommand<ConcreteMultipleTargetCommandType, RealTargetType>,
            new()
    {
        /// <summary>
        /// Adapter that a concrete command derives from for one TargetType. Beyond converting the
        /// target, it only chooses between the outer singleton's answer and the base command's
        /// answer.
        /// </summary>
        public abstract class InnerCommand<ConcreteCommandType, TargetType> :
            AutoRegistryCommand<ConcreteCommandType, TargetType>
            where ConcreteCommandType :
                InnerCommand<ConcreteCommandType, TargetType>,
                new()
            where TargetType : class, ICommandTarget
        {
            /// <summary>
            /// The new modifier hides the inherited member of the same name. Every forwarding call
            /// below goes through this singleton, so all inner commands of one outer type share its
            /// state.
            /// </summary>
            protected new static readonly ConcreteMultipleTargetCommandType
                MultipleTargetCommand = AutoRegistryType<ConcreteMultipleTargetCommandType>.Instance;

            /// <summary>
            /// Each forwarding method calls this afresh, so a single refresh may convert the same
            /// target several times, and the result goes straight to the outer virtuals.
            /// </summary>
            protected abstract RealTargetType GetRealTarget(TargetType target, IPresenter targetPresenter);

            protected override bool InnerAppliesTo(TargetType target, IPresenter targetPresenter)
            {
                return MultipleTargetCommand.InnerAppliesTo(GetRealTarget(target, targetPresenter),
                    targetPresenter);
            }

            /// <summary>
            /// The single-argument overloads are sealed to throw because every route in this
            /// adapter uses the presenter overloads; logic belongs in the outer class's overloads
            /// instead.
            /// </summary>
            protected sealed override bool InnerAppliesTo(TargetType target)
            {
                throw new InvalidOperationException("This should not be called");
            }

            protected override bool InnerCanExecute(TargetType target, IPresenter targetPresenter)
            {
                return MultipleTargetCommand.InnerCanExecute(GetRealTarget(target, targetPresenter),
                    targetPresenter);
            }

            protected sealed override bool InnerCanExecute(TargetType target)
            {
                throw new InvalidOperationException("This should not be called");
            }

            protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
            {
                // Besides the converted target, the original target is passed on as ICommandTarget
                // so that an outer override of the three-argument InnerExecute can still see what
                // was actually selected.
                return MultipleTargetCommand.InnerExecute(GetRealTarget(target, targetPresenter),
                    targetPresenter, (ICommandTarget)target);
            }

            protected override string GetDisplayName(TargetType target, IPresenter targetPresenter)
            {
                var result = MultipleTargetCommand.GetDisplayName(
                    GetRealTarget(target, targetPresenter), targetPresenter);

                // A null or empty outer name falls back to the base name. For example, if the
                // outer attribute sets no DisplayName, DefaultDisplayName gives null and the base
                // command's name is used.
                if (!StringUtils.IsEmpty(result))
                {
                    return result;
                }

                return base.GetDisplayName(target, targetPresenter);
            }

            protected override Icon GetIcon(TargetType target, IPresenter targetPresenter)
            {
                var iconResult = MultipleTargetCommand.GetIcon(
                    GetRealTarget(target, targetPresenter), targetPresenter);

                // This follows the same fallback rule as the name, with Icon.Empty as the "no
                // answer" value that the outer GetIcon returns when its attribute has no Icon.
                if (!iconResult.IsEmpty())
                {
                    return iconResult;
                }

                return base.GetIcon(target, targetPresenter);
            }

            protected override string GetParentDisplayName(TargetType target, IPresenter targetPresenter)
            {
                var result = MultipleTargetCommand.GetParentDisplayName(
                    GetRealTarget(target, targetPresenter), targetPresenter);

                if (!StringUtils.IsEmpty(result))
                {
                    return result;
                }

                return base.GetParentDisplayName(target, targetPresenter);
            }

            protected override Icon GetParentIcon(TargetType target, IPresenter targetPresenter)
            {
                var parentIconResult = MultipleTargetCommand.GetParentIcon(
                    GetRealTarget(target, targetPresenter), targetPresenter);

                if (!parentIconResult.IsEmpty())
                {
                    return parentIconResult;
                }

                return base.GetParentIcon(target, targetPresenter);
            }

            protected override ShortcutKey GetShortcutKey(
                TargetType target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                // Unlike the other forwarders, the shortcut methods pass the unconverted target
                // because the outer overloads take ICommandTarget. ShortcutKey.None from the outer
                // class means the base key is used.
                var result = MultipleTargetCommand.GetShortcutKey(target, targetPresenter, mappings);
                if (result != ShortcutKey.None)
                {
                    return result;
                }
                return base.GetShortcutKey(target, targetPresenter, mappings);
            }

            protected override ShortcutKey GetAlternativeShortcutKey(
                TargetType target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                var result = MultipleTargetCommand.GetAlternativeShortcutKey(target, targetPresenter, mappings);
                if (result != ShortcutKey.None)
                {
                    return result;
                }
                return base.GetAlternativeShortcutKey(target, targetPresenter, mappings);
            }

            /// <summary>
            /// For these sealed properties an outer attribute, when present, decides visibility,
            /// shortcut group, description and position outright. Read-only state and merge
            /// availability are instead combined with the base value by OR.
            /// </summary>
            public sealed override bool IsVisible
            {
                get
                {
                    var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();

                    if (attribute != null)
                    {
                        return attribute.IsVisible;
                    }

                    return base.IsVisible;
                }
            }

            public sealed override bool IsReadOnly
            {
                get
                {
                    var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();

                    if (attribute != null)
                    {
                        // The command is read-only if either the outer attribute or the base says
                        // so, so the attribute can turn it on but never turn the base value off.
                        return attribute.IsReadOnly || base.IsReadOnly;
                    }

                    return base.IsReadOnly;
                }
            }

            public sealed override bool IsAvailableInMerge
            {
                get
                {
                    var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();

                    if (attribute != null)
                    {
                        return attribute.IsAvailableInMerge || base.IsAvailableInMerge;
                    }

                    return base.IsAvailableInMerge;
                }
            }

            public sealed override ShortcutGroup ShortcutGroup
            {
                get
                {
                    var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();

                    if (attribute != null)
                    {
                        return attribute.ShortcutGroup;
                    }

                    return base.ShortcutGroup;
                }
            }

            public sealed override string ShortcutDescription
            {
                get
                {
                    var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();

                    if (attribute != null)
                    {
                        return attribute.ShortcutDescription;
                    }

                    return base.ShortcutDescription;
                }
            }

            public sealed override int ShortcutPosition
            {
                get
                {
                    var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();

                    if (attribute != null)
                    {
                        return attribute.ShortcutPosition;
                    }

                    return base.ShortcutPosition;
                }
            }


            public sealed override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();
                // When the outer type has an attribute, its mapped ShortcutKey is returned even if
                // that key is None; the base key is consulted only when there is no attribute at
                // all.
                if (attribute != null)
                {
                    return mappings.MapShortcutToPlatform(attribute.ShortcutKey);
                }

                return base.GetShortcutKey(mappings);
            }

            public sealed override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();
                if (attribute != null)
                {
                    return mappings.MapShortcutToPlatform(attribute.AlternativeShortcutKey);
                }

                return base.GetAlternativeShortcutKey(mappings);
            }

            public sealed override bool AppliesTo(InteractionType interactionType)
            {
                // A veto from DisallowInteractionType wins first. Otherwise the allowed flags are
                // the union of the outer type's and this inner type's attributes. If the outer
                // allows one menu and the inner allows another, a request for either returns true.
                // With no attribute on either side the union stays None and every request returns
                // false.
                if (MultipleTargetCommand.DisallowInteractionType(interactionType))
                {
                    return false;
                }

                var allowedInteractionTypes = InteractionType.None;

                // Evaluate parent attribute
                var attribute = ((IHasAttribute<CommandAttribute>)MultipleTargetCommand).GetAttribute();

                if (attribute != null)
                {
                    allowedInteractionTypes |= attribute.InteractionType;
                }

                // Evaluate subclass attribute
                attribute = ((IHasAttribute<CommandAttribute>)this).GetAttribute();

                if (attribute != null)
                {
                    allowedInteractionTypes |= attribute.InteractionType;
                }

                return (allowedInteractionTypes & interactionType) != 0;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, 
                TargetType target, 
                IPresenter targetPresenter, 
                InteractionType interactionType)
            {
                // The outer override receives the converted target, not the one this inner command
                // was given.
                MultipleTargetCommand.CustomizeInteractionItem(interactionItem,
                    GetRealTarget(target, targetPresenter), targetPresenter, interactionType);
            }
        }

        /// <summary>
        /// Defaults form a chain from the richest overload to the simplest. The presenter overloads
        /// drop the presenter and call the single-argument ones, which apply to and enable every
        /// target. A subclass overrides whichever level has the arguments it needs.
        /// </summary>
        protected virtual bool InnerAppliesTo(RealTargetType target,
            IPresenter targetPresenter)
        {
            return InnerAppliesTo(target);
        }

        protected virtual bool InnerAppliesTo(RealTargetType target)
        {
            return true;
        }

        protected virtual bool InnerCanExecute(RealTargetType target,
            IPresenter targetPresenter)
        {
            return InnerCanExecute(target);
        }

        protected virtual bool InnerCanExecute(RealTargetType target)
        {
            return true;
        }

        /// <summary>
        /// Execution chains the same way through three levels, dropping first the original target
        /// and then the presenter. It ends in a null CommandResult when no level is overridden.
        /// </summary>
        protected virtual CommandResult InnerExecute(RealTargetType target,
            IPresenter targetPresenter, ICommandTarget originalTarget)
        {
            return InnerExecute(target, targetPresenter);
        }

        protected virtual CommandResult InnerExecute(RealTargetType target,
            IPresenter targetPresenter)
        {
            return InnerExecute(target);
        }

        protected virtual CommandResult InnerExecute(RealTargetType target)
        {
            return null;
        }

        protected virtual string GetDisplayName(RealTargetType target,
            IPresenter targetPresenter)
        {
            // The default name for every target is the attribute's DisplayName, or null without an
            // attribute, which makes the inner command fall back to its base name.
            return DefaultDisplayName;
        }

        /// <summary>
        /// Returns null, not an empty string, when there is no attribute or its ParentDisplayName
        /// is empty; inner commands treat both cases as no answer.
        /// </summary>
        protected virtual string GetParentDisplayName(RealTargetType target,
            IPresenter targetPresenter)
        {
            var attribute = this.GetAttribute();
            if (attribute != null && !StringUtils.IsEmpty(attribute.ParentDisplayName))
            {
                return attribute.ParentDisplayName;
            }

            return null;
        }

        /// <summary>
        /// Override this to veto an interaction type regardless of what any attribute allows.
        /// </summary>
        protected virtual bool DisallowInteractionType(InteractionType interactionType)
        {
            return false;
        }

        /// <summary>
        /// The attribute stores icons as strings that ToIcon converts, and Icon.Empty tells the
        /// inner command to use its base icon.
        /// </summary>
        protected virtual Icon GetIcon(RealTargetType target, 
            IPresenter targetPresenter)
        {
            var attribute = this.GetAttribute();
            if (attribute != null && !StringUtils.IsEmpty(attribute.Icon))
            {
                return attribute.Icon.ToIcon();
            }

            return ServiceStudio.Model.Icon.Empty;
        }

        protected virtual Icon GetParentIcon(RealTargetType target, IPresenter targetPresenter)
        {
            var attribute = this.GetAttribute();
            if (attribute != null && !StringUtils.IsEmpty(attribute.ParentIcon))
            {
                return attribute.ParentIcon.ToIcon();
            }

            return ServiceStudio.Model.Icon.Empty;
        }

        /// <summary>
        /// Maps the attribute's key to the current platform through the given mappings. It returns
        /// None when there is no attribute, which lets the inner command fall back.
        /// </summary>
        protected virtual ShortcutKey GetShortcutKey(
            ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
        {
            var attribute = this.GetAttribute();
            if (attribute != null)
            {
                return mappings.MapShortcutToPlatform(attribute.ShortcutKey);
            }
            
            return ShortcutKey.None;
        }

        protected virtual ShortcutKey GetAlternativeShortcutKey(
            ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
        {
            var attribute = this.GetAttribute();
            if (attribute != null)
            {
                return mappings.MapShortcutToPlatform(attribute.AlternativeShortcutKey);
            }
            
            return ShortcutKey.None;
        }

        public string DefaultDisplayName
        {
            get 
            {
                var attribute = this.GetAttribute();
                return attribute == null ? null : attribute.DisplayName;
            }
        }


        public bool HasShortcut
        {
            get
            {
                // Compares the attribute's raw ShortcutKey with None, before any platform mapping.
                return this.GetAttribute().ShortcutKey != ShortcutKey.None;
            }
        }

        // Non virtual because it cast the reference, should never be changed so all logic can be done in the target specific InnerMethods
        public bool AppliesTo(RealTargetType target, IPresenter targetPresenter)
        {
            return InnerAppliesTo(target, targetPresenter);
        }

        // Non virtual because it cast the reference, should never be changed so all logic can be done in the target specific InnerMethods
        public bool CanExecute(RealTargetType target, IPresenter targetPresenter)
        {
            return InnerCanExecute(target, targetPresenter);
        }

        /// <summary>
        /// Empty by default, and every inner command forwards its CustomizeInteractionItem here
        /// with the converted target.
        /// </summary>
        protected virtual void CustomizeInteractionItem(InteractionItem interactionItem, RealTargetType target,
            IPresenter targetPresenter, InteractionType interactionType)
        {

        }
    }
}
