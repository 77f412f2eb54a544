/*
 * Adds five stored properties (CreatedBy, LastModifiedBy, LastModifiedDate, LastMergedBy,
 * LastMergedDate) and an ordered Metadata child sequence to the abstract generic output parameter,
 * and connects them to each persistence and editing path the class overrides. Each override first
 * delegates to the base and then handles this class's own members: binary serialize and
 * deserialize, XML attribute and child load and save, merging of property values and child order,
 * and the property-grid descriptors. The Metadata field starts as a shared empty sequence. It is
 * replaced by a sequence owned by this object either on the first AddChild or during load through
 * InitializeCollectionDuringLoad. Child additions and removals run inside the owning eSpace's
 * scope-cache change block, and the collection events are raised after that block.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using C5;

using BridaNia.Model.Implementation; 
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;

#endregion

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		#region Operations
		public sealed partial class GenericOutputParameter : AbstractGenericOutputParameter, IParent<AbstractMetadata>
		{
			public static readonly StringPropertyDescriptor<GenericOutputParameter> CreatedByPropertyDescriptor;
			public static readonly StringPropertyDescriptor<GenericOutputParameter> LastModifiedByPropertyDescriptor;
			public static readonly DateTimePropertyDescriptor<GenericOutputParameter> LastModifiedDatePropertyDescriptor;
			public static readonly StringPropertyDescriptor<GenericOutputParameter> LastMergedByPropertyDescriptor;
			public static readonly DateTimePropertyDescriptor<GenericOutputParameter> LastMergedDatePropertyDescriptor;
			/// <summary>
			/// Shared by all instances and built lazily by SpecificPropertyCollection the first
			/// time that getter is read.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			#region Getters and Setters
			#region Metadata

			/// <summary>
			/// Starts as an empty sequence rather than null, so readers such as
			/// ChildCollectionIsEmpty and SaveChildren can use Metadata without a null check; every
			/// constructor resets it to the same empty value.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

			public ISSSequence<AbstractMetadata> Metadata
			{
				get { return _metadata; }
				// The setter is private, so outside code changes the children through AddChild and
				// RemoveChild, not by swapping the sequence.
				private set
				{
					// A reference comparison, so assigning the same sequence again records no
					// change.
					if (_metadata != value)
					{
						// Called before the assignment, so anything CreateChangeField reads
						// through the getter still sees the old sequence.
						Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
						_metadata = value;
					}
				}
			}
			#endregion
		
			#region Properties

			/// <summary>
			/// Matches the name against this class's five descriptors in turn and hands any other
			/// name to the base; for example "LastMergedBy" returns LastMergedByPropertyDescriptor
			/// and "Name" goes to base.GetPropertyByName.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == CreatedByPropertyDescriptor.Name)
				{
					return CreatedByPropertyDescriptor;
				}
				else if (name == LastModifiedByPropertyDescriptor.Name)
				{
					return LastModifiedByPropertyDescriptor;
				}
				else if (name == LastModifiedDatePropertyDescriptor.Name)
				{
					return LastModifiedDatePropertyDescriptor;
				}
				else if (name == LastMergedByPropertyDescriptor.Name)
				{
					return LastMergedByPropertyDescriptor;
				}
				else if (name == LastMergedDatePropertyDescriptor.Name)
				{
					return LastMergedDatePropertyDescriptor;
				}
				else
				{
					return base.GetPropertyByName(name);
				}
			}

			#endregion

			#region Type Restrictions
			#region FilterValidType
			/// <summary>
			/// Places no restriction of its own: the given type is returned unchanged.
			/// </summary>
			public AbstractType FilterValidType(AbstractType type)
			{
				return type;
			}
			#endregion

			#region GetCollectionsThatMayHaveChildren
			
			/// <summary>
			/// This is an iterator, so none of its body runs until the result is enumerated; asking
			/// for IIntermediateObject yields only the Metadata collection.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;

					yield break;
				}

				// For any other type the sequence is empty, and this check runs only when a caller
				// enumerates it.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			/// <summary>
			/// Same answer as GetCollectionsThatMayHaveChildrenOfType, because Metadata is the only
			/// collection this class declares itself.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;

					yield break;
				}

				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion
			#endregion

			#region ChildCollections

		    /// <summary>
		    /// Yields three collections in a fixed order: text resources, then Metadata, then the
		    /// default value.
		    /// </summary>
		    public sealed override IEnumerable<CollectionMetadata> ChildCollections
		    {
		        get
		        {
		            yield return AbstractObject.TextResourcesCollectionMetadata;
		            yield return MetadataCollectionMetadata;
		            yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
		        }
		    }

			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				// A kind is accepted into Metadata only if it is a metadata kind and it also
				// reports itself allowed under this particular object.
				if (collectionIndex == CollectionIndex.Metadata) return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			
			/// <summary>
			/// Returns the live Metadata sequence, which may still be the shared empty one;
			/// skipUnloadedObjects matters only for the base collections.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.Metadata) return Metadata;

				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Prepares Metadata to receive loaded children, keeping any system objects already
			/// present.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.Metadata)
				{
					// The feature flag decides which invariant is asserted about the current
					// sequence before it is replaced.
					if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						// If the collection can contain system objects, then the collection must be writable **OR** be allowed to contain them.
						DebugExtensions.MustBeTrue(Metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					else
					{
						DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
					}

					// With no existing children, the loaded children get a new sequence sized to
					// the capacity the loader reported.
					if (_metadata.IsEmpty())
					{
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					}
					else
					{
						// Anything already present is expected to come from the system structure,
						// and it is carried over rather than dropped.
						DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

						var existingSystemObjects = _metadata;
						// Existing system objects are copied in first, so loaded children follow
						// them; for example, 2 system objects and a capacity of 5 give a sequence
						// sized for 7.
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingSystemObjects.Count);
						_metadata.AddAll(existingSystemObjects);
					}

					// Returns early so the base never sees the Metadata index, which it does not
					// own.
					return;
				}

				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.Metadata) return Metadata.IsEmpty();

				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			
			/// <summary>
			/// Adds a metadata child and then notifies listeners. The collection change happens
			/// inside the scope-cache block, and the events fire only after that block has
			/// finished.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					// Initialize may return a different sequence than the current empty one;
					// assigning it through the property records the swap before the Add.
					Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);

					// AndCheckResult is applied to the outcome of Add, so a failed insert is
					// checked rather than silently ignored.
					Metadata.Add(child).AndCheckResult();
				});

				// On add, the per-child hook runs before the collection update event; RemoveChild
				// uses the opposite order.
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			}

			/// <summary>
			/// Removes a metadata child by position and reports both the collection change and the
			/// index the child had.
			/// </summary>
			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index is taken before the removal, because afterwards the child is no longer
				// in the sequence and OnAfterChildRemoved still needs its former position.
				var indexInParent = Metadata.IndexOf(child).AndCheckResult();

				// Passes false because a removal is never part of lazy loading.
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					Metadata.RemoveAt(indexInParent);
				});

				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			
			/// <summary>
			/// Forwards a child's change as an update of the Metadata collection, keeping the
			/// original change metadata, its owner and the tracking flag, and then runs the
			/// per-child hook.
			/// </summary>
			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			/// <summary>
			/// Every AbstractMetadata child belongs to Metadata, so the child argument is not
			/// examined.
			/// </summary>
			CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
			{
				return MetadataCollectionMetadata;
			}

			ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				return Metadata;
			}
			
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				// Any metadata kind maps to Metadata; other kinds are resolved by the base.
				if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;

				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion

		    #region Merge Sequences

			/// <summary>
			/// After the base merges its own sequences, reorders Metadata to match the foreign
			/// object from the current merge match.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();

				var source = (GenericOutputParameter)Match.ForeignObject;

				if (!Match.SkipProperty(CollectionIndex.Metadata))
				{
					// MergeOrderWith's result decides whether the order changed; ChildMoved is
					// raised only then.
					if (Metadata != null && Metadata.MergeOrderWith(source.Metadata))
					{
						OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
					}
				}

			}


			#endregion
			#endregion
	
			#region Properties getters and setters
			#region CreatedBy

			/// <summary>
			/// Backing fields for the five properties; the static getter and setter lambdas next to
			/// each field read and write it directly, without going through the public property.
			/// </summary>
			private string _createdBy;
			private static readonly Func<GenericOutputParameter, string> _createdByGetter = obj => obj._createdBy;
			private static readonly Action<GenericOutputParameter, string> _createdBySetter = (obj, val) => obj._createdBy = val;
			#endregion
			#region LastModifiedBy

			private string _lastModifiedBy;
			private static readonly Func<GenericOutputParameter, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
			private static readonly Action<GenericOutputParameter, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
			#endregion
			#region LastModifiedDate

			private DateTime _lastModifiedDate;
			private static readonly Func<GenericOutputParameter, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
			private static readonly Action<GenericOutputParameter, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
			#endregion
			#region LastMergedBy

			private string _lastMergedBy;
			private static readonly Func<GenericOutputParameter, string> _lastMergedByGetter = obj => obj._lastMergedBy;
			private static readonly Action<GenericOutputParameter, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
			#endregion
			#region LastMergedDate

			private DateTime _lastMergedDate;
			private static readonly Func<GenericOutputParameter, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
			private static readonly Action<GenericOutputParameter, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
			#endregion
			#endregion
	
			#region Property Metadata
			#region CreatedByPropertyMetadata
			/// <summary>
			/// Per-property metadata that identifies each property to the binary writer, the XML
			/// loader and saver, and the merge code; CreatedBy's third argument differs from the
			/// other four.
			/// </summary>
			private static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			#endregion
			#region LastModifiedByPropertyMetadata
			private static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			#endregion
			#region LastModifiedDatePropertyMetadata
			private static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			#endregion
			#region LastMergedByPropertyMetadata
			private static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			#endregion
			#region LastMergedDatePropertyMetadata
			private static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			#endregion
			#endregion
	
			#region CollectionMetadata
			/// <summary>
			/// Direct field accessors for Metadata, given to Operations.CreateChangeField by the
			/// Metadata setter.
			/// </summary>
			private static readonly Func<GenericOutputParameter, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
			private static readonly Action<GenericOutputParameter, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
			/// <summary>
			/// Identifies the Metadata collection in events, loading, saving, merging and kind
			/// lookups, and declares AbstractMetadataKind as its child kind.
			/// </summary>
			public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
			#endregion
	
			#region CreatePropertyDescriptor
		    /// <summary>
		    /// Static field initializers run before this body, so the PropertyMetadata fields above
		    /// already exist when the descriptors are built.
		    /// </summary>
		    static GenericOutputParameter()
		    {
		        // These lambdas go through the public properties, unlike the field-level lambdas
		        // above, so edits made through a descriptor use the property setters.
		        var getterCreatedBy = new Func<GenericOutputParameter, String>(obj => obj.CreatedBy);
		        var setterCreatedBy = new Action<GenericOutputParameter, String>((obj, val) => obj.CreatedBy = val);
		
		        var getterLastModifiedBy = new Func<GenericOutputParameter, String>(obj => obj.LastModifiedBy);
		        var setterLastModifiedBy = new Action<GenericOutputParameter, String>((obj, val) => obj.LastModifiedBy = val);
		
		        var getterLastModifiedDate = new Func<GenericOutputParameter, System.DateTime>(obj => obj.LastModifiedDate);
		        var setterLastModifiedDate = new Action<GenericOutputParameter, System.DateTime>((obj, val) => obj.LastModifiedDate = val);
		
		        var getterLastMergedBy = new Func<GenericOutputParameter, String>(obj => obj.LastMergedBy);
		        var setterLastMergedBy = new Action<GenericOutputParameter, String>((obj, val) => obj.LastMergedBy = val);
		
		        var getterLastMergedDate = new Func<GenericOutputParameter, System.DateTime>(obj => obj.LastMergedDate);
		        var setterLastMergedDate = new Action<GenericOutputParameter, System.DateTime>((obj, val) => obj.LastMergedDate = val);

		        // The "By" properties use StringPropertyDescriptor with a default of null; the two
		        // dates use DateTimePropertyDescriptor with default(DateTime).
		        CreatedByPropertyDescriptor = new StringPropertyDescriptor<GenericOutputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, _ => null, null), o => CreatedByPropertyMetadata, getterCreatedBy, setterCreatedBy, false);

		        LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<GenericOutputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, _ => null, null), o => LastModifiedByPropertyMetadata, getterLastModifiedBy, setterLastModifiedBy, false);

		        LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<GenericOutputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, _ => default(System.DateTime), null), o => LastModifiedDatePropertyMetadata, getterLastModifiedDate, setterLastModifiedDate);

		        LastMergedByPropertyDescriptor = new StringPropertyDescriptor<GenericOutputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, _ => null, null), o => LastMergedByPropertyMetadata, getterLastMergedBy, setterLastMergedBy, false);

		        LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<GenericOutputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, _ => default(System.DateTime), null), o => LastMergedDatePropertyMetadata, getterLastMergedDate, setterLastMergedDate);

		    }
		    #endregion

			#region Constructors
			/// <summary>
			/// Each typed overload casts its parent to IParent&lt;GenericOutputParameter&gt; and
			/// delegates to the general constructor below, so every parent kind follows the same
			/// initialization path.
			/// </summary>
			public GenericOutputParameter(Flows.WebScreenAction parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			public GenericOutputParameter(Flows.AbstractUserAction parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			public GenericOutputParameter(Flows.AbstractSystemAction parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			public GenericOutputParameter(NRFlows.AbstractClientActionFlow parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			public GenericOutputParameter(NRFlows.DataScreenActionFlow parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			public GenericOutputParameter(AbstractElementActionSignature parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			public GenericOutputParameter(ScriptFlows.UserScriptAction parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			public GenericOutputParameter(BuiltinScriptAction parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			public GenericOutputParameter(TestFlows.TestStub parent, String name) : this((IParent<GenericOutputParameter>)parent, name)
			{
			}
			// Constructor for new objects; the typed constructors above route through here.
			public GenericOutputParameter(IParent<GenericOutputParameter> parent, string name) : base(parent.AsAbstractObject, name)
			{
			    // Resets Metadata to the shared empty sequence; a real sequence is created only
			    // when a child is added or loaded.
			    _metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			// Constructor for new objects whose key is already known.
			[ModelAPIConstructor]
			internal GenericOutputParameter(IParent<GenericOutputParameter> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
			{
			    _metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Builds the object from a key alone, with no parent or name.
			/// </summary>
			private GenericOutputParameter(ObjectKey key) : base(key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
			#endregion

			#region Binary Loading
			/// <summary>
			/// Used for binary deserialization.
			/// </summary>
			public GenericOutputParameter(IUndoDeserializer reader) : base(reader)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				reader.Read(out _createdBy);
				reader.Read(out _lastModifiedBy);
				reader.Read(out _lastModifiedDate);
				reader.Read(out _lastMergedBy);
				reader.Read(out _lastMergedDate);
				reader.Read(out _metadata);
				// A null sequence read from the stream becomes the empty sequence again, so the
				// rest of the class never sees a null Metadata.
				if ( _metadata == null ) _metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Base data comes first, then each property or the Metadata collection, only when the
			/// writer asks for it.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);

				if (writer.ShouldSerialize(CreatedByPropertyMetadata)) { writer.Write(_createdBy); }
				if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) { writer.Write(_lastModifiedBy); }
				if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) { writer.Write(_lastModifiedDate); }
				if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) { writer.Write(_lastMergedBy); }
				if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) { writer.Write(_lastMergedDate); }
				if (writer.ShouldSerialize(MetadataCollectionMetadata)) { writer.Write(Metadata); }
			}

			#endregion

			#region Xml Loading

			/// <summary>
			/// Assigns the backing fields directly, so loading does not go through the property
			/// setters that descriptors and merges use.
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
			/// Each attribute is written only when the saver asks for that property on this object.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);

				if (saver.ShouldSave(this, CreatedByPropertyMetadata)) { saver.AddAttribute(CreatedByPropertyMetadata, _createdBy); }
				if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) { saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy); }
				if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) { saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate); }
				if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) { saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy); }
				if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) { saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate); }
			}

			/// <summary>
			/// Loads Metadata children after the base children, through
			/// InitializeCollectionDuringLoad and AddChild.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);

				if (loader.ShouldLoad(MetadataCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.Metadata); }
			}
			
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);

				// Passes Metadata.Count as the child count; this is 0 while the sequence is still
				// the shared empty one.
				if (saver.ShouldSave(this, MetadataCollectionMetadata)) { saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count); }
			}
			#endregion
	
			#region Merging
			
			/// <summary>
			/// Raises a property update for each of the five properties that the merge reported as
			/// set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(CreatedByPropertyMetadata)) { OnPropertyUpdate(CreatedByPropertyMetadata); }
				if (wasSet(LastModifiedByPropertyMetadata)) { OnPropertyUpdate(LastModifiedByPropertyMetadata); }
				if (wasSet(LastModifiedDatePropertyMetadata)) { OnPropertyUpdate(LastModifiedDatePropertyMetadata); }
				if (wasSet(LastMergedByPropertyMetadata)) { OnPropertyUpdate(LastMergedByPropertyMetadata); }
				if (wasSet(LastMergedDatePropertyMetadata)) { OnPropertyUpdate(LastMergedDatePropertyMetadata); }
			}

			
			/// <summary>
			/// For each property, either records it in skippedProperties or copies the foreign
			/// object's value with SetReason.Merge; for example, a skipped LastMergedDate keeps the
			/// local value and is added to the set.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				// The cast assumes the matched foreign object is a GenericOutputParameter, as
				// MergeSequencesOrder also does.
				var source = (GenericOutputParameter)Match.ForeignObject;

				if (Match.SkipProperty(CreatedByPropertyMetadata)) { skippedProperties.Add(CreatedByPropertyMetadata); } else { SetCreatedBy(source.CreatedBy, SetReason.Merge); }
				if (Match.SkipProperty(LastModifiedByPropertyMetadata)) { skippedProperties.Add(LastModifiedByPropertyMetadata); } else { SetLastModifiedBy(source.LastModifiedBy, SetReason.Merge); }
				if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) { skippedProperties.Add(LastModifiedDatePropertyMetadata); } else { SetLastModifiedDate(source.LastModifiedDate, SetReason.Merge); }
				if (Match.SkipProperty(LastMergedByPropertyMetadata)) { skippedProperties.Add(LastMergedByPropertyMetadata); } else { SetLastMergedBy(source.LastMergedBy, SetReason.Merge); }
				if (Match.SkipProperty(LastMergedDatePropertyMetadata)) { skippedProperties.Add(LastMergedDatePropertyMetadata); } else { SetLastMergedDate(source.LastMergedDate, SetReason.Merge); }

			}

			#endregion
	
	        #region VariableType
			
	        /// <summary>
	        /// The variable's type is the Type property inherited from the base, so there is no
	        /// separate field here.
	        /// </summary>
	        public sealed override AbstractType VariableType
	        {
	            get { return Type; }
	        }
			
	        public sealed override PropertyMetadata VariableTypePropertyMetadata
	        {
	            // Points type edits at the base's TypePropertyMetadata, matching VariableType.
	            get { return AbstractGenericOutputParameter.TypePropertyMetadata; }
	        }
			#endregion

			#region Scope
			
			/// <summary>
			/// This parameter is never excluded from scope, whatever the context or the property
			/// being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				return false;
			}

			/// <summary>
			/// Creates a new scope entry on each call and ties it to the given parent and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new GenericOutputParameterScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new GenericOutputParameterScopeCache(this);
			}

			#endregion

			#region Properties Display
			/// <summary>
			/// The list is shared by all instances; it holds the five descriptors plus a wrapper
			/// that shows the Metadata children under the name "Metadata".
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>{ CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")};
					}

					return specificProperties;
				}
			}
			#endregion

			
		}
		#endregion
	}
}
