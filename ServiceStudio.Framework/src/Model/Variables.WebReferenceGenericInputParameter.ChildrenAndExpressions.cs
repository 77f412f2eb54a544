/*
 * Manages the child collections and expression slots of a web reference input parameter during
 * loading and editing: test attribute values, metadata, a test value and an original default
 * value. InitializeCollectionDuringLoad swaps the placeholder collections for sized ones, keeping
 * any system-structure items already present. The two IParent implementations run each add or
 * remove inside OwnerESpace.DoModelChangeAffectingScopeCaches and only then raise the child and
 * collection notifications. Expression calls are routed by comparing the child's property
 * descriptor by reference with TestValuePropertyDescriptor and
 * OriginalDefaultValuePropertyDescriptor, and anything else falls through to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using IReferedByName = ServiceStudio.Model.Interfaces.IReferedByName;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model;

[OriginalNameCode(67)]
public static partial class Variables
{
    /// <summary>
    /// This represents a Web reference WSDL parameter
    /// </summary>
    [OriginalTypeName("Variables.SWebReferenceGenericInputParameter")]
    public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, BridaNia.Model.IInputParameter, Interfaces.IInputParameter, IArgumentParameter, IReferedByName, IObjectWithDefaultValue, IInputParameterWithTestValue, IObjectWithTestValue, IObjectWithOriginalName, IObjectWithOriginalDescription, IInputOrReferenceParameter, IWebReferenceObjectWithSerializationAttributes, IParent<TestAttributeValue>, IParent<AbstractMetadata>
    {
        /// <summary>
        /// These static delegates are shared by every instance and read or write the backing fields
        /// directly, so the getter path skips the GetUserState call that the TestValue property
        /// makes.
        /// </summary>
        private static readonly Func<WebReferenceGenericInputParameter, AbstractExpression> _originalDefaultValueGetter = obj => obj._originalDefaultValue;
        private static readonly Func<WebReferenceGenericInputParameter, AbstractExpression> _testValueGetter = obj => obj._testValue;
        private static readonly Action<WebReferenceGenericInputParameter, AbstractExpression> _originalDefaultValueSetter = (obj, val) => obj._originalDefaultValue = val;
        private static readonly Action<WebReferenceGenericInputParameter, AbstractExpression> _testValueSetter = (obj, val) => obj._testValue = val;
        #region InitializeCollectionDuringLoad

        /// <summary>
        /// For the two collections handled here, the debug checks require the current collection to
        /// be read-only, or, when the feature flag is on, either read-only or an index for which
        /// MayContainSystemObjects holds.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.TestAttributeValues:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testAttributeValues.IsReadOnly);
                    else global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testAttributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    // An empty collection is simply replaced by one sized to capacity.
                    if (_testAttributeValues.IsEmpty())
                        _testAttributeValues = this.CreateSSCollection<TestAttributeValue>(TestAttributeValuesCollectionMetadata, capacity);
                    else
                    {
                        // A non-empty collection may hold only system-structure items, which are
                        // carried over into the new collection.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_testAttributeValues.All(x => x.FromSystemStructure));
                        var existing = _testAttributeValues;
                        // The new collection is sized to fit both the loaded and the carried-over
                        // items, so with capacity 3 and 2 existing system items it is created for
                        // 5.
                        _testAttributeValues = this.CreateSSCollection<TestAttributeValue>(TestAttributeValuesCollectionMetadata, capacity + existing.Count);
                        _testAttributeValues.AddAll(existing);
                    }
                    break;

                // Metadata is built with CreateSSSequence rather than CreateSSCollection, and its
                // RemoveChild works by index into this sequence.
                case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    else global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    if (_metadata.IsEmpty())
                        _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity);
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var existing = _metadata;
                        _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity + existing.Count);
                        _metadata.AddAll(existing);
                    }
                    break;

                // Any index not handled here, including the expression slots, is initialized by
                // the base class.
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        #endregion

        #region ChildCollectionIsEmpty

        /// <summary>
        /// For the two collections, empty means the collection has no items; for the two expression
        /// slots, it means the expression is null.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.TestAttributeValues: return TestAttributeValues.IsEmpty();
                case CollectionIndex.Metadata: return Metadata.IsEmpty();
            }

            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) return TestValue == null;
            if (collectionIndex == OriginalDefaultValuePropertyDescriptor.CollectionIndex) return OriginalDefaultValue == null;
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #region IParent<TestAttributeValue> for external attributes

        /// <summary>
        /// Initialize binds the collection to this parent before the first add, and isLazyLoading
        /// is passed to the scope-cache wrapper. AndCheckResult asserts the add succeeded.
        /// Notifications fire only after the wrapper returns: first OnAfterChildAdded, then the
        /// ChildCreated collection update.
        /// </summary>
        void IParent<TestAttributeValue>.AddChild(TestAttributeValue child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                TestAttributeValues = TestAttributeValues.Initialize(this, TestAttributeValuesCollectionMetadata);
                TestAttributeValues.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<TestAttributeValue>.RemoveChild(TestAttributeValue child)
        {
            // Test attribute values are removed by item rather than by position, so
            // OnAfterChildRemoved receives -1 here. Metadata removal passes the real index
            // instead.
            var indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => TestAttributeValues.Remove(child).AndCheckResult());
            // On removal the collection update is raised before OnAfterChildRemoved, the reverse
            // of the order used when adding.
            OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// The original change metadata, its owner and the change-tracking flag are forwarded
        /// unchanged to the collection update.
        /// </summary>
        void IParent<TestAttributeValue>.OnChildUpdate(TestAttributeValue child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is ignored, since every test attribute value lives in the same
        /// collection.
        /// </summary>
        CollectionMetadata IParent<TestAttributeValue>.GetChildCollectionMetadata(TestAttributeValue child)
        {
            return TestAttributeValuesCollectionMetadata;
        }

        ISSCollection<TestAttributeValue> IParent<TestAttributeValue>.GetChildCollection(TestAttributeValue child)
        {
            return TestAttributeValues;
        }

        #endregion

        #region IParent<AbstractMetadata>

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is looked up and checked before removal, because the child is no longer in
            // the sequence afterwards. The same index is then passed to OnAfterChildRemoved.
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        #endregion

        #region GetChildCollectionMetadataForKind

        /// <summary>
        /// Test attribute values are matched by reference against the singleton kind instance,
        /// while any AbstractMetadataKind, subclasses included, maps to the metadata collection.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (ReferenceEquals(kind, AbstractExternalAttributeValueKind<TestAttributeValue.Kind>.Instance))
                return TestAttributeValuesCollectionMetadata;

            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region TestValue

        public AbstractExpression TestValue
        {
            get
            {
                // Before returning the backing field, the getter calls GetUserState for this
                // object with the test value property name. OriginalDefaultValue has no such call.
                Runtime.Instance.GetUserState(this, TestValuePropertyMetadata.Name);
                return _testValue;
            }
        }

        /// <summary>
        /// This string overload goes through AbstractExpression.SetExpression with the test value
        /// descriptor. The two-argument overload used by AddExpression takes an expression object
        /// and a SetReason instead.
        /// </summary>
        public void SetTestValue(string value)
        {
            AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, value);
        }

        #endregion

        #region OriginalDefaultValue

        public AbstractExpression OriginalDefaultValue => _originalDefaultValue;

        public void SetOriginalDefaultValue(string value)
        {
            AbstractExpression.SetExpression(this, OriginalDefaultValuePropertyDescriptor, value);
        }

        #endregion

        #region IExpressionParent

        /// <summary>
        /// Three expression slots are exposed: the two defined here plus the default value slot
        /// whose metadata comes from AbstractScopedVariableWithDefaultValue.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return TestValueCollectionMetadata;
                yield return OriginalDefaultValueCollectionMetadata;
                yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
            }
        }

        /// <summary>
        /// The default value expression is not matched here and is served by the base class.
        /// </summary>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            if (expressionIndex == TestValuePropertyDescriptor.CollectionIndex) return TestValue;
            if (expressionIndex == OriginalDefaultValuePropertyDescriptor.CollectionIndex) return OriginalDefaultValue;
            return base.GetExpression(expressionIndex);
        }

        /// <summary>
        /// A slot may be filled only when it is empty (MustNotBeSet). The expression is stored with
        /// SetReason.PropertyChanged and then reported through OnAfterChildAdded.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child)
        {
            var propDescr = child.AssociatedProperty.AsPropertyDescriptor;
            if (ReferenceEquals(propDescr, TestValuePropertyDescriptor))
            {
                TestValue.MustNotBeSet();
                SetTestValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else if (ReferenceEquals(propDescr, OriginalDefaultValuePropertyDescriptor))
            {
                OriginalDefaultValue.MustNotBeSet();
                SetOriginalDefaultValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else base.AddExpression(child);
        }

        /// <summary>
        /// Removal requires the slot to be filled (MustBeSet) and clears it by storing null with
        /// SetReason.PropertyChanged.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            var propDescr = child.AssociatedProperty.AsPropertyDescriptor;
            if (ReferenceEquals(propDescr, TestValuePropertyDescriptor))
            {
                TestValue.MustBeSet();
                SetTestValue(null, SetReason.PropertyChanged);
            }
            else if (ReferenceEquals(propDescr, OriginalDefaultValuePropertyDescriptor))
            {
                OriginalDefaultValue.MustBeSet();
                SetOriginalDefaultValue(null, SetReason.PropertyChanged);
            }
            else base.RemoveExpression(child);
        }

        /// <summary>
        /// The descriptor of the child's associated property decides which expression collection it
        /// belongs to, in the same way as in AddExpression and RemoveExpression.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            var propDescr = child.AssociatedProperty.AsPropertyDescriptor;
            if (ReferenceEquals(propDescr, TestValuePropertyDescriptor)) return TestValueCollectionMetadata;
            if (ReferenceEquals(propDescr, OriginalDefaultValuePropertyDescriptor)) return OriginalDefaultValueCollectionMetadata;
            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// The test value must match the parameter's own Type; for example, an integer parameter
        /// requires an integer test value. The original default value accepts an expression of any
        /// type.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            var propDescr = exprProperty.AsPropertyDescriptor;
            if (ReferenceEquals(propDescr, TestValuePropertyDescriptor)) return new RequiredTypes(Type);
            if (ReferenceEquals(propDescr, OriginalDefaultValuePropertyDescriptor)) return RequiredTypes.Any;
            return base.GetRequiredExpressionTypes(exprProperty);
        }

        #endregion

        #region Default value properties

        /// <summary>
        /// These are the values the parameter reports as defaults: the default-value behavior is
        /// Mutable, nillable is false, and both occurrence bounds are the string "1", so by default
        /// the parameter occurs exactly once.
        /// </summary>
        public DefaultValueBehavior DefaultValueBehaviorDefaultValue => DefaultValueBehavior.Mutable;

        public string MinOccursDefaultValue => "1";

        public string MaxOccursDefaultValue => "1";

        public bool NillableDefaultValue => false;

        #endregion
    }
}
