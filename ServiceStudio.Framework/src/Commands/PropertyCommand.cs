/*
 * Adapts ParameterizedCommand to property targets. Each IPropertyCommandTarget is split into its
 * real owner, typed as ObjectType, and its property descriptor, and subclasses override the typed
 * overloads instead of the target ones. The target-level overrides are sealed. As a result,
 * applicability always requires the owner type, the applier and a descriptor. Can-execute checks
 * always answer true. A null name or empty icon from the subclass falls back to the attribute
 * values.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands {

    /// <summary>
    /// Uses AnyRuntimeApplier when only the command type and owner type are given.
    /// </summary>
    public abstract class PropertyCommand<ConcreteCommandType, ObjectType> : PropertyCommand<ConcreteCommandType, ObjectType, AnyRuntimeApplier>
        where ConcreteCommandType : PropertyCommand<ConcreteCommandType, ObjectType>, new()
        where ObjectType : class, IObject {
    }

    public abstract class PropertyCommand<ConcreteCommandType, ObjectType, ApplierType> : AutoRegistryCommand<ConcreteCommandType, IPropertyCommandTarget, ApplierType>
        where ConcreteCommandType : PropertyCommand<ConcreteCommandType, ObjectType, ApplierType>, new()
        where ObjectType : class, IObject
        where ApplierType : IApplier, new() {

        static readonly ApplierType Applier = new ApplierType();

        /// <summary>
        /// Hides the inherited static check with one that takes any ICommandTarget; it uses this
        /// class's own applier, one instance per closed generic type.
        /// </summary>
        new protected static bool CommandAppliesTo(ICommandTarget target) {
            return Applier.AppliesTo(target);
        }

        #region APPLIES TO AND CAN EXECUTE

        /// <summary>
        /// The is test comes first, so the later double cast cannot fail; casting through object
        /// lets the owner be converted to the generic ObjectType.
        /// </summary>
        protected sealed override bool InnerAppliesTo(IPropertyCommandTarget target) {
            return target.RealPropertyOwner is ObjectType
                   && CommandAppliesTo(target)
                   && target.RealPropertyDescriptor != null
                   && InnerAppliesTo((ObjectType)(object) target.RealPropertyOwner, target.RealPropertyDescriptor);
        }

        public sealed override bool AppliesTo(InteractionType interactionType) {
            return base.AppliesTo(interactionType);
        }

        /// <summary>
        /// The applier runs on the property target before the base checks.
        /// </summary>
        protected sealed override bool InnerAppliesTo(IPropertyCommandTarget target, IPresenter targetPresenter) {
            return CommandAppliesTo(target)
                && base.InnerAppliesTo(target, targetPresenter);
        }

        /// <summary>
        /// The default hook checks the applier against the owner itself, so with a restrictive
        /// applier both the property target and its owner must pass.
        /// </summary>
        protected virtual bool InnerAppliesTo(ObjectType obj, PropertyDescriptor prop) {
            return CommandAppliesTo(obj);
        }
        #endregion

        #region EXECUTE
        /// <summary>
        /// There is no type check here: the cast relies on InnerAppliesTo having accepted the owner
        /// as ObjectType.
        /// </summary>
        protected sealed override CommandResult InnerExecute(IPropertyCommandTarget target, IPresenter targetPresenter) {
            return InnerExecute((ObjectType)(object) target.RealPropertyOwner, target.RealPropertyDescriptor, targetPresenter);
        }

        protected virtual CommandResult InnerExecute(ObjectType obj, PropertyDescriptor prop, IPresenter targetPresenter) {
            return InnerExecute(obj, prop);
        }

        protected virtual CommandResult InnerExecute(ObjectType obj, PropertyDescriptor prop) {
            return null;
        }
        #endregion

        #region GET NAME, ICON AND SHORTCUT KEY

        /// <summary>
        /// A null from the typed overload means the name comes from the command's attribute.
        /// </summary>
        protected sealed override string GetDisplayName(IPropertyCommandTarget target, IPresenter targetPresenter) {
            return GetDisplayName((ObjectType)(object)target.RealPropertyOwner, target.RealPropertyDescriptor) ?? base.GetDisplayName(target, targetPresenter);
        }

        protected virtual string GetDisplayName(ObjectType obj, PropertyDescriptor prop) {
            return null;
        }

        protected sealed override Icon GetIcon(IPropertyCommandTarget target, IPresenter targetPresenter) {
            Icon icon = GetIcon((ObjectType)(object)target.RealPropertyOwner, target.RealPropertyDescriptor);
            return icon.IsEmpty() ? base.GetIcon(target, targetPresenter) : icon;
        }

        protected virtual Icon GetIcon(ObjectType obj, PropertyDescriptor prop) {
            return Icon.Empty;
        }

        /// <summary>
        /// Sealed as true, so subclasses cannot block execution separately from applicability.
        /// </summary>
        protected sealed override bool InnerCanExecute(IPropertyCommandTarget target) {
            return true;
        }

        protected sealed override bool InnerCanExecute(IPropertyCommandTarget target, IPresenter targetPresenter) {
            return true;
        }
        #endregion
    }
}
