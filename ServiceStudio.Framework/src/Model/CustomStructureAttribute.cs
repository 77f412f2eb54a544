/*
 * Implements a structure attribute whose behaviour is delegated to a plugin descriptor, looked up
 * by the Guid stored in CustomObjectImplKey each time GetCustomObjectDescriptor is called.
 * Validation, naming, deletion, icon, default property and refresh all check that descriptor first
 * and fall back to the base class when it is missing, in which case the object becomes read-only
 * but stays deletable. The attribute owns an ordered sequence of CustomProperty children, which it
 * handles through the IParent contract, loads and saves through XML, writes to the undo stream and
 * reorders during merge. The nested Kind creates instances, derives names, restricts parents to
 * CustomStructure kinds, gates imports by descriptor and exposes a conversion to a reference
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.API;
using BridaNia.Model;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.Commands;
using OSModel = BridaNia.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Common.FeatureManagement;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using ICustomProperty = ServiceStudio.Model.Interfaces.ICustomProperty;

namespace ServiceStudio.Model {
	public partial class CustomStructureAttribute : AbstractReferenceableStructureAttribute, ICustomStructureAttribute, ICustomObject, IParent<CustomProperty>, OSModel.Data.IStructureAttribute, OSModel.Types.IAttribute {
		/// <summary>
		/// Set to true as the last step of OnAfterInit and of OnAfterMerge, so it only becomes true
		/// once custom properties are synchronized and the descriptor has had its Initialize call.
		/// </summary>
		public bool IsInitialized { get; set; }
		/// <summary>
		/// Per-instance cache for Properties, built on first read as the base descriptors followed
		/// by the CustomObjectImplKey descriptor.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// These three static lists are built once for the type and then shared by every instance:
		/// the specific descriptors, the inherited ones, and their ordered concatenation.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		#region ITypeable

		/// <summary>
		/// The delegate reads Metadata on each enumeration, so the wrapper always reflects the
		/// current collection; the second lambda passes elements through unchanged.
		/// </summary>
		ISequence<IMetadata> OSModel.Types.IAttribute.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

		/// <summary>
		/// The model factory receives this attribute as the parent and null as the key.
		/// </summary>
		T OSModel.Types.IAttribute.CreateMetadata<T>(string name, string managedBy) {
			return ModelFactory.Create<T>(this, null, name, managedBy);
		}

		/// <summary>
		/// A null TextResources container is reported as an empty sequence rather than null.
		/// </summary>
		IEnumerable<ITextResource> OSModel.Data.IStructureAttribute.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

		/// <summary>
		/// The enumeration value is converted to a CultureInfo before reaching the instance-level
		/// translation method.
		/// </summary>
		void OSModel.Data.IStructureAttribute.CreateOrUpdateTranslation(OSModel.Enumerations.Culture culture, string id, string value)
			=> CreateOrUpdateTranslation(OSModel.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);

		void OSModel.Data.IStructureAttribute.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			=> CreateOrUpdateTranslationBehavior(id, behavior);

		IProperty ICustomObjectWithType.TypePropertyDescriptor => TypePropertyDescriptor;
		IProperty ICustomStructureAttribute.LengthPropertyDescriptor => LengthPropertyDescriptor;

		/// <summary>
		/// The 'as' cast means any IType that is not an AbstractSerializableType sets Type to null.
		/// </summary>
		void ICustomObjectWithType.SetType(IType type) {
			Type = type as AbstractSerializableType;
		}

		/// <summary>
		/// Builds a composite type whose element kind is fixed to Structure and whose element is
		/// the given structure type.
		/// </summary>
		void ICustomObjectWithType.SetType(OSModel.Plugins.TypeKind type, IStructureType elementType) {
			Type = CustomObjectExtensions.ToAbstractTypeType(OwnerESpace, Type, type, OSModel.Plugins.TypeKind.Structure, elementType);
		}

		/// <summary>
		/// Here the element kind is supplied directly and no structure element type is passed.
		/// </summary>
		void ICustomObjectWithType.SetType(OSModel.Plugins.TypeKind type, OSModel.Plugins.TypeKind elementType) {
			Type = CustomObjectExtensions.ToAbstractTypeType(OwnerESpace, Type, type, elementType, null);
		}

		#endregion //ITypeable

		/// <summary>
		/// Plugin validation runs only when the descriptor resolves, and its messages go through a
		/// ValidationMessageCreator bound to this object; the record-definition check after it runs
		/// in every case.
		/// </summary>
		internal override void InnerVerify(Action<VerifyMessage> addMessage) {
			base.InnerVerify(addMessage);

			var iface = (ICustomObject)this;

			if (iface.GetCustomObjectDescriptor() != null) {
				var validationMessageCreator = new PropertyDescriptors.ValidationMessageCreator(this, addMessage);
				iface.GetCustomObjectDescriptor().Validate(this, validationMessageCreator);
			}

			// Verify attribute records depending on it's base type
			CustomObjectExtensions.ValidateRecordDefinition(this, Type, AbstractStructureAttribute.TypePropertyDescriptor, addMessage);
		}

		#region Custom objects

		void ICustomObject.CustomPropertyChanged(ICustomProperty customProperty) {
			//No need to do anything specific when a custom property changes.
			//This method is here just to abide by the interface declaration.
		}
		PropertyDescriptor ICustomObject.PropertyForCustomEditor => null;

		IEnumerable<Action> ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType) {
			return null;
		}

		#endregion

		/// <summary>
		/// The explicit interface name maps reads to Name and writes to SetName, so the usual
		/// rename path and its notifications apply.
		/// </summary>
		string IModelObjectWithName.Name {
			get {
				return this.Name;
			}
			set {
				this.SetName(value);
			}
		}

		/// <summary>
		/// The name is always required for this element.
		/// </summary>
		public bool NameIsOptional() {
			return false;
		}

		bool ICustomObject.ShouldAutoOpenOnDrop { get { return false; } }

		/// <summary>
		/// Returns ConcreteKind cast to the referenceable kind, so a subclass that overrides
		/// ConcreteKind changes the kind reported here.
		/// </summary>
		public override AbstractReferenceableStructureAttributeKind AbstractReferenceableStructureAttributeKind { get { return (AbstractReferenceableStructureAttributeKind) this.ConcreteKind; } }

		/// <summary>
		/// The base returns the singleton kind for this class.
		/// </summary>
		protected virtual AbstractObjectKind ConcreteKind { get { return AbstractReferenceableStructureAttributeKind<CustomStructureAttribute.Kind>.Instance; } }

		#region CustomObjectImplKey
		/// <summary>
		/// Plugin key backing field; the static getter and setter delegates, assigned in the static
		/// constructor, let the undo system read and restore it.
		/// </summary>
		private Guid _customObjectImplKey;
		private static readonly Func<CustomStructureAttribute, Guid> _customObjectImplKeyGetter;
		private static readonly Action<CustomStructureAttribute, Guid> _customObjectImplKeySetter;

		public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

		/// <summary>
		/// The descriptor reads the value through CustomObjectImplKey and supplies default(Guid) as
		/// its default.
		/// </summary>
		public static readonly PropertyDescriptor<CustomStructureAttribute, Guid> CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<CustomStructureAttribute, Guid>(
			new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, obj => default(Guid), null),
			o => CustomObjectImplKeyPropertyMetadata,
			obj => obj.CustomObjectImplKey,
			null);

		/// <summary>
		/// Does nothing when the value is unchanged. Otherwise, under the write lock, the change
		/// record is created before the field is assigned so it can use the getter delegate to
		/// capture the old value, then OnPropertyUpdate notifies listeners; the finally block
		/// releases the lock even if either step throws.
		/// </summary>
		private void SetCustomObjectImplKey(Guid value, SetReason reason) {
			if (_customObjectImplKey != value) {
				EnterWriteLock();
				try{
					Operations.CreateChangeField<CustomStructureAttribute, Guid>(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
					_customObjectImplKey = value;
					OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Assigns the delegates that SetCustomObjectImplKey hands to the change-tracking call.
		/// </summary>
		static CustomStructureAttribute() {
			_customObjectImplKeyGetter = delegate(CustomStructureAttribute obj){ return obj._customObjectImplKey; };
			_customObjectImplKeySetter = delegate(CustomStructureAttribute obj, Guid val){ obj._customObjectImplKey = val; };
		}

		/// <summary>
		/// The key selects the plugin descriptor; the private setter routes every write through
		/// SetCustomObjectImplKey with the PropertyChanged reason.
		/// </summary>
		public Guid CustomObjectImplKey {
			get { return _customObjectImplKey; }
			private set { SetCustomObjectImplKey(value, SetReason.PropertyChanged); }
		}

		#endregion

		/// <summary>
		/// With no resolvable descriptor the object is always read-only; otherwise either the
		/// descriptor or the base can make it read-only.
		/// </summary>
		public override bool IsReadOnly {
			get {
				return GetCustomObjectDescriptor() == null || GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly;
			}
		}

		/// <summary>
		/// An object whose descriptor does not resolve can always be deleted by the user, whatever
		/// the base decides.
		/// </summary>
		public override bool CanBeUserDeleted {
			get {
				return GetCustomObjectDescriptor() == null || base.CanBeUserDeleted;
			}
		}

		/// <summary>
		/// The cast throws if the parent is not a CustomStructure; Kind.IsAllowedInKind only admits
		/// CustomStructure kinds as parents.
		/// </summary>
		public CustomStructure Parent {
			get { return (CustomStructure)this.GetParent(); }
		}

		/// <summary>
		/// The action receives both the parent and this attribute, typed as
		/// CustomStructureAttribute.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action) {
			action.Execute<CustomStructureAttribute>(Parent, this);
		}

		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) {
			visitor.Visit(this);
		}

		[DebuggerNonUserCode]
		protected sealed override Model.VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
			return visitor.OnEnter(this);
		}

		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
			visitor.OnExit(this);
		}

		#region Property Descriptors

		/// <summary>
		/// Computed on first access and then reused; ToArray makes the cached value a fixed
		/// snapshot.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties {
			get {
				if (properties == null) {
					properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { CustomObjectImplKeyPropertyDescriptor }).ToArray();
				}
				return properties;
			}
		}
		/// <summary>
		/// The key descriptor is matched by name before the base lookup.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name) {
			if (name == CustomObjectImplKeyPropertyDescriptor.Name) {
				return CustomObjectImplKeyPropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		/// <summary>
		/// Accepts any type and returns it unchanged.
		/// </summary>
		public AbstractType FilterValidType(AbstractType type) {
			return type;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The parent must implement IParent&lt;CustomStructureAttribute&gt; or the cast throws,
		/// and the descriptor must be non-null because its Guid is read; it chains to the
		/// constructor that also runs OnAfterInit.
		/// </summary>
		protected CustomStructureAttribute(AbstractObject parent, ObjectKey key, string name, PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
			: this((IParent<CustomStructureAttribute>)parent, key, name, customObjectDescriptor.GetGuid()) {
		}

		#endregion

		PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata => CustomObjectImplKeyPropertyMetadata;

		/// <summary>
		/// Looks up the plugin on every call instead of caching it. Callers treat a null result as
		/// the plugin being unavailable.
		/// </summary>
		public PluginAPI.Descriptors.CustomObjectDescriptor GetCustomObjectDescriptor() {
			return PluginAPI.PluginProvider.GetImplementation(this.CustomObjectImplKey);
		}

		/// <summary>
		/// Exposes the children through the interface type without copying them.
		/// </summary>
		public IEnumerable<ICustomProperty> GetCustomProperties() {
			return CustomProperties.Cast<ICustomProperty>();
		}

		/// <summary>
		/// Every element must be a CustomProperty, or the Cast throws when the sequence is
		/// enumerated.
		/// </summary>
		public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList) {
			CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
		}

		IModelObject IModelObject.GetParent() {
			return GetParent();
		}

		#region Interface ICommandTarget

		/// <summary>
		/// The descriptor hears about renames except when the reason is Merge, so merged names are
		/// applied without plugin side effects.
		/// </summary>
		protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason) {
			base.OnBeforeNameChange(oldName, newName, reason);

			if (this.GetCustomObjectDescriptor() != null && reason != SetReason.Merge) {
				this.GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
			}
		}

		#endregion

		/// <summary>
		/// Skipped for objects created during the current command. Depending on the descriptor's
		/// flags, it invalidates the verify cache of the direct custom-object children and their
		/// properties, and of this object's own custom properties, so their next verification is
		/// not served from stale cached results.
		/// </summary>
		protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
			base.OnAfterCollectionUpdate(collection, reason);

			if (!this.CreatedDuringCurrentCommand && this.GetCustomObjectDescriptor() != null) {
				if (this.GetCustomObjectDescriptor().GetHasDependentChilds()) {
					this.DirectChildren.OfType<ICustomObject>().Apply(child => {
						child.AsAbstractObject.InvalidateSelfVerifyCache();
						child.GetCustomProperties().Apply(property => property.AsAbstractObject.InvalidateSelfVerifyCache());
					});
				}
				if (this.GetCustomObjectDescriptor().GetHasDependentProperties()) {
					this.CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
				}
			}
		}

		/// <summary>
		/// Brings the order of the custom properties in line with the matched foreign object, which
		/// must be a CustomStructureAttribute. ChildMoved is raised only when MergeOrderWith
		/// reports that it changed something.
		/// </summary>
		internal override void MergeSequencesOrder() {
			base.MergeSequencesOrder();

			CustomStructureAttribute match = (CustomStructureAttribute) this.Match.ForeignObject;
			if (!this.Match.SkipProperty(CollectionIndex.CustomProperties) && this.CustomProperties != null && this.CustomProperties.MergeOrderWith(match.CustomProperties)) {
				OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}
		}

		#region GetIcon
		/// <summary>
		/// The descriptor icon wins when there is one; a missing descriptor or a null icon falls
		/// back to the base icon.
		/// </summary>
		protected override Icon InnerGetIcon() {
			var customObjIcon = this.GetCustomObjectDescriptor()?.GetIcon();
			if (customObjIcon != null) {
				return customObjIcon.ToIcon();
			} else {
				return base.InnerGetIcon();
			}
		}
		#endregion

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			if (typeof(Type) == typeof(CustomProperty)) {
				yield return CustomPropertiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
				yield return AbstractReferenceableStructureAttribute.MetadataCollectionMetadata;
				yield return CustomPropertiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)
				|| typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)
				|| typeof(Type) == typeof(Interfaces.IReferenceableElement)) {
				yield return CustomPropertiesCollectionMetadata;
			} else {
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			return GetCollectionsThatMayHaveChildrenOfType<Type>();
		}

		/// <summary>
		/// Yields the six child collections in a fixed order, with text resources first and default
		/// value last.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections {
			get {
				yield return CustomStructureAttribute.TextResourcesCollectionMetadata;
				yield return CustomStructureAttribute.CustomPropertiesCollectionMetadata;
				yield return CustomStructureAttribute.MetadataCollectionMetadata;
				yield return CustomStructureAttribute.LengthCollectionMetadata;
				yield return CustomStructureAttribute.DecimalsCollectionMetadata;
				yield return CustomStructureAttribute.DefaultValueCollectionMetadata;
			}
		}

		/// <summary>
		/// Only the CustomProperty kind is accepted in the custom properties collection, and only
		/// if that kind also allows this object as its parent.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			if (collectionIndex == CollectionIndex.CustomProperties) {
				return childKind == AbstractObjectKind<CustomProperty.Kind>.Instance && childKind.IsAllowedIn(this);
			} else {
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}

		#region Child handling

		/// <summary>
		/// Returns the backing field directly; skipUnloadedObjects has no effect on this
		/// collection.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			if (collectionIndex == CollectionIndex.CustomProperties) {
				return this._customProperties;
			} else {
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}

		/// <summary>
		/// Worked case for the branch below: with two system properties preloaded and a capacity of
		/// 5, the new sequence is sized 7 and the two are copied in first, so the loader appends
		/// its five children after them. The early return keeps the base from reinitializing this
		/// collection.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			if (collectionIndex == CollectionIndex.CustomProperties) {
				//The read-only flag is usually copied from somebody, unless the collection cannot be read-only, in which case it's 
				// false. AbstractObject.CalculateIsReadOnlyUsingCollections may use this flag to decide the value for IsReadOnly,
				// and we cannot set the read-only flag after load.
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					_customProperties.IsReadOnly.MustBeTrue();
				} else {
					(_customProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
		
				//When a model object is instantiated from scratch (e.g., when loading), its collections are empty because Collections.Empty^
				// returns an empty collection that does not support add operations. During load, however, these collections are replaced by
				// new ones with capacity for the appropriate number of children (e.g., loader.LoadChildren). For objects instantiated using
				// Collections.Empty, a new collection with initial size is simply created.
				//Note that, if the collection is not empty, there *are* system child objects (by memory layout) that are added on construction
				// to the collection at hand. These must be transferred to a new collection of sufficient size so the loader can continue to
				// perform add operations to the new collection. Otherwise, by overwriting the collection variable entirely, loaded objects would
				// be added to a temporary collection without padding.
				//In practice, the only collections that can be preloaded with objects are CustomProperty child collections.
				if (_customProperties.IsEmpty()) {
					_customProperties = this.CreateSSSequence<CustomProperty>(CustomPropertiesCollectionMetadata, capacity);
				} else {
					//Only system child objects can be present at this point.
					_customProperties.All(x => x.FromSystemStructure).MustBeTrue();
	
					ISSSequence<CustomProperty> previous = _customProperties;
					_customProperties = this.CreateSSSequence<CustomProperty>(CustomPropertiesCollectionMetadata, capacity + previous.Count);
					_customProperties.AddAll(previous);
				}
				return;
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

		/// <summary>
		/// Answers for custom properties from the live sequence; other collections are left to the
		/// base.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if (collectionIndex == CollectionIndex.CustomProperties) {
				return this.CustomProperties.IsEmpty();
			} else {
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}

		#region Interface IParent

		/// <summary>
		/// Initialize swaps the empty placeholder sequence for a real one before the add, and the
		/// add result is checked. Both run inside the scope-cache change wrapper, and the
		/// child-added and collection-update notifications fire only after the child is in place.
		/// </summary>
		void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading) {
			this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				this.CustomProperties = this.CustomProperties.Initialize(this, CustomPropertiesCollectionMetadata);
				this.CustomProperties.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		/// <summary>
		/// The index is found and checked before removal because OnAfterChildRemoved needs the
		/// child's former position; the collection update is raised before that callback.
		/// </summary>
		void IParent<CustomProperty>.RemoveChild(CustomProperty child) {
			int indexInParent = CustomProperties.IndexOf(child).AndCheckResult();
			this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => this.CustomProperties.RemoveAt(indexInParent));
			OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// A change inside a child is forwarded as a ChildUpdated collection update carrying the
		/// original metadata, and only then reported through OnAfterChildUpdated.
		/// </summary>
		void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// All CustomProperty children live in the same collection, so the child argument does not
		/// affect the result.
		/// </summary>
		CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child) {
			return CustomPropertiesCollectionMetadata;
		}

		ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child) {
			return CustomProperties;
		}

		/// <summary>
		/// The CustomProperty kind maps to its collection; every other kind is resolved by the
		/// base.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if (kind == AbstractObjectKind<CustomProperty.Kind>.Instance) {
				return CustomPropertiesCollectionMetadata;
			} else {
				return base.GetChildCollectionMetadataForKind(kind);
			}
		}

		#endregion

		#endregion

		#region CustomProperty

		/// <summary>
		/// Starts as the empty placeholder sequence, which does not accept adds; load or AddChild
		/// replaces it with a real sequence.
		/// </summary>
		private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
		private static readonly Func<CustomStructureAttribute, ISSSequence<CustomProperty>> _customPropertiesGetter = (obj)=> (obj)._customProperties;
		private static readonly Action<CustomStructureAttribute, ISSSequence<CustomProperty>> _customPropertiesSetter = (obj, val)=> (obj)._customProperties = val;
		/// <summary>
		/// The setter records an undo change and replaces the field only when a different sequence
		/// instance is assigned; adds and removes inside the same sequence do not pass through
		/// here.
		/// </summary>
		public ISSSequence<CustomProperty> CustomProperties {
			get { return _customProperties; }
			private set {
				if (!ReferenceEquals(_customProperties, value)) {
					Operations.CreateChangeField<CustomStructureAttribute, ISSSequence<CustomProperty>>(this, _customPropertiesGetter, _customPropertiesSetter);
					_customProperties = value;
				}
			}
		}

		public static readonly CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomProperties, "Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);

		#endregion //CustomProperty

		#region Initialize

		/// <summary>
		/// Marks the object initialized after merge; synchronizing custom properties for merged
		/// objects is handled in InnerRefreshState when the reason is MergedObject.
		/// </summary>
		public override void OnAfterMerge() {
			base.OnAfterMerge();
			IsInitialized = true;
		}

		/// <summary>
		/// Custom properties are synchronized before the descriptor's Initialize, so the plugin
		/// sees the full property set; IsInitialized is set only after both steps.
		/// </summary>
		public override void OnAfterInit() {
			base.OnAfterInit();
			this.SynchronizeCustomProperties(true);

			if (this.GetCustomObjectDescriptor() != null) {
				this.GetCustomObjectDescriptor().Initialize(this);
			}

			IsInitialized = true;
		}

		#endregion //Initialize

		#region Constructors

		/// <summary>
		/// Used by the loader and by merge. If a descriptor is given, its Guid becomes the key;
		/// otherwise the key keeps its default until LoadCriticalPropertyAttributes or a merge
		/// assigns it. OnAfterInit is not run here.
		/// </summary>
		protected CustomStructureAttribute(ObjectKey key, PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = null)
			: base(key) {

			this._customProperties = Collections.EmptySequence<CustomProperty>();

			if (customObjectDescriptor != null) {
				_customObjectImplKey = customObjectDescriptor.GetGuid();
			}
		}

		/// <summary>
		/// Sets the key and runs OnAfterInit under the write lock, so a newly created attribute is
		/// synchronized and initialized by its plugin before anything else can reach it; the lock
		/// is released even if initialization throws.
		/// </summary>
		[ModelAPIConstructor]
		internal CustomStructureAttribute(IParent<CustomStructureAttribute> parent, ObjectKey key, string name, Guid customObjectImplKey)
			: base(parent.AsAbstractObject, key, name) {

			this._customProperties = Collections.EmptySequence<CustomProperty>();
			EnterWriteLock();
			try {
				_customObjectImplKey = customObjectImplKey;
				OnAfterInit();
			} finally {
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Reads the key and then the custom properties, the same order in which Serialize writes
		/// them; a null sequence is replaced with the empty placeholder so CustomProperties is
		/// never null.
		/// </summary>
		public CustomStructureAttribute(IUndoDeserializer reader)
			: base(reader) {

			this._customProperties = Collections.EmptySequence<CustomProperty>();
			reader.Read(out _customObjectImplKey);

			reader.Read(out _customProperties);

			if (_customProperties == null){
				_customProperties = Collections.EmptySequence<CustomProperty>();
			}
		}

		#endregion //Constructors

		#region Serialization

		/// <summary>
		/// Each field is written only if the writer asks for its metadata, key first and then the
		/// children.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata)) writer.Write(_customObjectImplKey);
			if (writer.ShouldSerialize(CustomStructureAttribute.CustomPropertiesCollectionMetadata)){writer.Write(CustomProperties);}	
		}

		#region Load

		/// <summary>
		/// Reads the plugin key from XML; until this runs on a loader-created instance,
		/// GetCustomObjectDescriptor has no key to resolve.
		/// </summary>
		public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
			base.LoadCriticalPropertyAttributes(loader);
			_customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
		}

		#endregion //Load

		#region Save

		/// <summary>
		/// The key is written as an XML attribute only when the saver selects its metadata.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata)) {
				saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, _customObjectImplKey);
			}
		}

		/// <summary>
		/// Custom property children are loaded after the base children and only when the loader
		/// asks for that collection.
		/// </summary>
		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.CustomProperties);

		}

		/// <summary>
		/// Passes the current count so the saver knows how many custom property children to write.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) saver.SaveChildren(this, CustomPropertiesCollectionMetadata, this.CustomProperties, this.CustomProperties.Count);

		}

		#endregion //Save

		#endregion //Serialization

		#region Callbacks

		/// <summary>
		/// Gives the plugin its OnDelete call when deletion starts; skipped when no descriptor
		/// resolves.
		/// </summary>
		protected override void OnStartingToDelete() {
			base.OnStartingToDelete();

			if (this.GetCustomObjectDescriptor() != null) {
				this.GetCustomObjectDescriptor().OnDelete(this);
			}
		}

		/// <summary>
		/// Gives the plugin its OnBeforeDelete call, again only when a descriptor resolves.
		/// </summary>
		protected override void OnBeforeDelete() {
			base.OnBeforeDelete();

			if (this.GetCustomObjectDescriptor() != null) {
				this.GetCustomObjectDescriptor().OnBeforeDelete(this);
			}
		}

		#endregion //Callbacks

		#region Merge

		/// <summary>
		/// Fires the update notification for the key only if the merge actually set it.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);

			if (wasSet(CustomObjectImplKeyPropertyMetadata)) OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
		}

		/// <summary>
		/// A key that merge skips is added to skippedProperties; otherwise the foreign key is
		/// copied using the Merge reason, which goes through the same undo-recording setter as a
		/// user edit.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			CustomStructureAttribute match = (CustomStructureAttribute) this.Match.ForeignObject;
			if (this.Match.SkipProperty(CustomObjectImplKeyPropertyMetadata)) {
				skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
			} else {
				SetCustomObjectImplKey(match.CustomObjectImplKey, SetReason.Merge);
			}
		}
		#endregion //Merge

		#region Scope Entry

		#region GetScopeEntry()

		/// <summary>Returns a new object that gives access to each of the members in the scope of another programmatic entity, according to the declaration scope rules.</summary>
		/// <param name="parent">The parent entry to include on the new entry.</param>
		/// <param name="context">The context where the new entry is to be inserted.</param>
		/// <returns>A <see cref="AbstractReferenceableStructureAttributeScopeEntry"/> object that represents the declarable entries in this variable.</returns>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return new CustomStructureAttributeScopeEntry(parent, context, this);
		}

		/// <summary>
		/// Builds the cache that holds this attribute's top-level scope entries.
		/// </summary>
		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new CustomStructureAttributeScopeCache(this);
		}

		#endregion // GetScopeEntry()

		#endregion

		#region [Refresh]
		/// <summary>
		/// All plugin work is skipped when no descriptor resolves. Otherwise dependent verify
		/// caches are cleared, imports and merges resynchronize custom properties, and for each
		/// built-in custom property whose real descriptor was set, the plugin receives the current
		/// value; the base refresh runs last.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			if (this.GetCustomObjectDescriptor() != null) {
				if(this.GetCustomObjectDescriptor().GetHasDependentProperties()){
					this.CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
				}

				// If the object is imported or merged, need to synchronize custom properties
				// - New properties will be added
				// - Deleted properties will be removed
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
					this.SynchronizeCustomProperties(true);
				}
			
				// If any builtin property changes, call OnPropertyUpdate
				foreach (CustomProperty property in CustomProperties.Where(p => p.IsBuiltInProperty)) {
					var propDescriptor = property.GetBuiltInPropertyRealDescriptor();
					if (propDescriptor != null && wasSet(propDescriptor.GetMetadata(this))) {
						GetCustomObjectDescriptor().OnPropertyUpdate(this, property.Property, propDescriptor.GetValue(this), reason.ToUpdateReason());
					}
				}
			}
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
		}
		#endregion

		#region TypeBasedObject implementation

		/// <summary>
		/// A custom property with the requested name takes priority over a built-in property;
		/// SingleOrDefault throws InvalidOperationException if two custom properties share that
		/// name.
		/// </summary>
		public override object GetPropertyValue(string propertyName) {
			CustomProperty prop = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
			if (prop != null) {
				return prop.EffectiveValue;
			} else {
				return base.GetPropertyValue(propertyName);
			}
		}

		/// <summary>
		/// Writes go to the matching custom property's EffectiveValue; if none matches, the base
		/// handles the name.
		/// </summary>
		public override void SetPropertyValue(string propertyName, object value) {
			CustomProperty prop = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
			if (prop != null) {
				prop.EffectiveValue = value;
			} else {
				base.SetPropertyValue(propertyName, value);
			}
		}

		#endregion //TypeBasedObject implementation

		#region Default CustomProperty

		/// <summary>
		/// Returns the default property since it may be stored as a free property instead of default property.</summary>
		/// <value>The default property or <c>null</c> if there is no default property.</value>
		public CustomProperty DefaultCustomProperty {
			// Matches the name the descriptor reports for this object; the result is null when
			// there is no descriptor or no custom property has that name.
			get {
				if (this.GetCustomObjectDescriptor() != null) {
					return CustomProperties.SingleOrDefault(p => p.Name == this.GetCustomObjectDescriptor().GetDefaultPropertyName(this));
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// Exposes the default custom property's EffectiveValue descriptor, or null when
		/// DefaultCustomProperty finds nothing.
		/// </summary>
		protected override PropertyDescriptor InnerDefaultProperty {
			get {
				CustomProperty customProperty = DefaultCustomProperty;
				if (customProperty != null) {
					return ((ICustomProperty)customProperty).EffectiveValuePropertyDescriptor;
				} else {
					return null;
				}
			}
		}

		#endregion

		#region Property Collections

		/// <summary>
		/// Built lazily on first access: the key descriptor plus a wrapper that presents the custom
		/// property children as one property.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if (specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor> {
						CustomObjectImplKeyPropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, "CustomProperties"),
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Built once under a lock on the type: six inherited descriptors plus the two specific
		/// ones give eight entries, which CustomizePropertiesOrder then reorders before the shared
		/// list is cached.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				lock (typeof(CustomStructureAttribute)) {
					if (inheritedProperties == null) {
						inheritedProperties = new List<IPropertyDescriptor> {
							AbstractAttribute.DescriptionPropertyDescriptor,
							AbstractStructureAttribute.NamePropertyDescriptor,
							AbstractStructureAttribute.LabelPropertyDescriptor,
							AbstractStructureAttribute.TypePropertyDescriptor,
							AbstractAttribute.LengthPropertyDescriptor,
							AbstractAttribute.DecimalsPropertyDescriptor,
						};
					}
					if (propertyCollection == null) {
						propertyCollection = new List<IPropertyDescriptor>(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}

		#endregion

		#region OnChildUpdate

		/// <summary>
		/// A change to the custom properties collection is detected by reference and clears the
		/// verify cache of every direct CustomProperty child.
		/// </summary>
		protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
			base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
			if (ReferenceEquals(metadata,CustomPropertiesCollectionMetadata)) {
				this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
			}
		}

		#endregion

		/// <summary>
		/// Forwards to the protected virtual hook.
		/// </summary>
		void ICustomObject.AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PluginAPI.Descriptors.Properties.Property> addUsage) {
			AddModelFeaturesUsages(addUsage);
		}

		/// <summary>
		/// Records no feature usages here; subclasses can override it to report theirs.
		/// </summary>
		protected virtual void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PluginAPI.Descriptors.Properties.Property> addUsage) {
		}

		#region Kind

		/// <summary>
		/// Creating a kind registers it with the custom-object extensions.
		/// </summary>
		public class Kind : AbstractReferenceableStructureAttributeKind<Kind>, ICustomObjectKind, PluginAPI.IDiscoverable {
			public Kind() {
				CustomObjectExtensions.RegisterKind(this);
			}

			/// <summary>
			/// The base kind has no descriptor; a kind that supplies one changes
			/// MostGeneralCustomObjectKind and the name that the descriptor-based paths produce.
			/// </summary>
			public virtual PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { get { return null; } }

			/// <summary>
			/// Combines the fixed prefix with ConcreteClassTagName, which the base kind leaves
			/// null.
			/// </summary>
			public sealed override string TagName { get { return BridaNia.Model.Implementation.TagNameExtensions.FormatTagName("CustomStructureAttribute", ConcreteClassTagName); } }
			
			public virtual Type ConcreteInterfaceType { get { return null; } }
			
			protected virtual string ConcreteClassTagName { get { return null; } }

			public bool IsReferenceObjectKind { get { return false; } }

			/// <summary>
			/// When a descriptor exists, returns the kind derived from the descriptor's object
			/// type, using its reference variant for reference kinds; the base kind has no
			/// descriptor and returns itself.
			/// </summary>
			public ICustomObjectKind MostGeneralCustomObjectKind { get {
					var concreteObjectKind = (ICustomObjectKind)this;
					if (concreteObjectKind != null && concreteObjectKind.Descriptor != null) {
						return (ICustomObjectKind)(concreteObjectKind.IsReferenceObjectKind ? concreteObjectKind.Descriptor.GetObjectType().ToReferenceObjectKind() : concreteObjectKind.Descriptor.GetObjectType().ToObjectKind());
					}
					return this;
				} }
		
			/// <summary>
			/// The kind that ConcreteConversions targets when converting to a reference attribute.
			/// </summary>
			public virtual AbstractObjectKind ReferenceObjectKind { get { return ServiceStudio.Model.AbstractStructureAttributeKind<Model.ReferenceStructureAttribute.Kind>.Instance; }
			}

			public override string DisplayName { get { return "Structure Attribute"; } }

			public override bool ExcludeFromAutoDoc { get { return true; } }

			#region Merge

			//If an C.O. is being renamed (and optionally re-parented) then we should not supply the Descriptor anymore
			//to the constructor so that it uses the default behaviour of CustomObject and not of the given custom object Descriptor
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new CustomStructureAttribute(key);
			}

			/// <summary>
			/// Merge also creates instances without a descriptor, using the same constructor as the
			/// loader.
			/// </summary>
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new CustomStructureAttribute(key);
			}

			#endregion

			#region Parent

			/// <summary>
			/// Besides the base rules, the parent must be a CustomStructure kind.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				return BaseIsAllowedInKind(parentKind)
					&& parentKind is CustomStructure.Kind;
			}
			#endregion

			/// <summary>
			/// The custom-object additional data is set after the base data for the same object.
			/// </summary>
			protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
				base.SetAdditionalData(self, additionalDataSetter, forReference);
				((ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
			}

			/// <summary>
			/// An empty name becomes the descriptor's default name with "1" appended, so
			/// "Attribute" gives "Attribute1"; if that default is also empty the name stays empty.
			/// If the descriptor maps to this base kind the object is built here; otherwise
			/// creation is passed to the concrete kind.
			/// </summary>
			public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
				if (name.IsEmpty()) {
					name = customObjectDescriptor.GetDefaultName();
					if (!name.IsEmpty()) {
						name += "1";
					}
				}
				var concreteObjectKind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();
				if (concreteObjectKind == AbstractReferenceableStructureAttributeKind<CustomStructureAttribute.Kind>.Instance) {
					return new CustomStructureAttribute(parent, null, name, customObjectDescriptor);
				} else {
					return concreteObjectKind.CreateInstanceInParent(parent, name, customObjectDescriptor);
				}	
			}

			/// <summary>
			/// Import as a root requires a resolvable descriptor that allows copy and paste, as
			/// well as the base rules.
			/// </summary>
			public override bool CanBeRootOfImport(AbstractObject self) {
				PluginAPI.Descriptors.CustomObjectDescriptor descriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
				return descriptor != null
					&& descriptor.AllowsCopyPaste()
					&& base.CanBeRootOfImport(self);
			}

			/// <summary>
			/// After the base check, a child that carries "CustomObject" additional data is
			/// accepted only if its descriptor exists and its parent descriptor is this object's
			/// descriptor; children without that data pass.
			/// </summary>
			public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter) {
				if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter)) {
					return false;
				}

				CustomObjectAdditionalData customObjectAdditionalData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
				if (customObjectAdditionalData != null) {
					PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = customObjectAdditionalData.CustomObjectDescriptor;
					if (customObjectDescriptor == null || customObjectDescriptor.GetParent() != ((ICustomObject)self).GetCustomObjectDescriptor()) {
						return false;
					}
				}

				return true;
			}

			AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind { get { return this; } }
			#region GetDefaultName, GetDisplayName

			/// <summary>
			/// Uses the descriptor's default name; a missing descriptor or an empty name falls back
			/// to the base.
			/// </summary>
			public override string GetDefaultName(AbstractObject obj) {
				string defaultName = null;
				PluginAPI.Descriptors.CustomObjectDescriptor descriptor = ((ICustomObject)obj).GetCustomObjectDescriptor();
				if (descriptor != null) {
					defaultName = descriptor.GetDefaultName();
				}
				if (defaultName.IsEmpty()) {
					defaultName = base.GetDefaultName(obj);
				}
				return defaultName;
			}
			/// <summary>
			/// Uses the descriptor's display name for this object; a missing descriptor or an empty
			/// name falls back to the base.
			/// </summary>
			public override string GetDisplayName(AbstractObject obj) {
				string displayName = null;
				ICustomObject customObject = (ICustomObject)obj;
				PluginAPI.Descriptors.CustomObjectDescriptor descriptor = customObject.GetCustomObjectDescriptor();
				if (descriptor != null) {
					displayName = descriptor.GetDisplayName(customObject);
				}
				if (displayName.IsEmpty()) {
					displayName = base.GetDisplayName(obj);
				}
				return displayName;
			}
			#endregion
			public override bool IsSoftwareUnit { get { return true; } }

			public override string DocName { get { return "Attribute"; } }
			public override bool DocSummary { get { return true; } }

			#region Conversion methods

			/// <summary>
			/// Yields one conversion, from this kind to ReferenceObjectKind, built per kind
			/// instance so subclass kinds keep their own source and target.
			/// </summary>
			public IEnumerable<IKindConversion> ConcreteConversions { get {
					yield return new Concrete_FromCustomStructureAttributeToReferenceStructureAttributeConversion(this, this.ReferenceObjectKind);
				} }

			#endregion //Conversion methods

			public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.StructureClass; } }

			#region Defaults

			/// <summary>
			/// Default descriptor and metadata pairs, fifteen in all, ending with the plugin key.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
			    yield return Pair.Create((PropertyDescriptor)AbstractAttribute.DescriptionPropertyDescriptor,AbstractAttribute.DescriptionPropertyMetadataDefault);
			    yield return Pair.Create((PropertyDescriptor)AbstractStructureAttribute.NamePropertyDescriptor,AbstractStructureAttribute.NamePropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractStructureAttribute.LabelPropertyDescriptor,AbstractStructureAttribute.LabelPropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractStructureAttribute.TypePropertyDescriptor,AbstractStructureAttribute.TypePropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractAttribute.LengthPropertyDescriptor,AbstractAttribute.LengthPropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractAttribute.DecimalsPropertyDescriptor,AbstractAttribute.DecimalsPropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractAttribute.IsMandatoryPropertyDescriptor,AbstractAttribute.IsMandatoryPropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractAttribute.DefaultValuePropertyDescriptor,AbstractAttribute.DefaultValuePropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractStructureAttribute.NameInJSONPropertyDescriptor,AbstractStructureAttribute.NameInJSONPropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStructureAttribute.CreatedByPropertyDescriptor,AbstractReferenceableStructureAttribute.CreatedByPropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStructureAttribute.LastModifiedByPropertyDescriptor,AbstractReferenceableStructureAttribute.LastModifiedByPropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStructureAttribute.LastModifiedDatePropertyDescriptor,AbstractReferenceableStructureAttribute.LastModifiedDatePropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStructureAttribute.LastMergedByPropertyDescriptor,AbstractReferenceableStructureAttribute.LastMergedByPropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)AbstractReferenceableStructureAttribute.LastMergedDatePropertyDescriptor,AbstractReferenceableStructureAttribute.LastMergedDatePropertyMetadata);
			    yield return Pair.Create((PropertyDescriptor)CustomStructureAttribute.CustomObjectImplKeyPropertyDescriptor,CustomStructureAttribute.CustomObjectImplKeyPropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				
				// This kind declares no runtime properties.
				get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
			}

			/// <summary>
			/// Default child collections: metadata first, then custom properties.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get {
				yield return AbstractReferenceableStructureAttribute.MetadataCollectionMetadata;
				yield return CustomStructureAttribute.CustomPropertiesCollectionMetadata;
				}
			}

			#endregion Defaults
		}
		#endregion

		#region Conversions

		/// <summary>
		/// Carries the source and target kinds it was constructed with instead of fixed singletons,
		/// so each Kind instance gets its own conversion.
		/// </summary>
		private class Concrete_FromCustomStructureAttributeToReferenceStructureAttributeConversion : FromCustomStructureAttributeToReferenceStructureAttributeConversion {
			internal AbstractObjectKind targetKind;
			internal AbstractObjectKind sourceKind;
			public Concrete_FromCustomStructureAttributeToReferenceStructureAttributeConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind) {
				this.sourceKind = sourceKind;
				this.targetKind = targetKind;
			}
			internal override bool IsSingleton { get { return false; } }
			public override AbstractObjectKind SourceKind { get { return this.sourceKind; } }
			public override AbstractObjectKind TargetKind { get { return this.targetKind; } }
		}

		/// <summary>
		/// The general conversion pins its source to the base custom attribute kind and its target
		/// to the reference structure attribute kind.
		/// </summary>
		public class FromCustomStructureAttributeToReferenceStructureAttributeConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromCustomStructureAttributeToReferenceStructureAttributeConversion> {
			public override AbstractObjectKind SourceKind { get { return AbstractReferenceableStructureAttributeKind<CustomStructureAttribute.Kind>.Instance; } }
			public override AbstractObjectKind TargetKind { get { return AbstractStructureAttributeKind<ReferenceStructureAttribute.Kind>.Instance; } }
		}

		#endregion
	}

	#region Scope Cache Implementation
	public partial class CustomStructureAttribute {

		/// <summary>
		/// Scope cache that adds only the entries the base cache defines.
		/// </summary>
		private class CustomStructureAttributeScopeCache : AbstractReferenceableStructureAttribute.AbstractReferenceableStructureAttributeScopeCache {

			private CustomStructureAttribute Owner { get { return (CustomStructureAttribute) owner; } }

			public CustomStructureAttributeScopeCache(CustomStructureAttribute owner)
				:base(owner) {
			}
		
			protected override void AddEntries() {
				// add the entries in the cache
				base.AddEntries();
			}
		
		} //of class CustomStructureAttributeScopeCache
	} //of CustomStructureAttribute
	#endregion // Scope Cache Implementation

	#region Scope Entry Implementation
	public partial class CustomStructureAttribute {

		/// <summary>
		/// Scope entry that passes its parent, context and owning attribute to the base entry
		/// unchanged.
		/// </summary>
		private class CustomStructureAttributeScopeEntry : AbstractReferenceableStructureAttribute.AbstractReferenceableStructureAttributeScopeEntry {

			private CustomStructureAttribute Owner { get { return (CustomStructureAttribute)this.OwnerObject; } }

			public CustomStructureAttributeScopeEntry(ScopeEntry parent, AbstractObject context, CustomStructureAttribute owner)
				: base(parent, context, owner) {
			}
		} //of class CustomStructureAttributeScopeEntry
	} //of class CustomStructureAttribute
	#endregion
}
