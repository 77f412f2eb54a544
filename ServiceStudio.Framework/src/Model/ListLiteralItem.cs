/*
 * Represents one element of a list literal expression. The element holds a single Value expression
 * and a Metadata sequence of metadata children. The static constructor builds the metadata,
 * descriptors and field getter and setter delegates that the rest of the class uses for undo,
 * serialization, validation and merging. Value changes arrive through SetValue(string) or the
 * AddExpression and RemoveExpression overrides, which funnel into the private SetValue. That
 * method records an undo change under the write lock before assigning. Metadata children come in
 * through the IParent<AbstractMetadata> members, and the required type of Value is narrowed to the
 * element type of the parent list.
 */
using JetBrains.Annotations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using BridaNia.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ModelFeature = BridaNia.MetaModel.ModelFeatures.ModelFeature;

namespace ServiceStudio.Model {

    public sealed partial class ListLiteralItem: AbstractObject, IIntermediateObject, IParent<AbstractMetadata> {
        /// <summary>
        /// The element's single expression, or null when it has none. It is read through Value and
        /// written by the private SetValue, the undo deserializer, or _valueSetter when a recorded
        /// change is replayed.
        /// </summary>
        private AbstractExpression _value;
        /// <summary>
        /// These four delegates give Operations.CreateChangeField access to the private fields, so
        /// a recorded change can read the old value and later write it back.
        /// </summary>
        private static readonly Func<ListLiteralItem, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Func<ListLiteralItem, AbstractExpression> _valueGetter;
        private static readonly Action<ListLiteralItem, ISSSequence<AbstractMetadata>> _metadataSetter;
        private static readonly Action<ListLiteralItem, AbstractExpression> _valueSetter;
        /// <summary>
        /// Shared by the descriptor, binary and XML serialization, property update events and merge
        /// checks, which all identify the Value property by this instance.
        /// </summary>
        public static readonly PropertyMetadata ValuePropertyMetadata;
        /// <summary>
        /// Describes the Metadata child slot under CollectionIndex.Metadata, typed to
        /// AbstractMetadataKind.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Describes the Value slot under CollectionIndex.Value, so that the single expression can
        /// be treated as a child collection by the generic collection and expression methods.
        /// </summary>
        public static readonly CollectionMetadata ValueCollectionMetadata;
        public static readonly ExpressionPropertyDescriptor<ListLiteralItem> ValuePropertyDescriptor;
        /// <summary>
        /// Per-instance cache of the Properties array, filled on first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These lists are static, so all instances share them once built; PropertyCollection
        /// guards their creation with a lock on the type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// ValuePropertyMetadata is built first because the descriptor further down reads its Name
        /// and DocName, and a reordering would pass nulls into PropertyDescriptorInfo.
        /// </summary>
        static ListLiteralItem() {
            ValuePropertyMetadata = new PropertyMetadata(
                "Value",
                "Value",
                false,
                string.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null );

            _metadataGetter = delegate( ListLiteralItem obj ) { return obj._metadata; };
            _metadataSetter = delegate( ListLiteralItem obj, ISSSequence<AbstractMetadata> val ) { obj._metadata = val; };

            MetadataCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Metadata,
                null,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof( AbstractMetadataKind ),
                false,
                true,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false );

            _valueGetter = delegate( ListLiteralItem obj ) { return obj._value; };
            _valueSetter = delegate( ListLiteralItem obj, AbstractExpression val ) { obj._value = val; };

            ValueCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Value,
                "Value",
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof( AbstractExpressionKind ),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false );

            // Reads through the public Value property rather than the field; the descriptor uses
            // this getter to obtain the current expression.
            Func<ListLiteralItem, AbstractExpression> getter = delegate( ListLiteralItem obj ) { return obj.Value; };

            // Ties the Value property to PropertyType.List_Item and to CollectionIndex.Value,
            // which is the index the collection and expression overrides compare against.
            ValuePropertyDescriptor = new ExpressionPropertyDescriptor<ListLiteralItem>(
                new PropertyDescriptorInfo(
                    global::BridaNia.MetaModel.Enumerations.PropertyType.List_Item,
                    ValuePropertyMetadata.Name,
                    ValuePropertyMetadata.DocName,
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    obj => null,
                    null ),
                o => ValuePropertyMetadata,
                getter,
                null,
                null,
                CollectionIndex.Value,
                ValuePropertyMetadata,
                false );
        }

        /// <summary>
        /// Keeps _metadata non-null from the start; every constructor also resets it to the empty
        /// sequence.
        /// </summary>
        [NotNull] private new ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Lets a ListLiteralExpression be passed directly by casting it to its
        /// IParent&lt;ListLiteralItem&gt; role.
        /// </summary>
        public ListLiteralItem( ListLiteralExpression parent ): this( (IParent<ListLiteralItem>)parent ) { }

        #region Keys
        /// <summary>
        /// Used when a new element is created under a parent. OnAfterInit runs inside the write
        /// lock, and the finally block releases the lock even if initialization throws.
        /// </summary>
        public ListLiteralItem(IParent<ListLiteralItem> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by Kind when loading or merging by key. Only Metadata is reset here; _value stays
        /// null until loading or merging supplies it.
        /// </summary>
        private ListLiteralItem( ObjectKey key ): base( key ) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion

        /// <summary>
        /// The fields are read in a fixed order, Value and then Metadata, so the writer that
        /// produced the undo data must use the same order. A null sequence read back is replaced by
        /// the empty one to keep _metadata non-null.
        /// </summary>
        public ListLiteralItem( IUndoDeserializer reader ): base( reader ) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read( out _value );
            reader.Read( out _metadata );
            if( _metadata == null ) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        /// <summary>
        /// Type-level description of list elements: XML tag "ListLiteralItem", display name
        /// "Element", excluded from auto-documentation, and allowed only under the list literal
        /// expression kind.
        /// </summary>
        public sealed class Kind: AbstractObjectKind<Kind>, IIntermediateObjectKind {
            #region Overrides
            /// <summary>
            /// Elements contribute no property group, and the group is not part of their name.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup( IIntermediateObject obj ) { return null; }
            bool IIntermediateObjectKind.GroupIsPartOfName { get { return false; } }

            public override string TagName { get { return "ListLiteralItem"; } }
            public override string DisplayName { get { return "Element"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Loading and merging both create the bare instance through the private key
            /// constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader( ObjectKey key ) {
                return new ListLiteralItem( key );
            }

            protected override AbstractObject CreateInstanceOnMerge( ObjectKey key ) {
                return new ListLiteralItem( key );
            }

            public override bool IsAllowedInKind( AbstractObjectKind parentKind ) {
                // Both conditions must hold: the generic base check, and a parent kind that is
                // exactly the ListLiteralExpression expression kind.
                return BaseIsAllowedInKind( parentKind ) && parentKind == AbstractObjectExpressionKind<ListLiteralExpression.Kind>.Instance;
            }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ListItem; } }

            /// <summary>
            /// Lists only the Value property paired with its metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>( ListLiteralItem.ValuePropertyDescriptor, ListLiteralItem.ValuePropertyMetadata );
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// Only the Metadata collection is listed as a child collection here; Value is reported
            /// through the expression members instead.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return ListLiteralItem.MetadataCollectionMetadata;
                }
            }
            #endregion
        }
        #region IIntermediateObject members
        /// <summary>
        /// Shows the text of the Value expression, or null when there is no Value.
        /// </summary>
        public override string ToString() { return Value?.GetText(); }
        /// <summary>
        /// The forceShowHiddenProperties argument is not consulted; only IsUserVisible decides.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties( bool forceShowHiddenProperties ) {
            return IsUserVisible;
        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Returns false when there is no Value; otherwise the search is delegated to the
        /// expression.
        /// </summary>
        internal bool ContainsReferenceToObject( AbstractObject obj ) {
            return Value?.ContainsReferenceToObject( obj ) ?? false;
        }
        #endregion

        #region Hash
        /// <summary>
        /// The merge id includes the element's position in the parent's Items, so equal values at
        /// different positions get different ids. For example, the third item uses index 2, and
        /// moving it changes its id.
        /// </summary>
        protected override Hashes.MergeId InnerGetMergeId() {
            return new Hashes.MergeId( this, Parent.Items.IndexOf( this ) );
        }
        #endregion

        #region Model Attributes

        #region Kind
		public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }
		IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }
        #endregion

        #region Value
        /// <summary>
        /// Does nothing when the same reference is passed. Otherwise the change is recorded before
        /// the assignment so undo can restore the previous expression. A property update is raised
        /// unless SkipPropertyUpdate rules it out for the new value.
        /// </summary>
        private void SetValue( AbstractExpression value, SetReason reason ) {
            if( !ReferenceEquals( _value, value ) ) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField( this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType );

                    _value = value;

                    if( !SkipPropertyUpdate( value ) ) {
                        OnPropertyUpdate( ValuePropertyMetadata );
                    }
                }
                finally {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        /// <summary>
        /// Hides the base Parent with a typed view; the cast throws if the parent is some other
        /// kind of object.
        /// </summary>
        new public ListLiteralExpression Parent {
            get { return (ListLiteralExpression)GetParent(); }
        }

        #region Visitors, SuperVisitor
        /// <summary>
        /// Hands the action both the parent list expression and this element.
        /// </summary>
        public sealed override void Execute( ParentDependentAction action ) {
            action.Execute( Parent, this );
        }

        [DebuggerNonUserCode]
        public sealed override void Accept( Visitor visitor ) {
            visitor.Visit( this );
        }

		[DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor( RecursiveVisitor visitor ) {
            return visitor.OnEnter( this );
        }

		[DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor( RecursiveVisitor visitor ) {
            visitor.OnExit( this );
        }
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Built on first read as the base descriptors followed by the Value descriptor. ToArray
        /// fixes the sequence so that later reads return the same array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if( properties == null ) {
                    properties =
                        ( base.Properties.Concat( new PropertyDescriptor[] { ValuePropertyDescriptor } ) ).ToArray();
                }

                return properties;
            }
        }

        /// <summary>
        /// Value is matched by name first; any other name falls back to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName( string name ) {
            if( name == ValuePropertyDescriptor.Name )
                return ValuePropertyDescriptor;

            return base.GetPropertyByName( name );
        }

        /// <summary>
        /// Base validation runs first, then the Value descriptor's own checks, so messages are
        /// added in that order.
        /// </summary>
        protected override void ValidateProperties( Action<VerifyMessage> addMessage ) {
            base.ValidateProperties( addMessage );

            ValuePropertyDescriptor.Validate( this, addMessage );
        }
        #endregion

        #region Collections

        #region Visitor
		/// <summary>
		/// For IIntermediateObject only the Metadata collection is yielded. For other types the
		/// check method runs and nothing is yielded. Because this is an iterator, the check runs
		/// only when the result is enumerated.
		/// </summary>
		[DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if( typeof( Type ) == typeof( IIntermediateObject ) ) {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector( typeof( Type ) );
        }

		/// <summary>
		/// Same answer as the method above, but for direct children only.
		/// </summary>
		[DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if( typeof( Type ) == typeof( IIntermediateObject ) ) {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector( typeof( Type ) );
        }
        #endregion

        #region Metadata

		/// <summary>
		/// The setter records an undo change only when the reference actually changes. It raises no
		/// notification itself; callers such as AddChild raise the collection update.
		/// </summary>
		public ISSSequence<AbstractMetadata> Metadata {
			get { return _metadata; }
			private set {
				if( !ReferenceEquals( _metadata, value ) ) {
					Operations.CreateChangeField( this, _metadataGetter, _metadataSetter );

					_metadata = value;
				}
			}
		}

        /// <summary>
        /// After the base merge, the local Metadata order is merged with the foreign element's
        /// order unless that collection is skipped. A ChildMoved update is raised only when
        /// MergeOrderWith reports a change.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            var fo = (ListLiteralItem)Match.ForeignObject;
            if( !Match.SkipProperty( CollectionIndex.Metadata ) && Metadata != null && Metadata.MergeOrderWith( fo.Metadata ) )
                OnCollectionUpdate( MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false );
        }

        #endregion

        #endregion
        #region Children

        #region Generic Methods

        /// <summary>
        /// Text resources come first, then Metadata, then the Value slot.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ValueCollectionMetadata;
            }
        }

        /// <summary>
        /// Each slot accepts only its own family of kinds, and the child kind must also agree to
        /// this element as its parent through IsAllowedIn.
        /// </summary>
        public override bool AcceptsKindInCollection( CollectionIndex collectionIndex, AbstractObjectKind childKind ) {
            if( collectionIndex == CollectionIndex.Metadata ) {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn( this );
            }

            if( collectionIndex == ValuePropertyDescriptor.CollectionIndex ) {
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn( this );
            }

            return base.AcceptsKindInCollection( collectionIndex, childKind );
        }

        /// <summary>
        /// The Value slot has no stored collection, so the current expression is wrapped in a
        /// sequence on each request.
        /// </summary>
        protected override ISSCollection TryGetChildCollection( CollectionIndex collectionIndex, bool skipUnloadedObjects ) {
            if (collectionIndex == CollectionIndex.Metadata) {
                return _metadata;
            }

            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
                return Collections.ToSSSequence( Value );
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Only the Metadata index is handled here. If the current sequence is empty, it is
        /// replaced by a fresh sequence sized to the requested capacity. Otherwise the existing
        /// items are copied into a larger sequence, so loaded children are appended after them. For
        /// example, 2 existing items and a capacity of 5 give a sequence sized 7.
        /// </summary>
        internal override void InitializeCollectionDuringLoad( CollectionIndex collectionIndex, int capacity ) {
            if( collectionIndex == CollectionIndex.Metadata ) {

                // Source control assumption:
                // _metadata is always marked as read-only by default before the creation of this node
                // When the source control data is being loaded, _metadata will be marked as read-only only when
                // the _metadata, if any, was created by the AddSystemXXXXX, otherwise, if it contains data, it's not read-only
                if( FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ) {
                    DebugExtensions.MustBeTrue( _metadata.IsReadOnly || collectionIndex.MayContainSystemObjects() );
                }
                else {
                    DebugExtensions.MustBeTrue( _metadata.IsReadOnly );
                }

                // Whichever branch runs, _metadata ends up as a new sequence owned by this element
                // under MetadataCollectionMetadata.
                if( _metadata.IsEmpty<AbstractMetadata>() ) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>( this, MetadataCollectionMetadata, capacity );
                }
                else {
                    // Existing items at this point are expected to come from the system structure
                    // only.
                    DebugExtensions.MustBeTrue( _metadata.All( x => x.FromSystemStructure ) );

                    var previousMetadata = _metadata;

                    _metadata = Collections.CreateSSSequence<AbstractMetadata>( this, MetadataCollectionMetadata, capacity + previousMetadata.Count );
                    _metadata.AddAll( previousMetadata );
                }

                return;
            }

            base.InitializeCollectionDuringLoad( collectionIndex, capacity );
        }

        /// <summary>
        /// Value counts as empty exactly when no expression is set.
        /// </summary>
        public override bool ChildCollectionIsEmpty( CollectionIndex collectionIndex ) {
            if(collectionIndex == CollectionIndex.Metadata) {
                return Metadata.IsEmpty<AbstractMetadata>();
            }

            if(collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
                return Value == null;
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #region Metadata

        /// <summary>
        /// Initialize may return a different sequence than the current one, and assigning it
        /// through the setter records that swap for undo. The Add must succeed, as AndCheckResult
        /// checks. Notifications are raised only after the scope-cache-affecting block has
        /// finished.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild( AbstractMetadata child, bool isLazyLoading ) {
            OwnerESpace.DoModelChangeAffectingScopeCaches( isLazyLoading, () => {
			    Metadata = Metadata.Initialize( this, MetadataCollectionMetadata );
                Metadata.Add(child).AndCheckResult();
			});
            
            OnAfterChildAdded( child );

            OnCollectionUpdate( MetadataCollectionMetadata, UpdateReason.ChildCreated );
        }

        /// <summary>
        /// The index is taken before removal and passed to OnAfterChildRemoved, so listeners learn
        /// where the child was. IndexOf must find the child.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild( AbstractMetadata child ) {
            var indexInParent = Metadata.IndexOf( child ).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches( false, () => {
			    Metadata.RemoveAt( indexInParent );
			});

            OnCollectionUpdate( MetadataCollectionMetadata, UpdateReason.ChildDeleted );
            OnAfterChildRemoved( child, indexInParent );
        }

        /// <summary>
        /// Forwards a child's change as an update of the Metadata collection, passing the original
        /// change details through unchanged.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate( AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking ) {
            OnCollectionUpdate( MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking );
            OnAfterChildUpdated( child );
        }

        /// <summary>
        /// Every metadata child lives in the single Metadata collection, whatever the child is.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata( AbstractMetadata child ) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection( AbstractMetadata child ) {
            return Metadata;
        }

        /// <summary>
        /// Any metadata kind maps to the Metadata collection; other kinds are resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind( AbstractObjectKind kind ) {
            if( kind is AbstractMetadataKind )
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind( kind );
        }

        #endregion

        #endregion
        #region Expressions

        /// <summary>
        /// Read-only; the value changes through SetValue(string), AddExpression, RemoveExpression,
        /// merging or undo.
        /// </summary>
        public AbstractExpression Value { get { return _value; } }

        /// <summary>
        /// Delegates to AbstractExpression.SetExpression with the Value descriptor, which is also
        /// the path used when loading Value from an XML attribute.
        /// </summary>
        public void SetValue( string value ) {
            AbstractExpression.SetExpression( this, ValuePropertyDescriptor, value );
        }

        #region Generic Methods

        /// <summary>
        /// Value is the only expression slot this element adds.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions {
            get {
                yield return ValueCollectionMetadata;
            }
        }

        /// <summary>
        /// Returns Value for its collection index; other indexes fall back to the base.
        /// </summary>
        public sealed override AbstractExpression GetExpression( CollectionIndex expressionIndex ) {
            if( expressionIndex == ValuePropertyDescriptor.CollectionIndex )
                return Value;

            return base.GetExpression( expressionIndex );
        }

        [UsedImplicitly]
        protected sealed override void AddExpression( AbstractExpression child ) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
                DebugExtensions.MustNotBeSet(Value);
                SetValue( child, SetReason.PropertyChanged );
                OnAfterChildAdded(child);
                return;
            }

            base.AddExpression(child);
        }

        [UsedImplicitly]
        protected sealed override void RemoveExpression( AbstractExpression child ) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
                DebugExtensions.MustBeSet(Value);
                SetValue( null, SetReason.PropertyChanged );
                return;
            }

            base.RemoveExpression(child);
        }

        [UsedImplicitly]
        protected sealed override CollectionMetadata GetExpressionCollectionId( AbstractExpression child ) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
                return ValueCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        #endregion
        #region Expression Checking

        /// <summary>
        /// Narrows the required type to the element type of the parent's list type. For example, a
        /// parent typed as a list of Integer makes Integer required. If the parent's type is not a
        /// ListType, the result is left as it was.
        /// </summary>
        private void GetRequiredExpressionTypesOverride( IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result ) {
            if( exprProperty == ValuePropertyDescriptor ) {
                var listType = Parent.ExpressionType as ListType;
                if( listType != null ) {
                    result = new RequiredTypes( listType.ElementType );
                }
            }
        }

        /// <summary>
        /// Value starts from Any and is then narrowed by the override above; other properties start
        /// from the base answer.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes( IExpressionPropertyDescriptor exprProperty ) {
            RequiredTypes result;
            if( exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor )
                result = RequiredTypes.Any;
            else
                result = base.GetRequiredExpressionTypes( exprProperty );

            GetRequiredExpressionTypesOverride( exprProperty, ref result );
            return result;
        }

        [UsedImplicitly( ImplicitUseKindFlags.Access, ImplicitUseTargetFlags.WithMembers )]
        public sealed override void ValidateMandatoryOfExpression( IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage ) {
            // Value uses its descriptor's mandatory checks; other expressions use the base checks.
            if( exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor ) {
                ValuePropertyDescriptor.AddMandatoryVerifyMessages( this, addMessage );
            }
            else {
                base.ValidateMandatoryOfExpression( exprProperty, addMessage );
            }
        }
        #endregion

        #endregion
        #region Model Serialization

        #region Binary

        /// <summary>
        /// The Value expression is written before Metadata, and each is written only when the
        /// writer asks for it.
        /// </summary>
        public override void Serialize( IBinarySerializer writer ) {
            base.Serialize( writer );

            if( writer.ShouldSerialize( ValuePropertyMetadata ) ) {
                writer.Write( _value );
            }
            if( writer.ShouldSerialize( MetadataCollectionMetadata ) ) {
                writer.Write( Metadata );
            }
        }
        #endregion
        #region XML

		#region Loading
        /// <summary>
        /// When Value is stored as an attribute rather than an element, its text is read here.
        /// Setting it is deferred through ExecuteDuringLoadOrImport.
        /// </summary>
        public override void LoadPropertyAttributes( IObjectAttributeReader loader ) {
            base.LoadPropertyAttributes( loader );
                        
            if( !loader.LoadExpressionOrSQLExpressionAsElement( ValuePropertyMetadata ) )
                ExecuteDuringLoadOrImport( () => SetValue( loader.GetString( ValuePropertyMetadata ) ) );

        }
						
		/// <summary>
		/// This method and LoadPropertyAttributes test the same condition with opposite outcomes,
		/// so Value is loaded by exactly one of the two paths.
		/// </summary>
		protected override void InnerLoadChildren( IXmlDeserializer loader ) {
			base.InnerLoadChildren( loader );
			
						
			if( loader.LoadExpressionOrSQLExpressionAsElement( ValuePropertyMetadata ) )
				loader.LoadChildren( this, ValuePropertyDescriptor.CollectionIndex );
			
			if( loader.ShouldLoad( MetadataCollectionMetadata ) ) {
                loader.LoadChildren( this, CollectionIndex.Metadata );
            }
		}

		#endregion
		#region Saving
		/// <summary>
		/// Mirrors loading: the attribute form is written only when Value is not saved as an
		/// element and the saver wants it.
		/// </summary>
		public override void SavePropertyAttributes( IXmlSerializer saver ) {
			base.SavePropertyAttributes( saver );
            
            if( !saver.SaveExpressionOrSQLExpressionAsElement( ValuePropertyMetadata )) {
                if( saver.ShouldSave( this, ValuePropertyMetadata ) )
                    saver.AddAttribute( ValuePropertyMetadata, _value );
            }
		}

		
		/// <summary>
		/// The element form of Value is written here under the same condition that
		/// InnerLoadChildren reads it, followed by all Metadata children.
		/// </summary>
		public override void SaveChildren( IXmlSerializer saver ) {
			base.SaveChildren( saver );
						
			if( saver.SaveExpressionOrSQLExpressionAsElement( ValuePropertyMetadata ) )
				if( saver.ShouldSave( this, ValuePropertyMetadata ) )
					saver.SaveChild( ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, (AbstractObject)Value );
            
            if( saver.ShouldSave( this, MetadataCollectionMetadata ) ) {
                saver.SaveChildren( this, MetadataCollectionMetadata, Metadata, Metadata.Count );
            }
		}
		#endregion
		#endregion
		#endregion

		#region Merge
        /// <summary>
        /// Raises the Value property update only when the merge actually set that property.
        /// </summary>
        protected override void CallEventsForMergedProperties( Func<PropertyMetadata, bool> wasSet ) {
            base.CallEventsForMergedProperties( wasSet );

            if( wasSet( ValuePropertyMetadata ) ) {
                OnPropertyUpdate( ValuePropertyMetadata );
            }
        }

        /// <summary>
        /// A skipped Value is added to skippedProperties. Otherwise the foreign expression is
        /// copied in with its references mapped to local objects. The local Value then shares the
        /// foreign expression's Match object, whose LocalObject is pointed at it.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions( System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties ) {
            base.MergeExpressionsAndSQLExpressions( skippedProperties );

            var fo = (ListLiteralItem)Match.ForeignObject;
            if( Match.SkipProperty( ValuePropertyMetadata, fo?.Value ) )
                skippedProperties.Add( ValuePropertyMetadata );
            else {
                AbstractExpression.SetExpression( this, ValuePropertyDescriptor, fo.Value, obj => MatchTree.ForeignToLocal( obj ) );
                if( fo.Value != null ) {
                    Value.Match = fo.Value.Match;
                    Value.Match.LocalObject = Value;
                }
            }
        }
		#endregion

		#region TranslationResource
		/// <summary>
		/// Visits text resources inside Value only when a Value exists and the kind reports
		/// translation resources for that property.
		/// </summary>
		internal override void ApplyToTextResources( VisitTextResource action ) {
			base.ApplyToTextResources( action );
			
			if( Value != null && AbstractObjectKind.HasTranslationResources( this, TextResourceType.Property, ValuePropertyMetadata.Name, Value ))
				Value.ApplyToTextResources( action );
		}
		#endregion

		#region Scope
        /// <summary>
        /// Each element produces its own scope entry type and a top-level scope cache type.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry( ScopeEntry parent, AbstractObject context ) {
            return new ListLiteralItemScopeEntry( parent, context, this );
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ListLiteralItemScopeCache( this );
        }

        /// <summary>
        /// Adds nothing beyond the base entry except a typed Owner accessor.
        /// </summary>
        private class ListLiteralItemScopeEntry: AbstractObjectScopeEntry {
            private ListLiteralItem Owner {
                get { return (ListLiteralItem)OwnerObject; }
            }

            public ListLiteralItemScopeEntry( ScopeEntry parent, AbstractObject context, ListLiteralItem owner )
                : base( parent, context, owner ) {
            }
        }

        /// <summary>
        /// The cache adds no entries of its own beyond those of the base.
        /// </summary>
        private class ListLiteralItemScopeCache: AbstractObjectScopeCache {
            private ListLiteralItem Owner {
                get { return (ListLiteralItem)owner; }
            }


            public ListLiteralItemScopeCache( ListLiteralItem owner ): base( owner ) {
            }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

		#endregion

		#region Model Features

        /// <summary>
        /// Value plus a wrapper that exposes the Metadata children under the name "Metadata", built
        /// once for all instances.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if( specificProperties == null ) {
                    specificProperties = new List<IPropertyDescriptor> {
                        ValuePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor( CollectionIndex.Metadata, "Metadata" )
                    };
                }

                return specificProperties;
            }
        }

		/// <summary>
		/// The lock on the type object serializes the lazy build of the shared lists. The order is
		/// inherited properties, then specific ones, then CustomizePropertiesOrder on the combined
		/// list.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection {
		    get {
                lock( typeof( ListLiteralItem ) ) {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>();

                    if( propertyCollection == null ) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange( inheritedProperties );
                        propertyCollection.AddRange( SpecificPropertyCollection );
                        CustomizePropertiesOrder( propertyCollection );
                    }

                    return propertyCollection;
                }
			}
		}

        /// <summary>
        /// ElementsMetadata usage is reported when any metadata child has a kind whose feature is
        /// missing or different from ElementsMetadata. For example, one child with a null feature
        /// triggers it, while an empty Metadata or all-ElementsMetadata children do not.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages( Action<ModelFeature, PropertyDescriptor> addUsage ) {
            base.InnerAddModelFeaturesUsages( addUsage );

            if( Metadata.Any( c => ( c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata ) ) )
                addUsage( ModelFeatures.ModelFeatures.ElementsMetadata, null );
        }
		#endregion
	}
}
