/*
 * Connects the metadata child collection and the single test-value expression of a query parameter
 * to the model's generic handling of parents, merging, loading and expressions. Each override
 * first checks for the collection index or property descriptor it owns, either Metadata or the
 * TestValue descriptor, and passes any other index to the base class. This lets overrides at
 * different class levels chain together. Metadata changes are applied inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches, and the collection-update notifications are
 * raised only after the change is done. The test value is held in one field, and code that walks
 * children generically sees it wrapped as a sequence.
 */
#region Auto Generated code

using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.Drawing;
#pragma warning disable CS0419, CS1574, CS1584, CS1581, CS1580 // No simple way to make the references found by ReSharper be recognized by "sn gendoc"


namespace ServiceStudio.Model
{
    using System;
    using ServiceStudio.Verify;
    using C5;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.ServerCommunications.API;
    using ServiceStudio.WeakReferences;
    using System.ComponentModel;
    using Math = System.Math;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Properties;
    using Action = System.Action;
    using Color = System.Drawing.Color;
    
    
    #pragma warning disable CS1591

    public static partial class Variables
    {
        public abstract partial class AbstractQueryParameter
        {
            /// <summary>
            /// Backing field for TestValue. AddExpression and RemoveExpression change it through
            /// SetTestValue with a SetReason, and reads go through the TestValue getter.
            /// </summary>
            private AbstractExpression _testValue;
            #region Private Variables
            /// <summary>
            /// Backing fields for properties whose public accessors are in the other part of this
            /// class. Writes go through its private Set* methods so each change is recorded and
            /// notified.
            /// </summary>
            private PreviousValue _previousTypeValue;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            #endregion
            #region Interface Properties
            /// <summary>
            /// Explicit interface members forward to this class's own descriptors, so code that
            /// only knows IObjectWithTypeProperty reaches the same type metadata.
            /// </summary>
            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
            {
                get
                {
                    return TypePropertyDescriptor;
                }
            }
            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
            {
                get
                {
                    return TypePropertyMetadata;
                }
            }
            /// <summary>
            /// The setter uses a direct cast: a non-database AbstractType throws
            /// InvalidCastException, while null passes through and reaches the Type setter.
            /// </summary>
            AbstractType IObjectWithTypeProperty.Type { get { return Type; } set { Type = (AbstractDatabaseType)value; } }
            /// <summary>
            /// Returns the valid type considering this kind of type property
            /// </summary>
            /// <param name="type">The latest known type</param>
            /// <returns>The valid version of the type </returns>
            public AbstractType FilterValidType(AbstractType type)
            {
                // Using as means any type that is not an AbstractDatabaseType comes back as null
                // rather than as an invalid type.
                return type as AbstractDatabaseType;
            }
            PropertyDescriptors.PropertyDescriptor IObjectWithTestValue.TestValuePropertyDescriptor { get { return TestValuePropertyDescriptor; } }
            #endregion
            #region Collections
            #region Metadata
            
            /// <summary>
            /// Starts as the shared empty sequence. InitializeCollectionDuringLoad or
            /// Collections.Initialize in AddChild swaps it for a sequence owned by this object
            /// before any items are stored.
            /// </summary>
            private ISSSequence<global::ServiceStudio.Model.AbstractMetadata> _metadata = Collections.EmptySequence<global::ServiceStudio.Model.AbstractMetadata>();
            public ISSSequence<global::ServiceStudio.Model.AbstractMetadata> Metadata
            {
                get
                {
                    
                    return _metadata;
                }
                private set
                {
                    // A change is recorded only when the reference really changes.
                    // CreateChangeField runs before the assignment so it can still read the old
                    // sequence through the getter.
                    if (!ReferenceEquals(_metadata, value)) {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            internal override void MergeSequencesOrder()
                        {
                            base.MergeSequencesOrder();
                            // The cast assumes the merge match always pairs this object with
                            // another AbstractQueryParameter.
                            Variables.AbstractQueryParameter foreignObject = (Variables.AbstractQueryParameter )Match.ForeignObject;
                    						// After the base merge, Metadata is reordered to
                    						// follow the foreign object unless the match skips
                    						// that collection. ChildMoved is raised only when
                    						// MergeOrderWith reports that the order changed.
                    						if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata))
                    							OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
                        {
                            // Each slot accepts only its own kind: metadata kinds in Metadata and
                            // expression kinds in the test-value slot. The kind must also report
                            // that it is allowed in this object.
                            if (collectionIndex == CollectionIndex.Metadata)
                                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex)
                                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);

                            return base.AcceptsKindInCollection(collectionIndex, childKind);
            }	
            #endregion
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects = false)
                        {
                            // Returns the raw field, which may still be the shared empty sequence.
                            // The test value is wrapped by ToSSSequence so callers can treat it
                            // like any child collection.
                            if (collectionIndex == CollectionIndex.Metadata)
                                return _metadata;
                            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex)
                                return TestValue.ToSSSequence();

                            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
                        {
                            if (collectionIndex == CollectionIndex.Metadata)
                            {
                                // Before loading, the field must be read-only, as the shared empty
                                // sequence is. With the feature flag on, a collection index that
                                // may contain system objects is also accepted.
                                if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                                {
                                    _metadata.IsReadOnly.MustBeTrue();
                                } else {
                                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                                }
                                // With nothing present, a sequence of exactly the given capacity
                                // is allocated.
                                if (_metadata.IsEmpty())
                                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                                else
                                {
                                    // Items already present must all come from the system
                                    // structure. They are copied into a larger sequence ahead of
                                    // the loaded items. For example, capacity 3 with 2 system
                                    // items gives a sequence sized 5.
                                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                                    ISSSequence<AbstractMetadata> prevCollectionState = _metadata;
                                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + prevCollectionState.Count);
                                    _metadata.AddAll(prevCollectionState);
                                }
                            }
                            else
                            {
                                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                            }
                        }
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
                        {
                            if (collectionIndex == CollectionIndex.Metadata)
                                return Metadata.IsEmpty();

                            // The test-value slot counts as empty exactly when TestValue is null.
                            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex)
                                return TestValue == null;

                            return base.ChildCollectionIsEmpty(collectionIndex);
            }
            #region Children Methods for Metadata
            
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // Initialize replaces the placeholder with a real sequence if needed, inside the
                // scope-cache change block with isLazyLoading passed through. AndCheckResult
                // checks that Add succeeded. Both notifications follow once the block has
                // finished.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
                
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs the child's
                // former position. AndCheckResult checks that the child was found. The collection
                // update here is raised before the after-removed hook, the reverse of AddChild's
                // order.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside one metadata child is reported as an update of the whole
                // Metadata collection, keeping the original change's metadata, owner and tracking
                // flag.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child maps to the same collection metadata, whatever the child.
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any metadata kind maps to the Metadata collection; other kinds are resolved by
                // the base class.
                if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion
            #endregion

            #region Expressions

            public AbstractExpression TestValue
                    {
                        get
                        {
                            // Reports the read to Runtime.Instance.GetUserState under the
                            // property's name before returning the field. There is no setter here;
                            // changes go through the SetTestValue overloads.
                            Runtime.Instance.GetUserState(this, TestValuePropertyMetadata.Name);
                            return _testValue;
                        }
            }
            public void SetTestValue(string value)
            {
                // Builds or replaces the test-value expression from its text through the shared
                // AbstractExpression.SetExpression path.
                AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, value);
            }

            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // Yields only the test-value slot; base expressions are not added here.
                    yield return TestValueCollectionMetadata;
                }
            }

            public override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == TestValuePropertyDescriptor.CollectionIndex)
                    return TestValue;
                return base.GetExpression(expressionIndex);
            }

            protected override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor)
                {
                    // MustNotBeSet asserts the slot is empty, so adding a second test value fails
                    // verification instead of replacing the first.
                    TestValue.MustNotBeSet();
                    SetTestValue(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            protected override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor)
                {
                    // Asserts a test value exists, then clears the field through SetTestValue with
                    // null.
                    TestValue.MustBeSet();
                    SetTestValue(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor)
                {
                    return TestValueCollectionMetadata;
                }

                return base.GetExpressionCollectionId(child);
            }

            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes requiredTypes;
                if (exprProperty.AsPropertyDescriptor == TestValuePropertyDescriptor)
                {
                    // The test value must evaluate to the parameter's own declared database Type.
                    requiredTypes = new RequiredTypes(Type);
                }
                else
                {
                    requiredTypes = base.GetRequiredExpressionTypes(exprProperty);
                }
                return requiredTypes;
            }     

            
            #endregion

            #region Run-Time
            /// <summary>
            /// Computed on each access as the Text basic type of the owning eSpace.
            /// </summary>
            public AbstractDatabaseType TypeDefaultValue => BasicTypes.GetTextType(OwnerESpace);
             #endregion
        }
    }
    #pragma warning restore CS1591
}
#endregion
#pragma warning restore CS0419, CS1574, CS1584, CS1581, CS1580
