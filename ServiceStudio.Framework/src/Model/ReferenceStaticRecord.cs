/*
 * Models a record that belongs to a ReferenceEntity parent and carries an icon image, an original
 * object key and a child collection of ReferenceStaticRecordAttributeValue objects. Property
 * writes go through private setters that take the object's write lock, record the field change
 * through Operations.CreateChangeField and then raise a property update; merging reuses the same
 * setters. The attribute value collection starts as an empty placeholder. It is swapped for a
 * collection owned by this record either during XML load or on the first added child. Whether the
 * record is unused is computed on demand from its referers and cached until a referer is added or
 * removed. Binary serialization writes fields in a fixed order that the IUndoDeserializer
 * constructor reads back in the same order.
 */
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using BridaNia.Internal.Db;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using MetaModelFeatures = BridaNia.MetaModel.ModelFeatures;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
namespace ServiceStudio.Model {
	/// <summary>
	///   A reference element that represents a static record in the Aggregate </summary>
	public sealed partial class ReferenceStaticRecord : AbstractStaticRecord, BridaNia.Model.Data.IRecordSignature, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IReferenceElementWithUsage, Interfaces.IParent<ReferenceStaticRecordAttributeValue> {
		/// <summary>
		/// Cached effective icon. It is reset to Icon.Empty whenever Image changes, so the Icon
		/// getter recomputes it through GetEffectiveIcon.
		/// </summary>
		private Icon icon;
		private byte[] _image;
		private ObjectKey _originalKey;
		/// <summary>
		/// Null means the value was never computed or has been invalidated. IsUnused fills it
		/// lazily and ClearUnused resets it to null.
		/// </summary>
		private bool? _isUnused;
		/// <summary>
		/// Starts as an empty placeholder. AddChild or InitializeCollectionDuringLoad replace it
		/// with a collection owned by this record.
		/// </summary>
		private ISSCollection<ReferenceStaticRecordAttributeValue> _attributeValues = Collections.EmptyCollection<ReferenceStaticRecordAttributeValue>();
		/// <summary>
		/// Per-instance cache of the base descriptors followed by Image and OriginalKey, built on
		/// the first read of Properties.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static and therefore shared by every instance of this class; built on the first access
		/// of SpecificPropertyCollection.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		/// <summary>
		/// Built under a lock on the type by PropertyCollection from inheritedProperties followed
		/// by specificProperties, then reordered by CustomizePropertiesOrder.
		/// </summary>
		private static List<IPropertyDescriptor> propertyCollection;

		#region Fields, Properties, Events, Constructors & Destructors

		#region IRecordSignature Members

		/// <summary>
		/// Exposes the raw Image bytes to the signature interface. The value is null when no image
		/// was set or loaded.
		/// </summary>
		byte[] BridaNia.Model.Data.IRecordSignature.Icon {
			get { return Image; }
		}

		/// <summary>
		/// The signature identifier is the record's Name.
		/// </summary>
		string BridaNia.Model.Data.IRecordSignature.Identifier {
			get { return Name; }
		}

		IEnumerable<BridaNia.Model.Data.IRecordAttributeValueSignature> BridaNia.Model.Data.IRecordSignature.AttributeValues {
			// Casting to the non-generic IEnumerable lets OfType filter the children down to those
			// implementing IRecordAttributeValueSignature; any child that does not implement it is
			// left out.
			get { return ((System.Collections.IEnumerable)AttributeValues).OfType<BridaNia.Model.Data.IRecordAttributeValueSignature>(); }
		}

		#endregion

		/// <summary>
		/// Returns the singleton Kind for this class, which holds its tag name, instance factories
		/// and the allowed-parent rule.
		/// </summary>
		public sealed override AbstractStaticRecordKind AbstractStaticRecordKind {
			get { return ServiceStudio.Model.AbstractStaticRecordKind<Kind>.Instance; }
		}

		#region Image property

		/// <summary>
		///   The name of the Image property. </summary>
		internal const string PropertyNameForImage = "Image";

		/// <summary>
		/// These accessors read and write the backing field directly, bypassing SetImage. They are
		/// handed to Operations.CreateChangeField so the change operation can read and restore the
		/// field.
		/// </summary>
		private static readonly Func<ReferenceStaticRecord, byte[]> _imageGetter = obj => obj._image;
		private static readonly Action<ReferenceStaticRecord, byte[]> _imageSetter = (obj, val) => obj._image = val;

		/// <summary>
		/// Identifies the Image property in update events, merge skip checks and save decisions.
		/// The image is saved as an XML element, not as an attribute.
		/// </summary>
		private static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata(
			PropertyNameForImage,
			"Icon",
			false,
			string.Empty,
			false,
			false,
			false,
			false,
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
			null);

		/// <summary>
		/// Icon descriptor shown under the Advanced category with the display name Icon. Its getter
		/// and setter go through the public Image property, so edits made through the descriptor
		/// take the same locked, recorded path as code edits.
		/// </summary>
		private static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceStaticRecord, byte[]> ImagePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.IconPropertyDescriptor<ReferenceStaticRecord>(
			info: new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.Binary,
				name: PropertyNameForImage,
				displayName: "Icon",
				null,
				"Advanced",
				false,
				false,
				false,
				true,
				false,
				false,
				false,
				_ => null,
				null),
			static (ReferenceStaticRecord o) => ImagePropertyMetadata,
			obj => obj.Image,
			(obj, val) => obj.Image = val,
			"Default Icon",
			"Custom Icon");

		public byte[] Image {
			get { return _image; }
			// Public writes pass SetReason.PropertyChanged; merging calls SetImage with
			// SetReason.Merge instead.
			set { SetImage(value, SetReason.PropertyChanged); }
		}

		private void SetImage(byte[] value, SetReason reason) {
			// Arrays are compared by reference. A new array with identical bytes still counts as a
			// change, and assigning the same array instance does nothing.
			if (_image != value) {
				EnterWriteLock();
				try {
					// This must run before the assignment below so the recorded field change
					// captures the previous value. The finally block releases the lock even if the
					// update handler throws.
					Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
					_image = value;
					OnPropertyUpdate(ImagePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region OriginalKey property

		/// <summary>
		///   The name of the OriginalKey property. </summary>
		internal const string PropertyNameForOriginalKey = "OriginalKey";

		/// <summary>
		/// Direct field accessors handed to CreateChangeField by SetOriginalKey, like the Image
		/// pair above.
		/// </summary>
		private static readonly Func<ReferenceStaticRecord, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = obj => obj._originalKey;
		private static readonly Action<ReferenceStaticRecord, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;

		/// <summary>
		/// Identifies OriginalKey in updates, merges and saves. It is written as an XML attribute
		/// and read back in LoadCriticalPropertyAttributes.
		/// </summary>
		private static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata(
			PropertyNameForOriginalKey,
			"OriginalKey",
			true,
			string.Empty,
			true,
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			false,
			false,
			false,
			false,
			false,
			true,
			null);

		/// <summary>
		/// Plain descriptor for OriginalKey with no category. ValidateProperties uses it for the
		/// mandatory check.
		/// </summary>
		private static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceStaticRecord, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceStaticRecord, BridaNia.ObjectKeys.ObjectKey>(
			info: new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.ObjectKey,
				name: PropertyNameForOriginalKey,
				displayName: PropertyNameForOriginalKey,
				null,
				null,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				_ => null,
				null),
			static (ReferenceStaticRecord o) => OriginalKeyPropertyMetadata,
			obj => obj.OriginalKey,
			(obj, val) => obj.OriginalKey = val);

		public BridaNia.ObjectKeys.ObjectKey OriginalKey {
			get { return _originalKey; }
			set { SetOriginalKey(value, SetReason.PropertyChanged); }
		}

		private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason) {
			// Follows the same pattern as SetImage. Nothing happens when the != comparison finds
			// the value unchanged; otherwise the field change is recorded, the field is assigned
			// and the update is raised, all under the write lock.
			if (_originalKey != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
					_originalKey = value;
					OnPropertyUpdate(OriginalKeyPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region IsUnused property

		public bool IsUnused {
			get {
				// The first read after construction or invalidation walks the referers through
				// CalculateIsUnused and caches the result. For example, a record whose only
				// referer is its parent entity reads true.
				if (!_isUnused.HasValue) {
					_isUnused = CalculateIsUnused();
				}
				return _isUnused.Value;
			}
		}

		/// <summary>
		///   The metadata of the IsUnused property. </summary>
		internal static readonly PropertyMetadata IsUnusedPropertyMetadata = new PropertyMetadata(
			"IsUnused",
			"IsUnused",
			false,
			"false",
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			false,
			true,
			true,
			false,
			false,
			false,
			true,
			null
		);
		#endregion
		#endregion

		public override bool SkipValidation {
			get { return true; }
		}
		public override bool IsMergeUnit {
			get { return false; }
		}

		/// <summary>
		/// The cast relies on the parent being a ReferenceEntity, which Kind.IsAllowedInKind
		/// requires of any parent kind.
		/// </summary>
		public ReferenceEntity Parent {
			[DebuggerNonUserCode]
			get { return (ReferenceEntity)GetParent(); }
		}
		ServiceStudio.Model.Interfaces.ITopLevelReferenceElement ServiceStudio.Model.Interfaces.IReferenceElementWithUsage.Parent {
			[DebuggerNonUserCode]
			get { return Parent; }
		}

		PropertyMetadata Interfaces.IReferenceElementWithUsage.IsUnusedPropertyMetadata {
			[DebuggerNonUserCode]
			get { return IsUnusedPropertyMetadata; }
		}

		/// <summary>
		///   Dealing with mutual recursion so we don't have problems with recursive behaviors </summary>
		public sealed override void Execute(ParentDependentAction action) {
			// Double dispatch: the action receives this record, typed as ReferenceStaticRecord,
			// together with its parent.
			action.Execute<ReferenceStaticRecord>(Parent, this);
		}

		#region Visitor accepting

		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) {
			// Selects the visitor overload for ReferenceStaticRecord.
			visitor.Visit(this);
		}

		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
			// Returns the visitor's OnEnter result to the recursive walk that called this hook.
			return visitor.OnEnter(this);
		}

		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
			visitor.OnExit(this);
		}

		#endregion

		public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
			get {
				// Built once per instance. Base properties come first, then Image and OriginalKey
				// in that order.
				if (properties == null) {
					properties = Enumerable.ToArray(base.Properties.Concat(
							new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
								ImagePropertyDescriptor,
								OriginalKeyPropertyDescriptor
							} // end Concat
						)); // end ToArray()
				}
				return properties;
			} // end get Properties
		} // end declaration

		public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
			// Checks this class's two descriptors by name before falling back to the base lookup.
			// For example, "OriginalKey" returns OriginalKeyPropertyDescriptor, and any other name
			// goes to base.GetPropertyByName.
			if (name == ImagePropertyDescriptor.Name) {
				return ImagePropertyDescriptor;
			}
			if (name == OriginalKeyPropertyDescriptor.Name) {
				return OriginalKeyPropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			base.ValidateProperties(addMessage);
			// After the base checks, adds a message through addMessage when the descriptor's
			// mandatory check on OriginalKey fails.
			OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
		}

		/// <summary>
		/// Lets icon customization code reach the Image descriptor through the interface.
		/// </summary>
		ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithCustomizableIcon.ImagePropertyDescriptor {
			[DebuggerNonUserCode]
			get { return ImagePropertyDescriptor; }
		}

		#region ReferenceStaticRecord children

		#region AttributeValues collection
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			// Children typed IIntermediateObject or IReferenceElement can only be in
			// AttributeValues. Any other type yields nothing and is passed to
			// CheckIfTypeIsInTypesForESpaceElementSelector. Because this is an iterator, none of
			// this runs until the result is enumerated.
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return AttributeValuesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				yield return AttributeValuesCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			// Gives the same answers as GetCollectionsThatMayHaveChildrenOfType above.
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return AttributeValuesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				yield return AttributeValuesCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		/// <summary>
		///   The collection of the attributes </summary>
		public ISSCollection<ReferenceStaticRecordAttributeValue> AttributeValues {
			get {
				return _attributeValues;
			}
			// In this class only AddChild assigns through this setter. Replacing the collection
			// instance is recorded through CreateChangeField, while assigning the same instance
			// does nothing.
			private set {
				if (!ReferenceEquals(_attributeValues, value)) {
					Operations.CreateChangeField(this, _attributeValuesGetter, _attributeValuesSetter);
					_attributeValues = value;
				}
			}
		}

		public sealed override IEnumerable<CollectionMetadata> ChildCollections {
			get {
				// AttributeValues is the only child collection of this record.
				yield return AttributeValuesCollectionMetadata;
			}
		}

		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			// Only the ReferenceStaticRecordAttributeValue kind may go in AttributeValues, and
			// that kind must also accept this record as its parent. Other indexes are decided by
			// the base class.
			if (collectionIndex == CollectionIndex.AttributeValues) {
				return
					ReferenceEquals(childKind, ReferenceStaticRecordAttributeValue.Kind.Instance) &&
					childKind.IsAllowedIn(this)
				;
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			if (collectionIndex == CollectionIndex.AttributeValues) {
				// Returns the field itself, which may still be the empty placeholder. For this
				// collection, skipUnloadedObjects has no effect.
				return _attributeValues;
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			if (collectionIndex == CollectionIndex.AttributeValues) {
				//Must be only called once per load from the XML and from an object that shouldn't be already initalized!!
				if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					// With this feature enabled, the collection may already be writable when its
					// index may contain system objects. Otherwise it must still be the read-only
					// placeholder.
					DebugExtensions.MustBeTrue(_attributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects());
				}
				else {
					DebugExtensions.MustBeTrue(_attributeValues.IsReadOnly);
				}
				// For a fresh load, creates a new owned collection sized to the expected number of
				// children.
				if (_attributeValues.IsEmpty()) {
					_attributeValues = Collections.CreateSSCollection<ReferenceStaticRecordAttributeValue>(
						this,
						AttributeValuesCollectionMetadata,
						capacity);
				}
				else {
					// Otherwise every existing entry must come from the system structure. Those
					// entries are carried into a new collection sized for them plus the children
					// about to load. For example, 2 system values and a capacity of 5 give a
					// capacity of 7, with the 2 system values added first.
					DebugExtensions.MustBeTrue(_attributeValues.All(x => x.FromSystemStructure));
					var system = _attributeValues;
					_attributeValues = Collections.CreateSSCollection<ReferenceStaticRecordAttributeValue>(
						this,
						AttributeValuesCollectionMetadata,
						capacity + system.Count);
					_attributeValues.AddAll(system);
				}
			}
			else {
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
		}

		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if (collectionIndex == CollectionIndex.AttributeValues) {
				return AttributeValues.IsEmpty();
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		void Interfaces.IParent<ReferenceStaticRecordAttributeValue>.AddChild(ReferenceStaticRecordAttributeValue child, bool isLazyLoading) {
			// The change runs inside DoModelChangeAffectingScopeCaches. Initialize returns the
			// collection to use, and assigning it back through the private setter records any
			// replacement of the placeholder before the child is added.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				AttributeValues = AttributeValues.Initialize<ReferenceStaticRecordAttributeValue>(
					this,
					AttributeValuesCollectionMetadata);
				// AndCheckResult checks that Add returned true.
				DebugExtensions.AndCheckResult(AttributeValues.Add(child));
			});
			// Notifications fire after the change block: first the child-added hook, then the
			// collection update with ChildCreated.
			OnAfterChildAdded(child);
			OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		void Interfaces.IParent<ReferenceStaticRecordAttributeValue>.RemoveChild(ReferenceStaticRecordAttributeValue child) {
			int index = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				DebugExtensions.AndCheckResult(AttributeValues.Remove(child));
			});
			// The ChildDeleted collection update is raised before OnAfterChildRemoved, the reverse
			// of the order used in AddChild.
			OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, index);
		}

		void Interfaces.IParent<ReferenceStaticRecordAttributeValue>.OnChildUpdate(ReferenceStaticRecordAttributeValue child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			// Forwards a child's property change as a ChildUpdated update on AttributeValues,
			// carrying the original metadata, owner and change-tracking flag.
			OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata Interfaces.IParent<ReferenceStaticRecordAttributeValue>.GetChildCollectionMetadata(ReferenceStaticRecordAttributeValue child) {
			// Every child of this record lives in AttributeValues, so the child argument is not
			// consulted.
			return AttributeValuesCollectionMetadata;
		}

		ISSCollection<ReferenceStaticRecordAttributeValue> Interfaces.IParent<ReferenceStaticRecordAttributeValue>.GetChildCollection(ReferenceStaticRecordAttributeValue child) {
			// Returns the current collection, which is the empty placeholder until a child has
			// been added or loaded.
			return AttributeValues;
		}
		#endregion

		#region Children generic handling

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			// Maps the attribute value kind to its collection; any other kind falls through to the
			// base.
			if (ReferenceEquals(kind, ReferenceStaticRecordAttributeValue.Kind.Instance)) {
				return AttributeValuesCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion

		#endregion

		#region Serialization, Deserialization

		/// <summary>
		/// Casts the entity to its IParent&lt;ReferenceStaticRecord&gt; view and delegates to the
		/// constructor below.
		/// </summary>
		public ReferenceStaticRecord(ReferenceEntity parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
			: this((Interfaces.IParent<ReferenceStaticRecord>)parent, name, originalKey) { }

		public ReferenceStaticRecord(ServiceStudio.Model.Interfaces.IParent<ReferenceStaticRecord> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject, name)
		{
		    // OriginalKey is set through the property inside the write lock, so the value goes
		    // through SetOriginalKey and its update is raised before OnAfterInit runs.
		    _attributeValues = Collections.EmptyCollection<ReferenceStaticRecordAttributeValue>();
		    EnterWriteLock();
		    try
		    {
		        OriginalKey = originalKey;
		        OnAfterInit();
		    }
		    finally
		    {
		        ExitWriteLock();
		    }
		}

		/// <summary>
		/// Used by Kind when loading or merging. Only the key and empty defaults are set; the load
		/// methods or MergeRegularProperties fill in the rest afterwards.
		/// </summary>
		private ReferenceStaticRecord(BridaNia.ObjectKeys.ObjectKey key)
			: base(key) {
			_attributeValues = Collections.EmptyCollection<ReferenceStaticRecordAttributeValue>();
			icon = Model.Icon.Empty;
		}

		public ReferenceStaticRecord(IUndoDeserializer reader)
			: base(reader) {
			_attributeValues = Collections.EmptyCollection<ReferenceStaticRecordAttributeValue>();
			icon = Model.Icon.Empty;
			// Reads fields in exactly the order Serialize writes them: image, original key, unused
			// flag, attribute values. Changing the order on one side without the other misaligns
			// every later field.
			reader.Read(out _image);
			reader.Read(out _originalKey);
			reader.Read(out bool isUnused);
			// Restores the cached unused state, so IsUnused does not recompute it until it is
			// invalidated.
			_isUnused = isUnused;
			reader.Read(out _attributeValues);
			// A null collection from the reader falls back to the empty placeholder, so
			// AttributeValues never returns null.
			if (_attributeValues is null) {
				_attributeValues = Collections.EmptyCollection<ReferenceStaticRecordAttributeValue>();
			}
		}

		/// <summary>
		/// Each field is written only when the writer asks for it. IsUnused is written through the
		/// property, which computes and caches it if needed.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(ImagePropertyMetadata)) {
				writer.Write(_image);
			}
			if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) {
				writer.Write(_originalKey);
			}
			if (writer.ShouldSerialize(IsUnusedPropertyMetadata)) {
				writer.Write(IsUnused);
			}
			if (writer.ShouldSerialize(AttributeValuesCollectionMetadata)) {
				writer.Write<ReferenceStaticRecordAttributeValue>(AttributeValues);
			}
		}

		public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
			base.LoadCriticalPropertyAttributes(loader);
			// Assigns the field directly, so loading raises no property update and records no
			// change.
			_originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			// OriginalKey and IsUnused are saved as attributes here; the image is saved as an
			// element in SavePropertyElements.
			if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) {
				saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
			}
			if (saver.ShouldSave(this, IsUnusedPropertyMetadata)) {
				// Reading IsUnused here can run CalculateIsUnused over every referer when the
				// cached value is empty.
				saver.AddAttribute(IsUnusedPropertyMetadata, IsUnused);
			}
		}

		public override void LoadPropertyElements(IObjectAttributeReader loader) {
			base.LoadPropertyElements(loader);
			// Direct field assignment, as in the attribute loaders: no update event and no
			// recorded change.
			_image = loader.GetElementBinary(ImagePropertyMetadata);
		}

		public override void SavePropertyElements(IXmlSerializer saver) {
			base.SavePropertyElements(saver);
			if (saver.ShouldSave(this, ImagePropertyMetadata)) {
				saver.AddElement(ImagePropertyMetadata, _image);
			}
		}

		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(AttributeValuesCollectionMetadata)) {
				// The loader fills the AttributeValues collection only when it is asked to load
				// it.
				loader.LoadChildren(this, CollectionIndex.AttributeValues);
			}
		}

		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, AttributeValuesCollectionMetadata)) {
				// Children are written sorted by AttributeIndex rather than in collection order.
				// For example, values with indexes 2, 0, 1 are saved as 0, 1, 2.
				saver.SaveChildren(this, AttributeValuesCollectionMetadata, AttributeValues.OrderBy((o) => o.AttributeIndex), AttributeValues.Count);
			}
		}

		#endregion

		#region Merge

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);
			// After a merge, raises updates only for the properties the merge actually set.
			if (wasSet(ImagePropertyMetadata)) {
				OnPropertyUpdate(ImagePropertyMetadata);
			}
			if (wasSet(OriginalKeyPropertyMetadata)) {
				OnPropertyUpdate(OriginalKeyPropertyMetadata);
			}
		}

		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			// The cast relies on the matched foreign object being a ReferenceStaticRecord.
			var foreignObject = (ReferenceStaticRecord)Match.ForeignObject;
			// Skipped properties are collected for the caller. All others are copied through the
			// setters with SetReason.Merge, so they are recorded and raise updates just like user
			// edits.
			if (Match.SkipProperty(ImagePropertyMetadata)) {
				skippedProperties.Add(ImagePropertyMetadata);
			}
			else {
				SetImage(foreignObject.Image, SetReason.Merge);
			}
			if (Match.SkipProperty(OriginalKeyPropertyMetadata)) {
				skippedProperties.Add(OriginalKeyPropertyMetadata);
			}
			else {
				SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
			}
		}

		#endregion

		#region Scope

		protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition) {
			// This record is never excluded from scope, whatever the context or the property being
			// edited.
			return false;
		}

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			// Creates a new scope entry on every call.
			return new ReferenceStaticRecordScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new ReferenceStaticRecordScopeCache(this);
		}

		/// <summary>
		/// Adds no entries beyond those of AbstractStaticRecordScopeCache, since AddEntries only
		/// calls the base.
		/// </summary>
		private class ReferenceStaticRecordScopeCache : AbstractStaticRecord.AbstractStaticRecordScopeCache {
			private ReferenceStaticRecord Owner {
				[DebuggerNonUserCode]
				get { return (ReferenceStaticRecord)owner; }
			}
			public ReferenceStaticRecordScopeCache(ReferenceStaticRecord owner) : base(owner) {}

			protected override void AddEntries() {
				base.AddEntries();
			}
		}

		private class ReferenceStaticRecordScopeEntry : AbstractStaticRecord.AbstractStaticRecordScopeEntry {
			private ReferenceStaticRecord Owner {
				[DebuggerNonUserCode]
				get { return (ReferenceStaticRecord)OwnerObject; }
			}
			public ReferenceStaticRecordScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceStaticRecord owner) : base(parent, context, owner) {}
		}

		#endregion

		#region IReferenceElement Members

		private void InvalidateIsUnused() {
			// Registers a cache-invalidation operation that calls ClearUnused on the object, then
			// clears the cache immediately.
			Operations.CreateInvalidateCache(this, Operations.CacheType.IsUnused, obj => obj.ClearUnused());
			ClearUnused();
		}

		private void ClearUnused() {
			// Besides resetting the flag, invalidates the owner's StaticRecords save cache and
			// this record's compilation hash.
			OwnerESpace.InvalidateSaveCache(CollectionIndex.StaticRecords);
			InvalidateHashes(HashType.Compilation);
			_isUnused = null;
		}

		private bool CalculateIsUnused() {
			// Returns false at the first referer, other than the parent entity, that IsBeingUsed
			// counts as a use; references from the parent never count. For example, referers
			// {parent, A}, where A uses this record, give false.
			foreach (AbstractObject referer in Referers) {
				if (!ReferenceEquals(referer, Parent) && this.IsBeingUsed(referer, this)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Adding or removing any referer drops the cached unused flag.
		/// </summary>
		protected override void InvalidateDependentsOnRefererAddedOrRemoved() {
			InvalidateIsUnused();
		}
		#endregion

		#region Specific Property Collection

		protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				// Built once for the type on first access. The children wrapper lists
				// AttributeValues next to Image and OriginalKey.
				if (specificProperties == null) {
					specificProperties = new System.Collections.Generic.List<IPropertyDescriptor>() {
						ImagePropertyDescriptor,
						OriginalKeyPropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributeValues, "AttributeValues")
					};
				} // end if
				return specificProperties;
			} // end get
		} // end declaration
		#endregion

		#region PropertyCollection
		protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection {
			get {
				// Locking on the type object makes concurrent first reads build the shared list
				// once. Name is the only inherited property included.
				lock (typeof(ReferenceStaticRecord)) {
					if (inheritedProperties == null) {
						inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>() {
							NamePropertyDescriptor
						};
					}
					if (propertyCollection == null) {
						propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						// The list is reordered once and the same instance is then returned for
						// every record.
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			} // end get
		} // end declaration
		#endregion

		public override IEnumerable<AbstractAttributeValue> GetAttributeValues() {
			// Exposes the children through their base type.
			return AttributeValues.Cast<AbstractAttributeValue>();
		}
		public override Model.Icon Icon {
			// GetEffectiveIcon starts from base.Icon and receives the icon field by ref, so a
			// computed icon can be kept there until the next Image change resets it.
			get { return this.GetEffectiveIcon(base.Icon, ref icon); }
		}
		protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
			base.InnerOnPropertyUpdate(metadata);
			// An Image change empties the cached icon so the next Icon read recomputes it.
			if (metadata == ImagePropertyMetadata) {
				icon = Model.Icon.Empty;
			}
		}


		/// <summary>
		/// Describes this type to the framework: its XML tag and display name, how instances are
		/// created from a key, which parent kind is allowed, and which properties and child
		/// collections it exposes.
		/// </summary>
		public sealed class Kind : AbstractStaticRecordKind<Kind> {

			#region Fields, Properties, Events, Constructors & Destructors

			public override string TagName {
				get { return "ReferenceStaticRecord"; }
			}

			public override string DisplayName {
				get { return "Record"; }
			}

			public override bool ExcludeFromAutoDoc {
				get { return true; }
			}

			#endregion

			#region Kind Methods

			protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
				// Loading and merging both create a bare instance from the key alone.
				return new ReferenceStaticRecord(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
				return new ReferenceStaticRecord(key);
			}

			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				// Only a ReferenceEntity parent is allowed, and only when the base rule also
				// allows it.
				return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractEntityKind<ReferenceEntity.Kind>.Instance);
			}

			public override bool StoresTextResources {
				get { return false; }
			}

			#endregion

			public override SoftwareUnitClass SoftwareUnitClass {
				get { return BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceStaticRecord; }
			} // end override declaration

			#region Parameters

			public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					// Lists Name, Folder, Image and OriginalKey with their metadata, in that
					// order.
					yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata);
					yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ImagePropertyDescriptor, ImagePropertyMetadata);
					yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				get {
					// This kind declares no runtime properties.
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}

			public override IEnumerable<CollectionMetadata> Children {
				get {
					// AttributeValues is the only child collection declared for this kind.
					yield return AttributeValuesCollectionMetadata;
				}
			}
			#endregion
		}

		/// <summary>
		///	  The name of the collection of the ReferenceStaticRecordAttributeValue objects.
		/// </summary>
		public const string AttributeValuesCollectionName = "AttributeValues";

		/// <summary>
		///   The metadata of the AttributeValues collection. </summary>
		public static readonly CollectionMetadata AttributeValuesCollectionMetadata = new CollectionMetadata(
			CollectionIndex.AttributeValues,
			AttributeValuesCollectionName,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			null,
			"All",
			false,
			typeof(ReferenceStaticRecordAttributeValue.Kind),
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false);

		/// <summary>
		/// Used by the AttributeValues setter so the change operation can read and restore the
		/// collection field directly.
		/// </summary>
		private static readonly Func<ReferenceStaticRecord, ISSCollection<ReferenceStaticRecordAttributeValue>> _attributeValuesGetter = static obj => obj._attributeValues;
		private static readonly Action<ReferenceStaticRecord, ISSCollection<ReferenceStaticRecordAttributeValue>> _attributeValuesSetter = static (obj, val) => obj._attributeValues = val;
	} // end partial class
} // end namespace
