/*
 * Defines the built-in Text, Phone Number, Time and Text Identifier types, an untyped list type
 * and an Object type as sealed nested classes of BasicTypes. Each reports a fixed display name and
 * runtime TypeKind, and refuses parent-dependent actions by throwing. The four constant types also
 * dispatch visitors to their own overloads and build their own scope entries and scope caches.
 * Constructors that take an ESpace run OnAfterInit inside a write lock, while the
 * undo-deserializer constructors leave reading to the base class. Object also owns a Metadata
 * child collection that it keeps non-null and carries through undo, binary and XML serialization,
 * sharing static descriptors and property caches across all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;


namespace ServiceStudio.Model {
	public static partial class BasicTypes {

        #region Text
		public sealed partial class Text : AbstractConstantDBType, global::BridaNia.Model.Types.IType, global::BridaNia.Model.Types.IBasicType {
			/// <summary>
			/// The wrapper is handed a delegate that reads Metadata plus an identity conversion,
			/// not a copied list, and a new wrapper is built on every access.
			/// </summary>
			global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
				get {
					return new ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}
			/// <summary>
			/// Delegates creation to ModelFactory with this type as the owner, a null second
			/// argument and the name, passing managedBy as the only entry of the extra-argument
			/// array.
			/// </summary>
			T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}
			/// <summary>
			/// Resolves the kind descriptor through the generic singleton keyed by the nested Kind
			/// type, so every Text instance reports the same kind object.
			/// </summary>
			public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind {
				get{
					return ServiceStudio.Model.AbstractConstantDBTypeKind<Kind>.Instance;
				}
			}
			public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType {
				get {
					return global::BridaNia.RuntimeCommon.TypeKind.Text;
				}
			}
			public sealed override String Name {
				get {
					return "Text";
				}
			}
			/// <summary>
			/// Casts whatever GetParent returns: a null parent yields null, and a parent that is
			/// not an ESpace throws InvalidCastException.
			/// </summary>
			public ESpace Parent {
				get {
					return (ESpace)GetParent();
				}
			}
			/// <summary>
			/// Always throws, whatever the action, so callers must not route parent-dependent
			/// actions to this system type.
			/// </summary>
			public sealed override void Execute (ParentDependentAction action) {
				throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
			}
			/// <summary>
			/// Double dispatch: the visitor's Visit overload for Text is chosen at compile time
			/// from the static type of this.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)  {
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
		/// <summary>
		/// As an iterator, nothing here runs until enumeration. For IIntermediateObject it yields
		/// the metadata collection and stops. For any other type it runs the selector check and
		/// yields nothing, so an enumeration that is never started never performs that check.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type> () {
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		/// <summary>
		/// The metadata collection is the only child collection this type reports.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections { 
			get { 
				yield return MetadataCollectionMetadata;
			}
		}
		static Text() {
		}		
		/// <summary>
		/// Key-only construction skips both OnAfterInit and the write lock that the ESpace
		/// constructor takes.
		/// </summary>
		private Text(ObjectKey key)
			:base(key) {
		}
			/// <summary>
			/// OnAfterInit runs while the write lock is held, and the finally block releases the
			/// lock even if OnAfterInit throws.
			/// </summary>
			internal Text(ESpace parent, ObjectKey key)
				: base(parent, key) {
			EnterWriteLock();
			try {
				OnAfterInit();
			}
			finally {
				ExitWriteLock();
			}
		}
		public Text(IUndoDeserializer reader) : base(reader) {
		}


			/// <summary>
			/// Each call builds a new scope entry bound to the given parent entry and context, so
			/// callers that need reuse must hold on to the result.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
				return new TextScopeEntry(parent, context, this);
			}
			/// <summary>
			/// Supplies the type-specific cache for this type's top-level scope entries.
			/// </summary>
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
				return new TextScopeCache(this);
			}
		}


		#endregion

		#region PhoneNumber
		public sealed partial class PhoneNumber : AbstractConstantDBType, global::BridaNia.Model.Types.IType, global::BridaNia.Model.Types.IBasicType {
			/// <summary>
			/// The members below repeat the Text pattern line for line; only the TypeKind, the
			/// display name and the scope entry and cache classes differ.
			/// </summary>
			global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
				get {
					return new ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}
			T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}
			public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind {
				get{
					return ServiceStudio.Model.AbstractConstantDBTypeKind<Kind>.Instance;
				}
			}
			public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType {
				get {
					// Maps to the runtime PhoneNumber kind even though the display name below is
					// spelled with a space.
					return global::BridaNia.RuntimeCommon.TypeKind.PhoneNumber;
				}
			}
			public sealed override String Name {
				get {
					return "Phone Number";
				}
			}
			public ESpace Parent {
				get {
					return (ESpace)GetParent();
				}
			}
			public sealed override void Execute (ParentDependentAction action) {
				throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)  {
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type> () {
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		public sealed override IEnumerable<CollectionMetadata> ChildCollections { 
			get { 
				yield return MetadataCollectionMetadata;
			}
		}
		static PhoneNumber() {
		}		
		private PhoneNumber(ObjectKey key)
			:base(key) {
		}
			internal PhoneNumber(ESpace parent, ObjectKey key)
				: base(parent, key) {
			EnterWriteLock();
			try {
				OnAfterInit();
			}
			finally {
				ExitWriteLock();
			}
		}
		public PhoneNumber(IUndoDeserializer reader) : base(reader) {
		}


			/// <summary>
			/// Builds the phone-number-specific scope entry, so lookups through it differ from Text
			/// even though the model members match.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
				return new PhoneNumberScopeEntry(parent, context, this);
			}
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
				return new PhoneNumberScopeCache(this);
			}
		}
		#endregion

		#region Time
		public sealed partial class Time : AbstractConstantDBType, global::BridaNia.Model.Types.IType, global::BridaNia.Model.Types.IBasicType {
			/// <summary>
			/// Same pattern as Text; the TypeKind, the name and the scope classes are what identify
			/// this as the Time type.
			/// </summary>
			global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
				get {
					return new ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}
			T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}
			public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind {
				get{
					return ServiceStudio.Model.AbstractConstantDBTypeKind<Kind>.Instance;
				}
			}
			public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType {
				get {
					// Time maps to its own runtime kind, separate from the date kinds.
					return global::BridaNia.RuntimeCommon.TypeKind.Time;
				}
			}
			public sealed override String Name {
				get {
					return "Time";
				}
			}
			public ESpace Parent {
				get {
					return (ESpace)GetParent();
				}
			}
			public sealed override void Execute (ParentDependentAction action) {
				throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)  {
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type> () {
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		public sealed override IEnumerable<CollectionMetadata> ChildCollections { 
			get { 
				yield return MetadataCollectionMetadata;
			}
		}
		static Time() {
		}		
		private Time(ObjectKey key)
			:base(key) {
		}
			internal Time(ESpace parent, ObjectKey key)
				: base(parent, key) {
			EnterWriteLock();
			try {
				OnAfterInit();
			}
			finally {
				ExitWriteLock();
			}
		}
		public Time(IUndoDeserializer reader) : base(reader) {
		}


			/// <summary>
			/// Scope resolution for Time goes through TimeScopeEntry and TimeScopeCache.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
				return new TimeScopeEntry(parent, context, this);
			}
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
				return new TimeScopeCache(this);
			}
		}
		#endregion

		#region TextEntityIdentifier
		public sealed partial class TextEntityIdentifier : AbstractConstantDBType, global::BridaNia.Model.Types.IType, global::BridaNia.Model.Types.IBasicType, IEntityReferenceType {
			/// <summary>
			/// Besides the usual basic-type members, this type implements IEntityReferenceType
			/// without pointing at any concrete entity.
			/// </summary>
			global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
				get {
					return new ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}
			T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}
			/// <summary>
			/// The identifier's value type is the Text basic type of the owning eSpace, looked up
			/// on every access through BasicTypes.GetTextType.
			/// </summary>
			AbstractType IEntityReferenceType.IdentifierType {
				get {
					return BasicTypes.GetTextType(OwnerESpace);
				}
			}
			/// <summary>
			/// Parent, EntityKey and EntityOwnerKey are all null, so code that expects a real
			/// entity reference must handle null here.
			/// </summary>
			AbstractEntity IEntityReferenceType.Parent {
				get {
					return null;
				}
			}
			ObjectKey IEntityReferenceType.EntityKey {
				get {
					return null;
				}
			}
			ObjectKey IEntityReferenceType.EntityOwnerKey {
				get {
					return null;
				}
			}
			/// <summary>
			/// Built-in conversion functions refer to this type as "Identifier" rather than by its
			/// display name.
			/// </summary>
			internal override String TypeNameForConversionBuiltInFunction {
				get {
					return "Identifier";
				}
			}
			public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind {
				get{
					return ServiceStudio.Model.AbstractConstantDBTypeKind<Kind>.Instance;
				}
			}
			public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType {
				get {
					return global::BridaNia.RuntimeCommon.TypeKind.TextEntityIdentifier;
				}
			}
			/// <summary>
			/// Hidden from users, unlike Text, Phone Number and Time, which keep the base
			/// visibility.
			/// </summary>
			public override bool IsUserVisible { 
				get {
					return false;
				}
			}
			public sealed override String Name {
				get {
					return "Text Identifier";
				}
			}
			public ESpace Parent {
				get {
					return (ESpace)GetParent();
				}
			}
			public sealed override void Execute (ParentDependentAction action) {
				throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)  {
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type> () {
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		public sealed override IEnumerable<CollectionMetadata> ChildCollections { 
			get { 
				yield return MetadataCollectionMetadata;
			}
		}
		static TextEntityIdentifier() {
		}		
		private TextEntityIdentifier(ObjectKey key)
			:base(key) {
		}
			internal TextEntityIdentifier(ESpace parent, ObjectKey key)
				: base(parent, key) {
			EnterWriteLock();
			try {
				OnAfterInit();
			}
			finally {
				ExitWriteLock();
			}
		}
		public TextEntityIdentifier(IUndoDeserializer reader) : base(reader) {
		}


			/// <summary>
			/// Scope entries for this identifier type use their own entry and cache classes, not
			/// the Text ones.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
				return new TextEntityIdentifierScopeEntry(parent, context, this);
			}
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
				return new TextEntityIdentifierScopeCache(this);
			}
		}
		#endregion

		#region UnknownList

		public sealed partial class UnknownList : AbstractURLSerializableType, global::BridaNia.Model.Types.IType, IRecordListType, IAnonymousType, ISignatureVisibleReferenceElement {
			/// <summary>
			/// The list type has no element type and stands in where a list's record type is not
			/// known.
			/// </summary>
			global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
				get {
					return new ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}
			T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}
			/// <summary>
			/// Always empty: with no element type, this list cannot use any named record.
			/// </summary>
			public IEnumerable<AbstractNamedRecord> NamedRecordsInUse {
				get { return Enumerable.Empty<AbstractNamedRecord>(); }
			}
			/// <summary>
			/// Null element type; callers reading IRecordListType.ElementType must handle null.
			/// </summary>
			AbstractType IRecordListType.ElementType {
				get {
					return null;
				}
			}
			/// <summary>
			/// Reports the List compound kind, which ties this type to list-shaped anonymous types.
			/// </summary>
			global::BridaNia.Model.Implementation.Signatures.CompoundTypeKind IAnonymousType.Kind {
				get {
					return global::BridaNia.Model.Implementation.Signatures.CompoundTypeKind.List;
				}
			}
			/// <summary>
			/// Never reports itself as being replaced, which fits ReplaceBySimilarType below, which
			/// always throws.
			/// </summary>
			bool IAnonymousType.IsBeingReplaced {
				get {
					return false;
				}
			}
			/// <summary>
			/// The original key is always this object's own Key, and any attempt to set it throws.
			/// </summary>
			ObjectKey ISignatureVisibleReferenceElement.OriginalKey {
				get {
					return Key;
				}
				set {
					throw new InvalidOperationException();
				}
			}
			/// <summary>
			/// Replacement is not supported, whether or not the call comes from cloning or import.
			/// </summary>
			void IAnonymousType.ReplaceBySimilarType(IAnonymousType similarType, bool duringCloneOrImport) {
				throw new InvalidOperationException();
			}
			/// <summary>
			/// Runs base validation, then always adds InvalidAnonymousStructure_NoAttr. If base
			/// adds no messages, exactly one message reaches addMessage, so every definition typed
			/// with this list fails validation.
			/// </summary>
			public override void ValidateTypeDefinition(ServiceStudio.Model.Interfaces.IObject obj, PropertyDescriptor prop, Action<VerifyMessage> addMessage, bool recursive) {
				base.ValidateTypeDefinition(obj, prop, addMessage, recursive);
				addMessage(new VerifyMessage(obj, prop, VerifyMessageId.InvalidAnonymousStructure_NoAttr));
			}
			/// <summary>
			/// Resolved through the URL-serializable kind singleton, unlike the constant types
			/// above, which use the DB-type kind.
			/// </summary>
			public sealed override AbstractURLSerializableTypeKind AbstractURLSerializableTypeKind {
				get {
					return ServiceStudio.Model.AbstractURLSerializableTypeKind<Kind>.Instance;
				}
			}
			public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType {
				get {
					return global::BridaNia.RuntimeCommon.TypeKind.UnknownList;
				}
			}
			/// <summary>
			/// Displayed simply as "List"; the UnderlyingType above is what marks it as the unknown
			/// list.
			/// </summary>
			public sealed override String Name {
				get {
					return "List";
				}
			}
			public ESpace Parent {
				get {
					return (ESpace)GetParent();
				}
			}
			/// <summary>
			/// Same refusal as the other system types: every parent-dependent action throws.
			/// </summary>
			public sealed override void Execute (ParentDependentAction action) {
				throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
			}
		}
		#endregion

		#region Object
		public sealed partial class Object : AbstractType, IParent<AbstractMetadata> {
			/// <summary>
			/// Static caches shared by all Object instances; each list is built at most once and
			/// then reused.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Returns Metadata for any child argument, since Metadata is the only child collection
			/// Object keeps.
			/// </summary>
			ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
				return Metadata;
			}

			static Object() {
			}
				
			/// <summary>
			/// Starts with an empty sequence so Metadata is never null, even for key-only
			/// instances.
			/// </summary>
			private Object(ObjectKey key)
				:base(key) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
			/// <summary>
			/// _metadata is set before the lock is taken, so OnAfterInit already sees a non-null
			/// collection.
			/// </summary>
			internal Object(ESpace parent, ObjectKey key)
				: base(parent, key) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				EnterWriteLock();
				try {
					OnAfterInit();
				}
				finally {
					ExitWriteLock();
				}
			}
			/// <summary>
			/// Reads the metadata after the base state, matching Serialize, which writes base state
			/// first. A null result from the reader is replaced with an empty sequence, so Metadata
			/// stays non-null afterwards.
			/// </summary>
			public Object(IUndoDeserializer reader) : base(reader) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				reader.Read(out _metadata);
				if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Metadata is written only when the writer agrees to include the metadata collection.
			/// </summary>
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
			}



				
            /// <summary>
            /// Static accessor delegates that read and replace an instance's _metadata field,
            /// created once and shared by all instances.
            /// </summary>
            private static readonly Func<Object, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<Object, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            /// <summary>
            /// Single static descriptor for the metadata collection, indexed by
            /// CollectionIndex.Metadata and typed by AbstractMetadataKind. Loading, saving, binary
            /// serialization and kind lookup all key off this one instance.
            /// </summary>
            private static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Base children load first, then metadata children, but only when the loader accepts
            /// the metadata collection.
            /// </summary>
            protected override void InnerLoadChildren(global::ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Metadata);
            }
            /// <summary>
            /// Saves base children before metadata and passes Metadata.Count so the saver knows how
            /// many children to write.
            /// </summary>
            public override void SaveChildren(global::ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }

			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
				return new ObjectScopeEntry(parent, context, this);
			}
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
				return new ObjectScopeCache(this);
			}
			/// <summary>
			/// CS0184 is suppressed around the type test. Any AbstractMetadataKind maps to the
			/// metadata collection, and every other kind falls through to the base lookup.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
#pragma warning disable CS0184
                if((kind) is AbstractMetadataKind)  { return MetadataCollectionMetadata; }
#pragma warning restore CS0184
                return base.GetChildCollectionMetadataForKind(kind);
			}

			/// <summary>
			/// Built lazily on first access and then cached. It holds one descriptor that exposes
			/// the CollectionIndex.Metadata children under the label "Metadata".
			/// </summary>
			protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if (specificProperties == null) { 
						specificProperties = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
							 new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
						};

					}
					return specificProperties;
				}
			}
			
			/// <summary>
			/// Built under a lock on typeof(Object) so concurrent first calls cannot build two
			/// lists. inheritedProperties starts empty, so the result is 0 inherited plus 1
			/// specific descriptor, which CustomizePropertiesOrder may then reorder before caching.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					lock(typeof(Object)) {
						if (inheritedProperties == null) {
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null) {
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			


      /// <summary>
      /// Records an ElementsMetadata usage when any metadata child's kind has a null feature or a
      /// feature other than ElementsMetadata. For example, one child whose kind has a null feature
      /// adds the usage; an empty Metadata adds nothing.
      /// </summary>
      protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage) {
        base.InnerAddModelFeaturesUsages(addUsage);
        if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
          addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
      }
		}
		#endregion	

	}
	
}
