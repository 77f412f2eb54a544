/*
 * Defines a model element for one attribute of a system action structure. It adds five scalar
 * properties (three strings and two dates) and a Metadata child collection to the inherited
 * attribute properties. Each public setter goes through a Set* method that normalises strings,
 * records a change through Operations.CreateChangeField with static field delegates, writes the
 * field under the write lock and raises a property update. The same fields flow through binary
 * undo serialization, XML load and save, and merge, where values are copied from
 * Match.ForeignObject unless the match skips them. The nested Kind class tells loading and merging
 * how to create instances, allows only system action structures as parents, and lists the
 * element's properties.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
	public sealed partial class SystemActionStructureAttribute : AbstractStructureAttribute, IObjectWithChangeTracking
		, IObject
		, ITrackableObject
		, ISSSerializable
		, IObjectWithIdentifier
		, IXmlSerializable
		, ServiceStudio.Commands.ICommandTarget
		, IImportTarget
		, IPasteTarget
		, IDropTarget
		, IDraggableObject
		, ServiceStudio.PluginAPI.DragDrop.IDraggableType
		, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
		, BridaNia.Model.IObjectSignature, IParent<AbstractMetadata>
	{
		/// <summary>
		/// Backing fields for the five scalar properties. Loading and the undo-reader constructor
		/// write them directly, without recording a change or raising an update.
		/// </summary>
		private string _createdBy;
		private string _lastModifiedBy;
		private DateTime _lastModifiedDate;
		private string _lastMergedBy;
		private DateTime _lastMergedDate;
		/// <summary>
		/// Starts as the shared empty sequence. It is replaced by an owned sequence when the first
		/// child is added or during load, so code here checks for emptiness rather than null.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// Per-instance cache of the array built by Properties. It stays null until the first read.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static caches shared by all instances. specificProperties holds this type's own
		/// descriptors, inheritedProperties holds the base attribute descriptors, and
		/// propertyCollection holds both after CustomizePropertiesOrder.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		/// <summary>
		/// Returns the Kind singleton, so base-class code can dispatch on this element's kind
		/// without a type test.
		/// </summary>
		public sealed override AbstractStructureAttributeKind AbstractStructureAttributeKind
		{
			get
			{
				return Kind.Instance;
			}
		}

		#region Property: CreatedBy ------------

		/// <summary>
		/// Normalises first, so the comparison sees the stored form. If nothing differs, no lock is
		/// taken, no change is recorded and no update fires. Otherwise the change entry is created
		/// while the field still holds the old value, then the field is written, then listeners are
		/// notified.
		/// </summary>
		private void SetCreatedBy(string value, SetReason reason)
		{
			// Line breaks are stripped before the comparison, so an input that differs from the
			// stored value only by new lines causes no change.
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_createdBy != value)
			{
				// The lock covers change recording, the write and the notification. It is released
				// in finally even if a listener throws.
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
					_createdBy = value;
					OnPropertyUpdate(CreatedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region Property: LastModifiedBy ------------

		/// <summary>
		/// Same sequence as SetCreatedBy: normalise, compare, then record, write and notify under
		/// the write lock.
		/// </summary>
		private void SetLastModifiedBy(string value, SetReason reason)
		{
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_lastModifiedBy != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
					_lastModifiedBy = value;
					OnPropertyUpdate(LastModifiedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region Property: LastModifiedDate ------------

		/// <summary>
		/// DateTime equality compares ticks only. Two dates with the same ticks but a different
		/// DateTimeKind therefore count as equal and trigger no update.
		/// </summary>
		private void SetLastModifiedDate(DateTime value, SetReason reason)
		{
			if (_lastModifiedDate != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
					_lastModifiedDate = value;
					OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region Property: LastMergedBy ------------

		/// <summary>
		/// Same normalise-compare-record pattern as the other string setters.
		/// </summary>
		private void SetLastMergedBy(string value, SetReason reason)
		{
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_lastMergedBy != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
					_lastMergedBy = value;
					OnPropertyUpdate(LastMergedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region Property: LastMergedDate ------------

		/// <summary>
		/// Same tick-based comparison as SetLastModifiedDate.
		/// </summary>
		private void SetLastMergedDate(DateTime value, SetReason reason)
		{
			if (_lastMergedDate != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
					_lastMergedDate = value;
					OnPropertyUpdate(LastMergedDatePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region Property accessors ------------

		/// <summary>
		/// Public setters pass SetReason.PropertyChanged. Merge reaches the same Set* methods with
		/// SetReason.Merge.
		/// </summary>
		public string CreatedBy
		{
			get
			{
				return _createdBy;
			}
			set
			{
				SetCreatedBy(value, SetReason.PropertyChanged);
			}
		}

		public string LastModifiedBy
		{
			get
			{
				return _lastModifiedBy;
			}
			set
			{
				SetLastModifiedBy(value, SetReason.PropertyChanged);
			}
		}

		public DateTime LastModifiedDate
		{
			get
			{
				return _lastModifiedDate;
			}
			set
			{
				SetLastModifiedDate(value, SetReason.PropertyChanged);
			}
		}

		public string LastMergedBy
		{
			get
			{
				return _lastMergedBy;
			}
			set
			{
				SetLastMergedBy(value, SetReason.PropertyChanged);
			}
		}

		public DateTime LastMergedDate
		{
			get
			{
				return _lastMergedDate;
			}
			set
			{
				SetLastMergedDate(value, SetReason.PropertyChanged);
			}
		}

		/// <summary>
		/// Hides the base Parent with a typed one. A null parent yields null, and any parent of
		/// another type makes the cast throw InvalidCastException.
		/// </summary>
		new public SystemActionStructure Parent
		{
			get
			{
				return (SystemActionStructure)GetParent();
			}
		}

		/// <summary>
		/// Hands the action both the typed parent and this element.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action)
		{
			action.Execute(Parent, this);
		}

		/// <summary>
		/// Double dispatch: the Visit overload for this exact type is selected at compile time.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Gives recursive visitors an enter callback typed to this class and returns its
		/// VisitorResult to the base traversal.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter(this);
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}

		/// <summary>
		/// Base descriptors come first, then the five declared here in a fixed order. The array is
		/// built once per instance and reused. Example: if the base yields N descriptors, the
		/// result has N + 5.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				if (properties == null)
				{
					properties = base.Properties.Concat(new PropertyDescriptor[] {CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor}).ToArray();
				}
				return properties;
			}
		}

		/// <summary>
		/// This type's five names are checked before the base, so a matching name here shadows a
		/// same-named base descriptor. Unknown names go to the base.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == CreatedByPropertyDescriptor.Name)
			{
				return CreatedByPropertyDescriptor;
			}
			if (name == LastModifiedByPropertyDescriptor.Name)
			{
				return LastModifiedByPropertyDescriptor;
			}
			if (name == LastModifiedDatePropertyDescriptor.Name)
			{
				return LastModifiedDatePropertyDescriptor;
			}
			if (name == LastMergedByPropertyDescriptor.Name)
			{
				return LastMergedByPropertyDescriptor;
			}
			if (name == LastMergedDatePropertyDescriptor.Name)
			{
				return LastMergedDatePropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		public AbstractType FilterValidType(AbstractType type)
		{
			return type;
		}

		/// <summary>
		/// Only Metadata can hold IIntermediateObject children here. Because this is an iterator,
		/// nothing runs until enumeration. For any other type the check below runs at that point
		/// and the sequence yields nothing.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		/// <summary>
		/// Gives the same answer as the method above, for direct children.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		/// <summary>
		/// The private setter compares by reference and records a change before swapping, so
		/// replacing the sequence object itself can be tracked. It raises no update event.
		/// </summary>
		public ISSSequence<AbstractMetadata> Metadata
		{
			get
			{
				return _metadata;
			}
			private set
			{
				if (_metadata != value)
				{
					Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}

		/// <summary>
		/// Runs after the base merges its sequence orders. The foreign object is the matched
		/// element from the other model. Metadata order is merged unless the match skips that
		/// collection, and ChildMoved fires only when MergeOrderWith reports a change.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			SystemActionStructureAttribute other = (SystemActionStructureAttribute)Match.ForeignObject;
			if (!Match.SkipProperty(CollectionIndex.Metadata))
			{
				if (Metadata != null)
				{
					if (Metadata.MergeOrderWith(other.Metadata))
					{
						OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
					}
				}
			}
		}

		/// <summary>
		/// Metadata is the only collection declared in this file; the other four are declared
		/// elsewhere.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				yield return TextResourcesCollectionMetadata;
				yield return MetadataCollectionMetadata;
				yield return LengthCollectionMetadata;
				yield return DecimalsCollectionMetadata;
				yield return DefaultValueCollectionMetadata;
				yield break;
			}
		}

		/// <summary>
		/// For the Metadata slot, accepts only metadata kinds that also allow this element as their
		/// parent. Other slots defer to the base.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		/// <summary>
		/// Returns the current sequence even while it is still the empty placeholder.
		/// skipUnloadedObjects is not used for Metadata.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				return _metadata;
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// Called before children are loaded, with capacity as the number of incoming children. The
		/// current Metadata must be read-only here. When the feature flag is on, a collection that
		/// may contain system objects also passes.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				{
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
				}
				else
				{
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
				}
				// When empty, the placeholder is replaced with an owned sequence sized for the
				// incoming children.
				if (_metadata.IsEmpty())
				{
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				}
				else
				{
					// Existing items must all come from a system structure. They are copied into a
					// new owned sequence with room for them plus the loaded children, so loaded
					// children follow them. Example: 2 existing items and capacity 3 give room for
					// 5.
					DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
					ISSSequence<AbstractMetadata> existingItems = _metadata;
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingItems.Count);
					_metadata.AddAll(existingItems);
				}
			}
			else
			{
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
		}

		/// <summary>
		/// Reads through the Metadata property, which is never null here because every constructor
		/// assigns the placeholder.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
			if (collectionIndex == CollectionIndex.Metadata)
			{
				return this.Metadata.IsEmpty();
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		/// <summary>
		/// Collections.Initialize turns the placeholder into an owned sequence if needed before the
		/// add. Both steps run inside DoModelChangeAffectingScopeCaches so scope caches account for
		/// the change. AndCheckResult checks the result of Add. Notifications run after the change:
		/// the per-child hook first, then the collection update.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, MetadataCollectionMetadata);
				Metadata.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			// The index is taken before removal because OnAfterChildRemoved receives the child's
			// former position. The result is checked before anything is changed.
			int indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				Metadata.RemoveAt(indexInParent);
			});
			// Unlike AddChild, the collection update fires before the per-child hook.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// Forwards a child's change upward as ChildUpdated on Metadata. It passes the original
		/// change metadata and owner along, so listeners can see which nested property changed.
		/// </summary>
		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// All metadata children live in Metadata, so the child argument is not consulted.
		/// </summary>
		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{
			return Metadata;
		}

		/// <summary>
		/// Maps any metadata kind to Metadata and leaves other kinds to the base.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			if (kind is AbstractMetadataKind)
			{
				return MetadataCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}

		#endregion

		#region Literals ------------

		/// <summary>
		/// Static delegates handed to Operations.CreateChangeField. They read and write the fields
		/// directly, so applying a change through them bypasses the Set* methods, their
		/// normalisation and their events.
		/// </summary>
		private static readonly Func<SystemActionStructureAttribute, string> _createdByGetter = obj => obj._createdBy;
		private static readonly Action<SystemActionStructureAttribute, string> _createdBySetter = (obj, val) => obj._createdBy = val;
		private static readonly Func<SystemActionStructureAttribute, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
		private static readonly Action<SystemActionStructureAttribute, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
		private static readonly Func<SystemActionStructureAttribute, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
		private static readonly Action<SystemActionStructureAttribute, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
		private static readonly Func<SystemActionStructureAttribute, string> _lastMergedByGetter = obj => obj._lastMergedBy;
		private static readonly Action<SystemActionStructureAttribute, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
		private static readonly Func<SystemActionStructureAttribute, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
		private static readonly Action<SystemActionStructureAttribute, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
		/// <summary>
		/// These metadata instances are the keys for ShouldSerialize, ShouldSave, loader lookups,
		/// Match.SkipProperty, wasSet and OnPropertyUpdate, so each property must use the same
		/// instance everywhere.
		/// </summary>
		public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		private static readonly Func<SystemActionStructureAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
		private static readonly Action<SystemActionStructureAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
		/// <summary>
		/// Key for serializing, saving, loading and update events of the Metadata collection. It
		/// names AbstractMetadataKind as the element kind.
		/// </summary>
		public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

		/// <summary>
		/// Descriptors expose the properties by name for generic access. Their setters call the
		/// public properties, so edits made through them are normalised and change-tracked. The
		/// default-value lambdas return null for strings and default(DateTime) for dates.
		/// </summary>
		public static readonly PropertyDescriptor CreatedByPropertyDescriptor = new StringPropertyDescriptor<SystemActionStructureAttribute>(
			new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
			o => CreatedByPropertyMetadata,
			obj => obj.CreatedBy,
			(obj, val) => obj.CreatedBy = val,
			false);
		public static readonly PropertyDescriptor LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<SystemActionStructureAttribute>(
			new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
			o => LastModifiedByPropertyMetadata,
			obj => obj.LastModifiedBy,
			(obj, val) => obj.LastModifiedBy = val,
			false);
		public static readonly PropertyDescriptor LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<SystemActionStructureAttribute>(
			new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
			o => LastModifiedDatePropertyMetadata,
			obj => obj.LastModifiedDate,
			(obj, val) => obj.LastModifiedDate = val);
		public static readonly PropertyDescriptor LastMergedByPropertyDescriptor = new StringPropertyDescriptor<SystemActionStructureAttribute>(
			new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
			o => LastMergedByPropertyMetadata,
			obj => obj.LastMergedBy,
			(obj, val) => obj.LastMergedBy = val,
			false);
		public static readonly PropertyDescriptor LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<SystemActionStructureAttribute>(
			new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
			o => LastMergedDatePropertyMetadata,
			obj => obj.LastMergedDate,
			(obj, val) => obj.LastMergedDate = val);

		#endregion

		#region Kind ------------

		/// <summary>
		/// Describes this element type to the meta-model. It supplies the XML tag and display name,
		/// creates empty instances for loading and merging, restricts parents, and lists properties
		/// and child collections.
		/// </summary>
		public sealed class Kind : AbstractStructureAttributeKind<SystemActionStructureAttribute.Kind>
		{
			public override string TagName
			{
				get { return "SystemActionStructureAttribute"; }
			}

			public override string DisplayName
			{
				get { return "Structure Attribute"; }
			}

			/// <summary>
			/// Loading and merging both use the key-only constructor. It leaves the scalar fields
			/// at their defaults and Metadata empty until attributes and children are filled in.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new SystemActionStructureAttribute(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new SystemActionStructureAttribute(key);
			}

			/// <summary>
			/// Both the base rule and an exact match with the SystemActionStructure kind must hold,
			/// so other structure kinds are rejected as parents.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
				return (BaseIsAllowedInKind(parentKind)) &&
					(parentKind == AbstractStructureKind<SystemActionStructure.Kind>.Instance);
			}

			public override SoftwareUnitClass SoftwareUnitClass
			{
				get
				{
					return SoftwareUnitClass.SystemActionStructureAttribute;
				}
			}

			/// <summary>
			/// Inherited attribute properties come first, then NameInJSON, then the five declared
			/// here. Each descriptor is paired with its metadata.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DescriptionPropertyDescriptor, AbstractAttribute.DescriptionPropertyMetadataDefault);
					yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create(LabelPropertyDescriptor, LabelPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.LengthPropertyDescriptor, AbstractAttribute.LengthPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DecimalsPropertyDescriptor, AbstractAttribute.DecimalsPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.IsMandatoryPropertyDescriptor, AbstractAttribute.IsMandatoryPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DefaultValuePropertyDescriptor, AbstractAttribute.DefaultValuePropertyMetadata);
					yield return Pair.Create(NameInJSONPropertyDescriptor, NameInJSONPropertyMetadata);
					yield return Pair.Create(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
					yield return Pair.Create(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
					yield return Pair.Create(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
					yield return Pair.Create(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
					yield return Pair.Create(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
				}
			}

			/// <summary>
			/// This kind exposes no runtime properties.
			/// </summary>
			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
			{
				get
				{
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}

			/// <summary>
			/// Only Metadata is listed here, while the instance's ChildCollections also lists base
			/// collections.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children
			{
				get
				{
					yield return MetadataCollectionMetadata;
				}
			}
		}

		#endregion

		#region Constructors ------------

		/// <summary>
		/// Typed convenience constructor. The cast selects the interface overload below.
		/// </summary>
		public SystemActionStructureAttribute(SystemActionStructure parent, string name)
			: this((IParent<SystemActionStructureAttribute>)parent, name)
		{
		}

		// Constructor for new objects; the typed constructors above route through here.
		public SystemActionStructureAttribute(IParent<SystemActionStructureAttribute> parent, string name) : base(parent.AsAbstractObject, name)
		{
		    _metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		// Constructor for new objects whose key is already known.
		[ModelAPIConstructor]
		internal SystemActionStructureAttribute(IParent<SystemActionStructureAttribute> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
		{
		    _metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		private SystemActionStructureAttribute(ObjectKey key)
			: base(key)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		/// <summary>
		/// Rebuilds an instance from an undo stream: base state first, then the five fields, then
		/// Metadata. A null Metadata from the stream is replaced with the empty placeholder, so
		/// later code always gets a sequence.
		/// </summary>
		public SystemActionStructureAttribute(IUndoDeserializer reader)
			: base(reader)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();

			reader.Read(out _createdBy);
			reader.Read(out _lastModifiedBy);
			reader.Read(out _lastModifiedDate);
			reader.Read(out _lastMergedBy);
			reader.Read(out _lastMergedDate);
			reader.Read(out _metadata);
			if (_metadata == null)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

		}

		#endregion

		#region Serialization and Loading ------------

		/// <summary>
		/// Writes base state, then each field only if the writer accepts its metadata, with
		/// Metadata last.
		/// </summary>
		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);

			if (writer.ShouldSerialize(CreatedByPropertyMetadata))
			{
				writer.Write(_createdBy);
			}
			if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
			{
				writer.Write(_lastModifiedBy);
			}
			if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
			{
				writer.Write(_lastModifiedDate);
			}
			if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
			{
				writer.Write(_lastMergedBy);
			}
			if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
			{
				writer.Write(_lastMergedDate);
			}
			if (writer.ShouldSerialize(MetadataCollectionMetadata))
			{
				writer.Write(Metadata);
			}
		}

		/// <summary>
		/// Reads attributes straight into the fields, skipping the setters. This means no
		/// normalisation, no change records and no update events during load.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);

			_createdBy = loader.GetString(CreatedByPropertyMetadata);
			_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
			_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
			_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
			_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
		}

		/// <summary>
		/// Each scalar is saved only when ShouldSave approves it for this object and property.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);

			if (saver.ShouldSave(this, CreatedByPropertyMetadata))
			{
				saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
			}
			if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
			{
				saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
			}
			if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
			{
				saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
			}
			if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
			{
				saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
			}
			if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
			{
				saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
			}
		}

		/// <summary>
		/// Loads Metadata children after the base collections, if the loader allows it.
		/// </summary>
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);

			if (loader.ShouldLoad(MetadataCollectionMetadata))
			{
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}
		}

		/// <summary>
		/// Saves Metadata after the base children, passing the current item count.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);

			if (saver.ShouldSave(this, MetadataCollectionMetadata))
			{
				saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}
		}

		#endregion

		#region Others ------------


		/// <summary>
		/// wasSet tells which properties the merge set. Each of those gets an update event, after
		/// the base's own events.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);

			if (wasSet(CreatedByPropertyMetadata))
			{
				OnPropertyUpdate(CreatedByPropertyMetadata);
			}
			if (wasSet(LastModifiedByPropertyMetadata))
			{
				OnPropertyUpdate(LastModifiedByPropertyMetadata);
			}
			if (wasSet(LastModifiedDatePropertyMetadata))
			{
				OnPropertyUpdate(LastModifiedDatePropertyMetadata);
			}
			if (wasSet(LastMergedByPropertyMetadata))
			{
				OnPropertyUpdate(LastMergedByPropertyMetadata);
			}
			if (wasSet(LastMergedDatePropertyMetadata))
			{
				OnPropertyUpdate(LastMergedDatePropertyMetadata);
			}
		}

		/// <summary>
		/// For each of the five properties, either adds its metadata to skippedProperties or copies
		/// the foreign value through its Set* method with SetReason.Merge. That method records and
		/// notifies only on a real difference. Example: if only LastMergedBy is skipped, the set
		/// gains that one entry and the other four are copied.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);

			SystemActionStructureAttribute other = (SystemActionStructureAttribute)Match.ForeignObject;

			if (Match.SkipProperty(CreatedByPropertyMetadata))
			{
				skippedProperties.Add(CreatedByPropertyMetadata);
			}
			else
			{
				SetCreatedBy(other.CreatedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastModifiedByPropertyMetadata))
			{
				skippedProperties.Add(LastModifiedByPropertyMetadata);
			}
			else
			{
				SetLastModifiedBy(other.LastModifiedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
			{
				skippedProperties.Add(LastModifiedDatePropertyMetadata);
			}
			else
			{
				SetLastModifiedDate(other.LastModifiedDate, SetReason.Merge);
			}

			if (Match.SkipProperty(LastMergedByPropertyMetadata))
			{
				skippedProperties.Add(LastMergedByPropertyMetadata);
			}
			else
			{
				SetLastMergedBy(other.LastMergedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastMergedDatePropertyMetadata))
			{
				skippedProperties.Add(LastMergedDatePropertyMetadata);
			}
			else
			{
				SetLastMergedDate(other.LastMergedDate, SetReason.Merge);
			}
		}

		#endregion


		#region Scope

		/// <summary>
		/// Wraps this element as a scope entry under the given parent entry and lookup context.
		/// </summary>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new SystemActionStructureAttributeScopeEntry(parent, context, this);
		}

		/// <summary>
		/// The cache adds no entries beyond those of the base attribute cache.
		/// </summary>
		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new SystemActionStructureAttributeScopeCache(this);
		}

		private class SystemActionStructureAttributeScopeCache : AbstractStructureAttributeScopeCache
		{
			private SystemActionStructureAttribute Owner
			{
				get { return (SystemActionStructureAttribute)owner; }
			}

			public SystemActionStructureAttributeScopeCache(SystemActionStructureAttribute owner)
				: base(owner)
			{
			}

			protected override void AddEntries()
			{
				base.AddEntries();
			}

		}

		private class SystemActionStructureAttributeScopeEntry : AbstractStructureAttributeScopeEntry
		{
			private SystemActionStructureAttribute Owner
			{
				get { return (SystemActionStructureAttribute)OwnerObject; }
			}

			public SystemActionStructureAttributeScopeEntry(ScopeEntry parent, AbstractObject context, SystemActionStructureAttribute owner)
				: base(parent, context, owner)
			{
			}

		}

		#endregion

		#region SpecificProperties

		/// <summary>
		/// Built on first read and shared by all instances. It includes a wrapper that presents the
		/// Metadata collection as a property.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>
					{
						CreatedByPropertyDescriptor
						, LastModifiedByPropertyDescriptor
						, LastModifiedDatePropertyDescriptor
						, LastMergedByPropertyDescriptor
						, LastMergedDatePropertyDescriptor
						, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Joins inherited then specific descriptors, applies CustomizePropertiesOrder once, and
		/// caches the result for every instance. Building runs under a lock on the type object, so
		/// concurrent first calls build once, and later calls take the same lock before returning
		/// the list.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				lock (typeof(SystemActionStructureAttribute))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>
						{
							AbstractAttribute.DescriptionPropertyDescriptor
							, NamePropertyDescriptor
							, LabelPropertyDescriptor
							, TypePropertyDescriptor
							, AbstractAttribute.LengthPropertyDescriptor
							, AbstractAttribute.DecimalsPropertyDescriptor
							, AbstractAttribute.IsMandatoryPropertyDescriptor
							, AbstractAttribute.DefaultValuePropertyDescriptor
							, NameInJSONPropertyDescriptor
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
		#region ModelFeatures

		/// <summary>
		/// Adds the base usages, then a single ElementsMetadata usage with no descriptor when any
		/// Metadata child meets the condition below. An empty Metadata adds nothing here.
		/// </summary>
		protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
		{
			base.InnerAddModelFeaturesUsages(addUsage);

			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
			{
				addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
		}

		#endregion
	}
}
