/*
 * Models a logic node that holds a name, a description, one expression that must evaluate to a
 * list of records, an ordered metadata sequence and a set of selected record attributes, and
 * exposes them through an external node interface. Each property setter compares the new value
 * with the old one, takes the write lock, records an undo change while the old value is still in
 * the field, assigns the value and raises a property update. The two child collections start as
 * shared empty placeholders and are replaced with real collections on the first added child or
 * while loading. The expression members route the single RecordList slot through the generic
 * expression machinery and limit its type to a list of records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using Operations = ServiceStudio.Undo.Operations;

using SetReason = global::ServiceStudio.Model.SetReason;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class RecordListToExcel : IParent<AbstractMetadata>, IParent<RecordListToExcelAttribute>
        {
            /// <summary>
            /// Written only by SetName, which normalizes the text and, for user edits, resolves
            /// name clashes before storing it.
            /// </summary>
            private string _name;
            private string _description;
            private AbstractExpression _recordList;
            /// <summary>
            /// Starts as a shared empty collection and is replaced with a real one by AddChild or
            /// InitializeCollectionDuringLoad.
            /// </summary>
            private global::ServiceStudio.Model.ISSCollection<RecordListToExcelAttribute> _attributeSelection = Collections.EmptyCollection<RecordListToExcelAttribute>();
            /// <summary>
            /// Getter and setter delegates handed to Operations.CreateChangeField by the
            /// AttributeSelection setter, so the undo operation can read and restore this field.
            /// </summary>
            private static readonly Func<RecordListToExcel, global::ServiceStudio.Model.ISSCollection<RecordListToExcelAttribute>> _attributeSelectionGetter;
            private static readonly Action<RecordListToExcel, global::ServiceStudio.Model.ISSCollection<RecordListToExcelAttribute>> _attributeSelectionSetter;
            /// <summary>
            /// This is a sequence, not a plain collection, so its order is kept and reconciled by
            /// MergeSequencesOrder.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Cache for the Properties getter; null until the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region IRecordListToExcelNode

            /// <summary>
            /// The setter goes through SetName with PropertyChanged, so values set through this
            /// interface are also normalized and clash-checked.
            /// </summary>
            string BridaNia.Model.Logic.Nodes.IRecordListToExcelNode.Name
            {
                get => Name;
                set => SetName(value);
            }

            BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IRecordListToExcelNode.RecordList => RecordList;

            void BridaNia.Model.Logic.Nodes.IRecordListToExcelNode.SetRecordList(string value) => SetRecordList(value);

            /// <summary>
            /// SetTarget gets a factory that builds a Sequence link from this node to the new
            /// target; the value is cast to AbstractNode for that link.
            /// </summary>
            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IRecordListToExcelNode.Target
            {
                get => (BridaNia.Model.Logic.Nodes.IActionNode)GetTarget<Links.Sequence>();
                set => SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value));
            }
            
            /// <summary>
            /// These display names are the same strings that AddAttributeSelection and
            /// RemoveAttributeSelection compare against.
            /// </summary>
            IEnumerable<string> BridaNia.Model.Logic.Nodes.IRecordListToExcelNode.AttributeSelection => AttributeSelection.Select(a => a.DisplayName);

            /// <summary>
            /// Accepts either "Attr" for a top-level attribute of the list's record type or
            /// "Parent.Attr" for an attribute of a record-typed attribute. For "Customer.Name",
            /// "Customer" is looked up on the element record, must itself be a record, and "Name"
            /// is then looked up on it. A string already present as a DisplayName is ignored, so
            /// repeated calls add nothing.
            /// </summary>
            void BridaNia.Model.Logic.Nodes.IRecordListToExcelNode.AddAttributeSelection(string attribute)
            {
                if (AttributeSelection.FirstOrDefault(a => a.DisplayName == attribute) == null)
                {
                    // Checked only when the attribute is not already selected: RecordList must be
                    // set and typed as a list whose element type is a record, otherwise an
                    // InvalidOperationException is thrown.
                    if (RecordList?.Type?.Type is not ListType listType || listType.ElementType is not AbstractRecord recordType)
                    {
                        throw new InvalidOperationException("Cannot add attribute selection because the RecordList property is not set or has an invalid type");
                    }

                    // Finds an attribute by exact, case-sensitive name on the given record and
                    // throws ArgumentException naming the record when none matches.
                    AbstractAttribute GetAttribute(AbstractRecord record, string attrName)
                    {
                        var attr = record.GetAttributes().FirstOrDefault(a => a.Name == attrName);
                        if (attr == null)
                        {
                            throw new ArgumentException($"'{attrName}' is not a valid attribute name in type {record.DisplayName}");
                        }
                        return attr;
                    }

                    // An empty string splits into one empty part and goes to the single-name
                    // lookup; three or more parts, such as "A.B.C", are rejected below.
                    var splits = attribute.Split('.');
                    AbstractAttribute attr, parentAttr;
                    if (splits.Length == 1)
                    {
                        parentAttr = null;
                        attr = GetAttribute(recordType, splits[0]);
                    }
                    else if (splits.Length == 2)
                    {
                        parentAttr = GetAttribute(recordType, splits[0]);
                        // If the parent attribute's type is not a record, the cast yields null and
                        // AndCheckNotNull fails with the message naming that attribute.
                        attr = GetAttribute((parentAttr.AttributeType as AbstractRecord).AndCheckNotNull($"'{parentAttr.Name}' is not of record type"), splits[1]);
                    }
                    else
                    {
                        throw new ArgumentException("Unrecognized format", nameof(attribute));
                    }

                    // The result is not stored here; the new attribute is constructed with this
                    // node as its first argument.
                    _ = new RecordListToExcelAttribute(this, attr, parentAttr);
                }
            }

            /// <summary>
            /// Does nothing when no entry has the given display name; otherwise only the first
            /// match is deleted.
            /// </summary>
            void BridaNia.Model.Logic.Nodes.IRecordListToExcelNode.RemoveAttributeSelection(string attribute)
            {
                AttributeSelection.FirstOrDefault(a => a.DisplayName == attribute)?.Delete();
            }
            #endregion

            #region AbstractNode

            public override sealed AbstractNodeKind AbstractNodeKind => AbstractNodeKind<Kind>.Instance;

            #region Structure
            #region Name
            #region SetName
            /// <summary>
            /// Only a PropertyChanged reason runs NameClash, so other reasons store the normalized
            /// value as given. An unchanged value returns before the lock, so no undo entry or
            /// event is produced.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged)
                {
                    value = NameClash(this, value);
                }
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The before-change callback gets the old Name and the new value, so it
                        // must run before _name is assigned.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);

                        // Called while _name still holds the old value.
                        Operations.CreateChangeField<RecordListToExcel, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Releasing in finally keeps the lock balanced even if a callback or the
                        // undo recording throws.
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            public sealed override string Name => _name;

            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            #endregion // Name

            #region Description
            #region SetDescription
            /// <summary>
            /// Unlike SetName there is no clash check and no reason-dependent step, and the text
            /// goes through a different fix-up helper.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndNormalizeNewLines();
                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<RecordListToExcel, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            public string Description
            {
                get { return _description; }
                set { SetDescription(value, SetReason.PropertyChanged); }
            }

            #endregion // Description

            #region RecordList
            /// <summary>
            /// Compares by reference; if SkipPropertyUpdate returns true for the value, the undo
            /// entry and assignment still happen but no property update is raised.
            /// </summary>
            private void SetRecordList(AbstractExpression value, SetReason reason)
            {
                if (_recordList != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<RecordListToExcel, AbstractExpression>(this, _recordListGetter, _recordListSetter, RecordListPropertyDescriptor.PropertyCSharpType);
                        _recordList = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(RecordListPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion // RecordList

            #endregion // Structure

            #region Visitor

            /// <summary>
            /// Double dispatch: the visitor's overload for this concrete type is chosen at compile
            /// time here.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion // Visitor

            #region Properties

            /// <summary>
            /// Built once on first read from the base descriptors plus Name, Description and
            /// RecordList, and materialized with ToArray so later reads do not re-run Concat.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, RecordListPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// This node's three descriptors are matched before falling back to the base lookup.
            /// </summary>
            public override PropertyDescriptor? GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }

                if (name == DescriptionPropertyDescriptor.Name)
                {
                    return DescriptionPropertyDescriptor;
                }

                if (name == RecordListPropertyDescriptor.Name)
                {
                    return RecordListPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            #endregion // Properties

            #region Collections
                
            #region Validations
            /// <summary>
            /// Description is limited to 2000 characters, and RecordList gets its descriptor's own
            /// validation after the base checks.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                RecordListPropertyDescriptor.Validate(this, addMessage);
            }
            #endregion

            /// <summary>
            /// An iterator, so nothing runs until it is enumerated. For IIntermediateObject it
            /// yields attribute selection, metadata and links; for IObjectWithMetadata it yields
            /// links and attribute selection; any other type yields nothing and is passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AttributeSelectionCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return AttributeSelectionCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Same as the method above except that IIntermediateObject leaves out the links
            /// collection.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AttributeSelectionCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return AttributeSelectionCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #region Members

            /// <summary>
            /// The private setter is used by AddChild; an undo change is recorded only when the
            /// collection reference actually changes.
            /// </summary>
            public global::ServiceStudio.Model.ISSCollection<RecordListToExcelAttribute> AttributeSelection
            {
                get { return _attributeSelection; }
                private set
                {
                    if (_attributeSelection != value)
                    {
                        Operations.CreateChangeField<RecordListToExcel, global::ServiceStudio.Model.ISSCollection<RecordListToExcelAttribute>>(this, _attributeSelectionGetter, _attributeSelectionSetter);
                        _attributeSelection = value;
                    }
                }
            }

            /// <summary>
            /// Same pattern as AttributeSelection: the undo change is recorded only when the
            /// reference changes.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                private set
                {
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField<Nodes.RecordListToExcel, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion // Members

            #region Merge

            /// <summary>
            /// After the base merge, the Metadata order is aligned with the matched foreign node
            /// unless the match skips that collection. ChildMoved is raised only when
            /// MergeOrderWith reports a change.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The cast requires the foreign object of the match to be of this same node type.
                RecordListToExcel match = (RecordListToExcel)Match.ForeignObject;
                
                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(match.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
             }

            #endregion // Merge

            /// <summary>
            /// Text resources, attribute selection, metadata, links and the RecordList expression
            /// slot, in that order.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return AttributeSelectionCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return RecordListCollectionMetadata;
                }
            }
            /// <summary>
            /// Attribute selection takes only the exact attribute kind, metadata takes any metadata
            /// kind, and the RecordList slot takes any expression kind. Each also requires
            /// IsAllowedIn(this).
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.AttributeSelection:
                        return childKind == AbstractObjectKind<RecordListToExcelAttribute.Kind>.Instance && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        // The RecordList index comes from a descriptor property rather than a
                        // constant, so it cannot be a case label and is tested in default.
                        if (collectionIndex == RecordListPropertyDescriptor.CollectionIndex)
                        {
                            return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                        }
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            /// <summary>
            /// skipUnloadedObjects is only passed on to the base; the local collections are
            /// returned as they are.
            /// </summary>
            protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.AttributeSelection:
                        return _attributeSelection;
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        return _metadata;
                    default:
                        if (collectionIndex == RecordListPropertyDescriptor.CollectionIndex)
                        {
                            // The single RecordList expression is wrapped as a sequence so it can
                            // be handled like the other child collections.
                            return RecordList.ToSSSequence();
                        }
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Prepares a child collection for loading. The current collection must be the
            /// read-only placeholder, or, when the feature flag is on, the index may hold system
            /// objects. Any items already present must all come from the system structure and are
            /// carried over. For example, 2 system items with capacity 5 give a new collection
            /// sized 7 that starts with those 2 items.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.AttributeSelection:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _attributeSelection.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_attributeSelection.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                        }
                        
                        // An empty placeholder is simply replaced with a collection of the
                        // requested capacity.
                        if (_attributeSelection.IsEmpty())
                        {
                            _attributeSelection = this.CreateSSCollection<RecordListToExcelAttribute>(AttributeSelectionCollectionMetadata, capacity);
                        }
                        else
                        {
                            _attributeSelection.All(x => x.FromSystemStructure).MustBeTrue();
                            var previousValue = _attributeSelection;
                            _attributeSelection = this.CreateSSCollection<RecordListToExcelAttribute>(AttributeSelectionCollectionMetadata, capacity + previousValue.Count);
                            _attributeSelection.AddAll(previousValue);
                        }
                        return;
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _metadata.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                        }
                        
                        // Same rules as attribute selection, but a sequence is created so that
                        // metadata order is kept.
                        if (_metadata.IsEmpty())
                        {
                            _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                            var previousValue = _metadata;
                            _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity + previousValue.Count);
                            _metadata.AddAll(previousValue);
                        }
                        return;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                }
            }

            /// <summary>
            /// The RecordList slot counts as empty exactly when no expression is set.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.AttributeSelection:
                        return AttributeSelection.IsEmpty();
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        return Metadata.IsEmpty();
                    default:
                        if (collectionIndex == RecordListPropertyDescriptor.CollectionIndex)
                        {
                            return RecordList == null;
                        }
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            #region IParents
            /// <summary>
            /// Initialize is called on every add and its result assigned back; the setter records
            /// undo only when that changes the reference. Add must succeed, as AndCheckResult
            /// enforces, and the add notifications run after the scope-cache block ends.
            /// </summary>
            void IParent<RecordListToExcelAttribute>.AddChild(RecordListToExcelAttribute child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    AttributeSelection = AttributeSelection.Initialize(this, AttributeSelectionCollectionMetadata);
                    AttributeSelection.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(AttributeSelectionCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Removes by reference, and Remove must report success. The collection update is
            /// raised before OnAfterChildRemoved, which receives -1 as the index because no
            /// position is looked up here.
            /// </summary>
            void IParent<RecordListToExcelAttribute>.RemoveChild(RecordListToExcelAttribute child)
            {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    AttributeSelection.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(AttributeSelectionCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside one selected attribute is reported as a ChildUpdated update of the
            /// attribute selection collection.
            /// </summary>
            void IParent<RecordListToExcelAttribute>.OnChildUpdate(RecordListToExcelAttribute child, Metadata? originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(AttributeSelectionCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<RecordListToExcelAttribute>.GetChildCollectionMetadata(RecordListToExcelAttribute child)
            {
                return AttributeSelectionCollectionMetadata;
            }

            global::ServiceStudio.Model.ISSCollection<RecordListToExcelAttribute> IParent<RecordListToExcelAttribute>.GetChildCollection(RecordListToExcelAttribute child)
            {
                return AttributeSelection;
            }
            /// <summary>
            /// Same flow as the attribute AddChild, applied to the metadata sequence.
            /// </summary>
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

            /// <summary>
            /// The position is looked up before removal and must exist. The same index is then used
            /// for RemoveAt and passed to OnAfterChildRemoved; removing the third item, for
            /// example, reports index 2.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Metadata.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside one metadata child is reported as a ChildUpdated update of the
            /// metadata sequence.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata? originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            global::ServiceStudio.Model.ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            #endregion // IParents

            /// <summary>
            /// Maps a child kind to the collection that should hold it, mirroring
            /// AcceptsKindInCollection: the exact attribute kind goes to attribute selection and
            /// any metadata kind goes to metadata.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractObjectKind<RecordListToExcelAttribute.Kind>.Instance)
                {
                    return AttributeSelectionCollectionMetadata;
                }
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion // Collections

            #region Expressions

            public AbstractExpression RecordList => _recordList;

            /// <summary>
            /// The text goes through AbstractExpression.SetExpression with the RecordList
            /// descriptor rather than assigning _recordList directly.
            /// </summary>
            public void SetRecordList(string value)
            {
                AbstractExpression.SetExpression(this, RecordListPropertyDescriptor, value);
            }

            /// <summary>
            /// This node has one expression slot only.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return RecordListCollectionMetadata;
                }
            }

            public sealed override AbstractExpression? GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == RecordListPropertyDescriptor.CollectionIndex)
                {
                    return RecordList;
                }

                return base.GetExpression(expressionIndex);
            }
            /// <summary>
            /// For the RecordList descriptor the slot must be empty beforehand, the expression is
            /// stored as a user change, and the child-added hook runs. Expressions for other
            /// properties go to the base.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == RecordListPropertyDescriptor)
                {
                    RecordList.MustNotBeSet();
                    SetRecordList(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// The slot must be set beforehand and is cleared through the setter, so the undo entry
            /// and property update still apply; no child-removed hook is called here.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == RecordListPropertyDescriptor)
                {
                    RecordList.MustBeSet();
                    SetRecordList(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            protected sealed override CollectionMetadata? GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == RecordListPropertyDescriptor)
                {
                    return RecordListCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// Matches by metadata name: for any property other than RecordList the type filter is
            /// cleared. For RecordList a type is accepted only if it is a list whose element's
            /// underlying kind is Record, so a list of records passes, while a list of integers, a
            /// single record or a null type fails.
            /// </summary>
            private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
            {
                if (exprProperty.PropertyMetadata.Name != nameof(RecordList)) 
                {
                    result.SetTypeFilter(null);
                    return;
                }

                result.SetTypeFilter(expType =>
                {
                    if (expType == null || expType.Type == null) return false;
                    return expType.Type is ListType listType && listType.ElementType != null && listType.ElementType.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.Record;
                });
            }

            /// <summary>
            /// For RecordList the base requirement is any List. The override then narrows it to
            /// lists of records, or clears the filter for other properties.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes requiredTypes;
                if (exprProperty.AsPropertyDescriptor == RecordListPropertyDescriptor)
                {
                    requiredTypes = new RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.List);
                }
                else 
                {
                    requiredTypes = base.GetRequiredExpressionTypes(exprProperty); 
                }

                GetRequiredExpressionTypesOverride(exprProperty, ref requiredTypes);
                return requiredTypes;
            }

            /// <summary>
            /// RecordList uses its descriptor's mandatory-value messages; other expressions keep
            /// the base check.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == RecordListPropertyDescriptor)
                {
                    RecordListPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            #endregion
        }

        #endregion // AbstractNode
    }
}
