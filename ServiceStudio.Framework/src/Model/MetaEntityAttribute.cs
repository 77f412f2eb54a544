/*
 * Represents one attribute of a meta entity in the model. It holds a name, a serializable data
 * type, a PreviousValue that records a lost type reference by name, and an ordered sequence of
 * metadata children. Each property setter takes the write lock, records an undo entry through
 * Operations.CreateChangeField before it writes the field, and then raises a property-update
 * event. Type changes keep the referer lists of the old and new type in step. When a type
 * reference is replaced by nothing, the old type is kept as a PreviousValue registered with the
 * owning eSpace, so Rebind or a later state refresh can restore it. Binary serialization, undo
 * deserialization, XML load/save and merge all carry the same three properties and the Metadata
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Common;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using ServiceStudio.Hashes;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
	// entity attribute
	public sealed partial class MetaEntityAttribute : AbstractAttribute, IObjectWithTypeProperty, IParent<AbstractMetadata>, IObjectWithWritableName, IObjectWithPropertiesReferedByName
	{
		/// <summary>
		/// Per-instance cache for the Properties getter. It is null until first read, then holds
		/// the materialized array.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static property-grid caches shared by every instance. They are built lazily on first
		/// access and never rebuilt.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		#region Kind

		/// <summary>
		/// Kind descriptor for this object type. It supplies the tag name, icon and factory methods
		/// used by the loader and by merge, and it restricts placement to MetaEntity parents.
		/// </summary>
		public sealed class Kind : AbstractAttributeKind<Kind>
		{
			/// <summary>
			/// The icon is loaded once in the static constructor and shared by every instance.
			/// </summary>
			private static readonly Icon _icon;
			static Kind()
			{
				_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/EntityAttribute.ico");
			}

			public override string TagName { get { return "MetaEntityAttribute"; } }
			public override string DisplayName { get { return "Meta Entity Attribute"; } }
			public override Icon Icon { get { return _icon; } }
			public override bool ExcludeFromAutoDoc { get { return true; } }

			/// <summary>
			/// The loader path uses the key-only constructor, so name and type stay unset until
			/// LoadPropertyAttributes fills them.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new MetaEntityAttribute(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new MetaEntityAttribute(key);
			}

			/// <summary>
			/// Both conditions must hold: the generic base check, and the parent kind being exactly
			/// the MetaEntity kind.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
				return BaseIsAllowedInKind(parentKind) && 
					parentKind == MetaEntity.Kind.Instance;
			}

			public override bool StoresTextResources { get { return false; } }
            public override bool GenerateScriptingMetadata { get { return false; } }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.MetaEntityAttribute; } }

			/// <summary>
			/// Lists descriptor/metadata pairs in a fixed order: the inherited description, length,
			/// decimals, mandatory and default-value properties come first, then this class's name
			/// and type.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
					yield return Pair.Create((PropertyDescriptor)LengthPropertyDescriptor, LengthPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)DecimalsPropertyDescriptor, DecimalsPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
				}
			}

#pragma warning disable 612

			/// <summary>
			/// This kind exposes no runtime properties, so the sequence is always empty.
			/// </summary>
			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

#pragma warning restore 612

			/// <summary>
			/// Metadata is the only child collection this kind declares.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children { get { yield return MetadataCollectionMetadata; } }
		}

		#endregion

		private string _name;
		private AbstractSerializableType _type;
		private PreviousValue _previousTypeValue;
		/// <summary>
		/// Starts as the shared empty sequence. A real, owned sequence replaces it on the first
		/// AddChild or during load.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

		public sealed override AbstractAttributeKind AbstractAttributeKind { get { return AbstractAttributeKind<Kind>.Instance; } }

		/// <summary>
		/// Normalizes the value first, so an equality check against _name compares normalized text.
		/// Only SetReason.EditProperty passes through NameClash, which may return a different name
		/// when the requested one is taken. If the final value equals the current name, nothing
		/// happens: no lock, no undo, no event.
		/// </summary>
		private void SetName(string value, SetReason reason)
		{
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

			//if the object is new, verify the name is new and otherwise change it
			if (reason == SetReason.EditProperty)
			{
				value = NameClash(this, value);
			}

			if (_name != value)
			{
				EnterWriteLock();
				try
				{
					// The before-name-change hook runs before the field changes, so it still sees
					// the old Name. The owning eSpace can suppress it through
					// SkipOnBeforeNameChange.
					if (!OwnerESpace.SkipOnBeforeNameChange)
					{
						CallOnBeforeNameChange(Name, value, reason);
					}
					// The undo entry must be created while _name still holds the old value,
					// because the getter delegate captures what undo will restore.
					Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					OnPropertyUpdate(NamePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Sets the type in a fixed order. HandleTypeChange computes follow-up actions from the old
		/// and new type before anything changes. Then undo is recorded, the field is written, and
		/// referers are updated: the new type gains this object before the old type loses it. The
		/// previous value is then adjusted and the update event is raised. The deferred actions run
		/// last.
		/// </summary>
		private void SetType(AbstractSerializableType value, SetReason reason)
		{
			if (_type != value)
			{
				EnterWriteLock();
				try
				{
					var unboundActions = AbstractType.HandleTypeChange(this, _type, value);
					var oldType = _type;
					Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
					_type = value;

					if (_type != null)
					{
						_type.AddReferer(this);
					}
					if (oldType != null)
					{
						oldType.RemoveReferer(this);
					}

					// A null value keeps the old type as a PreviousValue only when a reference was
					// replaced and the object is not a zombie. A null set for any other reason
					// leaves PreviousTypeValue as it was. Any non-null type clears it.
					if (value == null)
					{
						if (reason == SetReason.ReferenceReplaced && !IsZombie)
						{
							IReferedByName prevTypeReference = oldType;
							PreviousTypeValue = new PreviousValue(this, prevTypeReference);
						}
					}
					else
					{
						PreviousTypeValue = null;
					}

					OnPropertyUpdate(TypePropertyMetadata);

					if (unboundActions != null)
					{
						unboundActions.Apply(a => a());
					}
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		// previous type value (unbound type references)
		private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
		{
			if (_previousTypeValue != value)
			{
				EnterWriteLock();
				try
				{
					if (_previousTypeValue != null)
						OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
					Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
					_previousTypeValue = value;
					if (_previousTypeValue != null)
						OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
					OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#region Properties

		public sealed override string Name { get { return _name; } }
		/// <summary>
		/// The public setter uses SetReason.PropertyChanged, so it skips the NameClash renaming
		/// that only property editing triggers.
		/// </summary>
		public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }

		public AbstractSerializableType Type
		{
			get { return _type; }
			set { SetType(value, SetReason.PropertyChanged); }
		}

		public PreviousValue PreviousTypeValue
		{
			get { return _previousTypeValue; }
			// The setter is private; outside code changes this value only through SetType, merge,
			// Rebind or state refresh.
			private set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
		}

		#endregion Properties

		#region Children Navigation

#pragma warning disable 108

		public override bool IsMetaObject { get { return true; } }

		/// <summary>
		/// The cast throws if the parent is not a MetaEntity. Kind.IsAllowedInKind admits only that
		/// parent kind.
		/// </summary>
		public MetaEntity Parent { get { return (MetaEntity)GetParent(); } }

		/// <summary>
		/// Hands the action both the parent and this attribute, so it can act on the pair.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action)
		{
			action.Execute(Parent, this);
		}

		/// <summary>
		/// Double dispatch: the visitor's overload for MetaEntityAttribute is chosen here rather
		/// than a base-type overload.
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
			
		#endregion

		#region AbstractObject overrides

		// accessor methods for the base properties descriptors
		private static new Func<MetaEntityAttribute, string> _nameGetter = (MetaEntityAttribute obj) => obj._name;
		/// <summary>
		/// Static accessor delegates give CreateChangeField a way to read and restore the private
		/// _name field for undo.
		/// </summary>
		private static new Action<MetaEntityAttribute, string> _nameSetter = (MetaEntityAttribute obj, string val) => obj._name = val;

		private static Func<MetaEntityAttribute, AbstractSerializableType> _typeGetter = (MetaEntityAttribute obj) => obj._type;
		/// <summary>
		/// Same accessor pattern for _type. SetType passes these to CreateChangeField.
		/// </summary>
		private static Action<MetaEntityAttribute, AbstractSerializableType> _typeSetter = (MetaEntityAttribute obj, AbstractSerializableType val) => obj._type = val;

		private static Func<MetaEntityAttribute, PreviousValue> _previousTypeValueGetter = (MetaEntityAttribute obj) => obj._previousTypeValue;
		/// <summary>
		/// Same accessor pattern for _previousTypeValue, used by SetPreviousTypeValue.
		/// </summary>
		private static Action<MetaEntityAttribute, PreviousValue> _previousTypeValueSetter = (MetaEntityAttribute obj, PreviousValue val) => obj._previousTypeValue = val;

		public override IEnumerable<PropertyDescriptor> Properties
		{
			[System.Diagnostics.DebuggerStepThrough]
			get {
				if (properties == null)
				{
					// Base properties come first, followed by Name, Type and PreviousTypeValue.
					// ToArray materializes the list once, so later reads do not re-enumerate the
					// base sequence.
					properties = CollectionsExtensions.Concat(
					base.Properties, new PropertyDescriptor[] {
					NamePropertyDescriptor,
					TypePropertyDescriptor,
					PreviousTypeValuePropertyDescriptor }).ToArray();
				}
				return properties;
			}
		}

		public override PropertyDescriptor GetPropertyByName(string name)
		{
			// Matches against each descriptor's Name in turn. An unmatched name falls through to
			// the base lookup, so inherited properties still resolve.
			if (name == MetaEntityAttribute.NamePropertyDescriptor.Name)
			{
				return MetaEntityAttribute.NamePropertyDescriptor;
			}
			if (name == MetaEntityAttribute.TypePropertyDescriptor.Name)
			{
				return MetaEntityAttribute.TypePropertyDescriptor;
			}
			if (name == MetaEntityAttribute.PreviousTypeValuePropertyDescriptor.Name)
			{
				return MetaEntityAttribute.PreviousTypeValuePropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
			// The mandatory check runs for every attribute. The fuller type validity check runs
			// only when IsUserVisible is true.
			TypePropertyDescriptor.ValidateMandatory(this, addMessage);
			if (IsUserVisible)
			{
				TypePropertyDescriptor.Validate(this, addMessage, true);	// do not allow invalid attribute types
			}
		}

		#endregion

		#region Metadata

		public static new PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
		/// <summary>
		/// The default-value expression names the eSpace text type, which matches what
		/// TypeDefaultValue returns.
		/// </summary>
		public static PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, false, false, false, false, false, false, false, false, false, null);
		public static PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

		/// <summary>
		/// The setter lambda calls the public SetName, so edits through this descriptor use
		/// SetReason.PropertyChanged.
		/// </summary>
		public static new NamePropertyDescriptor<MetaEntityAttribute> NamePropertyDescriptor = new NamePropertyDescriptor<MetaEntityAttribute>(
			new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (IObject obj) => null, (ModelFeature)null),
			(MetaEntityAttribute o) => NamePropertyMetadata,
			(MetaEntityAttribute obj) => obj.Name,
			(MetaEntityAttribute obj, string val) => obj.SetName(val));

		/// <summary>
		/// Besides getting and setting Type, this descriptor can read and write PreviousTypeValue,
		/// so it can manage unbound references itself. Its default value comes from
		/// TypeDefaultValue.
		/// </summary>
		public static TypePropertyDescriptor<MetaEntityAttribute, AbstractSerializableType> TypePropertyDescriptor = new TypePropertyDescriptor<MetaEntityAttribute, AbstractSerializableType>(
			new PropertyDescriptorInfo(PropertyType.DataType, "Type", "Data Type", null, null, false, false, false, true, true, false, false, (IObject obj) => ((MetaEntityAttribute)obj).TypeDefaultValue, (ModelFeature)null),
			(MetaEntityAttribute o) => TypePropertyMetadata,
			(MetaEntityAttribute obj) => obj.Type,
			(MetaEntityAttribute obj, AbstractSerializableType val) => obj.Type = val,
			(MetaEntityAttribute obj) => obj.PreviousTypeValue,
			(MetaEntityAttribute obj, PreviousValue val) => obj.PreviousTypeValue = val);

		/// <summary>
		/// This field receives TypePropertyDescriptor as an argument. Static field initializers run
		/// in textual order, so it must stay declared after that field; otherwise it would be
		/// handed null.
		/// </summary>
		public static PreviousValuePropertyDescriptor<MetaEntityAttribute> PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<MetaEntityAttribute>(
			new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, (IObject obj) => null, (ModelFeature)null),
			(MetaEntityAttribute o) => PreviousTypeValuePropertyMetadata,
			(MetaEntityAttribute obj) => obj.PreviousTypeValue,
			TypePropertyDescriptor);

		#endregion

		#region IObjectWithTypeProperty Members

		ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return TypePropertyDescriptor; }
		}

		PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return TypePropertyMetadata; }
		}

		AbstractType IObjectWithTypeProperty.Type
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return Type; }
			// The cast throws for a type that is not an AbstractSerializableType. Callers can
			// screen values with FilterValidType first.
			set { Type = (AbstractSerializableType)value; }
		}

		public AbstractType FilterValidType(AbstractType type)
		{
			// Returns the type unchanged when it is serializable and null otherwise. This lets
			// callers fall back with "??", as InnerOnBeforeNameChange does.
			return type as AbstractSerializableType;
		}
		#endregion

		#region Children Handling

		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			// Only a request for IIntermediateObject yields the Metadata collection. Any other
			// type goes through the selector check and yields nothing.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;				
			}
			else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			// Same rule as the method above, applied to direct children.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
			}
			else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
		}

		public static CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

		private static Func<MetaEntityAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = (MetaEntityAttribute obj) => obj._metadata;
		private static Action<MetaEntityAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (MetaEntityAttribute obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;

		/// <summary>
		/// The setter is a no-op when the same sequence instance is assigned again. Otherwise it
		/// records undo before replacing the reference.
		/// </summary>
		public ISSSequence<AbstractMetadata> Metadata
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _metadata; }
			[System.Diagnostics.DebuggerStepThrough]
			private set
			{
				if (_metadata != value)
				{
					Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The cast assumes the matched foreign object is also a MetaEntityAttribute.
            MetaEntityAttribute foreignValue = (MetaEntityAttribute)Match.ForeignObject;

            // MergeOrderWith reorders the local metadata to follow the foreign order. The
            // ChildMoved event is raised only when it reports that the order actually changed.
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignValue.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				// Metadata is this class's own collection. Length, decimals and default value are
				// collection metadata from the base attribute type.
				yield return MetadataCollectionMetadata;
                yield return LengthCollectionMetadata;
                yield return DecimalsCollectionMetadata;
                yield return DefaultValueCollectionMetadata;
			}
		}

		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				// A child is accepted into Metadata only if its kind is a metadata kind and that
				// kind also allows this object as its parent.
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				// Returns the field as it stands, which may still be the shared empty placeholder.
				return _metadata;
			}

			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// Before load, the sequence is expected to be the read-only placeholder; under the feature
		/// flag, a collection that may contain system objects is also allowed. When the sequence is
		/// empty, a fresh one is allocated with the given capacity. Otherwise every existing item
		/// must come from the system structure, and those items are copied into a larger sequence.
		/// For example, capacity 3 with 2 existing items gives a sequence sized for 5, with the
		/// existing items first.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				{
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
				}
				else
				{
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
				}
				if (_metadata.IsEmpty())
				{
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				}
				else
				{
					DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
					var existingItems = _metadata;
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingItems.Count);
					(_metadata).AddAll(existingItems);
				}
				return;
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				return Metadata.IsEmpty();
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		// IParent<AbstractMetadata> Members

		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
		{
			// Assigning through the Metadata setter records the swap from placeholder to owned
			// sequence for undo. The insert runs inside the scope-cache wrapper, and the
			// add/update notifications fire only after the insert has completed.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
			{
				Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
				Metadata.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			// The index is taken before removal and checked to exist. It is then passed to
			// OnAfterChildRemoved, which still needs the position the child had.
			int indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
			{
				Metadata.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			// Forwards a child's change upward as a ChildUpdated event on the Metadata collection,
			// keeping the original change's metadata and owner.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			// Every metadata child belongs to the single Metadata collection, so the child
			// argument does not affect the result.
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{
			return Metadata;
		}

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			// Any metadata kind maps to the Metadata collection. Other kinds defer to the base
			// mapping.
			if (kind is AbstractMetadataKind) 
			{ 
				return MetadataCollectionMetadata; 
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion

		#region Default Values

		/// <summary>
		/// The default type is the owning eSpace's text type, so OwnerESpace must already be
		/// reachable when this is read.
		/// </summary>
		public AbstractSerializableType TypeDefaultValue { get { return BasicTypes.GetTextType(OwnerESpace); } }

		private void InitializeDefaultValues()
		{
			// Fills in the default only when no type has been set. Assigning through Type
			// registers this object as a referer of the text type and records undo.
			if (Type == null) 
			{
				Type = TypeDefaultValue;
			}
		}
		#endregion

		#region Constructors

		public MetaEntityAttribute(MetaEntity parent, string name) : this((IParent<MetaEntityAttribute>)parent, name)
		{

		}

		/// <summary>
		/// Constructor for new objects. Under one write lock it sets the name (PropertyChanged
		/// reason, so no NameClash), applies the default type, and then calls OnAfterInit.
		/// </summary>
		public MetaEntityAttribute(IParent<MetaEntityAttribute> parent, string name) : base(parent.AsAbstractObject)
		{
		    _metadata = Collections.EmptySequence<AbstractMetadata>();
		    EnterWriteLock();
		    try
		    {
		        SetName(name);
		        InitializeDefaultValues();
		        OnAfterInit();
		    }
		    finally
		    {
		        ExitWriteLock();
		    }
		}

		/// <summary>
		/// Key-only constructor used by Kind for loading and merge. Name and type stay unset and
		/// Metadata stays the empty placeholder.
		/// </summary>
		private MetaEntityAttribute(ObjectKey key)
			: base(key)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		public MetaEntityAttribute(IUndoDeserializer reader)
			: base(reader)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();

			// Fields are read in a fixed order: Name, Type, PreviousTypeValue, Metadata. They are
			// assigned directly, so no setters, events or referer updates run here.
			reader.Read(out _name);																// Name
			reader.Read(out _type);												// Type
			reader.Read(out _previousTypeValue);																		// PreviousTypeValue
			reader.Read(out _metadata);					// Metadata
			// A null sequence from the reader is replaced with the empty placeholder, so the rest
			// of the class can rely on Metadata being non-null.
			if (_metadata == null)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
		}
		#endregion

		#region Save/Load

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);

			// Each field is written only when the writer asks for it, in the same order the undo
			// constructor reads them.
			if (writer.ShouldSerialize(NamePropertyMetadata))
			{
				writer.Write(_name); 						// Name
			}
			if (writer.ShouldSerialize(TypePropertyMetadata))
			{
				writer.Write(_type); 						// Type
			}
			if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
			{
				writer.Write(_previousTypeValue); 						// PreviousTypeValue
			}
			if (writer.ShouldSerialize(MetadataCollectionMetadata))
			{
				writer.Write(Metadata);				// Metadata
			}

			// For the compilation-interface hash, the type's own hash is appended, or Guid.Empty
			// when no type is set. A change to the referenced type's interface therefore changes
			// this attribute's hash.
			if (writer.ForCompilationInterfaceHash)
			{
				writer.Write(Type == null ? Guid.Empty : Type.GetHash(HashType.CompilationInterface).Value);
			}
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			// Assigns the fields directly, bypassing the setters. This code records no undo,
			// raises no events and adds no referer.
			base.LoadPropertyAttributes(loader);

			_name = loader.GetString(NamePropertyMetadata);				// Name
			_type = loader.LoadReference<AbstractSerializableType>(this, TypePropertyMetadata);													// Type
			_previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);	// PreviousTypeValue
		}
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);

			if (saver.ShouldSave(this, NamePropertyMetadata))
			{
				saver.AddAttribute(NamePropertyMetadata, _name); 							// Name
			}
			if (saver.ShouldSave(this, TypePropertyMetadata))
			{
				// SaveReference also receives the PreviousTypeValue metadata, so the type
				// reference is saved together with its previous-value counterpart.
				saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);							// Type
			}
			if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata))
			{
				// A previous type value is written only while no type is bound. Once a type is
				// set, any stale previous value is not saved.
				if (_previousTypeValue != null && _type == null)
				{
					saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue); 					// PreviousTypeValue
				}
			}
		}

		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);

			if (loader.ShouldLoad(MetadataCollectionMetadata))
			{
				// The children are read into CollectionIndex.Metadata, which
				// InitializeCollectionDuringLoad prepares.
				loader.LoadChildren(this, CollectionIndex.Metadata);									// Metadata
			}
		}

		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);

			if (saver.ShouldSave(this, MetadataCollectionMetadata))
			{
				// Passes Count so the serializer knows how many children to write.
				saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);			// Metadata
			}
		}
		#endregion

		#region References Handling

		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
		{
			base.ReplaceReferences(previousObject, newObject);

			// Acts only when the replaced object is the current type. A replacement that is not
			// serializable becomes null, and SetType with ReferenceReplaced then keeps the old
			// type as PreviousTypeValue.
			if (_type != null && previousObject == _type)
			{
				AbstractSerializableType value = newObject as AbstractSerializableType;
				SetType(value, SetReason.ReferenceReplaced);
			}
		}
		public override void CleanupReferences(AbstractObject previousObject)
		{
			base.CleanupReferences(previousObject);

			// Asserts change tracking is off. The field is then cleared directly, without undo,
			// events, referer removal or a previous value.
			DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
			if (_type != null && previousObject == _type)
			{
				_type = null;
			}
		}

		public override IEnumerable<AbstractObject> ReferedObjects
		{
			get
			{
				foreach (AbstractObject obj in base.ReferedObjects)
				{
					yield return obj;
				}
				// Adds the current type after the base references, only when one is set.
				if (_type != null) 
				{ 
					yield return _type; 
				}
			}
		}

        /// <summary>
        /// Returns false only when the renamed object's name matches the stored previous name
        /// (ignoring case) but it cannot be bound. That happens if it is not serializable, the name
        /// used in the reference differs, or validation fails. Any other renamed object returns
        /// true. For example, a stored previous name "Order" and a renamed serializable type
        /// "order" with the same reference name and passing validation get bound, and the previous
        /// value is cleared.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
		{
			bool unbound = true;
			string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
			string featureName = renamedObj.AsAbstractObject.Name;
			string oldName;

			if (PreviousTypeValue != null && featureName.EqualsIgnoreCase(PreviousTypeValue.PreviousName))
			{
				var typeValue = renamedObj as AbstractSerializableType;
				oldName = PreviousTypeValue.PreviousNameUsedInReference;
				if (typeValue == null)
				{
					unbound = false;
				}
				else if (nameUsedInReference.EqualsIgnoreCase(oldName) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
				{
					Type = (AbstractSerializableType)typeValue;
					PreviousTypeValue = null;
				}
				else
				{
					unbound = false;
				}
			}
			return unbound;
		}

		IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
		{
			get
			{
				// Yields at most one name: the stored previous type name while the type is
				// unbound.
				if (PreviousTypeValue != null)
				{
					yield return PreviousTypeValue.PreviousName;
				}
			}
		}
		#endregion

		#region Copy/Paste

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);

			// After merged properties are written, raises an update event for each of the three
			// properties that the merge actually set.
			if (wasSet(NamePropertyMetadata))
			{
				OnPropertyUpdate(NamePropertyMetadata);
			}
			if (wasSet(TypePropertyMetadata))
			{
				OnPropertyUpdate(TypePropertyMetadata);
			}
			if (wasSet(PreviousTypeValuePropertyMetadata))
			{
				OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
			}
		}

		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			// The cast assumes the matched foreign object is a MetaEntityAttribute.
			MetaEntityAttribute foreignValue = (MetaEntityAttribute)Match.ForeignObject;

			if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
			{
				skippedProperties.Add(PreviousTypeValuePropertyMetadata);
			}
			else
			{
				// The previous value is copied first, so the type step below can still replace it
				// with a value built from the foreign type.
				SetPreviousTypeValue(foreignValue.PreviousTypeValue, SetReason.Merge);
			}
			if (Match.SkipProperty(NamePropertyMetadata))
			{
				skippedProperties.Add(NamePropertyMetadata);
			}
			else
			{
				// The merge reason skips NameClash, so the foreign name is taken exactly as it is.
				SetName(foreignValue.Name, SetReason.Merge);
			}
			if (Match.SkipProperty(TypePropertyMetadata))
			{
				skippedProperties.Add(TypePropertyMetadata);
			}
			else
			{
				var foreignValueType = foreignValue.Type;
				// Maps the foreign type to its local counterpart. A local match that is a zombie
				// counts as missing.
				var localValueType = foreignValueType == null ? null : (AbstractSerializableType) MatchTree.ForeignToLocal(foreignValueType);
				if (localValueType != null && localValueType.IsZombie)
				{
					localValueType = null;
				}
				// If the foreign attribute had a type but no usable local one exists, the foreign
				// type is kept by name as the previous value. SetType with null and the Merge
				// reason then leaves that value in place, while a non-null local type clears it.
				if (localValueType == null && foreignValueType != null)
				{
					IReferedByName prevValue = foreignValueType;
					PreviousTypeValue = new PreviousValue(this, prevValue);
				}
				SetType(localValueType, SetReason.Merge);
			}
		}
		#endregion

		#region Scope Cache Management

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			// Each scope lookup gets a new entry bound to this attribute, its parent entry and the
			// context.
			return new MetaEntityAttributeScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new MetaEntityAttributeScopeCache(this);
		}

		#endregion

		#region State Refreshing
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);

			// After an import or merge, this tries to resolve a pending previous type. A current
			// type that is valid simply drops the previous value. Otherwise the type is looked up
			// from the previous value. If nothing is found, the previous value is registered as a
			// named reference so a later rename can rebind it through Rebind; if a type is found,
			// the previous value is cleared.
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
			{
				if (PreviousTypeValue != null && !IsZombie)
				{
					if (Type != null)
					{
						if (TypePropertyDescriptor.IsValid(this, Type))
						{
							PreviousTypeValue = null;
						}
						else
						{
							Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
							if (Type == null)
							{
								OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
							}
							else
							{
								PreviousTypeValue = null;
							}
						}
					}
					else 
					{ 
						Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
						if (Type == null)
						{
							OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
						}
						else
						{
							PreviousTypeValue = null;
						}
					}
				}
			}

			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
			{
				// Runs after the resolution above, so coercion works on the type that resolution
				// settled on.
				TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}
		#endregion

		#region IObjectWithWritableName members

		bool IObjectWithWritableName.NameIsOptional { [System.Diagnostics.DebuggerStepThrough] get { return false; } }

		PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { [System.Diagnostics.DebuggerStepThrough] get { return NamePropertyDescriptor; } }
		#endregion

		protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
		{
			base.InnerOnBeforeNameChange(oldName, newName, reason);

			// The feature flag decides whether IsImporting also blocks type guessing, on top of
			// IsLoadingOrImporting.
			bool shouldGuessTypeAlongNameChange = ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? (!IsLoadingOrImporting && !IsImporting) : (!IsLoadingOrImporting);

            // A type is guessed only for an interactive name edit on a writable object whose Type
            // property is also writable. The guess is limited to serializable types, and the
            // current Type is kept when no guess applies.
            if (reason != SetReason.Merge && reason == SetReason.EditProperty && !IsReadOnly && 
				shouldGuessTypeAlongNameChange && !PropertyIsReadOnly(TypePropertyDescriptor))
			{
				Type = (AbstractSerializableType)(FilterValidType(this.GetTypeBasedOnName<AbstractSerializableType>(oldName, newName)) ?? Type);
			}
		}

		#region Properties location customizing
		/// <summary>
		/// Each derived class declares it's public properties in the order that they appear in the property grid.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				// Built once and shared. Its order (name, type, then a Metadata children wrapper)
				// is the grid order for this class's own properties.
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>
							{
								NamePropertyDescriptor,
								TypePropertyDescriptor,
								new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
							};
				}
				return specificProperties;
			}
		}

		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				// Locks on the type object so concurrent first reads build the shared lists only
				// once. Inherited properties go first, then the specific ones, and then
				// CustomizePropertiesOrder may rearrange the combined list.
				lock (typeof(MetaEntityAttribute))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>
							{
								DescriptionPropertyDescriptor,
								LengthPropertyDescriptor,
								DecimalsPropertyDescriptor,
								IsMandatoryPropertyDescriptor,
								DefaultValuePropertyDescriptor
							};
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
		#endregion

		#region Model Features Usage

		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
		{
			base.InnerAddModelFeaturesUsages(addUsage);

			// Records the ElementsMetadata feature usage once if any metadata child's kind has no
			// feature or a feature other than ElementsMetadata. An empty Metadata records nothing.
			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
			{
				addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
		}
		#endregion

		#region AbstractAttribute

		public override AbstractType AttributeType
		{
			get { return Type; }
			// The cast throws for types that are not serializable.
			set { Type = (AbstractSerializableType)value; }
		}

		protected override PropertyMetadata AttributeTypePropertyMetadata { get { return TypePropertyMetadata; } }
		protected override ITypePropertyDescriptor AttributeTypePropertyDescriptor { get { return TypePropertyDescriptor; } }

		public override PreviousValue AttributePreviousType { get { return PreviousTypeValue; } }

		public override PropertyMetadata GetNamePropertyMetadata()
		{
			return NamePropertyMetadata;
		}

		public override AbstractType TypeForScope
		{
			get
			{
				// The identifier attribute exposes the parent entity's IdentifierType in scope
				// instead of its own type.
				if (IsIdentifierAttribute) { return Parent.IdentifierType; }
				return base.TypeForScope;
			}
		}

		/// <summary>
		/// Uses reference comparison with the parent's Identifier, so it reads Parent and depends
		/// on the MetaEntity cast.
		/// </summary>
		public bool IsIdentifierAttribute { get { return this == Parent.Identifier; } }

		#endregion

		#region Icon

		public override Icon Icon
		{
			get
			{
				// Checks run in order: identifier with an entity-reference type, identifier
				// otherwise, entity reference, compound type, and finally the base icon.
				bool isEntityRef = Type is EntityIdentifierType;
				if (IsIdentifierAttribute)
				{
					if (!isEntityRef)
						return AbstractEntityAttribute.EntityKeyAttributeIcon;
					return AbstractEntityAttribute.EntityRefKeyAttributeIcon;
				}
				else if (isEntityRef)
				{
					return AbstractEntityAttribute.EntityRefAttributeIcon;
				}
				else if (Type is ICompoundType)
				{
					return AbstractStructureAttribute.StructureRecordAttributeIcon;
				}
				return base.Icon;
			}
		}
		#endregion Icon

		#region RefreshState

		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);

			// OnTypeChanged runs only when the refresh reports that Type was set.
			if (wasSet(TypePropertyMetadata))
			{
				OnTypeChanged(reason);
			}
		}
		#endregion

		internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
		{
			if (base.PropertyIsReadOnly(prop))
			{
				return true;
			}
			// The identifier attribute's IsMandatory property is always read-only, on top of the
			// base rules.
			if (prop == IsMandatoryPropertyDescriptor && IsIdentifierAttribute)
			{
				return true;
			}
			return false;
		}

		#region ExcludeFromScope

		public override bool ExcludeFromScope(ScopeEntry parent, AbstractObject context, PropertyDescriptor propertyInEdition)
		{
			// Excluded when the parent scope entry's own parent is a meta-entities aggregator. In
			// every other case it is included, whatever the context or edited property.
			if (parent.Parent is MetaEntitiesAggregatorScopeEntry)
			{
				return true;
			}
			return false;
		}
		#endregion

        public override string GetLabel()
        {
            // This attribute supplies no label and always returns null.
            return null;
        }

		#region Scope Cache and Scope Entry

		/// <summary>
		/// Scope cache that adds only the entries produced by the base attribute cache.
		/// </summary>
		private class MetaEntityAttributeScopeCache : AbstractAttribute.AbstractAttributeScopeCache
		{
			private MetaEntityAttribute Owner { get { return (MetaEntityAttribute)owner; } }

			public MetaEntityAttributeScopeCache(MetaEntityAttribute owner)
				: base(owner)
			{ }

			protected override void AddEntries()
			{
				base.AddEntries();
				
			}
		}

		/// <summary>
		/// Scope entry type created by AsScopeEntry. Its Owner casts OwnerObject back to
		/// MetaEntityAttribute.
		/// </summary>
		private class MetaEntityAttributeScopeEntry : AbstractAttribute.AbstractAttributeScopeEntry
		{
			private MetaEntityAttribute Owner { get { return (MetaEntityAttribute)OwnerObject; } }

			public MetaEntityAttributeScopeEntry(ScopeEntry parent, AbstractObject context, MetaEntityAttribute owner)
				: base(parent, context, owner)
			{ }
		}

		#endregion
	}
}
