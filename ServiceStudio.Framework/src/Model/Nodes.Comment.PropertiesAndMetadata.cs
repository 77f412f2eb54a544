using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
#if FeatureFlag_iOSBlocks
using ServiceStudio.Edit.SolutionView.NodeTypes.Canvas.Interface.MobileComment;
#endif
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation.Keys;
using ObjectKey=BridaNia.ObjectKeys.ObjectKey;
using BridaNia.ObjectKeys;

using ServiceStudio.Common.FeatureManagement;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using NRElaborationFlow = BridaNia.Model.Logic.Nodes;
using NRWebUIFlow = BridaNia.Model.UI.Web;
using NRMobileUIFlow = BridaNia.Model.UI.Mobile;
namespace ServiceStudio.Model
{
    
    public static partial class Nodes
    {
    	public sealed partial class Comment : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, NRElaborationFlow.IActionNode, NRElaborationFlow.ICommentNode, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, NRWebUIFlow.IWebFlowNode, NRWebUIFlow.IWebFlowNodeSignature, NRWebUIFlow.IComment, NRMobileUIFlow.IMobileFlowNode, NRMobileUIFlow.IMobileFlowNodeSignature, NRMobileUIFlow.IComment, BridaNia.Model.Processes.Nodes.IProcessNode, BridaNia.Model.Processes.Nodes.IProcessNodeSignature, BridaNia.Model.Processes.Nodes.ICommentNode, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IParent<AbstractMetadata>
    	{
            private IEnumerable<PropertyDescriptor> properties;
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            private bool _isReminder;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            #region Properties
            public bool IsReminder
            {
            	get
            	{
            		return _isReminder;
            	}
            	set
            	{
            		SetIsReminder(value, SetReason.PropertyChanged);
            	}
            }
            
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
            
            public System.DateTime LastModifiedDate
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
            
            public System.DateTime LastMergedDate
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
            #endregion
            #region DisplayName
            public sealed override string DisplayName
            {
    
                get
                {
                    if (!StringUtils.IsEmpty(Text))
                        return (!StringUtils.IsEmpty(Text)) ? StringUtils.RemoveNewLines(Text) : null;
    
                    return base.DisplayName;
                }
            }
            #endregion
            #region Accept methods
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
            #endregion Accept methods
            #region Properties metadata
            public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName {
                get
                {
                    yield return TextPropertyDescriptor;
                        }
            }
            
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties =
                                    base.Properties
                                    .Concat( new PropertyDescriptor[]
                                               {
                                                        TextPropertyDescriptor,
    IsReminderPropertyDescriptor,
    CreatedByPropertyDescriptor,
    LastModifiedByPropertyDescriptor,
    LastModifiedDatePropertyDescriptor,
    LastMergedByPropertyDescriptor,
    LastMergedDatePropertyDescriptor
                                               })
                                    .ToArray();
                    }
                    return properties;
                }
            }
            
            public override PropertyDescriptor GetPropertyByName(string name) 
            {
                if (name == TextPropertyDescriptor.Name)
                    return TextPropertyDescriptor;
                if (name == IsReminderPropertyDescriptor.Name)
                    return IsReminderPropertyDescriptor;
                if (name == CreatedByPropertyDescriptor.Name)
                    return CreatedByPropertyDescriptor;
                if (name == LastModifiedByPropertyDescriptor.Name)
                    return LastModifiedByPropertyDescriptor;
                if (name == LastModifiedDatePropertyDescriptor.Name)
                    return LastModifiedDatePropertyDescriptor;
                if (name == LastMergedByPropertyDescriptor.Name)
                    return LastMergedByPropertyDescriptor;
                if (name == LastMergedDatePropertyDescriptor.Name)
                    return LastMergedDatePropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            #endregion
            #region Validation
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }
            #endregion Validation
            #region GetCollectionsThatMayHaveChildrenOfType method
            /// <summary>
            /// Appends to the specified list all the collections that may have children of type <see cref="Type"/> in the specified object. 
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                // other invalid calls
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    
            }
    
            /// <summary>
            /// Appends to the specified list all the collections that directly have children of type <see cref="Type"/> in the specified object. 
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                // other invalid calls
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));

            }
            #endregion GetCollectionsThatMayHaveChildrenOfType method
            #region Child collections
            /// <summary>
            /// Sequence of <see cref="AbstractMetadata"/>. The collection is private to control its modifications.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    if( _metadata != value )
                    {
                        Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion Child collections
            #region Merge and diff methods
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                Comment foreignComment = (Comment)Match.ForeignObject;
                if( !Match.SkipProperty(CollectionIndex.Metadata) )
                {
                    if ( this.Metadata != null && this.Metadata.MergeOrderWith(foreignComment.Metadata) )
                        OnCollectionUpdate( MetadataCollectionMetadata, UpdateReason.ChildMoved );
                }
            }
            #endregion Merge and diff methods            
            #region Collection recurse methods
            /// <summary>
            /// Sequence of all child collections.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
    				yield return TextResourcesCollectionMetadata;
    				yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
            }
            #endregion // Collection recurse methods
            #region Accept kind in collection methods
            /// <summary>
            /// Returns whether the kind is allowed to be added in the specified collection. The operation only checks the basic rules; it doesn't take into account the type metadata.
            /// </summary>
            /// <param name="collectionIndex">Indicates where we want to add the new element.</param>
            /// <param name='childKind'>The kind of the new element.</param>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection( collectionIndex, childKind );
                }
            }
            #endregion Accept kind in collection methods
            #region Access children in collection methods
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata: return _metadata;
                
                    default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch(collectionIndex)
                {
                    case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    if (_metadata.IsEmpty()) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else {
                         DebugExtensions.MustBeTrue( _metadata.All(x => x.FromSystemStructure) );
                         ISSSequence<AbstractMetadata> c__backup = _metadata;
                         _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + c__backup.Count);
                         _metadata.AddAll(c__backup);
                    }
                    break;
                    default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
                }
            }
            /// <summary>
            /// Returns whether the collection is empty.
            /// </summary>
            /// <param name="collectionIndex">Index of the collection to be checked.</param>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex) 
                {
                  case CollectionIndex.Metadata: return this.Metadata.IsEmpty();
                  default: return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            #endregion // Access children in collection methods
            #region IParent methods
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
                    DebugExtensions.AndCheckResult(this.Metadata.Add(child));
                }
            );
                OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                int indexInParent = DebugExtensions.AndCheckResult(this.Metadata.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.Metadata.RemoveAt(indexInParent);
                }
            );
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, global::ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated( child );
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }
            
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return this.Metadata;
            }
            /// <summary>
            /// Returns the child collection that contains objects of the given kind.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion IParent methods
            /// <summary>
            /// The default value to be applied to <see cref="Text"/>.
            /// </summary>
            public string TextDefaultValue
            {
            	get
            	{
            
            	    return "Write your comment here";
            	}
            }
    		#region Static fields
            #region _textGetter
            private static readonly Func<Comment, string> _textGetter =
    		    obj => { return obj._text; };
    		#endregion _textGetter
    		#region _textSetter
    		private static readonly Action<Comment, string> _textSetter =
    		    (obj, val) => { obj._text = val; };
    		#endregion _textSetter
    		#region _isReminderGetter
            private static readonly Func<Comment, bool> _isReminderGetter =
    		    obj => { return obj._isReminder; };
    		#endregion _isReminderGetter
    		#region _isReminderSetter
    		private static readonly Action<Comment, bool> _isReminderSetter =
    		    (obj, val) => { obj._isReminder = val; };
    		#endregion _isReminderSetter
    		#region _createdByGetter
            private static readonly Func<Comment, string> _createdByGetter =
    		    obj => { return obj._createdBy; };
    		#endregion _createdByGetter
    		#region _createdBySetter
    		private static readonly Action<Comment, string> _createdBySetter =
    		    (obj, val) => { obj._createdBy = val; };
    		#endregion _createdBySetter
    		#region _lastModifiedByGetter
            private static readonly Func<Comment, string> _lastModifiedByGetter =
    		    obj => { return obj._lastModifiedBy; };
    		#endregion _lastModifiedByGetter
    		#region _lastModifiedBySetter
    		private static readonly Action<Comment, string> _lastModifiedBySetter =
    		    (obj, val) => { obj._lastModifiedBy = val; };
    		#endregion _lastModifiedBySetter
    		#region _lastModifiedDateGetter
            private static readonly Func<Comment, System.DateTime> _lastModifiedDateGetter =
    		    obj => { return obj._lastModifiedDate; };
    		#endregion _lastModifiedDateGetter
    		#region _lastModifiedDateSetter
    		private static readonly Action<Comment, System.DateTime> _lastModifiedDateSetter =
    		    (obj, val) => { obj._lastModifiedDate = val; };
    		#endregion _lastModifiedDateSetter
    		#region _lastMergedByGetter
            private static readonly Func<Comment, string> _lastMergedByGetter =
    		    obj => { return obj._lastMergedBy; };
    		#endregion _lastMergedByGetter
    		#region _lastMergedBySetter
    		private static readonly Action<Comment, string> _lastMergedBySetter =
    		    (obj, val) => { obj._lastMergedBy = val; };
    		#endregion _lastMergedBySetter
    		#region _lastMergedDateGetter
            private static readonly Func<Comment, System.DateTime> _lastMergedDateGetter =
    		    obj => { return obj._lastMergedDate; };
    		#endregion _lastMergedDateGetter
    		#region _lastMergedDateSetter
    		private static readonly Action<Comment, System.DateTime> _lastMergedDateSetter =
    		    (obj, val) => { obj._lastMergedDate = val; };
    		#endregion _lastMergedDateSetter
    		#region TextPropertyMetadata
    		public static readonly PropertyMetadata TextPropertyMetadata = new PropertyMetadata("Text", "Text", false, "\"Write your comment here\"", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
    		#endregion TextPropertyMetadata
    		#region IsReminderPropertyMetadata
    		public static readonly PropertyMetadata IsReminderPropertyMetadata = new PropertyMetadata("IsReminder", "IsReminder", false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
    		#endregion IsReminderPropertyMetadata
    		#region CreatedByPropertyMetadata
    		public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    		#endregion CreatedByPropertyMetadata
    		#region LastModifiedByPropertyMetadata
    		public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    		#endregion LastModifiedByPropertyMetadata
    		#region LastModifiedDatePropertyMetadata
    		public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    		#endregion LastModifiedDatePropertyMetadata
    		#region LastMergedByPropertyMetadata
    		public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    		#endregion LastMergedByPropertyMetadata
    		#region LastMergedDatePropertyMetadata
    		public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    		#endregion LastMergedDatePropertyMetadata
    		#region _metadataGetter
            private static readonly Func<Comment, ISSSequence<AbstractMetadata>> _metadataGetter =
    		    obj => { return obj._metadata; };
    		#endregion _metadataGetter
    		#region _metadataSetter
    		private static readonly Action<Comment, ISSSequence<AbstractMetadata>> _metadataSetter =
    		    (obj, val) => { obj._metadata = val; };
    		#endregion _metadataSetter
    		#region MetadataCollectionMetadata
    		public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
    		#endregion MetadataCollectionMetadata
    		#endregion Static fields
            #region PropertyDescriptors
    		public static readonly StringPropertyDescriptor<Comment> TextPropertyDescriptor = new StringPropertyDescriptor<Comment>(new PropertyDescriptorInfo(PropertyType.Comment, "Text", "Text", null, null, false, false, false, true, false, true, false, obj => ((Comment)obj).TextDefaultValue, null), (o) => TextPropertyMetadata, (obj => ((Comment)obj).Text), (obj, val) => ((Comment)obj).Text = val);
    		private static readonly BooleanPropertyDescriptor<Comment> IsReminderPropertyDescriptor = new BooleanPropertyDescriptor<Comment>(new PropertyDescriptorInfo(PropertyType.Boolean, "IsReminder", "Is Reminder", null, null, false, false, false, true, true, false, false, obj => false, null), (o) => IsReminderPropertyMetadata, (obj => ((Comment)obj).IsReminder), (obj, val) => ((Comment)obj).IsReminder = val);
    		private static readonly StringPropertyDescriptor<Comment> CreatedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), (o) => CreatedByPropertyMetadata, (obj => ((Comment)obj).CreatedBy), (obj, val) => ((Comment)obj).CreatedBy = val);
    		private static readonly StringPropertyDescriptor<Comment> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), (o) => LastModifiedByPropertyMetadata, (obj => ((Comment)obj).LastModifiedBy), (obj, val) => ((Comment)obj).LastModifiedBy = val);
    		private static readonly DateTimePropertyDescriptor<Comment> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Comment>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(System.DateTime), null), (o) => LastModifiedDatePropertyMetadata, (obj => ((Comment)obj).LastModifiedDate), (obj, val) => ((Comment)obj).LastModifiedDate = val);
    		private static readonly StringPropertyDescriptor<Comment> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), (o) => LastMergedByPropertyMetadata, (obj => ((Comment)obj).LastMergedBy), (obj, val) => ((Comment)obj).LastMergedBy = val);
    		private static readonly DateTimePropertyDescriptor<Comment> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Comment>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(System.DateTime), null), (o) => LastMergedDatePropertyMetadata, (obj => ((Comment)obj).LastMergedDate), (obj, val) => ((Comment)obj).LastMergedDate = val);
            #endregion PropertyDescriptors
    		
    		
    		private void InitializeDefaultValues()
    		{
                if (Text == null)
                    Text = TextDefaultValue;
            }
            #region Constructors
            public Comment( AbstractEntity parent)
                : this( (Interfaces.IParent<AbstractNode>)parent)
            {
            }
            public Comment( AbstractFlow parent)
                : this( (Interfaces.IParent<AbstractNode>)parent)
            {
            }
            public Comment( NRNodes.AbstractWebInteractiveContentNode parent)
                : this( (Interfaces.IParent<AbstractNode>)parent)
            {
            }

            public Comment( IParent<AbstractNode> parent)
                : base(parent)
            {
    		    _metadata = Collections.EmptySequence<AbstractMetadata>();

                EnterWriteLock();
                try {
    			    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            private Comment(ObjectKey key)
                : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            
            [ModelAPIConstructorAttribute]
            internal Comment(IParent<AbstractNode> parent, ObjectKey key)
                : base(parent, key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                EnterWriteLock();
                try {
    			    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
            
            public Comment(IUndoDeserializer reader)
                : base(reader)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                reader.Read(out _text);
    		    reader.Read(out _isReminder);
    		    reader.Read(out _createdBy);
    		    reader.Read(out _lastModifiedBy);
    		    reader.Read(out _lastModifiedDate);
    		    reader.Read(out _lastMergedBy);
    		    reader.Read(out _lastMergedDate);
    		    reader.Read(out _metadata);
                if (this._metadata == null) {
    		        this._metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
            #endregion Constructors
            #region Serialize and Deserialize
     	 	public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(TextPropertyMetadata))
    				writer.Write(_text);
                if (writer.ShouldSerialize(IsReminderPropertyMetadata))
    				writer.Write(_isReminder);
                if (writer.ShouldSerialize(CreatedByPropertyMetadata))
    				writer.Write(_createdBy);
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
    				writer.Write(_lastModifiedBy);
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
    				writer.Write(_lastModifiedDate);
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
    				writer.Write(_lastMergedBy);
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
    				writer.Write(_lastMergedDate);
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
    			    writer.Write(this.Metadata);
            }
    		#region Load Xml Simple Attribute Methods
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
    			_text = loader.GetString(TextPropertyMetadata);
    			_isReminder = loader.GetBoolean(IsReminderPropertyMetadata);
    			_createdBy = loader.GetString(CreatedByPropertyMetadata);
    			_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
    			_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
    			_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
    			_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }
            #endregion
    		#endregion Serialize and Deserialize
    	}
    }
}
