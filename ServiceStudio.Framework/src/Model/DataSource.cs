/*
 * Represents one named source inside a CombineSources operation, pointing at the table operation
 * that feeds it and exposing that operation's attributes through scope lookup. Name is derived
 * state: it is either CustomName alone or a prefix from the source operation followed by
 * CustomName. The two are kept in step in both directions by SetName, RefreshName,
 * RefreshNameCacheProperties and InnerRefreshState, guarded by reentrancy flags. Every property
 * setter takes the write lock, records an undo field change and then raises a property update. The
 * class also owns a lazily created Metadata child collection, merges itself against a matched
 * foreign object, and round-trips through binary undo streams and XML, with Name rebuilt on load
 * rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using ServiceStudio.Scope;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Common.FeatureManagement;
using DataSetOperations = global::ServiceStudio.Model.DataSetOperations;
using DataTable = global::ServiceStudio.Model.DataTable;
using ServiceStudio.Model.API.V1;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Types;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates.Database;
using DatabaseAliasedSource = BridaNia.Model.Logic.Aggregates.Database.IAliasedSource;
using FullAliasedSource = BridaNia.Model.Logic.Aggregates.Full.IAliasedSource;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model
{
    public sealed partial class DataSource : AbstractObject, ServiceStudio.Commands.ICommandTarget, ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.Model.Interfaces.IAttributeReferenceProvider,
        ServiceStudio.Model.Interfaces.ITableOperationConsumer, ServiceStudio.Model.Interfaces.IObjectWithWritableName, IReferer, DatabaseAliasedSource, FullAliasedSource,
        ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IReferedInScope, Interfaces.IParent<AbstractMetadata>
    {
        /// <summary>
        /// Built in the static constructor together with the other descriptors; it is the
        /// descriptor that ValidateProperties uses to enforce that SourceOperation is set, and that
        /// InnerRefreshState uses to coerce the value after import or merge.
        /// </summary>
        public static readonly SourceOperationPropertyDescriptor<DataSource> SourceOperationPropertyDescriptor;
        /// <summary>
        /// Set by InnerRefreshState while it rebuilds Name from just-changed custom parts, so that
        /// RefreshNameCacheProperties does not split the new Name back and overwrite those same
        /// parts in the middle of the refresh.
        /// </summary>
        private bool settingNameCacheProperties;
        /// <summary>
        /// Reentrancy guard. While it is true, RefreshNameCacheProperties and RefreshName return
        /// without doing anything and TryCalculateNameWhileLoading declines, so writing CustomName
        /// or CustomNameIsSuffix from inside a name update cannot start another name update.
        /// </summary>
        private bool settingName;
        /// <summary>
        /// Created on the first read of AttributesInPreview. It wraps a lambda that reads the
        /// AttributesInPreview list of the AddSource that was the source operation at the moment
        /// the wrapper was created.
        /// </summary>
        private AttributesInPreviewWrapper attributesInPreviewWrapper;
        /// <summary>
        /// Also stops a loop through the Name getter: SetName calls CallOnBeforeNameChange(Name,
        /// ...), and while _name is still null that getter would call RefreshName again.
        /// </summary>
        private bool refreshingName; // set while the name is being refreshed
        /// <summary>
        /// Cached full name. It stays null until the Name getter, OnAfterLoad, a constructor or the
        /// undo reader fills it in.
        /// </summary>
        private string _name;
        private ITableOperation _sourceOperation;
        private string _customName;
        /// <summary>
        /// When true, the full name is GetNamePrefix() followed by _customName; when false, the
        /// full name is _customName alone.
        /// </summary>
        private bool _customNameIsSuffix;
        /// <summary>
        /// Starts as a shared empty placeholder sequence. It is replaced with a sequence owned by
        /// this object on the first AddChild or when loading initializes the collection.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// The getter and setter delegates read and assign the raw fields directly. Undo records a
        /// change through them, so an undo restore bypasses the public setters and their events.
        /// </summary>
        private static readonly Func<DataSource, string> _nameGetter;
        private static readonly Func<DataSource, ITableOperation> _sourceOperationGetter;
        private static readonly Func<DataSource, string> _customNameGetter;
        private static readonly Func<DataSource, bool> _customNameIsSuffixGetter;
        private static readonly Func<DataSource, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<DataSource, string> _nameSetter;
        private static readonly Action<DataSource, ITableOperation> _sourceOperationSetter;
        private static readonly Action<DataSource, string> _customNameSetter;
        private static readonly Action<DataSource, bool> _customNameIsSuffixSetter;
        private static readonly Action<DataSource, ISSSequence<AbstractMetadata>> _metadataSetter;
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata SourceOperationPropertyMetadata;
        public static readonly PropertyMetadata CustomNamePropertyMetadata;
        public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        public static readonly NamePropertyDescriptor<DataSource> NamePropertyDescriptor;
        public static readonly StringPropertyDescriptor<DataSource> CustomNamePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<DataSource> CustomNameIsSuffixPropertyDescriptor;
        /// <summary>
        /// Per-instance cache filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These lists are static, so they are built once and shared by every DataSource.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return Kind.Instance; }
        }

        /// <summary>
        /// The setter goes through the public SetName, so a name written through this interface
        /// gets the same clash resolution as an edit in the property grid.
        /// </summary>
        string DatabaseAliasedSource.Name
        {
            get { return this.Name; }
            set { SetName(value); }
        }

        /// <summary>
        /// Both accessors require SourceOperation to be an AddSource. Another operation type throws
        /// InvalidCastException, and a null SourceOperation throws NullReferenceException when
        /// .Source is accessed.
        /// </summary>
        BridaNia.Model.Logic.Aggregates.IDataSource DatabaseAliasedSource.Source
        {
            get { return (BridaNia.Model.Logic.Aggregates.IDataSource)((DataSetOperations.AddSource)this.SourceOperation).Source; }
            set { ((DataSetOperations.AddSource)this.SourceOperation).Source = (ServiceStudio.Model.Interfaces.IDataSource)value; }
        }

        ICollection<IAttributeSignature> DatabaseAliasedSource.AttributesInPreview
        {
            get
            {
                // Created once and then reused on every later read.
                if (attributesInPreviewWrapper == null)
                {
                    var addSourceOp = (DataSetOperations.AddSource)this.SourceOperation;
                    attributesInPreviewWrapper = new AttributesInPreviewWrapper(() => addSourceOp.AttributesInPreview);
                }

                return attributesInPreviewWrapper;
            }
        }

        protected override Type V1Interface
        {
            get { return typeof(FullAliasedSource); }
        }
        

        string FullAliasedSource.Name
        {
            get { return this.Name; }
            set { SetName(value); }
        }

        /// <summary>
        /// The setter assigns the public SourceOperation property after TryCast, so undo recording
        /// and the referer bookkeeping in SetSourceOperation still apply.
        /// </summary>
        BridaNia.Model.Logic.Aggregates.Full.IOperation FullAliasedSource.SourceOperation
        {
            get { return (BridaNia.Model.Logic.Aggregates.Full.IOperation)SourceOperation; }
            set { SourceOperation = API.V1.ModelExtensions.TryCast<ITableOperation>(this, value, "SourceOperation"); }
        }

        /// <summary>
        /// Double dispatch: each visitor hook calls the overload chosen by the static type
        /// DataSource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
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

        /// <summary>
        /// A missing TextResources collection is exposed as an empty sequence instead of null.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> FullAliasedSource.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

        /// <summary>
        /// The wrapper is given a lambda instead of the current collection, so it can reach the
        /// sequence as it is at the time of use, even after AddChild has replaced the empty
        /// placeholder.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> FullAliasedSource.Metadata => new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, (c => c));

        #region IAliasedSource members
        
        /// <summary>
        /// The new metadata object is created with this source as its parent and with a null key
        /// argument.
        /// </summary>
        T FullAliasedSource.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// Converts the API culture to a CultureInfo before delegating to the shared translation
        /// helper.
        /// </summary>
        void FullAliasedSource.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

        void FullAliasedSource.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

        IEnumerable<string> FullAliasedSource.TextResourcesIds => GetTextResourcesIds();

        #endregion
        /// <summary>
        /// This source is a top-level scope entry of its parent, so any change that could affect
        /// referers invalidates the caches of the parent CombineSources.
        /// </summary>
        void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() => Parent.InvalidateTopLevelScopeEntriesCaches();

        protected override void InvalidateExtraTopLevelScopeEntriesCaches() => Parent.InvalidateTopLevelScopeEntriesCaches();

        /// <summary>
        /// The checks run in a fixed order, and the first one that applies decides. Anonymous
        /// element types and sources whose operation is itself excluded are always hidden. Inside a
        /// JoinCondition, only its left and right sources are visible. Inside a GroupByAttribute or
        /// an AggregateAttribute, the source is visible. Otherwise, visibility depends on the
        /// enclosing table operation of the context.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            if (IsAnonymous) 
                return true;
            
            // Whatever hides the underlying operation also hides this source.
            if (SourceOperation != null && SourceOperation.Object.ExcludeFromScope(context, propertyInEdition))
                return true;

            var joinCondition = context?.FindParentOrSelf<JoinCondition>();

            // When JoinCondition specifies join columns, only allow the two sources to be used
            if (joinCondition != null)
                return this != joinCondition.LeftSource && this != joinCondition.RightSource;

            // These checks come after the JoinCondition check, so a group-by or aggregate context
            // nested inside a join condition still gets the two-source restriction.
            var groupByAttribute = context?.FindParentOrSelf<GroupByAttribute>();
            if (groupByAttribute != null)
                return false;

            var aggregateAttribute = context?.FindParentOrSelf<AggregateAttribute>();
            if (aggregateAttribute != null)
                return false;

            // Finds the nearest ITableOperation around the context, or the context itself if it is
            // one.
            var sourceIsDirectParent = context?.FindParentOrSelf<ITableOperation>();

            // Don't allow sources defined in children data sets (in recursive aggregates)
            return context != null && (sourceIsDirectParent == null || sourceIsDirectParent.GetLocalScopeRootOperation() != Parent.GetLocalScopeRootOperation());
        }

        public IEnumerable<ScopeEntry> GetScopeEntriesReferring(EntityIdentifierType entityIdType)
        {
            // Looks this source up by its own Name among non-function entries. When the lookup
            // finds nothing, the method yields an empty sequence instead of failing.
            ScopeEntry sourceTopLevelScopeEntry = this.Scope.Lookup(Name, ScopeLookupKind.NotFunction);

            // When dragging a source onto the Master Source, we are deleting 
            // all other sources in the DataSet, and their attributes will lose
            // their pontential references. The logic to warn the user about 
            // broken references will be in the Conclude method, so return no references here.
            return sourceTopLevelScopeEntry != null ? sourceTopLevelScopeEntry.GetScopeEntriesReferring(entityIdType) : Enumerable.Empty<ScopeEntry>();
        }

        /// <summary>
        /// Icon shown in scope
        /// </summary>
        public override Icon Icon => SourceOperation != null ? SourceOperation.Object.Icon : base.Icon;

        /// <summary>
        /// Sequence of attributes this operations has right to access; any other attributes will be made invisible
        /// </summary>
        public IEnumerable<AttributeReference> PreviewAttributes => SourceOperation != null ? SourceOperation.PreviewAttributes : Enumerable.Empty<AttributeReference>();

        /// <summary>
        /// Derives the record type of the rows this source produces from the source operation's
        /// resulting list type.
        /// </summary>
        public AbstractType ElementType
        {
            get
            {
                // Returns null when there is no operation yet or its type has not been resolved.
                if (SourceOperation == null || SourceOperation.ResultingType == null)
                    return null;

                // The unknown list type maps to the unknown record type of the same eSpace, so
                // lookups still have an element type to work with.
                if (SourceOperation.ResultingType == BasicTypes.GetUnknownListType(OwnerESpace))
                    return BasicTypes.GetUnknownRecordType(OwnerESpace);

                var resultType = SourceOperation.ResultingType as ListType;

                // A list whose element type is a zombie is reported as having no element type, so
                // deleted types do not leak into scope.
                if (resultType != null)
                    return resultType.ElementType != null && resultType.ElementType.IsZombie ? null : resultType.ElementType;

                // Any resulting type that is not a list is treated as an inconsistent model and
                // throws. Because IsAnonymous reads ElementType, it throws in that case as well.
                throw new InvalidOperationException("Expecting ResultingType to be a list, " +
                                                    "found '" + SourceOperation.ResultingType.AbstractTypeKind.DisplayName + "' instead.");
            }
        }

        /// <summary>
        /// Returns false when ElementType is null.
        /// </summary>
        public bool IsAnonymous => ElementType is AnonymousStructure;

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            // The base refresh runs first, and the rename and operation-change handling below
            // follow it.
            base.RefreshState(reason, wasSet, additionalDataGetter);

            //it is always updated by rename, probably should only on changed
            if (wasSet(NamePropertyMetadata))
            {
                // On a rename, each preview attribute gets a new view generation, because the
                // views that show these attributes carry this source's name.
                foreach (AttributeReference attrRef in PreviewAttributes)
                    attrRef.IncreaseViewGeneration();

                // The parent consumer is notified only when at least one of those attributes is
                // visible. The false argument means the child collections did not change.
                if (PreviewAttributes.Any(attrRef => attrRef.IsVisible))
                    Parent.NotifyConsumerOfViewUpdate(false);

                // Lets the owning data set update objects that refer to this source in scope after
                // the rename.
                ParentDataSet.OnRenameInternalObjectReferedInScope(this);

                // A rename that comes from a merge also invalidates the parent's resulting type.
                if (reason == RefreshReason.MergedObject)
                    Parent.InvalidateResultingType();
            }

            // Taking care of a source operation change
            if (wasSet(SourceOperationPropertyMetadata) && SourceOperation != null)
            {
                //aggregates FIX-->otherwise when undo move of attributes the list will be changed!
                if (!FeaturesProvider.Values.Aggregates_AvoidMoveOfAttributes_ForClipboardOperations ||
                     reason != RefreshReason.ImportedObject)
                    Parent.MovePreviewAttributesLast(SourceOperation.PreviewAttributes);
            }
        }

        /// <summary>
        /// Called when the source operation's view changes, and passes the change upward. It bumps
        /// this object's view generation, bumps the parent's child-collection generation only when
        /// collections changed, and then notifies the parent's consumer with the same flag.
        /// </summary>
        public void OnSourceOperationViewUpdate(bool childCollectionsChanged)
        {
            IncreaseViewGeneration();
            if (childCollectionsChanged)
                Parent.IncreaseChildCollectionsViewGeneration();
            Parent.NotifyConsumerOfViewUpdate(childCollectionsChanged);
        }

        public bool IsAllowedInJoins
        {
            get
            {
                // Only AddSource operations can join. An AddSource with no Source yet is allowed,
                // and otherwise the answer comes from the referenced source.
                var addSource = SourceOperation as DataSetOperations.AddSource;

                return addSource != null && (addSource.Source == null || addSource.Source.IsAllowedInJoins);
            }
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // The validation that involves sibling sources is done by the parent CombineSources,
            // which is handed this source.
            Parent.ValidateCrossJoins(this, addMessage);
        }

        protected override void OnStartingToDelete()
        {
            // The base cleanup runs first. The dependency cleanup in DataTable and the scope
            // notification of the data set follow, both through static handlers that receive this
            // object.
            base.OnStartingToDelete();

            DataTable.OnDeleteOriginalAttributeDependency(this);

            Nodes.AbstractDataSet.OnDeleteInternalObjectReferedInScope(this);
        }

        internal override string NameclashSuffixSeparator => "_";

        /// <summary>
        /// With a source operation, the merge id is that operation's id with Name appended when
        /// Name is not empty, so the id depends on both the operation and the name. Without an
        /// operation, the base id is used.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            if(SourceOperation != null)
            {
                var mergeId = SourceOperation.AsAbstractObject.GetMergeId();

                if ( !StringUtils.IsEmpty(Name) )
                    mergeId.Append( Name );

                return mergeId;
            }

            return base.InnerGetMergeId();
        }

        /// <summary>
        /// Climbs three parents from this source, starting at its CombineSources parent and ending
        /// at the AbstractDataSet that owns it.
        /// </summary>
        private Nodes.AbstractDataSet ParentDataSet
        {
            get { return Parent.Parent.Parent; }
        }

        private class DataSourceScopeEntry : AbstractObjectScopeEntry
        {
            public DataSourceScopeEntry(ScopeEntry parent, AbstractObject context, DataSource owner) : base(parent, context, owner)
            {
            }

            /// <summary>
            /// A source has no members of its own. Its scope children are the children of the
            /// source operation's scope entry, so a reference through this source reaches the
            /// operation's attributes. With no operation, there are no children.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return Owner.SourceOperation != null ?
                    Owner.SourceOperation.Object.AsScopeEntry(parent, context).Children :
                    Enumerable.Empty<ScopeEntry>();
            }

            public override AbstractType Type
            {
                get
                {
                    return Owner.ElementType;
                }
            }

            private DataSource Owner
            {
                get { return (DataSource)OwnerObject; }
            }

            public override string ScopeTreeFolder => "Attributes"; 
        }

        private class DataSourceScopeCache : AbstractObjectScopeCache
        {
            private DataSource Owner
            {
                get { return (DataSource)owner; }
            }

            public DataSourceScopeCache(DataSource owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Orders sibling sources in views: the master source comes first, then the rest by display
        /// name.
        /// </summary>
        public override IComparer<AbstractObject> CustomViewCollectionOrder => DataSourceComparer.Instance;

        /// <summary>
        /// Both arguments must be DataSource instances that share the same CombineSources parent,
        /// because the master source is taken from the left argument's grandparent only.
        /// </summary>
        private sealed class DataSourceComparer : IComparer<AbstractObject>
        {
            public static DataSourceComparer Instance = new DataSourceComparer();

            private DataSourceComparer() {}

            public int Compare(AbstractObject left, AbstractObject right)
            {
                DataSource leftDataSource = (DataSource)left;
                DataSource rightDataSource = (DataSource)right;

                // This identity check comes first, so a master source compared with itself returns
                // 0 instead of -1.
                if (leftDataSource == rightDataSource)
                    return 0;

                DataSetOperations.AddSource master = leftDataSource.Parent.Parent.MasterSource;

                if (leftDataSource.SourceOperation == master)
                    return -1;

                if (rightDataSource.SourceOperation == master)
                    return 1;

                // The remaining sources are ordered by string.CompareTo, which compares with the
                // current culture. For example, with master "Products" and others "Orders" and
                // "Customers", the order is Products, Customers, Orders.
                return leftDataSource.DisplayName.CompareTo(rightDataSource.DisplayName);
            }
        }

        /// <summary>
        /// Metatype of <see cref="DataSource" />, allowing <see cref="DataSource" /> to specify how its instances should be created,
        /// how its properties behave, how it is serialized from and to the XML doc, among others.
        /// Being a metatype, there is only one instance of this class for the whole application.
        /// An object of this type is returned when querying the 'kind' property of <see cref="DataSource" />.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>
        {
            /// <value>XML tag name of element representing <see cref="DataSource" /></value>
            public override string TagName => "DataSource";

            /// <value>Display name of <see cref="DataSource" /></value>
            public override string DisplayName => "Data Source";

            /// <value>Indicates that <see cref="DataSource" /> is excluded from the automatic documentation.</value>
            public override bool ExcludeFromAutoDoc => true;

            /// <summary>
            /// Used by the loader to create new <see cref="DataSource" />, sets up an object with a specific object key.
            /// </summary>
            /// <param name="key">Object key to set up the newly created object.</param>
            /// <returns>New <see cref="DataSource" /> instance.</returns>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // The private key constructor sets only the placeholder Metadata. The loader fills
                // the fields afterwards, and Name is derived later.
                return new DataSource(key);
            }

            /// <summary>
            /// Used by the merge to create new <see cref="DataSource" />, sets up an object with a specific object key.
            /// </summary>
            /// <param name="key">Object key to set up the newly created object.</param>
            /// <returns>New <see cref="DataSource" /> instance.</returns>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new DataSource(key);
            }

            /// <value><see cref="DataSource" /> only allows objects of type <see cref="DataSetOperations.CombineSources" /> as parents.</value>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // The parent kind must be exactly the CombineSources operation kind, and the base
                // rules must also pass.
                return BaseIsAllowedInKind(parentKind) &&
                    parentKind == AbstractTableOperationKind<DataSetOperations.CombineSources.Kind>.Instance;
            }

            /// <value>Indicates that importing this object as a root is not allowed.</value>
            protected override bool DisallowImportFromIfRoot => true;

            /// <value>Default name assigned to new <see cref="DataSource" /> objects.</value>
            public override string DefaultName => "DataSource";

            /// <summary>
            /// Name used on the documentation for instances of this type.
            /// </summary>
            public override string DocName => "DataSource";

            /// <value>Indicates that <see cref="DataSource" /> is a top-level scope entry.</value>
            public override bool IsTopLevelScopeEntry => true;

            /// <value>Software unit class of <see cref="DataSource" />.</value>
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.DataSource; }
            }

            /// <value>List of properties handled by <see cref="Kind" />.</value>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // The yield order of these four pairs lists the same properties as the
                    // Properties override of the instance.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SourceOperationPropertyDescriptor, SourceOperationPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                }
            }

            /// <value>Empty set, <see cref="DataSource" /> has no runtime properties.</value>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// List of collections handled by <see cref="Kind" />.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Metadata is the only collection listed here; text resources come from the
                    // base type.
                    yield return MetadataCollectionMetadata;
                }
            }


        } // kind

        /// <summary>
        /// Normalizes the value first. Clash resolution against other names runs only for
        /// PropertyChanged, so merge and other reasons keep the given name exactly.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
                value = AbstractObject.NameClash(this, value);

            // When the name is unchanged, the cached custom parts are still re-split. A SetName
            // with the current name therefore re-synchronizes CustomName and CustomNameIsSuffix.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change hook runs before the undo record and the assignment, so it
                    // sees the old name and the proposed name. An eSpace flag can suppress it.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // The undo change is recorded before the field is assigned.
                    Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // The custom parts are re-split before listeners are told, so observers of the
                    // Name update already see matching CustomName and CustomNameIsSuffix values.
                    RefreshNameCacheProperties();
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            else
            {
                RefreshNameCacheProperties();
            }
        }

        /// <summary>
        /// Swaps the operation and keeps the referer links in step. The new operation gets this
        /// source as a referer before the old operation drops it. Name is not touched here;
        /// InnerRefreshState recomputes it when SourceOperation is reported as set.
        /// </summary>
        private void SetSourceOperation(ITableOperation value, SetReason reason)
        {
            if (_sourceOperation != value)
            {
                EnterWriteLock();
                try
                {
                    ITableOperation previousSourceOperation = _sourceOperation;
                    Undo.Operations.CreateChangeField(this, _sourceOperationGetter, _sourceOperationSetter, SourceOperationPropertyDescriptor.PropertyCSharpType);
                    _sourceOperation = value;
                    if (_sourceOperation != null)
                        _sourceOperation.AsAbstractObject.AddReferer(this);
                    if (previousSourceOperation != null)
                        previousSourceOperation.AsAbstractObject.RemoveReferer(this);
                    OnPropertyUpdate(SourceOperationPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCustomName(string value, SetReason reason)
        {
            // The value is normalized like a name, but no clash resolution runs. Name does not
            // change here; it follows through RefreshName in InnerRefreshState.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_customName != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
                    _customName = value;
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCustomNameIsSuffix(bool value, SetReason reason)
        {
            // A plain flag change with undo. Name is rebuilt later through InnerRefreshState.
            if (_customNameIsSuffix != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                    _customNameIsSuffix = value;
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Name is computed on first read when the field is still null. During loading, with the
        /// feature flag on, the name is computed directly without undo or events. Otherwise it is
        /// computed through RefreshName and SetName. The result can still be null, for example when
        /// a refresh is already running, because RefreshName then does nothing.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                if (_name == null && !TryCalculateNameWhileLoading())
                    RefreshName();
                return _name;
            }
        }

        public void SetName(string value)
        {
            // Public edits use PropertyChanged, so the new name is run through clash resolution.
            SetName(value, SetReason.PropertyChanged);
        }

        public ITableOperation SourceOperation
        {
            get { return _sourceOperation; }
            // The setter only swaps the reference and its referer links; name recomputation
            // happens in InnerRefreshState.
            set { SetSourceOperation(value, SetReason.PropertyChanged); }
        }

        public string CustomName
        {
            get { return _customName; }
            set { SetCustomName(value, SetReason.PropertyChanged); }
        }

        public bool CustomNameIsSuffix
        {
            get { return _customNameIsSuffix; }
            set { SetCustomNameIsSuffix(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the parent is not a CombineSources.
        /// Kind.IsAllowedInKind only admits that kind as a parent.
        /// </summary>
        public DataSetOperations.CombineSources Parent
        {
            get { return (DataSetOperations.CombineSources)GetParent(); }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<DataSource>(Parent, this);
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance: the base descriptors followed by the four descriptors
                // of this type, in that order.
                if (properties == null)
                {
                    properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[]
                    {
                        NamePropertyDescriptor,
                        SourceOperationPropertyDescriptor,
                        CustomNamePropertyDescriptor,
                        CustomNameIsSuffixPropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Matches one of the four property names exactly, or falls back to the base type.
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;
            if (name == SourceOperationPropertyDescriptor.Name)
                return SourceOperationPropertyDescriptor;
            if (name == CustomNamePropertyDescriptor.Name)
                return CustomNamePropertyDescriptor;
            if (name == CustomNameIsSuffixPropertyDescriptor.Name)
                return CustomNameIsSuffixPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // A missing SourceOperation is reported through the mandatory check of its descriptor.
            SourceOperationPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// Only IIntermediateObject maps to the Metadata collection. Any other type is only checked
        /// and yields nothing. Because this is an iterator, that check runs only when the result is
        /// enumerated.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #region Child Collections
        /// <summary>
        /// Collection of Metadata
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            // Values are compared by reference. The undo change is recorded before the swap, so
            // undo restores the previous sequence object.
            private set
            {
                if (_metadata != value)
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Reorders Metadata to match the matched foreign object, unless the merge skips that
        /// collection. A ChildMoved update is raised only when MergeOrderWith reports that the
        /// order changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var matchedObject = (DataSource)this.Match.ForeignObject;
            if (!this.Match.SkipProperty(CollectionIndex.Metadata) &&
                (Metadata != null) && Metadata.MergeOrderWith(matchedObject.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        #endregion

        /// <summary>
        /// Text resources are listed before metadata, so enumerations of children visit them in
        /// that order.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }
        #region Children Management

        public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // The Metadata slot accepts only metadata kinds that also allow this source as their
            // parent.
            if (collectionIndex == CollectionIndex.Metadata)
                return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Returns the raw field, which can still be the shared empty placeholder.
            if (collectionIndex == CollectionIndex.Metadata)
                return _metadata;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Called by the loader before it adds the Metadata children. The existing collection must
        /// be the read-only placeholder. With the feature flag on, it may instead be a collection
        /// that can contain system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                else
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());

                // The usual case is an empty placeholder, which is replaced by an owned sequence
                // sized for the children that are about to load.
                if (_metadata.IsEmpty())
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                else
                {
                    // Items that are already present must come from the system structure. They are
                    // kept first in a sequence sized for both groups. For example, 2 preexisting
                    // items and a capacity of 5 give a sequence with capacity 7 that holds those 2
                    // items.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    var oldMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                    _metadata.AddAll(oldMetadata);
                }
                // The early return keeps the base initializer from also handling the Metadata
                // index.
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return Metadata.IsEmpty();
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #region IParent<Metadata> Members

        /// <summary>
        /// Creating the owned sequence and adding the child both happen inside the scope-cache
        /// block, so scope caches are handled for that change. The child-added hook and the
        /// ChildCreated collection update run after the block, in that order.
        /// </summary>
        void Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Replaces the empty placeholder with a sequence owned by this source, if one is
                // not already in place.
                this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, MetadataCollectionMetadata);

                this.Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is found before the removal, so it can be passed to OnAfterChildRemoved.
            // AndCheckResult fails for a child that is not in the collection.
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
           {
               this.Metadata.RemoveAt(indexInParent);
           });

            // For removal, the collection update comes before the child hook, which is the reverse
            // of the order in AddChild.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }


        void Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Passes a child's change upward as a ChildUpdated update of the Metadata collection,
            // keeping the original change source and the tracking flag.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any metadata kind goes into the Metadata collection; every other kind is resolved by
            // the base type.
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Undo/Redo
        /// <summary>
        /// Wires the raw-field delegates used by undo, then the property and collection metadata,
        /// then the descriptors. The positional flags of each PropertyMetadata and
        /// CollectionMetadata are defined by those types. The setter of each descriptor goes
        /// through the public path, so writing Name through a descriptor uses SetName with clash
        /// resolution.
        /// </summary>
        static DataSource()
        {
            _nameGetter = obj => obj._name;
            _nameSetter = (obj, val) => { obj._name = val; };
            _sourceOperationGetter = obj => obj._sourceOperation;
            _sourceOperationSetter = (obj, val) => { obj._sourceOperation = val; };
            _customNameGetter = obj => obj._customName;
            _customNameSetter = (obj, val) => { obj._customName = val; };
            _customNameIsSuffixGetter = obj => obj._customNameIsSuffix;
            _customNameIsSuffixSetter = (obj, val) => { obj._customNameIsSuffix = val; };
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, false, true,
                false, false, false, false, true, false, false, null);
            SourceOperationPropertyMetadata = new PropertyMetadata("SourceOperation", "SourceOperation", false, String.Empty, true, true,
                true, true, false, false, false, false, false, false, false, false, false, true, null);
            CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, String.Empty, false, false, false, false, false, true,
                true, false, false, false, false, false, false, true, null);
            CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, String.Empty, false, false, false, false, false,
                true, true, false, false, false, false, false, false, true, null);
            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => { obj._metadata = val; };
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All",
                false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            NamePropertyDescriptor = new NamePropertyDescriptor<DataSource>(
                new PropertyDescriptorInfo(PropertyType.Identifier, "Name", "Name", (string)null, (string)null, false, false, true, true, true, false, false,
                    obj => null, (ModelFeature)null), o => NamePropertyMetadata,
                obj => obj.Name, (obj, val) => obj.SetName(val));
            SourceOperationPropertyDescriptor = new SourceOperationPropertyDescriptor<DataSource>(
                new PropertyDescriptorInfo(PropertyType.TableOperation, "SourceOperation", "SourceOperation", (string)null, (string)null, false, false, false, false, false, false, false,
                    obj => null, (ModelFeature)null), o => SourceOperationPropertyMetadata,
                obj => obj.SourceOperation, (obj, val) => obj.SourceOperation = val);
            CustomNamePropertyDescriptor = new StringPropertyDescriptor<DataSource>(
                new PropertyDescriptorInfo(PropertyType.String, "CustomName", "CustomName", (string)null, (string)null, false, false, false, false, false, true, false,
                    obj => null, (ModelFeature)null), o => CustomNamePropertyMetadata, obj => obj.CustomName,
                (obj, val) => obj.CustomName = val, false);
            // The default-value lambda of this descriptor returns false, which matches the field's
            // default.
            CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<DataSource>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", (string)null, (string)null, false, false, false, false, false, false, false,
                    obj => false, (ModelFeature)null), o => CustomNameIsSuffixPropertyMetadata, obj => obj.CustomNameIsSuffix,
                (obj, val) => obj.CustomNameIsSuffix = val);
        }

        /// <summary>
        /// Forwards to the general constructor, viewing the CombineSources as an
        /// IParent&lt;DataSource&gt;.
        /// </summary>
        public DataSource(DataSetOperations.CombineSources parent, string name) : this((IParent<DataSource>)parent, name) { }

        #endregion
        public DataSource(IParent<DataSource> parent, string name) : base(parent.AsAbstractObject)
        {
            // Metadata starts as the placeholder before any name logic runs.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                // The name is set under the write lock through the public SetName, so it is
                // clash-checked against its siblings, and OnAfterInit runs only after it.
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Same as the (parent, name) constructor, with the key the model API hands in.
        /// </summary>
        public DataSource(IParent<DataSource> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                // Same sequence as the keyless constructor: placeholder, clash-checked name, then
                // OnAfterInit.
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates a new, empty instance.
        /// </summary>
        /// <param name="key">Key assigned during the parent's loading.</param>
        private DataSource(ObjectKey key)
            : base(key)
        {
           // Only the placeholder is set here. The loader fills the other fields, and _name stays
           // null until OnAfterLoad or the Name getter computes it.
           _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        /// <summary>
        /// Create a new instance, reading initial values from the Undo/Redo framework.
        /// </summary>
        /// <param name="reader">Undo/Redo framework to read from.</param>
        public DataSource(IUndoDeserializer reader) : base(reader)
        {
            // Reads the fields in the same order Serialize writes them: name, operation, custom
            // name, suffix flag, metadata. Changing one order without the other breaks undo.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _name);
            reader.Read(out _sourceOperation);
            reader.Read(out _customName);
            reader.Read(out _customNameIsSuffix);
            reader.Read(out _metadata);
            // A null metadata sequence is replaced by the placeholder, so the rest of the class
            // never has to check Metadata for null.
            if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Serializes the object.
        /// </summary>
        /// <param name="writer">Serializer to write into.</param>
        public override void Serialize(IBinarySerializer writer)
        {
           // Name is written only for undo streams. Every other field is written only when the
           // writer asks for that property or collection.
           base.Serialize(writer);
            if (writer.ForUndo)
                writer.Write(_name);
            if (writer.ShouldSerialize(SourceOperationPropertyMetadata))
                writer.Write(_sourceOperation);
            if (writer.ShouldSerialize(CustomNamePropertyMetadata))
                writer.Write(_customName);
            if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
                writer.Write(_customNameIsSuffix);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(_metadata);
        }
        #region Load and Save
        /// <summary>
        /// Read attributes from XML file
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // Name is not read from XML. It is rebuilt from the custom parts and the operation's
            // prefix in OnAfterLoad.
            base.LoadPropertyAttributes(loader);
            _sourceOperation = loader.LoadReference<ITableOperation>(this, SourceOperationPropertyMetadata);
            _customName = loader.GetString(CustomNamePropertyMetadata);
            _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
        }

        /// <summary>
        /// Save the object to an XML file
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Only documentation output stores the computed Name. Regular saves keep just the
            // reference and the custom parts.
            if (saver.IsDocSaver)
                saver.AddAttribute(NamePropertyMetadata, Name);
            if (saver.ShouldSave(this, SourceOperationPropertyMetadata))
                saver.SaveReference(this, SourceOperationPropertyMetadata, null, _sourceOperation == null ? null : _sourceOperation.AsAbstractObject);

            if (saver.ShouldSave(this, CustomNamePropertyMetadata))
                saver.AddAttribute(CustomNamePropertyMetadata, _customName);

            if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
                saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
            
        }

        /// <summary>
        /// Load the object from XML
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Metadata children load only when the loader asks for that collection.
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        /// <summary>
        /// Save children to an XML file
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Saves the Metadata children together with their count.
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }

        #endregion
        /// <summary>
        /// When the replaced object is the current source operation, the new one goes through
        /// SetSourceOperation, so undo, referer links and the update event all apply. A replacement
        /// that is not an ITableOperation clears the reference, because the as cast yields null.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_sourceOperation != null && previousObject == _sourceOperation.AsAbstractObject)
            {
                ITableOperation newSourceOp = newObject as ITableOperation;
                SetSourceOperation(newSourceOp, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Requires change tracking to be off. The field is then cleared directly, with no undo
        /// record, no referer removal and no property update.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            OwnerESpace.TrackChanges.MustBeFalse();

            if (_sourceOperation != null && previousObject == _sourceOperation.AsAbstractObject)
            {
                _sourceOperation = null;
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Yields the base references first and then the source operation, if one is set.
                foreach (AbstractObject subObject in base.ReferedObjects)
                {
                    yield return subObject;
                }
                if (_sourceOperation != null)
                {
                    yield return _sourceOperation.AsAbstractObject;
                }

            }
        }

        // update events when a property is set
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After a merge, an update is raised for each of this type's properties that the merge
            // set, so listeners react as they would to a direct edit.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(SourceOperationPropertyMetadata))
            {
                OnPropertyUpdate(SourceOperationPropertyMetadata);
            }

            if (wasSet(CustomNamePropertyMetadata))
            {
                OnPropertyUpdate(CustomNamePropertyMetadata);
            }

            if (wasSet(CustomNameIsSuffixPropertyMetadata))
            {
                OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            }
        }

        /// <summary>
        /// For each property, either records that the merge skips it or copies the foreign value
        /// with SetReason.Merge, so Name is not clash-resolved. Name is merged first. Its SetName
        /// re-splits CustomName and CustomNameIsSuffix from the merged name, and the later steps
        /// can then overwrite them with the foreign values.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var matchedObject = (DataSource)this.Match.ForeignObject;

            if (this.Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                this.SetName(matchedObject.Name, SetReason.Merge);
            }
            if (this.Match.SkipProperty(SourceOperationPropertyMetadata))
            {
                skippedProperties.Add(SourceOperationPropertyMetadata);
            }
            else
            {
                var foreignSourceOp = matchedObject.SourceOperation;
                // The foreign operation is mapped to its local counterpart in the match tree. A
                // local counterpart that is a zombie is dropped, leaving SourceOperation null.
                var mergedOp = foreignSourceOp == null ? null : (ITableOperation)MatchTree.ForeignToLocal(foreignSourceOp.AsAbstractObject);
                if (mergedOp != null && mergedOp.AsAbstractObject.IsZombie)
                    mergedOp = null;
                this.SetSourceOperation(mergedOp, SetReason.Merge);
            }
            if (this.Match.SkipProperty(CustomNamePropertyMetadata))
            {
                skippedProperties.Add(CustomNamePropertyMetadata);
            }
            else
            {
                this.SetCustomName(matchedObject.CustomName, SetReason.Merge);
            }
            if (this.Match.SkipProperty(CustomNameIsSuffixPropertyMetadata))
            {
                skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
            }
            else
            {
                this.SetCustomNameIsSuffix(matchedObject.CustomNameIsSuffix, SetReason.Merge);
            }
        }

        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // All of this type's own exclusion rules live in ExcludeFromScope, so this hook adds
            // none.
            return false;
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new DataSourceScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new DataSourceScopeCache(this);
        }

        /// <summary>
        /// Assigns the computed name directly, so the load records no undo change, raises no update
        /// and runs no clash resolution.
        /// </summary>
        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            _name = CalculateName();
        }

        internal void RefreshName()
        {
            RefreshName(CustomName, CustomNameIsSuffix);
        }

        /// <summary>
        /// Rebuilds Name from the given parts through the public SetName, which applies clash
        /// resolution and then re-splits the custom parts. For example, with prefix "Order", custom
        /// part "Line" and the suffix flag on, SetName("OrderLine") runs, and the split gives back
        /// the suffix flag and "Line". If clash resolution changes the name, the split stores the
        /// new custom part.
        /// </summary>
        private void RefreshName(string customName, bool customNameIsSuffix)
        {
            if (!settingName && !refreshingName)
            {
                refreshingName = true;
                try
                {
                    if (customNameIsSuffix)
                    {
                        SetName(GetNamePrefix() + customName);
                    }
                    else
                    {
                        SetName(customName);
                    }
                }
                finally
                {
                    refreshingName = false;
                }
            }
        }

        private string CalculateName()
        {
            // The same formula as RefreshName, with no side effects. With the suffix flag off and
            // CustomName null, the result is null.
            return CustomNameIsSuffix ? GetNamePrefix() + CustomName : CustomName;
        }

        /// <summary>
        /// Computes the name directly, without undo or events, only while the eSpace is loading,
        /// the FixNestedRecordsMarkingModuleAsModifiedOnLoad flag is on and no name update is
        /// running. A null result returns false, so the Name getter falls back to RefreshName.
        /// </summary>
        private bool TryCalculateNameWhileLoading()
        {
            if (settingName || refreshingName ||
                !OwnerESpace.IsLoading || !FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
                return false;

            _name = CalculateName();
            return _name != null;
        }

        /// <summary>
        /// The inverse of CalculateName: it splits _name into prefix and custom part and writes
        /// both through their public setters, each with its own undo record. settingName stays true
        /// for the whole split, so the nested setters and any SetName call inside it cannot start
        /// another split or a RefreshName.
        /// </summary>
        private void RefreshNameCacheProperties()
        {
            if (!settingName && !settingNameCacheProperties)
            {
                settingName = true;
                try
                {
                    string prefix = GetNamePrefix();
                    // For example, with prefix "Order", the name "OrderLine" gives the suffix flag
                    // on and "Line". A name exactly equal to the prefix gives the suffix flag on
                    // and an empty custom part.
                    if (!StringUtils.IsEmpty(prefix) && !StringUtils.IsEmpty(_name) && _name.StartsWith(prefix))
                    {
                        CustomNameIsSuffix = true;
                        CustomName = _name.Substring(prefix.Length);
                    }
                    else
                    {
                        // With no usable prefix, or a name that does not start with it, the whole
                        // name becomes the custom part.
                        CustomNameIsSuffix = false;
                        CustomName = _name;

                        // A plain default-style name is replaced by the operation's base name when
                        // an operation exists. Because settingName is still true, this nested
                        // SetName does not split the name again.
                        if (SourceOperation != null && !StringUtils.IsEmpty(CustomName) && IsDefaultName(CustomName))
                            SetName(SourceOperation.GetBaseNameForCalculatedName(this));
                    }
                }
                finally
                {
                    settingName = false;
                }
            }
        }

        string IObjectWithCalculatedName.NamePrefix => GetNamePrefix();

        /// <summary>
        /// The prefix comes from the current source operation. Without an operation, the
        /// null-conditional call leaves the prefix null.
        /// </summary>
        private string GetNamePrefix()
        {
            return GetNamePrefix(SourceOperation, null, AbstractObjectKind);
        }

        private static string GetNamePrefix(global::ServiceStudio.Model.Interfaces.IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
        {
            string name = nameProvider?.GetBaseNameForCalculatedName(kind);
            if (!StringUtils.IsEmpty(name))
            {
                // A non-empty base name is fixed to the kind's naming rules and length limit, then
                // trimmed. An empty or null base name is returned as it is.
                name = StringUtils.FixName(name, kind.HasExtendedName, kind.NameLimit).Trim();
            }
            return name;
        }

        internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            base.OnReferedObjectNameChangeWhenLoaded(referedObject);
            // When the source operation is renamed, Name is rebuilt so that a prefixed name
            // follows it. For example, with the suffix flag on and "2" as the custom part, a
            // prefix that becomes "Client" gives "Client2".
            if (referedObject == SourceOperation)
            {
                RefreshName();
            }
        }

        /// <summary>
        /// Reacts to merged, imported or undone property sets in a fixed order: import refresh,
        /// custom parts, source operation, Name, then the base type, and finally coercion of the
        /// source operation for imports and merges.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
            Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            // Imported sources always rebuild Name, so the prefix reflects the operation in the
            // target model.
            if (reason == RefreshReason.ImportedObject)
            {
                RefreshName();
            }

            // Custom parts that changed rebuild Name while settingNameCacheProperties is true, so
            // the split that SetName triggers cannot overwrite the parts that were just set. The
            // flag's earlier value is restored afterwards.
            if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
            {
                bool oldSettingNameCacheProperties = settingNameCacheProperties;
                settingNameCacheProperties = true;
                RefreshName();
                settingNameCacheProperties = oldSettingNameCacheProperties;
            }

            if (wasSet(SourceOperationPropertyMetadata))
            {
                if (SourceOperation != null)
                {
                    // A name with a prefix, or a non-default custom name, is kept and rebuilt from
                    // its parts. Otherwise the source takes the new operation's base name.
                    if (CustomNameIsSuffix || !StringUtils.IsEmpty(CustomName) && !IsDefaultName(CustomName))
                    {
                        RefreshName();
                    }
                    else
                    {
                        SetName(SourceOperation.GetBaseNameForCalculatedName(this));
                    }
                }
                else if (!settingName)
                {
                    settingName = true;
                    try
                    {
                        CustomNameIsSuffix = false;
                        CustomName = this.Name;
                    }
                    finally
                    {
                        settingName = false;
                    }
                }
            }
            // A Name set by merge or undo is split back into the custom parts.
            if (wasSet(NamePropertyMetadata))
            {
                RefreshNameCacheProperties();
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // After an import or a merge, the source operation is checked against its descriptor;
            // the previous value is passed along, as the method name states.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                SourceOperationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }

        }

        bool Interfaces.IObjectWithWritableName.NameIsOptional => false;

        Model.PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor => DataSource.NamePropertyDescriptor;

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once on first use and shared by all instances. Unlike Properties, it also
                // wraps the Metadata child collection as a descriptor.
                return specificProperties ??= new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        SourceOperationPropertyDescriptor,
                        CustomNamePropertyDescriptor,
                        CustomNameIsSuffixPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type keeps concurrent first reads from building the shared lists
                // twice. The combined list is built once: inherited entries, which this code
                // leaves empty, then the specific ones, then reordered by
                // CustomizePropertiesOrder.
                lock (typeof(DataSource))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Reports the ElementsMetadata feature when at least one metadata child has a kind
            // whose ModelFeature is null or differs from ElementsMetadata. When every child's kind
            // reports ElementsMetadata, or Metadata is empty, no usage is added here.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
    } // node
}
