/*
 * Models a web flow entry node that carries a name, a description, an is-default flag and a child
 * collection of metadata objects, and that points to one target node through a Links.Sequence
 * link. Each property setter follows the same path: it normalizes the value, returns early if
 * nothing changed, takes the write lock, records a change through Operations.CreateChangeField,
 * assigns the field and raises OnPropertyUpdate. The static constructor builds the getter/setter
 * delegates, property and collection metadata, and descriptors that every instance shares. The
 * same fields are persisted through binary serialization, the undo reader constructor, XML
 * attributes and children, and merge from Match.ForeignObject.
 */
#pragma warning disable CS0108 // hides inherited member; missing new keyword
#pragma warning disable CS0436 // type conflicts with imported type
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using System;
using System.Collections.Generic;
using System.Collections;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Linq;
using C5;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using static BridaNia.Model.Enumerations.CultureExtensions;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebEntry : AbstractNode,
            BridaNia.Model.IFlowNode,
            BridaNia.Model.IFlowNodeSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.UI.IUIFlowNode,
            BridaNia.Model.UI.IUIFlowNodeSignature,
            BridaNia.Model.UI.Web.IWebFlowNode,
            BridaNia.Model.UI.Web.IWebFlowNodeSignature,
            BridaNia.Model.UI.Web.IEntry,
            ServiceStudio.Model.Interfaces.IBreakpointable,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IServerScreenFlowNode,
            ServiceStudio.Model.Interfaces.IScreenFlowNode,
            ServiceStudio.Model.Interfaces.IObjectWithDescription,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName, IParent<global::ServiceStudio.Model.AbstractMetadata>
        {
            private string _name;
            private string _description;
            private bool _isDefault;
            /// <summary>
            /// Starts as the shared empty sequence. AddChild replaces it with a real sequence
            /// through Initialize, and InitializeCollectionDuringLoad replaces it with one sized
            /// for the load.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// These raw field accessors are handed to Operations.CreateChangeField. They read and
            /// write the backing fields directly, so they skip the normalization, locking and
            /// events of the Set methods.
            /// </summary>
            private static readonly Func<WebEntry, string> _nameGetter;
            private static readonly Func<WebEntry, string> _descriptionGetter;
            private static readonly Func<WebEntry, bool> _isDefaultGetter;
            private static readonly Func<WebEntry, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Action<WebEntry, string> _nameSetter;
            private static readonly Action<WebEntry, string> _descriptionSetter;
            private static readonly Action<WebEntry, bool> _isDefaultSetter;
            private static readonly Action<WebEntry, ISSSequence<AbstractMetadata>> _metadataSetter;
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            /// <summary>
            /// A per-instance cache for Properties, filled on first access.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// These lists are static, so every WebEntry shares them once they are built.
            /// PropertyCollection builds its list under a lock on the type.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Converts the metamodel Culture enum to a CultureInfo before delegating.
            /// </summary>
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            string BridaNia.Model.UI.Web.IEntry.Description
            {
                get
                {
                    return Description;
                }
                set
                {
                    Description = value;
                }
            }

            bool BridaNia.Model.UI.Web.IEntry.IsDefault
            {
                get
                {
                    return IsDefault;
                }
                set
                {
                    IsDefault = value;
                }
            }

            /// <summary>
            /// Writes through SetName(value), so a name set via IEntry also gets newline removal
            /// and NameClash resolution.
            /// </summary>
            string BridaNia.Model.UI.Web.IEntry.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    SetName(value);
                }
            }

            /// <summary>
            /// The target is the node at the far end of this entry's Links.Sequence link. The
            /// factory lambda casts value to AbstractNode, so a value of any other type throws when
            /// the lambda runs.
            /// </summary>
            BridaNia.Model.UI.IUIFlowNode BridaNia.Model.UI.Web.IEntry.Target
            {
                get
                {
                    return (BridaNia.Model.UI.IUIFlowNode)this.GetTarget<Links.Sequence>();
                }
                set
                {
                    this.SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value));
                }
            }

            public sealed override AbstractNodeKind AbstractNodeKind { get { return Nodes.WebEntry.Kind.Instance; } }
#region Name property
	/// <summary>
	/// SetReason.PropertyChanged runs NameClash, which can change the requested name; Merge skips
	/// it and keeps the foreign name as given. The inequality check happens after normalization, so
	/// setting the same name with only different newlines is a no-op with no change record and no
	/// event.
	/// </summary>
	private void SetName(string value, SetReason reason)
	{
		value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
		if(reason == SetReason.PropertyChanged)
		{
			value = NameClash(this, value);
		}
		if (_name != value)
				{
		EnterWriteLock();
						try
						{
			// OwnerESpace can suppress the before-change callback. When it runs, it receives the
			// old Name and the new value while _name still holds the old one.
			if (!OwnerESpace.SkipOnBeforeNameChange)
				{
                CallOnBeforeNameChange(Name, value, reason);
				}
			// The change record must be created before _name is assigned, so the getter still sees
			// the old value.
			Operations.CreateChangeField<WebEntry, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
			_name = value;
			OnPropertyUpdate(NamePropertyMetadata);
						}
			finally
			{
				ExitWriteLock();
			}
		}
	}
				///<summary>
				/// The name of the object's metadata
				///</summary>
	public sealed override string Name { get => _name;   }
				///<summary>
				/// The name of the object's metadata
				///</summary>
				///<remarks>
				///Checks for Null Value conditions, Name Clash conditions.
				///</remarks>
				/// <param name="value"></param>
		public void SetName(string value)
		{
			SetName(value, SetReason.PropertyChanged);
		}

#endregion
#region Description property
	/// <summary>
	/// Unlike SetName, this normalizes newlines instead of removing them, so descriptions can span
	/// several lines. No clash check applies.
	/// </summary>
	private void SetDescription(string value, SetReason reason)
	{
		value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
		if (_description != value)
				{
		EnterWriteLock();
						try
						{
			Operations.CreateChangeField<WebEntry, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
			_description = value;
			OnPropertyUpdate(DescriptionPropertyMetadata);
						}
			finally
			{
				ExitWriteLock();
			}
		}
	}
				///<summary>
				/// An extra explanation to differentiate the reference from other references in the Content
				///</summary>
	public string Description { get => _description; set => SetDescription(value, SetReason.PropertyChanged);  }

#endregion
#region IsDefault property
	/// <summary>
	/// A bool needs no normalization; an equal value returns without locking, recording or raising
	/// an event.
	/// </summary>
	private void SetIsDefault(bool value, SetReason reason)
	{
		if (_isDefault != value)
				{
		EnterWriteLock();
						try
						{
			Operations.CreateChangeField<WebEntry, bool>(this, _isDefaultGetter, _isDefaultSetter, IsDefaultPropertyDescriptor.PropertyCSharpType);
			_isDefault = value;
			OnPropertyUpdate(IsDefaultPropertyMetadata);
						}
			finally
			{
				ExitWriteLock();
			}
		}
	}
				///<summary>
				/// Indicates whether the reference should be used as the default entry into content.
				///</summary>
	public bool IsDefault { get => _isDefault; set => SetIsDefault(value, SetReason.PropertyChanged);  }

#endregion
				///<summary>
				/// Whether find can search inside this object.
				///</summary>
			public override bool SupportsFind { get => false; }
		/// <summary>
		/// Double dispatch: the visitor's overload for WebEntry is chosen at compile time from the
		/// static type of this.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public override sealed void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter(this);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}

        /// <summary>
        /// Built once per instance as the base descriptors followed by Name, Description and
        /// IsDefault. ToArray keeps later enumerations from re-running the Concat.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				if(properties == null)
				{
					properties = base.Properties.Concat(new PropertyDescriptor[]{NamePropertyDescriptor, DescriptionPropertyDescriptor, IsDefaultPropertyDescriptor}).ToArray();
				}
				return properties;
			}
		}
        /// <summary>
        /// Matches on each descriptor's Name string and falls back to the base for anything else,
        /// such as inherited properties.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
		{
			if(name == NamePropertyDescriptor.Name)
				return NamePropertyDescriptor;
			if(name == DescriptionPropertyDescriptor.Name)
				return DescriptionPropertyDescriptor;
			if(name == IsDefaultPropertyDescriptor.Name)
				return IsDefaultPropertyDescriptor;
			return base.GetPropertyByName(name);
		}
		/// <summary>
		/// The 2000-character limit is checked only here, during validation, not when Description
		/// is set. For example, a 2500-character description is stored and then reported through
		/// addMessage.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
			DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
		}
		/// <summary>
		/// IIntermediateObject children can live in Metadata or, through the Links collection,
		/// further down. IObjectWithMetadata children are reachable only through Links. Any other
		/// type is passed to CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			if(typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithMetadata))
			{
				yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		/// <summary>
		/// Unlike the non-direct version, IIntermediateObject yields only Metadata, because only
		/// that collection holds such children as direct members of this node.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if(typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithMetadata))
			{
				yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

#region Collection Metadata
		/// <summary>
		/// The private setter records a change only when a different sequence instance is assigned,
		/// as happens when AddChild's Initialize returns a new sequence.
		/// </summary>
		public ISSSequence<global::ServiceStudio.Model.AbstractMetadata> Metadata { get => _metadata; private set { if(_metadata != value) { Operations.CreateChangeField<WebEntry, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter); _metadata = value; } } }
		#region Overrides from AbstractNode
		/// <summary>
		/// After the base merge, reorders Metadata to follow the foreign object's order. ChildMoved
		/// is raised only when MergeOrderWith reports that something moved.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			
			base.MergeSequencesOrder();
			var f = (Nodes.WebEntry)Match.ForeignObject;
			if(!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(f.Metadata))
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
		}
		/// <summary>
		/// Yields text resources, then metadata, then links, in that order.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections 
		{
			get
			{
				yield return TextResourcesCollectionMetadata; 
				yield return MetadataCollectionMetadata; 
				yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata; 
			}
		}

		/// <summary>
		/// A metadata child is accepted only if its kind is an AbstractMetadataKind and that kind
		/// itself allows this node as parent.
		/// </summary>
		public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			switch(collectionIndex)
			{
				case BridaNia.Model.Implementation.CollectionIndex.Metadata: // Nodes.WebEntry.Metadata
					return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		/// <summary>
		/// Returns the raw field, which may still be the shared empty placeholder.
		/// skipUnloadedObjects has no effect on Metadata.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			switch(collectionIndex)
			{
				case BridaNia.Model.Implementation.CollectionIndex.Metadata: // Nodes.WebEntry.Metadata
					return _metadata;
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// The debug checks require that the current collection is the read-only placeholder or,
		/// when the feature flag is set, that the collection index may contain system objects.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
		{
			switch(collectionIndex)
			{
				case BridaNia.Model.Implementation.CollectionIndex.Metadata: // Nodes.WebEntry.Metadata
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
					else
						DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
				// Existing items must all come from the system structure. They are copied into a
				// sequence sized for both, so a capacity of 3 with 2 existing items creates room
				// for 5.
				if (_metadata.IsEmpty())
				{
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				}
				else
				{
					DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
					var old = _metadata;
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + old.Count);
					_metadata.AddAll(old);
				}
					return;
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

		public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
		{
			switch(collectionIndex)
			{
				case BridaNia.Model.Implementation.CollectionIndex.Metadata: // Nodes.WebEntry.Metadata
					return Metadata.IsEmpty();
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}
		#endregion
		/// <summary>
		/// Initialize runs first so the placeholder is swapped for a writable sequence before Add.
		/// Both steps run inside DoModelChangeAffectingScopeCaches. The child-added and
		/// collection-update notifications fire only after the collection already holds the child.
		/// </summary>
		void IParent<global::ServiceStudio.Model.AbstractMetadata>.AddChild(global::ServiceStudio.Model.AbstractMetadata child, bool isLazyLoading)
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
		/// The index is looked up before removal because it is needed both for RemoveAt and for
		/// OnAfterChildRemoved. Here the collection event fires before the after-removed hook, the
		/// reverse of AddChild's order.
		/// </summary>
		void IParent<global::ServiceStudio.Model.AbstractMetadata>.RemoveChild(global::ServiceStudio.Model.AbstractMetadata child)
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
		/// Forwards a child's change as a ChildUpdated collection update, passing along the
		/// original change metadata and the change-tracking flag unchanged.
		/// </summary>
		void IParent<global::ServiceStudio.Model.AbstractMetadata>.OnChildUpdate(global::ServiceStudio.Model.AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// All metadata children live in the single Metadata collection, so the child argument is
		/// not inspected.
		/// </summary>
		CollectionMetadata IParent<global::ServiceStudio.Model.AbstractMetadata>.GetChildCollectionMetadata(global::ServiceStudio.Model.AbstractMetadata child)
		{
			return Nodes.WebEntry.MetadataCollectionMetadata;
		}
		ISSCollection<global::ServiceStudio.Model.AbstractMetadata> IParent<global::ServiceStudio.Model.AbstractMetadata>.GetChildCollection(global::ServiceStudio.Model.AbstractMetadata child)
		{
			return this.Metadata;
		}
		/// <summary>
		/// Any metadata kind maps to the Metadata collection; every other kind is resolved by the
		/// base class.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			if(kind is AbstractMetadataKind)
			{
				return MetadataCollectionMetadata;
			}
			else
			{
				return base.GetChildCollectionMetadataForKind(kind);
			}
		}

#endregion
	/// <summary>
	/// The language runs this once, before the first use of WebEntry, so the static accessors,
	/// metadata and descriptors exist before any instance is created.
	/// </summary>
	static WebEntry()
	{
		_nameGetter = (obj) => obj._name;
		_nameSetter = (obj, val) => obj._name = val;
		_descriptionGetter = (obj) => obj._description;
		_descriptionSetter = (obj, val) => obj._description = val;
		_isDefaultGetter = (obj) => obj._isDefault;
		_isDefaultSetter = (obj, val) => obj._isDefault = val;
		Nodes.WebEntry.NamePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("Name", "Name", true, "" /* Default Value */, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
		Nodes.WebEntry.DescriptionPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("Description", "Description", true, "" /* Default Value */, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
		Nodes.WebEntry.IsDefaultPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("IsDefault", "IsDefault", true, "" /* Default Value */, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		_metadataGetter = (obj) => obj._metadata;
		_metadataSetter = (obj, val) => obj._metadata = val;
		MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
	// Unlike _nameGetter and _nameSetter, these delegates go through the public members. Edits
	// made through a descriptor therefore get normalization, NameClash, locking, change records
	// and events.
	Func<Nodes.WebEntry, string> getName = obj => obj.Name;
	Action<Nodes.WebEntry, string> setName = (obj, val) => obj.SetName(val);
	Func<Nodes.WebEntry, string> getDescription = obj => obj.Description;
	Action<Nodes.WebEntry, string> setDescription = (obj, val) => obj.Description = val;
	Func<Nodes.WebEntry, bool> getIsDefault = obj => obj.IsDefault;
	Action<Nodes.WebEntry, bool> setIsDefault = (obj, val) => obj.IsDefault = val;
	NamePropertyDescriptor = new NamePropertyDescriptor<Nodes.WebEntry>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), o => NamePropertyMetadata, getName, setName);
	DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<Nodes.WebEntry>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null), o => DescriptionPropertyMetadata, getDescription, setDescription);
	// The descriptor's default value for IsDefault is false.
	IsDefaultPropertyDescriptor = new BooleanPropertyDescriptor<Nodes.WebEntry>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsDefault", "Is Default", null, null, false, false, false, true, true, false, false, obj => false, null), o => IsDefaultPropertyMetadata, getIsDefault, setIsDefault);
	}

		#region Internal constructors

		/// <summary>
		/// Each typed parent overload only casts to IParent&lt;AbstractNode&gt; and chains to the
		/// general constructor.
		/// </summary>
		public WebEntry(global::ServiceStudio.Model.AbstractEntity parent, string name)
			: this((Model.Interfaces.IParent<AbstractNode>)parent, name)
		{ }

		public WebEntry(global::ServiceStudio.Model.AbstractFlow parent, string name)
			: this((Model.Interfaces.IParent<AbstractNode>)parent, name)
		{ }

		public WebEntry(NRNodes.AbstractWebInteractiveContentNode parent, string name)
			: this((Model.Interfaces.IParent<AbstractNode>)parent, name)
		{ }

		/// <summary>
		/// SetName runs with SetReason.PropertyChanged, so a new entry's name goes through
		/// NameClash and may differ from the name passed in. OnAfterInit runs after the name is
		/// set, still under the write lock.
		/// </summary>
		public WebEntry(Model.Interfaces.IParent<AbstractNode> parent, string name)
			: base(parent)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try
			{
				SetName(name);
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		// For keys
		private WebEntry(ObjectKey key)
			: base(key)
		{
			// The key-only constructor sets no name and calls no OnAfterInit; only the metadata
			// placeholder is prepared.
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		/// <summary>
		/// Same steps as the parent-and-name constructor, but with an explicit ObjectKey passed to
		/// the base.
		/// </summary>
		[ModelAPIConstructor]
		internal WebEntry(Model.Interfaces.IParent<AbstractNode> parent, ObjectKey key, string name)
			: base(parent, key)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try
			{
				SetName(name);
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		#endregion

		#region Reader constructor

		/// <summary>
		/// Fields are read in the order Serialize writes them: name, description, is-default,
		/// metadata. They are assigned directly with no normalization or clash check. A null
		/// metadata sequence falls back to the empty placeholder.
		/// </summary>
		public WebEntry(IUndoDeserializer reader)
			: base(reader)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			reader.Read(out _name);
			reader.Read(out _description);
			reader.Read(out _isDefault);
			reader.Read(out _metadata);
			if(_metadata == null)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
		}

		#endregion

		#region Serialization

	/// <summary>
	/// This applies only when hashing for compilation. It follows the single outgoing link to a
	/// WebScreen, directly or through a GoToWebDestination's Destination. It writes the screen's
	/// and its parent WebFlow's IntegratedAuthentication flags, so changing either one changes this
	/// entry's hash. SingleOrDefault throws if there is more than one link.
	/// </summary>
	private void ExtraSerialize(IBinarySerializer writer)
	{
		if(writer.ForCompilationHash)
		{
			AbstractLink link = this.Links.SingleOrDefault();
			if(link != null)
			{
				Nodes.WebScreen ws = link.TargetNode as Nodes.WebScreen;
				if(ws == null)
				{
					Nodes.GoToWebDestination gtwd = link.TargetNode as Nodes.GoToWebDestination;
					if(gtwd != null)
					{
						ws = gtwd.Destination as Nodes.WebScreen;
					}
				}
				if(ws != null)
				{
					writer.Write(ws.IntegratedAuthentication);
					writer.Write(((Flows.WebFlow)ws.Parent).IntegratedAuthentication);
				}
			}
		}
	}

		/// <summary>
		/// Each field is written only if the writer asks for that property. ExtraSerialize comes
		/// last so its hash-only data follows the regular fields.
		/// </summary>
		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			if(writer.ShouldSerialize(NamePropertyMetadata))
				writer.Write(_name);
			if(writer.ShouldSerialize(DescriptionPropertyMetadata))
				writer.Write(_description);
			if(writer.ShouldSerialize(IsDefaultPropertyMetadata))
				writer.Write(_isDefault);
			if(writer.ShouldSerialize(MetadataCollectionMetadata))
				writer.Write(this.Metadata);
			ExtraSerialize(writer);
		}
		#endregion

		#region Xml loading/saving

		/// <summary>
		/// Assigns fields directly from the XML attributes, bypassing normalization, change records
		/// and update events.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			_name = loader.GetString(NamePropertyMetadata);
			_description = loader.GetString(DescriptionPropertyMetadata);
			_isDefault = loader.GetBoolean(IsDefaultPropertyMetadata);
		}

		/// <summary>
		/// Each attribute is written only when the saver's ShouldSave accepts it for this object.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, NamePropertyMetadata))
				saver.AddAttribute(NamePropertyMetadata, _name);
			if (saver.ShouldSave(this, DescriptionPropertyMetadata))
				saver.AddAttribute(DescriptionPropertyMetadata, _description);
			if (saver.ShouldSave(this, IsDefaultPropertyMetadata))
				saver.AddAttribute(IsDefaultPropertyMetadata, _isDefault);
		}

		/// <summary>
		/// Metadata children are loaded after the base children, and only if the loader accepts the
		/// Metadata collection.
		/// </summary>
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			if(loader.ShouldLoad(MetadataCollectionMetadata))
				loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
		}

		/// <summary>
		/// Passes the current count so the saver knows how many metadata children to write.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, MetadataCollectionMetadata))
				saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
		}
		#endregion
		
		#region Merge support
		/// <summary>
		/// Raises an update only for the properties the merge reports as set, so unchanged
		/// properties stay silent.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if(wasSet(NamePropertyMetadata))
				OnPropertyUpdate(NamePropertyMetadata);
			if(wasSet(DescriptionPropertyMetadata))
				OnPropertyUpdate(DescriptionPropertyMetadata);
			if(wasSet(IsDefaultPropertyMetadata))
				OnPropertyUpdate(IsDefaultPropertyMetadata);
		}
		/// <summary>
		/// Properties the match says to skip are collected into skippedProperties for the caller.
		/// The others are copied from the foreign object with SetReason.Merge, which skips
		/// NameClash while still recording changes and raising events.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			var f = (Nodes.WebEntry)Match.ForeignObject;
			if(Match.SkipProperty(NamePropertyMetadata))
				skippedProperties.Add(NamePropertyMetadata);
			else
				SetName(f.Name, SetReason.Merge);
			if(Match.SkipProperty(DescriptionPropertyMetadata))
				skippedProperties.Add(DescriptionPropertyMetadata);
			else
				SetDescription(f.Description, SetReason.Merge);
			if(Match.SkipProperty(IsDefaultPropertyMetadata))
				skippedProperties.Add(IsDefaultPropertyMetadata);
			else
				SetIsDefault(f.IsDefault, SetReason.Merge);
		}
		#endregion
		
		#region ScopeContainer members
		/// <summary>
		/// Scope lookups see this entry through a WebEntryScopeEntry under the given parent and
		/// context.
		/// </summary>
		public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
		{
			return new WebEntryScopeEntry(parent, context, this);
		}
		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new WebEntryScopeCache(this);
		}
		#endregion
		
		#region IObjectWithWritableName Members
		/// <summary>
		/// A WebEntry always needs a name.
		/// </summary>
		bool IObjectWithWritableName.NameIsOptional { get { return false; } }
		PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
		#endregion
		
		#region IObjectWithDescription Members
		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
		/// <summary>
		/// The complete description is just Description, with nothing added.
		/// </summary>
		string IObjectWithDescription.CompleteDescription { get { return Description; } }
		#endregion
		#region Implementation of IPropertyOwner
		/// <summary>
		/// Built once and shared by all instances. It holds the three property descriptors plus a
		/// wrapper that exposes the Metadata child collection.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				if(specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>
					{
						NamePropertyDescriptor, DescriptionPropertyDescriptor, IsDefaultPropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata"),
					};
				}
				return specificProperties;
			}
		}
		/// <summary>
		/// Built once under a lock on the type. inheritedProperties is only ever set to an empty
		/// list in this class, so the result is the specific properties reordered by
		/// CustomizePropertiesOrder.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				lock(typeof(Nodes.WebEntry))
				{
					if(inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>();
					}
					if(propertyCollection == null)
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
	}
}
}
