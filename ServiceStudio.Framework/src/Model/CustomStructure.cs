/*
 * Models a structure type whose behaviour comes from a plugin descriptor. The descriptor is
 * resolved on demand from the stored CustomObjectImplKey Guid through PluginProvider. The
 * structure owns two child collections, custom properties and attributes, plus a name and that
 * key. Changes to these go through setters that take the write lock, record undo field changes and
 * raise update events. Binary undo serialization, XML load and save, merge, verification and scope
 * all read and write the same fields and collections, each in a fixed order. The nested Kind class
 * registers the kind, builds instances from a name and descriptor, decides what may be imported,
 * and supplies display names and the conversions to a reference structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;

using C5;

using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.Integration;

using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using ICustomProperty = ServiceStudio.Model.Interfaces.ICustomProperty;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.API;
using ServiceStudio.Common.FeatureManagement;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model {
	
	[global::JetBrains.Annotations.PublicAPI]
	public partial class CustomStructure : AbstractReferenceableStructure,
		BridaNia.Model.Types.IType, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Types.ITypeSignature,
		BridaNia.Model.Types.IRecordType, BridaNia.Model.Types.IRecordTypeSignature, IStructure, IStructureSignature,
		BridaNia.Model.Logic.Aggregates.IDataSource, BridaNia.Model.IShareable<IStructure, IStructureSignature>, BridaNia.Model.IShareable,
		ICustomStructure, ServiceStudio.PluginAPI.Model.ICustomObject, IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
		ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IStructureType, ServiceStudio.PluginAPI.Model.IType,
		ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.IStructureType>,
		ServiceStudio.PluginAPI.DragDrop.ICustomizableDataSource, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription, ServiceStudio.PluginAPI.Model.IModelObject,
		ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable,
		ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget,
		ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject,
		IObjectWithWritableName, IParent<CustomProperty>, IParent<CustomStructureAttribute> {
		// Set to true by OnAfterMerge, OnAfterInit and LoadPropertyAttributes. No code in this
		// class ever sets it back to false.
		public bool IsInitialized { get; set; }

		// Static accessors that give the undo layer direct access to the _name field, so an undo
		// can restore the old value without going back through SetName.
		protected static readonly Func<CustomStructure, String> _nameGetter = obj => obj._name;
		protected static readonly Action<CustomStructure, String> _nameSetter = (obj, val) => obj._name = val;
		
		// The same accessor pair for _customObjectImplKey, handed to the undo change-field record
		// in SetCustomObjectImplKey.
		protected static readonly Func<CustomStructure, Guid> _customObjectImplKeyGetter = obj => obj._customObjectImplKey;
		protected static readonly Action<CustomStructure, Guid> _customObjectImplKeySetter = (obj, val) => obj._customObjectImplKey = val;
		
		// The metadata instance that identifies Name to serialization, XML save, merge skipping
		// and update events. SetName, Serialize, SavePropertyAttributes,
		// CallEventsForMergedProperties and MergeRegularProperties all key off this same object.
		public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);

		// Metadata for the implementation key. LoadCriticalPropertyAttributes reads the key with
		// it and SavePropertyAttributes writes it back.
		public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, String.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

		// Accessors for the custom properties collection reference. The CustomProperties setter
		// uses them for undo when the empty placeholder is swapped for a real sequence.
		protected static readonly Func<CustomStructure, ISSSequence<CustomProperty>> _customPropertiesGetter = obj => obj._customProperties;
		protected static readonly Action<CustomStructure, ISSSequence<CustomProperty>> _customPropertiesSetter = (obj, val) => obj._customProperties = val;
		
		// Accessors for the attributes collection reference, used the same way by the Attributes
		// setter.
		protected static readonly Func<CustomStructure, ISSSequence<CustomStructureAttribute>> _attributesGetter = obj => obj._attributes;
		protected static readonly Action<CustomStructure, ISSSequence<CustomStructureAttribute>> _attributesSetter = (obj, val) => obj._attributes = val;

		// Describes the custom properties child collection under CollectionIndex.CustomProperties,
		// with CustomProperty.Kind as its child kind. Its identity is compared in
		// InvalidateDependentsOnPropertyOrCollectionChange and in
		// GetChildCollectionMetadataForKind.
		public static readonly CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomProperties, "Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);
		
		// Describes the attributes child collection under CollectionIndex.Attributes, with
		// CustomStructureAttribute.Kind as its child kind.
		public static readonly CollectionMetadata AttributesCollectionMetadata = new CollectionMetadata(CollectionIndex.Attributes, "Attributes", true, false, true, false, true, true, false, null, "All", false, typeof(CustomStructureAttribute.Kind), true, false, false, true, false, true, false, false, false, false);

		// The getter reads Name. The setter calls the public SetName, so an edit made through this
		// descriptor gets the same normalisation and NameClash treatment as a user change.
		public static readonly NamePropertyDescriptor<CustomStructure> NamePropertyDescriptor = new NamePropertyDescriptor<CustomStructure>(
			new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", (String)null, (String)null, false, false, false, true, true, false, false, obj => null, (ModelFeature)null),
			o => NamePropertyMetadata,
			obj => obj.Name,
			(obj, val) => obj.SetName(val));

		// The setter is null, so generic property editing cannot change the key. It is set only by
		// the constructors, XML load and merge.
		public static readonly PropertyDescriptor<CustomStructure, Guid> CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<CustomStructure, Guid>(
			new PropertyDescriptorInfo(PropertyType.Guid, "CustomObjectImplKey", "CustomObjectImplKey", (String)null, (String)null, true, false, false, false, false, false, false, obj => default(Guid), (ModelFeature)null),
			o => CustomObjectImplKeyPropertyMetadata,
			obj => obj.CustomObjectImplKey,
			null);

		// Static caches built lazily on first use and shared by every instance. Properties fills
		// this array without a lock, while PropertyCollection builds its two lists inside a lock.
		private static PropertyDescriptor[] properties;
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;

		// Per-instance backing fields. Both collections start as the shared empty placeholder and
		// are replaced by a real sequence on the first added child or when loading initializes
		// them.
		private String _name;
		private Guid _customObjectImplKey;
		private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
		private ISSSequence<CustomStructureAttribute> _attributes = Collections.EmptySequence<CustomStructureAttribute>();
		
		protected override IStructureAttribute CreateAttribute(string name, BridaNia.Model.IKey key) {
			// Attributes here are created through plugin descriptors, via
			// ICustomStructure.CreateStructureAttribute.
			throw new NotImplementedException("This method must be overriden");
		}

		// The wrapper reads Metadata through a delegate, so enumerating it reflects the
		// collection's current contents rather than a snapshot.
		BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata {
			get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
		}

		// The new metadata object is created with this structure as its parent and a null key.
		T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
			return ModelFactory.Create<T>(this, null, name, managedBy);
		}

		// OfType keeps only the attributes that implement the meta-model attribute interface and
		// silently skips any that do not.
		IEnumerable<BridaNia.Model.Types.IAttribute> BridaNia.Model.Types.IRecordType.Attributes {
			get { return Attributes.OfType<BridaNia.Model.Types.IAttribute>(); }
		}

		IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes {
			get { return Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>(); }
		}

		// The conversion delegate is the identity, so every CustomStructureAttribute is exposed as
		// an IStructureAttribute.
		BridaNia.Model.ISequence<IStructureAttribute> IStructure.Attributes {
			get { return new SequenceOfModelObjects<IStructureAttribute, CustomStructureAttribute>(() => Attributes, c => c); }
		}

		// TextResources may be null. In that case an empty sequence is returned instead of
		// throwing.
		IEnumerable<BridaNia.Model.ITextResource> IStructure.TextResources {
			get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
		}

		// The meta-model Culture enumeration is converted to a CultureInfo before the shared
		// translation helper is called.
		void IStructure.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
			CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
		}

		void IStructure.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
			CreateOrUpdateTranslationBehavior(id, behavior);
		}

		// Writing the name through this signature interface goes through SetName, including the
		// NameClash check.
		string IStructureSignature.Name {
			get { return Name; }
			set { SetName(value); }
		}

		IEnumerable<IStructureAttributeSignature> IStructureSignature.Attributes {
			get { return Attributes.OfType<IStructureAttributeSignature>(); }
		}

		// Delegates to the parent's own answer, so this structure uses the same global-key parent
		// as the client or service that contains it.
		public override AbstractObject GetParentForGlobalKey() {
			return Parent.AsAbstractObject.GetParentForGlobalKey();
		}

		internal override void InnerVerify(Action<VerifyMessage> addMessage) {
			// Base verification runs first, so its messages come before this structure's own.
			base.InnerVerify(addMessage);
			// A structure with no attributes always gets InvalidStructure_NoAttr, whether or not
			// it is public or used.
			if (Collections.IsEmpty<CustomStructureAttribute>(Attributes)) {
				addMessage(new VerifyMessage(this, VerifyMessageId.InvalidStructure_NoAttr, Name));
			}
			// Reports a structure that is not public and used only by its own chain: the singleton
			// anonymous structure's attribute refers to the structure and its list type refers to
			// the anonymous structure, so one referer of each is not a use. A missing anonymous
			// structure or list type counts as having no referers.
			if (!Public && Referers.Count() <= 1 && (SingletonAnonymousStructure == null || (SingletonAnonymousStructure.Referers.Count() <= 1 && (SingletonAnonymousStructure.ListType == null || SingletonAnonymousStructure.ListType.Referers.Count() == 0)))) {
				// For example, take a private structure with one referer, its anonymous structure
				// with one referer, and a list type with zero referers. That case is reported. A
				// second referer on the structure or the anonymous structure, or any referer on
				// the list type, suppresses the message.
				addMessage(new VerifyMessage(this, VerifyMessageId.UnusedCustomStructure, DisplayName, GetParent().DisplayName));
			}
		}

		// True when any actual type usage lies under this structure's own parent client.
		public Boolean StructureIsUsedInsideClient {
			// GetParent is the client, or any other container, that holds this structure.
			get {
				AbstractObject client = GetParent();
				// IsAncestorOf is tested for each usage. Enumeration stops at the first match,
				// because IsEmpty only needs one element.
				return !ActualTypeUsages.Where(o => client.IsAncestorOf(o)).IsEmpty();
			}
		}

		// Collects every object that uses this structure as a type. That is its own referers plus,
		// when a singleton anonymous structure exists, that structure's referers, its list type's
		// referers, and the referers of every list type in the eSpace whose element type is this
		// structure.
		IEnumerable<AbstractObject> ActualTypeUsages {
			get {
				// Concat is lazy, so each enumeration of the result re-reads every referer list.
				// An object that appears in more than one list is returned more than once.
				IEnumerable<AbstractObject> toReturn = Referers;
				// List types over this structure are scanned only when a singleton anonymous
				// structure exists. When it is null, only the direct referers are returned.
				if (SingletonAnonymousStructure != null) {
					toReturn = toReturn.Concat(SingletonAnonymousStructure.Referers);
					if (SingletonAnonymousStructure.ListType != null) {
						toReturn = toReturn.Concat(SingletonAnonymousStructure.ListType.Referers);
					}
					// Every list type of the owner eSpace is checked on each read of this
					// property, so the cost grows with the number of list types.
					foreach (ListType listType in OwnerESpace.ListTypes.Where(l => l.ElementType == this)) {
						toReturn = toReturn.Concat(listType.Referers);
					}
				}
				return toReturn;
			}
		}

		// Adding or removing a referer can flip the unused warning in InnerVerify, so the cached
		// verify result must be dropped.
		protected override void InvalidateDependentsOnRefererAddedOrRemoved() {
			// Base invalidation runs first. This structure's own verify cache is then dropped.
			base.InvalidateDependentsOnRefererAddedOrRemoved();
			InvalidateSelfVerifyCache();
		}

		// Exposes the attributes to base-class code through a cast. An element that is not an
		// AbstractStructureAttribute would throw during enumeration.
		public override IEnumerable<AbstractStructureAttribute> StructureAttributes {
			get { return Attributes.Cast<AbstractStructureAttribute>(); }
		}

		// The base class asks for this metadata instead of referencing the attribute collection
		// directly.
		protected override CollectionMetadata GetAttributesCollectionMetadata() {
			return AttributesCollectionMetadata;
		}

		IEnumerable<ICustomStructureAttribute> ICustomStructure.Attributes {
			get { return Attributes.Cast<ICustomStructureAttribute>(); }
		}

		ICustomStructureAttribute ICustomStructure.CreateStructureAttribute(string name, CustomObjectDescriptor attributeDescriptor) {
			// The descriptor must describe a structure attribute and must be a child of this
			// structure's own descriptor. A null descriptor or any other descriptor throws
			// ArgumentException.
			if (attributeDescriptor == null || attributeDescriptor.GetObjectType() != CustomObjectType.StructureAttribute || attributeDescriptor.GetParent() != GetCustomObjectDescriptor()) {
				throw new ArgumentException("Invalid structure attribute descriptor.");
			}
			// Attributes are built through the shared kind singleton, cast to ICustomObjectKind,
			// so the descriptor-aware CreateInstanceInParent path is used.
			ICustomObjectKind attributeKind = (ICustomObjectKind)AbstractReferenceableStructureAttributeKind<CustomStructureAttribute.Kind>.Instance;
			return (ICustomStructureAttribute)attributeKind.CreateInstanceInParent(this, name, attributeDescriptor);
		}

		// Performs the same descriptor check as the overload without an index, then creates the
		// attribute and moves it to the given position.
		ICustomStructureAttribute ICustomStructure.CreateStructureAttribute(string name, int index, CustomObjectDescriptor attributeDescriptor) {
			if (attributeDescriptor == null || attributeDescriptor.GetObjectType() != CustomObjectType.StructureAttribute || attributeDescriptor.GetParent() != GetCustomObjectDescriptor()) {
				throw new ArgumentException("Invalid structure attribute descriptor.");
			}
			ICustomObjectKind attributeKind = (ICustomObjectKind)AbstractReferenceableStructureAttributeKind<CustomStructureAttribute.Kind>.Instance;
			// The attribute is first created at its default position. ChangeIndex then moves it to
			// index.
			AbstractObject attribute = attributeKind.CreateInstanceInParent(this, name, attributeDescriptor);
			((ISSSequence)Attributes).ChangeIndex(attribute, index, false);
			return (ICustomStructureAttribute)attribute;
		}

		// Structures take no action when one of their custom properties changes.
		void ICustomObject.CustomPropertyChanged(ICustomProperty customProperty) {
		}

		// No property is designated for a custom editor on structures.
		PropertyDescriptor ICustomObject.PropertyForCustomEditor {
			get { return null; }
		}

		// Returns null rather than an empty sequence, so callers must treat null as no actions.
		IEnumerable<Action> ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType) {
			return null;
		}

		string IModelObjectWithName.Name {
			get { return Name; }
			set { SetName(value); }
		}

		// A structure's name is never optional. The explicit IObjectWithWritableName member
		// further down gives the same answer.
		public bool NameIsOptional() {
			return false;
		}

		bool ICustomObject.ShouldAutoOpenOnDrop {
			get { return false; }
		}

		public override PropertyMetadata GetNamePropertyMetadata() {
			return NamePropertyMetadata;
		}

		public override PropertyDescriptor GetNamePropertyDescriptor() {
			return NamePropertyDescriptor;
		}

		// The result comes from ConcreteKind. Subclasses change the kind by overriding that
		// property, not this one.
		public override AbstractReferenceableStructureKind AbstractReferenceableStructureKind {
			get { return (AbstractReferenceableStructureKind)ConcreteKind; }
		}

		// The default is the CustomStructure.Kind singleton. AcceptsKindInCollection, the Kind
		// class and the conversions compare against this same instance.
		protected virtual AbstractObjectKind ConcreteKind {
			get { return AbstractReferenceableStructureKind<CustomStructure.Kind>.Instance; }
		}

		// The name is normalised first: empty handling and newline removal. Only a user change
		// (PropertyChanged) is run through NameClash to make it unique. Merge keeps the foreign
		// name exactly as given.
		private void SetName(String value, SetReason reason) {
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (reason == SetReason.PropertyChanged) {
				value = AbstractObject.NameClash(this, value);
			}
			// An unchanged name returns early, so no undo entry or update event is raised.
			if (_name != value) {
				EnterWriteLock();
				try {
					// The before-change hook runs before the undo record and the field write, so
					// listeners still see the old Name.
					if (!OwnerESpace.SkipOnBeforeNameChange) {
						CallOnBeforeNameChange(Name, value, reason);
					}
					// The undo change-field record must be created before the field is
					// overwritten, so undo captures the old value.
					Operations.CreateChangeField<CustomStructure, String>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					// The update event is raised while the write lock is still held, so listeners
					// run inside the lock.
					OnPropertyUpdate(NamePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		// Same pattern as SetName without clash checks: write lock, undo record, then the update
		// event, and only when the value differs.
		private void SetCustomObjectImplKey(Guid value, SetReason reason) {
			// The key is not normalised or checked for clashes. Any differing Guid, including the
			// empty Guid, is written.
			if (_customObjectImplKey != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField<CustomStructure, Guid>(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
					_customObjectImplKey = value;
					OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		// Sealed, so subclasses cannot replace how the name is read. They can only change it
		// through SetName.
		public sealed override String Name {
			get { return _name; }
		}

		// This is the user-facing path. It uses SetReason.PropertyChanged, so NameClash applies
		// and plugins are told through OnBeforeNameChange.
		public void SetName(String value) {
			SetName(value, SetReason.PropertyChanged);
		}

		// The private setter still goes through SetCustomObjectImplKey, so a change made through
		// it is recorded for undo.
		public Guid CustomObjectImplKey {
			get { return _customObjectImplKey; }
			private set { SetCustomObjectImplKey(value, SetReason.PropertyChanged); }
		}

		// With no plugin descriptor resolved for CustomObjectImplKey, the structure is always
		// read-only.
		public override bool IsReadOnly {
			get { return GetCustomObjectDescriptor() == null || GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly; }
		}

		// When the plugin descriptor is missing, the structure is always deletable, so orphaned
		// structures can still be removed.
		public override bool CanBeUserDeleted {
			get { return GetCustomObjectDescriptor() == null || base.CanBeUserDeleted; }
		}

		// Casts the generic parent. If the parent does not implement IParent<CustomStructure>,
		// this throws InvalidCastException.
		public IParent<CustomStructure> Parent {
			get { return (IParent<CustomStructure>)GetParent(); }
		}

		// Passes the typed parent and this object so the action runs with CustomStructure as its
		// type argument.
		public sealed override void Execute(ParentDependentAction action) {
			action.Execute<CustomStructure>(Parent, this);
		}

		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) {
			visitor.Visit(this);
		}

		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
			return visitor.OnEnter(this);
		}

		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
			visitor.OnExit(this);
		}

		public override IEnumerable<PropertyDescriptor> Properties {
			get {
				// The array is built lazily and shared across instances. The base properties come
				// first.
				if (properties == null) {
					// The base properties are captured the first time this runs. The same array is
					// then returned for every instance.
					properties = Enumerable.Concat(base.Properties, new PropertyDescriptor[] { NamePropertyDescriptor, CustomObjectImplKeyPropertyDescriptor }).ToArray();
				}
				return properties;
			}
		}

		// Names are compared with ordinal equality. This class's two descriptors are checked
		// before falling back to the base class.
		public override PropertyDescriptor GetPropertyByName(String name) {
			if (name == NamePropertyDescriptor.Name) {
				return NamePropertyDescriptor;
			}
			if (name == CustomObjectImplKeyPropertyDescriptor.Name) {
				return CustomObjectImplKeyPropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			// Types are matched exactly by Type identity, so a type derived from a listed
			// interface or class matches no branch. For CustomProperty, both collections are
			// returned because attributes can hold custom properties below them.
			if (typeof(Type) == typeof(AbstractAttribute)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractStructureAttribute)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			// CustomProperty is listed under attributes as well because attributes can hold their
			// own custom properties, though directly only the properties collection holds them
			// (see the Directly variant).
			if (typeof(Type) == typeof(CustomProperty)) {
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ICustomObject)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IIntermediateObject)) {
				// Only IIntermediateObject also reaches into the inherited metadata collection,
				// alongside both of this class's collections.
				yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithMetadata)) {
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithWritableName)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IReferedByName)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IReferenceableElement)) {
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			// Throws or checks for types not covered above; the enumeration then yields nothing.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			// The sets of collections differ from the deep variant in two places. CustomProperty
			// maps only to the properties collection, and IIntermediateObject maps to metadata and
			// custom properties but not attributes.
			if (typeof(Type) == typeof(AbstractAttribute)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractStructureAttribute)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(CustomProperty)) {
				yield return CustomPropertiesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ICustomObject)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
				yield return CustomPropertiesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithMetadata)) {
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithWritableName)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IReferedByName)) {
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IReferenceableElement)) {
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			// The same fallback check as in the deep variant, for any type not listed above.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		public ISSSequence<CustomProperty> CustomProperties {
			get { return _customProperties; }
			// The undo record is made only when the reference changes, that is, when the
			// placeholder is replaced. This setter raises no update event; AddChild raises it
			// afterwards.
			private set {
				if (_customProperties != value) {
					Operations.CreateChangeField<CustomStructure, ISSSequence<CustomProperty>>(this, _customPropertiesGetter, _customPropertiesSetter);
					_customProperties = value;
				}
			}
		}

		public ISSSequence<CustomStructureAttribute> Attributes {
			get { return _attributes; }
			// Same rule as the CustomProperties setter: undo is recorded on a reference change
			// only, and no event is raised here.
			private set {
				if (_attributes != value) {
					Operations.CreateChangeField<CustomStructure, ISSSequence<CustomStructureAttribute>>(this, _attributesGetter, _attributesSetter);
					_attributes = value;
				}
			}
		}

		internal override void MergeSequencesOrder() {
			base.MergeSequencesOrder();
			// Child order is merged from the foreign structure. A ChildMoved update is raised only
			// when the order actually changed.
			CustomStructure foreignStructure = (CustomStructure)Match.ForeignObject;
			// The SkipProperty check comes first, so a skipped collection is neither reordered nor
			// reported. MergeOrderWith returns true only when it moved something.
			if (!MergeExtensions.SkipProperty(Match, CollectionIndex.CustomProperties) && CustomProperties != null && SSCollectionsExtensions.MergeOrderWith(CustomProperties, foreignStructure.CustomProperties)) {
				OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}
			if (!MergeExtensions.SkipProperty(Match, CollectionIndex.Attributes) && Attributes != null && SSCollectionsExtensions.MergeOrderWith(Attributes, foreignStructure.Attributes)) {
				OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}
		}

		// Yields four collections in a fixed order: text resources, custom properties, attributes,
		// then metadata.
		public sealed override IEnumerable<CollectionMetadata> ChildCollections {
			get {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return CustomPropertiesCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
			}
		}

		// Attributes accept any kind derived from CustomStructureAttribute.Kind, tested with is.
		// Custom properties accept only the exact CustomProperty kind singleton. Both still
		// require IsAllowedIn(this).
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			if (collectionIndex == CollectionIndex.Attributes) {
				return childKind is CustomStructureAttribute.Kind && childKind.IsAllowedIn(this);
			}
			if (collectionIndex == CollectionIndex.CustomProperties) {
				return childKind == AbstractObjectKind<CustomProperty.Kind>.Instance && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			// Returns the fields themselves, which may still be the empty placeholder, rather than
			// creating a collection.
			if (collectionIndex == CollectionIndex.Attributes) {
				return _attributes;
			}
			if (collectionIndex == CollectionIndex.CustomProperties) {
				return _customProperties;
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			if (collectionIndex == CollectionIndex.Attributes) {
				// With the feature off, the collection must still be the read-only empty
				// placeholder when loading starts. With it on, the collection may already hold
				// system objects.
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					DebugExtensions.MustBeTrue(_attributes.IsReadOnly);
				} else {
					DebugExtensions.MustBeTrue(_attributes.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
				}
				// A fresh sequence is created at the given capacity when nothing is preloaded.
				if (Collections.IsEmpty<CustomStructureAttribute>(_attributes)) {
					_attributes = Collections.CreateSSSequence<CustomStructureAttribute>(this, AttributesCollectionMetadata, capacity);
					return;
				}
				// Anything already present must come from the system structure. Those items are
				// carried over into the new sequence, sized capacity plus their count. For
				// example, 3 system attributes and a capacity of 5 give room for 8.
				DebugExtensions.MustBeTrue(Enumerable.All(_attributes, x => x.FromSystemStructure));
				ISSSequence<CustomStructureAttribute> systemAttributes = _attributes;
				_attributes = Collections.CreateSSSequence<CustomStructureAttribute>(this, AttributesCollectionMetadata, capacity + systemAttributes.Count);
				((C5.IExtensible<CustomStructureAttribute>)_attributes).AddAll(systemAttributes);
				return;
			}
			// Custom properties follow the same steps as attributes: check the placeholder, create
			// a fresh sequence when nothing is there, otherwise carry over the system-structure
			// items.
			if (collectionIndex == CollectionIndex.CustomProperties) {
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					DebugExtensions.MustBeTrue(_customProperties.IsReadOnly);
				} else {
					DebugExtensions.MustBeTrue(_customProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
				}
				if (Collections.IsEmpty<CustomProperty>(_customProperties)) {
					_customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
					return;
				}
				DebugExtensions.MustBeTrue(Enumerable.All(_customProperties, x => x.FromSystemStructure));
				ISSSequence<CustomProperty> systemProperties = _customProperties;
				// As with attributes, the capacity is enlarged by the number of carried-over
				// system properties before they are added back.
				_customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + systemProperties.Count);
				((C5.IExtensible<CustomProperty>)_customProperties).AddAll(systemProperties);
				return;
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

		// Reads through the public properties. The placeholder counts as empty.
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if (collectionIndex == CollectionIndex.Attributes) {
				return Collections.IsEmpty<CustomStructureAttribute>(Attributes);
			}
			if (collectionIndex == CollectionIndex.CustomProperties) {
				return Collections.IsEmpty<CustomProperty>(CustomProperties);
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading) {
			// The change runs inside the eSpace wrapper for scope-cache-affecting changes.
			// isLazyLoading is passed straight through.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				// Collections.Initialize swaps the shared empty placeholder for a real sequence on
				// the first child. The property setter records that swap for undo.
				CustomProperties = Collections.Initialize<CustomProperty>(CustomProperties, this, CustomPropertiesCollectionMetadata, null);
				// AndCheckResult asserts that Add reported success.
				DebugExtensions.AndCheckResult(((C5.IList<CustomProperty>)CustomProperties).Add(child));
			});
			// OnAfterChildAdded runs before the collection update event. The remove path uses the
			// reverse order.
			OnAfterChildAdded(child);
			OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		void IParent<CustomProperty>.RemoveChild(CustomProperty child) {
			// The index is taken before removal because OnAfterChildRemoved needs the child's old
			// position.
			int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<CustomProperty>)CustomProperties).IndexOf(child));
			// Removal always passes false for lazy loading, because only the add path is used
			// during lazy loading.
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				((C5.IList<CustomProperty>)CustomProperties).RemoveAt(indexInParent);
			});
			// The collection update is raised before OnAfterChildRemoved, which is the reverse of
			// the add path, where OnAfterChildAdded comes first.
			OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, indexInParent);
		}

		// A child's own update is raised again as ChildUpdated on its collection. The original
		// metadata and owner are passed along so listeners can see what actually changed.
		void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		// The child argument is not inspected. Every CustomProperty belongs to the one properties
		// collection.
		CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child) {
			return CustomPropertiesCollectionMetadata;
		}

		ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child) {
			return CustomProperties;
		}

		// Mirrors the custom property add: initialize the placeholder if needed, add, then run
		// OnAfterChildAdded before the ChildCreated event.
		void IParent<CustomStructureAttribute>.AddChild(CustomStructureAttribute child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				Attributes = Collections.Initialize<CustomStructureAttribute>(Attributes, this, AttributesCollectionMetadata, null);
				DebugExtensions.AndCheckResult(((C5.IList<CustomStructureAttribute>)Attributes).Add(child));
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		void IParent<CustomStructureAttribute>.RemoveChild(CustomStructureAttribute child) {
			// The index is captured before the removal, as for custom properties, so
			// OnAfterChildRemoved gets the old position.
			int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<CustomStructureAttribute>)Attributes).IndexOf(child));
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				((C5.IList<CustomStructureAttribute>)Attributes).RemoveAt(indexInParent);
			});
			OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, indexInParent);
		}

		// Propagates an attribute's update as ChildUpdated on the attributes collection, then
		// calls OnAfterChildUpdated.
		void IParent<CustomStructureAttribute>.OnChildUpdate(CustomStructureAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<CustomStructureAttribute>.GetChildCollectionMetadata(CustomStructureAttribute child) {
			return AttributesCollectionMetadata;
		}

		ISSCollection<CustomStructureAttribute> IParent<CustomStructureAttribute>.GetChildCollection(CustomStructureAttribute child) {
			return Attributes;
		}

		// Kinds are matched the same way as in AcceptsKindInCollection: exact instance for
		// properties, subclass test for attributes.
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if (kind == AbstractObjectKind<CustomProperty.Kind>.Instance) {
				return CustomPropertiesCollectionMetadata;
			}
			if (kind is CustomStructureAttribute.Kind) {
				return AttributesCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}

		// After a merge the structure is only marked initialized. Unlike OnAfterInit, it does not
		// synchronize custom properties or call the plugin's Initialize.
		public override void OnAfterMerge() {
			base.OnAfterMerge();
			IsInitialized = true;
		}

		// Custom properties are synchronized with the plugin descriptor before the plugin's
		// Initialize runs, so the plugin sees the full property set.
		public override void OnAfterInit() {
			base.OnAfterInit();
			this.SynchronizeCustomProperties(true);
			if (GetCustomObjectDescriptor() != null) {
				GetCustomObjectDescriptor().Initialize(this);
			}
			IsInitialized = true;
		}

		// The implementation key is taken from the descriptor's Guid. Without a descriptor it
		// stays the empty Guid until it is loaded or merged.
		protected CustomStructure(ObjectKey key, CustomObjectDescriptor customObjectDescriptor = null)
			: base(key) {
			// Kind.CreateInstanceFromLoader and CreateInstanceOnMerge call this with only a key,
			// so the descriptor is null on those paths.
			if (customObjectDescriptor != null) {
				_customObjectImplKey = ((AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid();
			}
		}

		// The key field is written directly, without an undo record, before anything else.
		// OnAfterInit needs it to resolve the descriptor. _name is still null at this point, so
		// SetName takes its full path with NameClash, undo and the update event for any non-null
		// normalised name. All three steps run under one write lock.
		[ModelAPIConstructor]
		internal CustomStructure(IParent<CustomStructure> parent, ObjectKey key, String name, Guid customObjectImplKey)
			: base(parent.AsAbstractObject, key, name) {
			EnterWriteLock();
			try {
				_customObjectImplKey = customObjectImplKey;
				SetName(name);
				OnAfterInit();
			} finally {
				ExitWriteLock();
			}
		}

		// Reads fields in the same order Serialize writes them: name, key, properties, attributes.
		// Null collections are replaced by empty placeholders, so the rest of the class never sees
		// null.
		public CustomStructure(IUndoDeserializer reader)
			: base(reader) {
			IBinaryDeserializer deserializer = (IBinaryDeserializer)reader;
			deserializer.Read(out _name);
			deserializer.Read(out _customObjectImplKey);
			deserializer.Read<ISSSequence<CustomProperty>>(out _customProperties);
			if (_customProperties == null) {
				_customProperties = Collections.EmptySequence<CustomProperty>();
			}
			deserializer.Read<ISSSequence<CustomStructureAttribute>>(out _attributes);
			if (_attributes == null) {
				_attributes = Collections.EmptySequence<CustomStructureAttribute>();
			}
		}

		// The field order must match the undo deserializing constructor. Reordering these writes
		// breaks reading them back.
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(NamePropertyMetadata)) {
				writer.Write(_name);
			}
			if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata)) {
				writer.Write(_customObjectImplKey);
			}
			if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata)) {
				writer.Write<CustomProperty>(CustomProperties);
			}
			if (writer.ShouldSerialize(AttributesCollectionMetadata)) {
				writer.Write<CustomStructureAttribute>(Attributes);
			}
		}

		// Only the name is read in this pass. The key was already read in
		// LoadCriticalPropertyAttributes.
		public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			_name = loader.GetString(NamePropertyMetadata);
			// A structure counts as initialized once its name has been loaded from XML.
			IsInitialized = true;
		}

		// The key is loaded as a critical attribute, ahead of the rest, because the plugin
		// descriptor lookup depends on it.
		public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
			base.LoadCriticalPropertyAttributes(loader);
			_customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
		}

		// Each attribute is written only when the saver agrees it should be saved for this object.
		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, (IPropertyMetadata)NamePropertyMetadata)) {
				saver.AddAttribute((IPropertyMetadata)NamePropertyMetadata, _name);
			}
			if (saver.ShouldSave(this, (IPropertyMetadata)CustomObjectImplKeyPropertyMetadata)) {
				saver.AddAttribute((IPropertyMetadata)CustomObjectImplKeyPropertyMetadata, _customObjectImplKey);
			}
		}

		// Custom properties are loaded before attributes, the same order SaveChildren writes them
		// in.
		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.CustomProperties);
			}
			if (loader.ShouldLoad(AttributesCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.Attributes);
			}
		}

		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) {
				// The explicit count is passed alongside the sequence for the saver's use.
				saver.SaveChildren<CustomProperty>(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
			}
			if (saver.ShouldSave(this, AttributesCollectionMetadata)) {
				saver.SaveChildren<CustomStructureAttribute>(this, AttributesCollectionMetadata, Attributes, Attributes.Count);
			}
		}

		// The plugin is told through OnDelete when deletion starts. Without a descriptor, the hook
		// is skipped.
		protected override void OnStartingToDelete() {
			base.OnStartingToDelete();
			if (GetCustomObjectDescriptor() != null) {
				GetCustomObjectDescriptor().OnDelete(this);
			}
		}

		// A separate plugin hook for the before-delete phase. It is also skipped when no
		// descriptor resolves.
		protected override void OnBeforeDelete() {
			base.OnBeforeDelete();
			if (GetCustomObjectDescriptor() != null) {
				GetCustomObjectDescriptor().OnBeforeDelete(this);
			}
		}

		// Update events are raised only for the properties that the merge actually set, as
		// reported by wasSet.
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(NamePropertyMetadata)) {
				OnPropertyUpdate(NamePropertyMetadata);
			}
			if (wasSet(CustomObjectImplKeyPropertyMetadata)) {
				OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
			}
		}

		// If the name is skipped, it is recorded in skippedProperties so events are not raised for
		// it. Merge uses SetReason.Merge, so NameClash is not applied to the foreign name.
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			CustomStructure foreignStructure = (CustomStructure)Match.ForeignObject;
			if (MergeExtensions.SkipProperty(Match, NamePropertyMetadata)) {
				skippedProperties.Add(NamePropertyMetadata);
			} else {
				SetName(foreignStructure.Name, SetReason.Merge);
			}
			if (MergeExtensions.SkipProperty(Match, CustomObjectImplKeyPropertyMetadata)) {
				skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
				// Returning here leaves the key untouched. When the key is not skipped, it is set
				// through the same undo-recording path as a user change.
				return;
			}
			SetCustomObjectImplKey(foreignStructure.CustomObjectImplKey, SetReason.Merge);
		}

		// Each new Kind instance registers itself with CustomObjectExtensions in its constructor.
		public class Kind : AbstractReferenceableStructureKind<CustomStructure.Kind>, ICustomObjectKind, IDiscoverable {

			public Kind() {
				CustomObjectExtensions.RegisterKind(this);
			}

			/// <summary>
			/// Null at this level, so MostGeneralCustomObjectKind returns this unless a subclass
			/// supplies a descriptor.
			/// </summary>
			public virtual CustomObjectDescriptor Descriptor {
				get { return null; }
			}

			/// <summary>
			/// Built from the fixed base tag plus ConcreteClassTagName, which is null here.
			/// Subclasses extend the tag through that property.
			/// </summary>
			public sealed override string TagName {
				get { return TagNameExtensions.FormatTagName("CustomStructure", ConcreteClassTagName); }
			}

			public virtual Type ConcreteInterfaceType {
				get { return null; }
			}

			protected virtual String ConcreteClassTagName {
				get { return null; }
			}

			public bool IsReferenceObjectKind {
				get { return false; }
			}

			/// <summary>
			/// When a descriptor exists, the kind derived from its object type is returned, as a
			/// reference kind or an object kind. Otherwise this kind is returned.
			/// </summary>
			public ICustomObjectKind MostGeneralCustomObjectKind {
				get {
					ICustomObjectKind kind = this;
					if (kind != null && kind.Descriptor != null) {
						return (ICustomObjectKind)(kind.IsReferenceObjectKind ?
							kind.Descriptor.GetObjectType().ToReferenceObjectKind() :
							kind.Descriptor.GetObjectType().ToObjectKind());
					}
					return this;
				}
			}

			/// <summary>
			/// The kind used when a custom structure is converted into a reference.
			/// ConcreteConversions passes it as the target.
			/// </summary>
			public virtual AbstractObjectKind ReferenceObjectKind {
				get { return AbstractStructureKind<ReferenceStructure.Kind>.Instance; }
			}

			public override string DisplayName {
				get { return "Structure"; }
			}

			public override bool ExcludeFromAutoDoc {
				get { return true; }
			}

			/// <summary>
			/// Created with a key only. The implementation key stays the empty Guid until the
			/// loader reads it.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new CustomStructure(key);
			}

			/// <summary>
			/// Merge creates the shell the same way. MergeRegularProperties then copies the name
			/// and key from the foreign structure.
			/// </summary>
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new CustomStructure(key);
			}

			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				// Allowed only inside custom clients or custom services.
				return BaseIsAllowedInKind(parentKind) && (parentKind is CustomClient.Kind || parentKind is CustomService.Kind);
			}

			/// <summary>
			/// The base result is used when it is non-null. Otherwise the referer resolves the
			/// reference from the original identifier and the importer.
			/// </summary>
			public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
				return base.CreateReferenceOnImport(args)
					?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
			}

			/// <summary>
			/// Import data is added in three layers: base data, then the custom-object data, then
			/// the top-level referenceable element data.
			/// </summary>
			protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
				base.SetAdditionalData(self, additionalDataSetter, forReference);
				((ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
				((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
			}

			/// <summary>
			/// An empty name falls back to the descriptor default with "1" appended. For example, a
			/// default of "Structure" gives "Structure1". If the default is also empty, the name
			/// stays empty.
			/// </summary>
			public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, String name, CustomObjectDescriptor customObjectDescriptor) {
				// customObjectDescriptor is dereferenced here and below, so it must not be null on
				// this path.
				if (StringUtils.IsEmpty(name)) {
					name = customObjectDescriptor.GetDefaultName();
					if (!StringUtils.IsEmpty(name)) {
						name += "1";
					}
				}
				// Only the plain CustomStructure kind is built here. Other kinds delegate to their
				// own CreateInstanceInParent.
				ICustomObjectKind kind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();
				if (kind == AbstractReferenceableStructureKind<CustomStructure.Kind>.Instance) {
					// The key passed is null. The AbstractObject-parent constructor then casts the
					// descriptor to AbstractCustomObjectDescriptor to read its Guid.
					return new CustomStructure(parent, null, name, customObjectDescriptor);
				}
				return kind.CreateInstanceInParent(parent, name, customObjectDescriptor);
			}

			public override bool CanBeRootOfImport(AbstractObject self) {
				CustomObjectDescriptor customObjectDescriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
				// Paste or import as a root is refused without a plugin descriptor or when the
				// plugin disallows copy and paste.
				if (customObjectDescriptor == null || !customObjectDescriptor.AllowsCopyPaste()) {
					return false;
				}
				return base.CanBeRootOfImport(self);
			}

			/// <summary>
			/// The base rules are checked first and can refuse on their own. The plugin check below
			/// can only refuse further.
			/// </summary>
			public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<String, IImportAdditionalData> childAdditionalDataGetter) {
				if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter)) {
					return false;
				}
				// A child carrying plugin data may be imported only if its descriptor is a child
				// of this structure's descriptor. Children with no such data pass.
				CustomObjectAdditionalData customObjectAdditionalData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
				// The data is looked up under the "CustomObject" key. A child with no such entry
				// skips the descriptor comparison and is allowed.
				if (customObjectAdditionalData != null) {
					CustomObjectDescriptor customObjectDescriptor2 = customObjectAdditionalData.CustomObjectDescriptor;
					if (customObjectDescriptor2 == null || customObjectDescriptor2.GetParent() != ((ICustomObject)self).GetCustomObjectDescriptor()) {
						return false;
					}
				}
				return true;
			}

			AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind {
				get { return this; }
			}

			/// <summary>
			/// The descriptor's default name is preferred. A missing descriptor, or a null or empty
			/// default, falls back to the base default name.
			/// </summary>
			public override String GetDefaultName(AbstractObject obj) {
				String display = null;
				CustomObjectDescriptor descriptor = ((ICustomObject)obj).GetCustomObjectDescriptor();
				if (descriptor != null) {
					display = descriptor.GetDefaultName();
				}
				if (StringUtils.IsEmpty(display)) {
					display = base.GetDefaultName(obj);
				}
				return display;
			}

			/// <summary>
			/// The plugin may compute a display name for this specific object. An empty result
			/// falls back to the base display name.
			/// </summary>
			public override String GetDisplayName(AbstractObject obj) {
				String display = null;
				ICustomObject customObject = (ICustomObject)obj;
				CustomObjectDescriptor descriptor = customObject.GetCustomObjectDescriptor();
				if (descriptor != null) {
					display = descriptor.GetDisplayName(customObject);
				}
				if (StringUtils.IsEmpty(display)) {
					display = base.GetDisplayName(obj);
				}
				return display;
			}

			public override bool DocSummary {
				get { return true; }
			}

			public override SoftwareUnitClass SoftwareUnitClass {
				get { return SoftwareUnitClass.Structure; }
			}

			/// <summary>
			/// Lists the inherited properties followed by this class's own two, each paired with
			/// its metadata.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStructure.FolderPropertyDescriptor, AbstractStructure.FolderPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.CreatedByPropertyDescriptor, AbstractReferenceableStructure.CreatedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastModifiedByPropertyDescriptor, AbstractReferenceableStructure.LastModifiedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastModifiedDatePropertyDescriptor, AbstractReferenceableStructure.LastModifiedDatePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastMergedByPropertyDescriptor, AbstractReferenceableStructure.LastMergedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastMergedDatePropertyDescriptor, AbstractReferenceableStructure.LastMergedDatePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.PublicPropertyDescriptor, AbstractReferenceableStructure.PublicPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStructure.NamePropertyDescriptor, CustomStructure.NamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStructure.CustomObjectImplKeyPropertyDescriptor, CustomStructure.CustomObjectImplKeyPropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<String, bool, String>> RuntimeProperties {
				get { return Enumerable.Empty<Triplet<String, bool, String>>(); }
			}

			/// <summary>
			/// The kind reports three child collections: metadata, custom properties and
			/// attributes.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get {
					yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
					yield return CustomStructure.CustomPropertiesCollectionMetadata;
					yield return CustomStructure.AttributesCollectionMetadata;
				}
			}

			/// <summary>
			/// Yields exactly one conversion, from this kind to ReferenceObjectKind. It is built
			/// per call, so subclasses that override ReferenceObjectKind get their own target.
			/// </summary>
			public IEnumerable<IKindConversion> ConcreteConversions {
				get {
					yield return new Concrete_FromCustomStructureToReferenceStructureConversion(this, ReferenceObjectKind);
				}
			}
		}

		// Holds the source and target kinds per instance, so one conversion class can serve this
		// kind and any subclass kind. IsSingleton is false for the same reason.
		private class Concrete_FromCustomStructureToReferenceStructureConversion : FromCustomStructureToReferenceStructureConversion {
			private readonly AbstractObjectKind sourceKind;
			private readonly AbstractObjectKind targetKind;

			public Concrete_FromCustomStructureToReferenceStructureConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind) {
				this.sourceKind = sourceKind;
				this.targetKind = targetKind;
			}

			internal override bool IsSingleton {
				get { return false; }
			}

			public override AbstractObjectKind SourceKind {
				get { return sourceKind; }
			}

			public override AbstractObjectKind TargetKind {
				get { return targetKind; }
			}
		}
		
		// The public conversion class with fixed kinds: the CustomStructure kind singleton to the
		// ReferenceStructure kind.
		public class FromCustomStructureToReferenceStructureConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromCustomStructureToReferenceStructureConversion> {

			public override AbstractObjectKind SourceKind {
				get { return AbstractReferenceableStructureKind<CustomStructure.Kind>.Instance; }
			}

			public override AbstractObjectKind TargetKind {
				get { return AbstractStructureKind<ReferenceStructure.Kind>.Instance; }
			}
		}

		// Targets the generic Reference kind, while PerceivedTargetKind reports ReferenceStructure
		// as the kind the result appears as.
		public sealed class FromCustomStructureToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromCustomStructureToReferenceConversion> {

			public override AbstractObjectKind SourceKind {
				get { return AbstractReferenceableStructureKind<CustomStructure.Kind>.Instance; }
			}

			public override AbstractObjectKind TargetKind {
				get { return AbstractObjectKind<Reference.Kind>.Instance; }
			}

			public override AbstractObjectKind PerceivedTargetKind {
				get { return AbstractStructureKind<ReferenceStructure.Kind>.Instance; }
			}
		}

		// The descriptor must be an AbstractCustomObjectDescriptor. Passing null throws here.
		protected CustomStructure(AbstractObject parent, ObjectKey key, String name, CustomObjectDescriptor customObjectDescriptor)
			: this((IParent<CustomStructure>)parent, key, name, ((AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid()) {
		}

		PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata {
			get { return CustomObjectImplKeyPropertyMetadata; }
		}

		// Resolves the plugin descriptor from the stored key. The result is null when no plugin
		// provides it, and most plugin hooks below are skipped in that case.
		public CustomObjectDescriptor GetCustomObjectDescriptor() {
			return PluginProvider.GetImplementation(CustomObjectImplKey);
		}

		// A lazy cast over the live collection. Enumerating it later reflects the collection at
		// that time.
		public IEnumerable<ICustomProperty> GetCustomProperties() {
			return CustomProperties.Cast<ICustomProperty>();
		}
		
		// Each item is cast to CustomProperty, so an ICustomProperty of any other class throws
		// InvalidCastException during the reorder.
		public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList) {
			CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
		}

		IModelObject IModelObject.GetParent() {
			return GetParent();
		}

		// Plugins are not notified of name changes that come from merge.
		protected override void OnBeforeNameChange(String oldName, String newName, SetReason reason) {
			base.OnBeforeNameChange(oldName, newName, reason);
			if (GetCustomObjectDescriptor() != null && reason != SetReason.Merge) {
				GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
			}
		}

		protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
			base.OnAfterCollectionUpdate(collection, reason);
			// Objects created in the current command skip this invalidation. Otherwise, children
			// and their properties, or the structure's own properties, are re-verified when the
			// plugin declares dependencies on them.
			if (!CreatedDuringCurrentCommand && GetCustomObjectDescriptor() != null) {
				if (GetCustomObjectDescriptor().GetHasDependentChilds()) {
					DirectChildren.OfType<ICustomObject>().Apply(child => {
						child.AsAbstractObject.InvalidateSelfVerifyCache();
						child.GetCustomProperties().Apply(property => property.AsAbstractObject.InvalidateSelfVerifyCache());
					});
				}
				if (GetCustomObjectDescriptor().GetHasDependentProperties()) {
					CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
				}
			}
		}

		// The plugin supplies an icon key name. A missing descriptor or a null key falls back to
		// the base icon.
		protected override Icon InnerGetIcon() {
			String iconKeyName = GetCustomObjectDescriptor()?.GetIcon();
			if (iconKeyName != null) {
				return iconKeyName.ToIcon();
			}
			return base.InnerGetIcon();
		}

		#region Scope
		// A scope entry that adds nothing beyond the base referenceable-structure entry. It only
		// gives typed access to the owner.
		private class CustomStructureScopeEntry : AbstractReferenceableStructureScopeEntry {
			private CustomStructure Owner {
				get { return (CustomStructure)OwnerObject; }
			}

			public CustomStructureScopeEntry(ScopeEntry parent, AbstractObject context, CustomStructure owner)
				: base(parent, context, owner) {
			}
		}

		// The scope cache keeps the base entries unchanged. AddEntries contributes no entries of
		// its own.
		private class CustomStructureScopeCache : AbstractReferenceableStructureScopeCache {
			private CustomStructure Owner {
				get { return (CustomStructure)owner; }
			}

			public CustomStructureScopeCache(CustomStructure owner)
				: base(owner) {
			}

			protected override void AddEntries() {
				base.AddEntries();
			}
		}

		// Each call creates a new entry bound to the given parent and context.
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return new CustomStructureScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new CustomStructureScopeCache(this);
		}
		#endregion

		// Plugin work runs before the base refresh. Custom properties are re-synchronized only
		// after import or merge. Built-in properties whose metadata was set are reported to the
		// plugin.
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter) {
			if (GetCustomObjectDescriptor() != null) {
				if (GetCustomObjectDescriptor().GetHasDependentProperties()) {
					CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
				}
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
					this.SynchronizeCustomProperties(true);
				}
				foreach (CustomProperty property in CustomProperties.Where(p => p.IsBuiltInProperty)) {
					PropertyDescriptor descriptor = property.GetBuiltInPropertyRealDescriptor();
					if (descriptor != null && wasSet(descriptor.GetMetadata(this))) {
						// The plugin receives the property's current value read through the real
						// descriptor, and the refresh reason translated into an update reason.
						GetCustomObjectDescriptor().OnPropertyUpdate(this, property.Property, descriptor.GetValue(this), reason.ToUpdateReason());
					}
				}
			}
			// The base refresh runs after the plugin has been notified and the custom properties
			// are synchronized.
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			// When Public changes, the verify caches of all indirect users are invalidated, since
			// their messages can depend on visibility. Those users are the anonymous structures
			// holding attributes of this type, their list types, list types over this structure,
			// and the direct referers.
			if (wasSet(PublicPropertyMetadata)) {
				// Distinct ensures each anonymous structure is processed once, even when several
				// of its attributes use this type.
				foreach (AnonymousStructure referer in ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct()) {
					referer.Referers.Apply(r => r.InvalidateSelfVerifyCache());
					referer.ListType?.Referers.Apply(r => r.InvalidateSelfVerifyCache());
				}
				foreach (ListType listType in ReferersOfType<ListType>()) {
					listType.Referers.Apply(r => r.InvalidateSelfVerifyCache());
				}
				Referers.Apply(r => r.InvalidateSelfVerifyCache());
			}
		}

		bool IObjectWithWritableName.NameIsOptional {
			get { return false; }
		}

		PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
			get { return NamePropertyDescriptor; }
		}

		public override object GetPropertyValue(String propertyName) {
			// SingleOrDefault throws if two custom properties share a name. Names not found fall
			// back to the base properties.
			CustomProperty customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
			if (customProperty != null) {
				// The custom property's effective value is returned in place of any base property
				// of the same name.
				return customProperty.EffectiveValue;
			}

			return base.GetPropertyValue(propertyName);
		}

		// As in GetPropertyValue, a custom property with a matching name shadows any base property
		// and receives the value.
		public override void SetPropertyValue(String propertyName, object value) {
			CustomProperty customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
			if (customProperty != null) {
				customProperty.EffectiveValue = value;
				return;
			}

			base.SetPropertyValue(propertyName, value);
		}

		#region Default Properties
		public CustomProperty DefaultCustomProperty {
			get {
				if (GetCustomObjectDescriptor() != null) {
					// The descriptor is resolved and asked for the default property name once for
					// each custom property scanned.
					return CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this));
				}
				return null;
			}
		}

		// A structure with no descriptor, or whose default name matches no custom property, has no
		// default property.
		protected override PropertyDescriptor InnerDefaultProperty {
			get {
				CustomProperty customProperty = DefaultCustomProperty;
				if (customProperty != null) {
					return ((ICustomProperty)customProperty).EffectiveValuePropertyDescriptor;
				}
				return null;
			}
		}

		// Built lazily without its own lock. PropertyCollection calls it while holding the type
		// lock.
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if (specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor> {
						NamePropertyDescriptor,
						CustomObjectImplKeyPropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, "CustomProperties"),
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Attributes, "Attributes")
					};
				}
				return specificProperties;
			}
		}

		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				// The lock covers lazy creation of the static lists, which are shared by all
				// instances. CustomizePropertiesOrder runs once, on the first build only.
				lock (typeof(CustomStructure)) {
					if (inheritedProperties == null) {
						inheritedProperties = new List<IPropertyDescriptor> {
							AbstractNamedRecord.DescriptionPropertyDescriptor,
							AbstractReferenceableStructure.PublicPropertyDescriptor
						};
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
		#endregion

		// Only a change to the custom properties collection invalidates the verify caches of the
		// custom property children. Other metadata gets only the base handling.
		protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
			base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
			if (metadata == CustomPropertiesCollectionMetadata) {
				this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
				return;
			}
		}

		// Forwards the explicit interface call to the protected virtual method, which subclasses
		// can override.
		void ICustomObject.AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage) {
			this.AddModelFeaturesUsages(addUsage);
		}
		
		// Adds no usages at this level.
		protected virtual void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage) {
		}
	}
}
