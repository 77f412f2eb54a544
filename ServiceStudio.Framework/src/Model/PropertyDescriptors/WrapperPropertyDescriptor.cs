/*
 * Exposes a property of one object, the wrapped object, as a property of another. Reads, writes,
 * read-only state, visibility, predefined values and string formatting are forwarded to the
 * wrapped descriptor, applied to the stored wrapped object. The IObject argument passed to most
 * overrides is ignored in favour of that stored object. The typed overloads inherited from the
 * base throw InvalidOperationException, so all access goes through the IObject overloads.
 * Subclasses hook in through OnBeforeSetValue, OnAfterSetValue, ShowInProperties and the ghost
 * members. Equality and hashing use the wrapped object and wrapped properties, so separately
 * created wrappers over the same parts compare equal.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.PropertyDescriptors {
    public partial class WrapperPropertyDescriptor<ObjectType, WrappedObjectType, PropType> : PropertyDescriptor<WrappedObjectType, PropType>, IWrapperPropertyDescriptor
        where ObjectType : IObject where WrappedObjectType : class, IObject {
        /// <summary>
        /// This is the descriptor every call is forwarded to. It is checked through AndCheckNotNull
        /// in the constructor and never reassigned.
        /// </summary>
        private readonly PropertyDescriptor wrappedProp;
        /// <summary>
        /// Extra predefined values placed ahead of the wrapped property's own values. The field
        /// starts as an empty sequence.
        /// </summary>
        private IEnumerable<PredefinedValue> additionalPossibleValues;
        /// <summary>
        /// This can be null. GetValue, GetDefaultValue, the verify messages, the excluded entries
        /// and the predefined values then return defaults or empty results instead of forwarding.
        /// </summary>
        private WrappedObjectType wrappedObj;
        /// <summary>
        /// Kept so GetMatchingProperty can build an equivalent wrapper for a merge source.
        /// </summary>
        private PropertyDescriptorInfo info;
        /// <summary>
        /// This is null when no wrapped object is set.
        /// </summary>
        AbstractObject IWrapperPropertyDescriptor.WrappedObject {
            get { return wrappedObj?.AsAbstractObject; }
        }

        /// <summary>
        /// The base receives null for its three delegate arguments, because every access path is
        /// overridden to forward to wrappedProp.
        /// </summary>
        public WrapperPropertyDescriptor(PropertyDescriptorInfo info, PropertyDescriptor wrappedProp,
                                         WrappedObjectType wrappedObj) : base(info, null, null, null) {
            additionalPossibleValues = Enumerable.Empty<PredefinedValue>();

            // WrappedObjectType must be a concrete object type, not the IObject interface itself.
            typeof(WrappedObjectType).MustNotBeEqualTo(typeof(IObject));
            this.info = info;
            this.wrappedProp = wrappedProp.AndCheckNotNull();
            this.wrappedObj = wrappedObj;
        }

        /// <summary>
        /// This throws unless a subclass overrides it.
        /// </summary>
        public virtual void MakeConcrete() {
            throw new System.InvalidOperationException();
        }

        public sealed override System.Type PropertyCSharpType {
            get { return wrappedProp.PropertyCSharpType; }
        }

        /// <summary>
        /// Runs before forwarding and can replace the value. The replaced value is also the one
        /// OnAfterSetValue receives.
        /// </summary>
        protected virtual void OnBeforeSetValue(ref object value) {
        }

        protected virtual CommandResult OnAfterSetValue(object value, CommandResult result) {
            return result;
        }

        public new WrappedObjectType WrappedObject {
            get { return wrappedObj; }
            set {
                // For ghost descriptors, the cached values are read through GhostCommonOwner, not
                // through the wrapped object. They therefore survive the swap and are written back
                // only when the new object is non-null.
                IEnumerable<(bool isStringExpression, string value)> ghostValues = null;

                if (IsGhostPropertyDescriptor)
                    // The last fetched predefined values only work when the Wrapper property descriptor refers to a real object
                    // If we're replacing it with null, as done by, e.g., ExternalInterface.ShouldShow, we need to keep the previous values, as
                    // the compile Expression still needs to be able to fetch the last values
                    ghostValues = GetLastFetchedPredefinedValues(null);

                wrappedObj = value;

                if (ghostValues != null && wrappedObj != null)
                    // Re-set the values
                    // We specify "null" as the owner so that it specifically goes to the ghost owner
                    UpdateLastFetchedPredefinedValues(null, ghostValues);
            }
        }
        public virtual AbstractObject ObjectForScope {
            get {
                return wrappedObj.AsAbstractObject;
            }
        }
        public PropertyDescriptor WrappedProperty {
            get { return wrappedProp; }
        }

        /// <summary>
        /// The base returns null here. Equals and GetHashCode include it, so subclasses that wrap a
        /// second property are told apart by it.
        /// </summary>
        public virtual PropertyDescriptor SecondWrappedProperty {
            get { return null; }
        }

        public IEnumerable<PredefinedValue> AdditionalPossibleValues {
            get { return additionalPossibleValues; }
            set { additionalPossibleValues = value; }
        }

        /// <summary>
        /// The property is read-only if either this descriptor or the wrapped property on the
        /// wrapped object says so. The visibility checks below instead need both to agree.
        /// </summary>
        public override bool IsReadOnly(IObject obj) {
            return base.IsReadOnly(obj) || wrappedProp.IsReadOnly(wrappedObj);
        }

        public sealed override bool IsUserVisible(IObject obj) {
            return base.IsUserVisible(obj) && wrappedProp.IsUserVisible(wrappedObj);
        }

        /// <summary>
        /// Combines both visibilities through the overridable ShowInProperties, which by default
        /// requires both to be visible.
        /// </summary>
        public sealed override bool IsVisibleInProperties(IObject obj) {
            return ShowInProperties(base.IsVisibleInProperties(obj), wrappedProp.IsVisibleInProperties(wrappedObj));
        }

        public virtual bool ShowInProperties(bool visibleWrapper, bool visibleWrapped) {
            return visibleWrapper && visibleWrapped;
        }

        public override object GetValue(IObject obj) {
            if (wrappedObj == null)
                return default(PropType);

            return wrappedProp.GetValue(wrappedObj);
        }
        public sealed override object GetDefaultValue(IObject obj) {
            return wrappedObj == null ? default(PropType) : wrappedProp.GetDefaultValue(wrappedObj);
        }

        /// <summary>
        /// The typed overload from the base is closed off, so values are read only through
        /// GetValue(IObject).
        /// </summary>
        public sealed override PropType GetValue(WrappedObjectType obj) {
            throw new System.InvalidOperationException();
        }

        public override bool CanConvertToModel(IObject obj, object propValue) {
            return wrappedProp.CanConvertToModel(wrappedObj, propValue);
        }

        public override IEnumerable<VerifyMessage> GetVisibleAssociatedVerifyMessages(IObject obj) {
            return wrappedObj != null ? wrappedProp.GetVisibleAssociatedVerifyMessages(wrappedObj) : Enumerable.Empty<VerifyMessage>();
        }

        /// <summary>
        /// The steps run in this order. OnBeforeSetValue may rewrite the value. The wrapped
        /// descriptor then applies it if it can convert it. OnAfterSetValue gets the final value
        /// and the result, which stays null when nothing was set, including when there is no
        /// wrapped object.
        /// </summary>
        public override CommandResult SetValue(IObject obj, object propValue) {
            OnBeforeSetValue(ref propValue);

            CommandResult res = null;
            if (wrappedObj != null) {
                if (wrappedProp.CanConvertToModel(wrappedObj, propValue)) {
                    res = wrappedProp.SetValue(wrappedObj, propValue);
                } else {
                    // An unconvertible value sets nothing. It passes only if MustBeEqualTo finds
                    // it equal to the wrapped property's current value.
                    propValue.MustBeEqualTo(wrappedProp.GetValue(wrappedObj));
                }
            }

            return OnAfterSetValue(propValue, res);
        }

        protected sealed override CommandResult SetValue(WrappedObjectType obj, object propValue) {
            throw new System.InvalidOperationException();
        }

        public override bool HasInlineEditing {
            get { return wrappedProp.HasInlineEditing; }
        }

        public override bool SupportsTypeConversion {
            get { return wrappedProp.SupportsTypeConversion; }
        }

        /// <summary>
        /// withExtraInfo is not passed on, and formatting uses the wrapped object rather than obj.
        /// </summary>
        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
            return wrappedProp.GetStringRepresentation(wrappedObj, propValue, context, forPredefinedValue);
        }

        /// <summary>
        /// This is true when additional values exist, even if the wrapped property has none.
        /// </summary>
        protected override bool HasPredefinedValuesIgnoringProviders(IObject obj) {
            return additionalPossibleValues.Any() || wrappedProp.HasPredefinedValues(wrappedObj);
        }

        protected override bool HasPredefinedValuesIgnoringProviders(WrappedObjectType obj) {
            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// Additional values come first, then the wrapped property's values when it reports having
        /// any. For example, two additional values plus three from the wrapped property give five,
        /// with the additional ones first. With no wrapped object, only the additional values are
        /// returned.
        /// </summary>
        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, global::ServiceStudio.PluginAPI.Model.IContext context) {
            if (wrappedObj != null && wrappedProp.HasPredefinedValues(wrappedObj))
                return additionalPossibleValues.Concat(wrappedProp.GetPredefinedValues(wrappedObj));
            else
                return additionalPossibleValues;
        }
        protected sealed override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(WrappedObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context) {
            throw new System.InvalidOperationException();
        }

        public override ISet<ScopeEntry> GetEntriesExcludedFromPredefinedValues(IObject obj) {
            return wrappedObj != null ? wrappedProp.GetEntriesExcludedFromPredefinedValues(wrappedObj) : new HashSet<ScopeEntry>();
        }

        /// <summary>
        /// Returns null, not an empty sequence, when there is no owner to read from.
        /// </summary>
        public sealed override IEnumerable<(bool IsCategory, string StringRepresentation)> GetLastFetchedPredefinedValues(IObject obj) {
            // For ghost property descriptors, we ignore the "obj" parameter as with savable property descriptors, and "obj" cannot be trusted
            var objToUse = IsGhostPropertyDescriptor ? GhostCommonOwner : wrappedObj?.AsAbstractObject;

            return objToUse != null ? wrappedProp.GetLastFetchedPredefinedValues(objToUse) : null;
        }

        /// <summary>
        /// Does nothing when there is no owner to store on.
        /// </summary>
        internal sealed override void UpdateLastFetchedPredefinedValues(IObject obj, IEnumerable<(bool IsCategory, string StringRepresentation)> predefinedValues) {
            // For ghost property descriptors, we ignore the "obj" parameter as with savable property descriptors, and "obj" cannot be trusted
            var objToUse = IsGhostPropertyDescriptor ? GhostCommonOwner : wrappedObj?.AsAbstractObject;

            if (objToUse != null)
                wrappedProp.UpdateLastFetchedPredefinedValues(objToUse, predefinedValues);
        }

        public override Icon GetIconForValue(object propValue) {
            return wrappedProp.GetIconForValue(propValue);
        }
        public PropertyDescriptor AsPropertyDescriptor {
            get { return this; }
        }
        /// <summary>
        /// Element selection is allowed only when the wrapped property describes model objects.
        /// </summary>
        public virtual bool AllowsElementSelector {
            get { return WrappedProperty is IModelObjectPropertyDescriptor; }
        }
        public virtual PropertyDescriptor ParentPropertyDescriptor {
            get { return null; }
        }

        /// <summary>
        /// Climbs ParentPropertyDescriptor while each parent is itself a wrapper and returns the
        /// outermost one. With no wrapper parent it returns this.
        /// </summary>
        public IWrapperPropertyDescriptor TopWrapperPropertyDescriptor {
            get {
                IWrapperPropertyDescriptor topWrapperPropertyDescriptor = this;
                while (topWrapperPropertyDescriptor.ParentPropertyDescriptor is IWrapperPropertyDescriptor) {
                    topWrapperPropertyDescriptor = (IWrapperPropertyDescriptor)topWrapperPropertyDescriptor.ParentPropertyDescriptor;
                }

                return topWrapperPropertyDescriptor;
            }
        }

        /// <summary>
        /// Wrappers without a parent use the base indentation. Nested wrappers add one level to the
        /// parent, apart from two special cases. For example, with a parent at indentation 2 the
        /// result is 3 normally, 5 for an AttributeMappingSource and 2 for a CustomEventHandler.
        /// </summary>
        public override int Indentation {
            get {
                if (ParentPropertyDescriptor == null)
                    return base.Indentation;

                if (WrappedObject is CustomEventHandler) {
                    // Minor hack: In order for touch interactions, the widget OnTouch events will be indented at the same level
                    // as its parent (which is the widget), so they will be indented at a "wrong" level inside the wrapped widget itself
                    return ParentPropertyDescriptor.Indentation;
                }

                if (WrappedObject is AttributeMappingSource)
                    // Special indentation for the AttributeMappingSource, which is nested inside the AttributeMappings attribute
                    return ParentPropertyDescriptor.Indentation + 3;

                return ParentPropertyDescriptor.Indentation + 1;
            }
        }
        /// <summary>
        /// Builds the equivalent wrapper for a merge source from the wrapped object's match and the
        /// wrapped property's match in that source. It returns null if either match is missing. The
        /// new wrapper is a plain WrapperPropertyDescriptor that reuses this info.
        /// </summary>
        public override PropertyDescriptor GetMatchingProperty(MergeSource source) {
            // The cast goes through object because AbstractObject does not convert statically to
            // the generic WrappedObjectType.
            var matchWrappedObj = (WrappedObjectType)(object)wrappedObj.AsAbstractObject.Match.GetObject(source);
            if (matchWrappedObj == null) {
                return null;
            }

            var matchWrappedProp = wrappedProp.GetMatchingProperty(source);
            if (matchWrappedProp == null) {
                return null;
            }

            // The matched property must be a PropertyDescriptor<WrappedObjectType, PropType>,
            // otherwise the cast throws InvalidCastException.
            return new WrapperPropertyDescriptor<ObjectType, WrappedObjectType, PropType>(info, (PropertyDescriptor<WrappedObjectType, PropType>)matchWrappedProp, matchWrappedObj);
        }
        public override bool IsExpressionDescriptor {
            get {
                return wrappedProp.IsExpressionDescriptor;
            }
        }
        public override bool IsObjectDescriptor {
            get {
                return wrappedProp.IsObjectDescriptor;
            }
        }
        public override bool ShowIconsOnPredefinedValues(IObject obj) {
            return wrappedProp.ShowIconsOnPredefinedValues(wrappedObj);
        }

        /// <summary>
        /// Ghost descriptors read and store their last fetched predefined values on
        /// GhostCommonOwner instead of the wrapped object, and subclasses override both members.
        /// </summary>
        public virtual bool IsGhostPropertyDescriptor => false;
        public virtual AbstractObject GhostCommonOwner => null;

        /// <summary>
        /// Compares the wrapped object by reference and the two wrapped properties with ==. Info
        /// and the ObjectType owner play no part, and a subclass instance with the same parts
        /// passes the check.
        /// </summary>
        public override bool Equals(object obj) {
            var other = obj as WrapperPropertyDescriptor<ObjectType, WrappedObjectType, PropType>;
            return other != null && other.WrappedObject == WrappedObject && other.WrappedProperty == WrappedProperty && other.SecondWrappedProperty == SecondWrappedProperty;
        }
        /// <summary>
        /// XORs the same parts Equals compares, skipping the null ones, so equal wrappers hash
        /// alike.
        /// </summary>
        public override int GetHashCode() {
            int hash = WrappedProperty.GetHashCode();
            if (WrappedObject != null) {
                hash ^= WrappedObject.GetHashCode();
            }
            if (SecondWrappedProperty != null) {
                hash ^= SecondWrappedProperty.GetHashCode();
            }
            return hash;
        }

        public override PropertyType PropertyTypeForSyntax { get { return WrappedProperty.PropertyTypeForSyntax; } }
    }
}
