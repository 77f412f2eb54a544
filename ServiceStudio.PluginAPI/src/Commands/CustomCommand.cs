/*
 * Plugin commands are built on this code, from a non-generic base and two generic forms. The base
 * CustomCommand reads display metadata from the class's CustomCommandAttribute and registers every
 * constructed instance with PluginProvider. Each generic form keeps one static Instance per closed
 * type, created in its static constructor, which is how a command class gets registered. AppliesTo
 * gates a target by model feature, then by target type, then by IsVisible. CanExecute, Execute and
 * RecorderExecute cast the target to the typed parameter and forward to the protected Inner
 * methods.
 */
using ServiceStudio.Presenter;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Commands
{
    public abstract class CustomCommand : IDiscoverable
    {
        #region abstract stuff

        /// <summary>
        /// Returns the descriptor of the object type this command acts on; the two-parameter
        /// generic form always returns null.
        /// </summary>
        public abstract CustomObjectDescriptor GetTarget();

        public abstract CustomCommandResult Execute(ICustomCommandTarget target, CustomCommandArgs args);

        public abstract CustomCommandResult RecorderExecute(ICustomCommandTarget target, CustomCommandArgs args, string additionalInfo = null);

        /// <summary>
        /// The context is optional and is only used for the model feature check in the generic
        /// overrides.
        /// </summary>
        public abstract bool AppliesTo(ICustomCommandTarget target, IContext context = null);

        public abstract bool CanExecute(ICustomCommandTarget target);

        public virtual bool IsDefaultAction
        {
            get { return false; }
        }

        #endregion

        #region Metadata

        public string DisplayName
        {
            get
            {
                return this.GetAttribute().DisplayName;
            }
        }

        public float GroupOrder
        {
            get
            {
                return this.GetAttribute().GroupOrder;
            }
        }

        public float InGroupOrder
        {
            get
            {
                return this.GetAttribute().InGroupOrder;
            }
        }

        public string Icon
        {
            get
            {
                CustomCommandAttribute command = this.GetAttribute();
                if (command == null || command.Icon == null)
                {
                    return null;
                }
                // The icon resolves relative to the plugin's own assembly, e.g. assembly
                // "MyPlugin" with Icon "run.png" gives "MyPlugin/Images/run.png".
                return GetType().Assembly.GetName().Name + "/Images/" + command.Icon;
            }
        }

        public virtual ShortcutKey GetShortcutKey(IShortcutKeysMappings mappings)
        {
            CustomCommandAttribute customCommandAttr = this.GetAttribute();

            // Without an attribute there is no shortcut; otherwise the attribute's key is
            // translated to the current platform through the mappings.
            return (customCommandAttr == null) ? ShortcutKey.None : mappings.MapShortcutToPlatform(customCommandAttr.ShortcutKey);
        }

        #endregion

        /// <summary>
        /// Runs for every construction, including the static Instance of each generic subclass, so
        /// each new object is registered again.
        /// </summary>
        public CustomCommand()
        {
            PluginProvider.RegisterCommand(this);
        }

        public virtual string SerializeRecorderInfo(CustomCommandArgs args)
        {
            return null;
        }

        public virtual bool IsRecordable
        {
            get
            {
                return false;
            }
        }

         /// <summary>
         /// Empty by default, so the base offers the command in no interaction; subclasses yield
         /// the places where it may appear.
         /// </summary>
         public virtual System.Collections.Generic.IEnumerable<InteractionType> AllowedInteractionTypes
        {
            get { return Enumerable.Empty<InteractionType>(); }
        }

        /// <summary>
        /// A null feature disables the feature check in AppliesTo.
        /// </summary>
        public virtual ModelFeature ModelFeature
        {
            get
            {
                return this.GetModelFeature();
            }
        }

        public virtual bool OnlyShowIconInToolbar
        {
            get
            {
                CustomCommandAttribute customCommandAttr = this.GetAttribute();

                // False when the class carries no attribute.
                return (customCommandAttr != null) && customCommandAttr.OnlyShowIconInToolbar;
            }
        }
    }

    /// <summary>
    /// Form for targets identified only by their type, with no descriptor.
    /// </summary>
    public abstract class CustomCommand<ConcreteCommandType, CustomCommandTargetType> : CustomCommand
        where ConcreteCommandType: CustomCommand<ConcreteCommandType, CustomCommandTargetType>, new()
        where CustomCommandTargetType: ICustomCommandTarget
    {
        /// <summary>
        /// Built once per closed generic type; creating it runs the base constructor and so
        /// registers the command.
        /// </summary>
        public static readonly ConcreteCommandType Instance;

        static CustomCommand()
        {
            Instance = new ConcreteCommandType();
        }

        protected abstract CustomCommandResult InnerExecute(CustomCommandTargetType target, CustomCommandArgs args);

        public sealed override CustomObjectDescriptor GetTarget()
        {
            return null;
        }

        /// <summary>
        /// The feature check comes first, so a target of the right type is still rejected when the
        /// feature cannot be used in this context; IsVisible runs only for targets of the right
        /// type.
        /// </summary>
        public sealed override bool AppliesTo(ICustomCommandTarget target, IContext context = null)
        {
            var feature = ModelFeature;
            if ((feature != null) && (!feature.CanBeUsedInServiceStudio(context)))
            {
                return false;
            }

            return (target is CustomCommandTargetType) && IsVisible(target);
        }

        /// <summary>
        /// Direct cast: a non-null target of another type throws InvalidCastException, so callers
        /// are expected to check AppliesTo first.
        /// </summary>
        public sealed override bool CanExecute(ICustomCommandTarget target)
        {
            return InnerCanExecute((CustomCommandTargetType) target);
        }

        protected virtual bool InnerCanExecute(CustomCommandTargetType target)
        {
            return true;
        }

        public sealed override CustomCommandResult Execute(ICustomCommandTarget target, CustomCommandArgs args)
        {
            return InnerExecute((CustomCommandTargetType)target, args);
        }

        public sealed override CustomCommandResult RecorderExecute(
            ICustomCommandTarget target,
            CustomCommandArgs args, 
            string additionalInfo = null)
        {
            return InnerRecorderExecute((CustomCommandTargetType)target, args, additionalInfo);
        }

        /// <summary>
        /// By default recording replays the normal execution and ignores additionalInfo.
        /// </summary>
        protected virtual CustomCommandResult InnerRecorderExecute(CustomCommandTargetType target, CustomCommandArgs args, string additionalInfo = null)
        {
            return InnerExecute(target, args);
        }

        /// <summary>
        /// Hook for subclasses to hide the command for some targets of the right type.
        /// </summary>
        protected virtual bool IsVisible(ICustomCommandTarget target)
        {
            return true;
        }
    }

    /// <summary>
    /// Form for custom objects described by a CustomObjectDescriptor.
    /// </summary>
    public abstract class CustomCommand<ConcreteCommandType, CustomObjectDescriptorType, CustomObjectTargetType> : CustomCommand
        where ConcreteCommandType: CustomCommand<ConcreteCommandType, CustomObjectDescriptorType, CustomObjectTargetType>, new()
        where CustomObjectDescriptorType: CustomObjectDescriptor<CustomObjectDescriptorType>, new()
        where CustomObjectTargetType: ICustomCommandTarget
    {
        /// <summary>
        /// Read from the descriptor type's static Instance, so every command for the same
        /// descriptor type reports the same target.
        /// </summary>
        public readonly CustomObjectDescriptorType TargetDescriptor = CustomObjectDescriptor<CustomObjectDescriptorType>.Instance;

        public static readonly ConcreteCommandType Instance;

        static CustomCommand()
        {
            Instance = new ConcreteCommandType();
        }

        protected abstract CustomCommandResult InnerExecute(CustomObjectTargetType target, CustomCommandArgs args);

        public sealed override CustomObjectDescriptor GetTarget()
        {
            return TargetDescriptor;
        }

        public sealed override bool AppliesTo(ICustomCommandTarget target, IContext context = null)
        {
            var feature = ModelFeature;
            if ((feature != null) && (!feature.CanBeUsedInServiceStudio(context)))
            {
                return false;
            }

            return (target is CustomObjectTargetType) && IsVisible(target);
        }

        public sealed override bool CanExecute(ICustomCommandTarget target)
        {
            return InnerCanExecute((CustomObjectTargetType) target);
        }

        protected virtual bool InnerCanExecute(CustomObjectTargetType target)
        {
            return true;
        }

        public sealed override CustomCommandResult Execute(ICustomCommandTarget target, CustomCommandArgs args)
        {
            return InnerExecute((CustomObjectTargetType) target, args);
        }

        /// <summary>
        /// Unlike the two-parameter form this override is not sealed, so subclasses may replace
        /// RecorderExecute itself.
        /// </summary>
        public override CustomCommandResult RecorderExecute(
            ICustomCommandTarget target, 
            CustomCommandArgs args, 
            string additionalInfo = null)
        {
            return InnerRecorderExecute((CustomObjectTargetType) target, args, additionalInfo);
        }

        protected virtual CustomCommandResult InnerRecorderExecute(CustomObjectTargetType target, CustomCommandArgs args, string additionalInfo = null)
        {
            return InnerExecute(target, args);
        }

        protected virtual bool IsVisible(ICustomCommandTarget target)
        {
            return true;
        }
    }
}
