/*
 * Models a data assertion that checks an Obtained expression against a child sequence of
 * ExpectedRecord objects, with a RecordDefinition reference and an IgnoreExtraRecords flag. Each
 * field setter does nothing when the value is unchanged; otherwise it takes the write lock,
 * records the change through Operations.CreateChangeField while the field still holds the old
 * value, assigns the field, and raises OnPropertyUpdate. The class is the IParent of its expected
 * records: adds and removes go through OwnerESpace.DoModelChangeAffectingScopeCaches and then
 * raise collection events. Obtained is both an expression property and a one-item child
 * collection, and expression add and remove requests for it are routed to SetObtained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions; 
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class TestNodes
    {
        #region DataAssert

        public sealed partial class DataAssert : AbstractAssert, ServiceStudio.Model.Interfaces.IParent<ExpectedRecord>
        {
            private AbstractExpression _obtained;
            private AbstractRecord _recordDefinition;
            private bool _ignoreExtraRecords;
            /// <summary>
            /// Starts as an empty sequence; it is replaced by a real sequence in
            /// InitializeCollectionDuringLoad or on the first AddChild.
            /// </summary>
            private ISSSequence<ExpectedRecord> _expectedRecords = Collections.EmptySequence<ExpectedRecord>();
            /// <summary>
            /// Per-instance cache for Properties, filled on first access.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Modelling utilities

            public sealed override AbstractAssertKind AbstractAssertKind
            {
                get
                {
                    return AbstractAssertKind<DataAssert.Kind>.Instance;
                }
            }

            #endregion

            #region Properties getters and setters


            void SetObtained(AbstractExpression value, SetReason reason)
            {
                if (_obtained != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Recorded before the assignment, so the change is captured while
                        // _obtained still has its previous value.
                        Operations.CreateChangeField(this,
                            _obtainedGetter,
                            _obtainedSetter, ObtainedPropertyDescriptor.PropertyCSharpType);
                        _obtained = value;
                        // SkipPropertyUpdate decides whether this value change raises an update
                        // event.
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(ObtainedPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetRecordDefinition(AbstractRecord value, SetReason reason)
            {
                if (_recordDefinition != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The old value is kept because the field is overwritten before its
                        // referer link is removed.
                        AbstractRecord tempOldValue = _recordDefinition;
                        Operations.CreateChangeField(this,
                            _recordDefinitionGetter,
                            _recordDefinitionSetter, RecordDefinitionPropertyDescriptor.PropertyCSharpType);
                        _recordDefinition = value;
                        // Referer links are kept in step with the field: the new record gains this
                        // node first and the old one loses it afterwards, and either side is
                        // skipped when null.
                        if (_recordDefinition != null)
                            _recordDefinition.AddReferer(this);
                        if (tempOldValue != null)
                            tempOldValue.RemoveReferer(this);
                        OnPropertyUpdate(RecordDefinitionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetIgnoreExtraRecords(bool value, SetReason reason)
            {
                if (_ignoreExtraRecords != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this,
                            _ignoreExtraRecordsGetter,
                            _ignoreExtraRecordsSetter, IgnoreExtraRecordsPropertyDescriptor.PropertyCSharpType);
                        _ignoreExtraRecords = value;
                        OnPropertyUpdate(IgnoreExtraRecordsPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public bool IgnoreExtraRecords
            {
                get { return _ignoreExtraRecords; }
                // Public setters always pass SetReason.PropertyChanged.
                set { SetIgnoreExtraRecords(value, SetReason.PropertyChanged); }
            }

            public AbstractRecord RecordDefinition
            {
                get { return _recordDefinition; }
                set { SetRecordDefinition(value, SetReason.PropertyChanged); }
            }


            #endregion

            #region Naming

            public sealed override string DisplayName
            {
                get
                {
                    // Label wins when present; otherwise the Obtained text is used, e.g. an empty
                    // Obtained text gives "Assert " because concatenating null adds nothing; with
                    // neither, the base name is returned.
                    if (!Label.IsEmpty())
                    {
                        return (!Label.IsEmpty()) ? Label.RemoveNewLines() : null;
                    }
                    else if (Obtained != null)
                    {
                        return "Assert " + ((!Obtained.GetText().IsEmpty()) ? Obtained.GetText().RemoveNewLines() : null);
                    }

                    return base.DisplayName;
                }
            }

            #endregion

            #region Visiting

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch, so the visitor's DataAssert overload is chosen.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Properties

            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    // A change to either of these two properties can change DisplayName.
                    yield return ObtainedPropertyDescriptor;
                    yield return LabelPropertyDescriptor;
                }
            }

            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // Base properties are followed by Obtained, RecordDefinition and
                        // IgnoreExtraRecords, and the result is materialised with ToArray so later
                        // reads reuse it.
                        properties = CollectionsExtensions.Concat(base.Properties,
                            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
                            {
                                ObtainedPropertyDescriptor, 
                                RecordDefinitionPropertyDescriptor, 
                                IgnoreExtraRecordsPropertyDescriptor, 
                            }).ToArray();
                    }
                    return properties;
                }
            }

            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Matches by descriptor name and falls back to the base lookup for any other name.
                if (name == ObtainedPropertyDescriptor.Name)
                    return ObtainedPropertyDescriptor;
                if (name == RecordDefinitionPropertyDescriptor.Name)
                    return RecordDefinitionPropertyDescriptor;
                if (name == IgnoreExtraRecordsPropertyDescriptor.Name)
                    return IgnoreExtraRecordsPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Only Obtained gets extra validation here; the other two properties rely on the
                // base.
                ObtainedPropertyDescriptor.Validate(this, addMessage);

            }

            #endregion

            #region IParent

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // IIntermediateObject may sit in Metadata, Links or ExpectedRecords, and
                // IObjectWithMetadata in Links or ExpectedRecords; any other type only goes
                // through the selector check and yields nothing.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return ExpectedRecordsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return ExpectedRecordsCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Direct variant: for IIntermediateObject only Metadata is yielded, unlike the
                // non-direct method.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return ExpectedRecordsCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

                        
            
            public ISSSequence<ExpectedRecord> ExpectedRecords
            {
                get
                {
                    return _expectedRecords;
                }

                // Records an undo change only when a different sequence instance is assigned.
                private set
                {
                    if (_expectedRecords != value)
                    {
                        Operations.CreateChangeField(this, _expectedRecordsGetter, _expectedRecordsSetter);
                        _expectedRecords = value;
                    }
                }
            }

            #endregion
            #region Merge Support

            #region ExpectedRecords Sequence Support

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                DataAssert fDataAssert = (DataAssert)Match.ForeignObject;
                // Takes the foreign sequence's order unless the merge skips ExpectedRecords, and
                // raises ChildMoved only when MergeOrderWith reports a change.
                if (!Match.SkipProperty(CollectionIndex.ExpectedRecords))
                {
                    if (ExpectedRecords != null && ExpectedRecords.MergeOrderWith(fDataAssert.ExpectedRecords))
                    {
                        OnCollectionUpdate(ExpectedRecordsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }

            #endregion
            #endregion

            #region Children Accessor Pattern
            #region Child collections support

            /// <summary>
            /// This property alone does not cover all collections, some SetX/AddX/RemX methods were manually added.
            /// To visit all collections, iterate over all ChildCollections.
            /// Collections at higher levels are merged with collections at lower levels.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The fixed order in which child collections are reported, with Obtained
                    // exposed as a collection as well.
                    yield return TextResourcesCollectionMetadata;
                    yield return ExpectedRecordsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return ObtainedCollectionMetadata;
                }
            }
            #endregion
            #region AcceptsKindInCollection
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.ExpectedRecords)
                {
                    // ExpectedRecords accepts only the ExpectedRecord kind, and the Obtained slot
                    // accepts any expression kind; both also require IsAllowedIn.
                    return childKind == AbstractPredefinedRecordKind<ExpectedRecord.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == ObtainedPropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            #endregion

            #region TryGetChildCollection
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if(collectionIndex == CollectionIndex.ExpectedRecords)
                {
                    return ExpectedRecords;
                }
                if (collectionIndex == ObtainedPropertyDescriptor.CollectionIndex)
                {
                    // Wraps the single Obtained expression as a sequence so callers can treat it
                    // like any child collection.
                    return Collections.ToSSSequence(Obtained);
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            #endregion

            #region InitializeCollectionDuringLoad

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if(collectionIndex == CollectionIndex.ExpectedRecords)
                {
                    // Before loading, the sequence is expected to be the read-only placeholder;
                    // when the feature flag is on, a collection that may contain system objects is
                    // also allowed.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_expectedRecords.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue((_expectedRecords.IsReadOnly || collectionIndex.MayContainSystemObjects()));
                    }
                    if(Collections.IsEmpty(_expectedRecords))
                    {
                        // An empty sequence is replaced by one sized to the expected capacity.
                        _expectedRecords = Collections.CreateSSSequence<ExpectedRecord>(this, ExpectedRecordsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Existing entries must all come from the system structure; they are kept
                        // by copying them into a larger sequence, e.g. 2 existing items with
                        // capacity 5 gives capacity 7.
                        DebugExtensions.MustBeTrue(
                            _expectedRecords.All(
                                x => x.FromSystemStructure
                            )
                        );
                        var tempCollection = _expectedRecords;
                        _expectedRecords= Collections.CreateSSSequence<ExpectedRecord>(this, ExpectedRecordsCollectionMetadata, capacity + tempCollection.Count);
                        _expectedRecords.AddAll(tempCollection);
                    }
                    // Returning here keeps the base class from initialising a collection it does
                    // not own.
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            #endregion

            #region ChildCollectionIsEmpty

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.ExpectedRecords)
                {
                    return Collections.IsEmpty(ExpectedRecords);
                }
                if (collectionIndex == ObtainedPropertyDescriptor.CollectionIndex)
                {
                    // The Obtained collection counts as empty exactly when there is no expression.
                    return Obtained == null;
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #endregion

            #region IParent Interface

            void IParent<ExpectedRecord>.AddChild(ExpectedRecord child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Collections.Initialize replaces the empty placeholder so Add has a writable
                    // sequence; the add runs inside the scope-cache change, and the events follow
                    // afterwards.
                    ExpectedRecords = Collections.Initialize(ExpectedRecords, this, ExpectedRecordsCollectionMetadata);
                    DebugExtensions.AndCheckResult(this.ExpectedRecords.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExpectedRecordsCollectionMetadata, UpdateReason.ChildCreated);
            }


            void IParent<ExpectedRecord>.RemoveChild(ExpectedRecord child)
            {
                // The index is found before removal because it is passed to OnAfterChildRemoved
                // once the item is gone.
                int indexInParent = DebugExtensions.AndCheckResult(this.ExpectedRecords.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.ExpectedRecords.RemoveAt(indexInParent);
                });

                // Here the collection event fires before the after-removal hook, the reverse of
                // the order in AddChild.
                OnCollectionUpdate(ExpectedRecordsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ExpectedRecord>.OnChildUpdate(ExpectedRecord child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A child's change is reported upward as a ChildUpdated collection update that
                // carries the original metadata and owner.
                OnCollectionUpdate(ExpectedRecordsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ExpectedRecord>.GetChildCollectionMetadata(ExpectedRecord child)
            {
                return ExpectedRecordsCollectionMetadata;
            }

            ISSCollection<ExpectedRecord> IParent<ExpectedRecord>.GetChildCollection(ExpectedRecord child)
            {
                return ExpectedRecords;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // ExpectedRecord kinds map to ExpectedRecordsCollectionMetadata; any other kind is
                // resolved by the base.
                if (kind == AbstractPredefinedRecordKind<ExpectedRecord.Kind>.Instance) { return ExpectedRecordsCollectionMetadata; }
                else { return base.GetChildCollectionMetadataForKind(kind); }
            }

            #endregion

            #endregion
            #region Expressions Support
            #region Children and Properties

            #region Obtained property ExpressionPropertyDescriptor.

            /// <summary>
            /// Read-only; it is changed through SetObtained(string), AddExpression or
            /// RemoveExpression.
            /// </summary>
            public AbstractExpression Obtained
            {
                get { return _obtained; }
            }

            public void SetObtained(string value)
            {
                // Hands the text and the Obtained descriptor to AbstractExpression.SetExpression.
                AbstractExpression.SetExpression(this, ObtainedPropertyDescriptor, value);
            }

            #endregion
            #endregion

            #region Supporting static properties and methods

            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // Obtained is the only expression collection this class adds.
                    yield return ObtainedCollectionMetadata;
                    yield break;
                }
            }

            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == ObtainedPropertyDescriptor.CollectionIndex)
                    return Obtained;
                else
                    return base.GetExpression(expressionIndex);

            }

            protected sealed override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ObtainedPropertyDescriptor)
                {
                    // The slot must be empty before a new expression is attached; the add hook
                    // runs after the field is set.
                    DebugExtensions.MustNotBeSet(Obtained);
                    SetObtained(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                else
                    base.AddExpression(child);

            }

            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ObtainedPropertyDescriptor)
                {
                    // The slot must be set; removal just clears the field through the setter.
                    DebugExtensions.MustBeSet(Obtained);
                    SetObtained(null, SetReason.PropertyChanged);
                    return;
                }
                else
                    base.RemoveExpression(child);
            }

            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ObtainedPropertyDescriptor)
                {
                    return ObtainedCollectionMetadata;
                }
                else
                    return base.GetExpressionCollectionId(child);
            }

            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes types;
                if (exprProperty.AsPropertyDescriptor == ObtainedPropertyDescriptor)
                {
                    // The Obtained expression is required to have the Boolean type.
                    types = new RequiredTypes(OwnerESpace, new TypeKind[] { TypeKind.Boolean });
                }
                else
                {
                    types = base.GetRequiredExpressionTypes(exprProperty);
                }
                return types;
            }

            #endregion

            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == ObtainedPropertyDescriptor)
                {
                    // Mandatory checks for Obtained come from its own descriptor, and the base is
                    // skipped for it.
                    ObtainedPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }
            #endregion
        }

        #endregion
    }
}
