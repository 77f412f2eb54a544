using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model;

public static partial class Nodes
{
    public sealed partial class ApplicationPhone : AbstractNode, IServerScreenFlowNode, IObjectWithDescription, IObjectWithWritableName, IReferedByName
    {
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private string _name;
        private string _description;
        private IEnumerable<PropertyDescriptor> properties;
        public sealed override AbstractNodeKind AbstractNodeKind
        {
            get
            {
                return AbstractNodeKind<Kind>.Instance;
            }
        }

        #region Instance Methods

        private void SetName(string value, SetReason reason)
        {

            // Newlines are stripped from names, while SetDescription only normalizes them, so a
            // name always stays on one line.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (reason == SetReason.PropertyChanged)
            {
                // Only a user edit resolves a name clash; merge and other reasons keep the given
                // value even if it clashes.
                value = NameClash(this, value);
            }

            // Equal values do nothing: no lock, no rename callbacks, no undo entry and no update
            // event.
            if (_name != value)
            {
                EnterWriteLock();

                try
                {
                    // The before-rename callback gets the old Name and the new value while the
                    // write lock is held; the owner can turn these callbacks off.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // The undo change record is created before the field is overwritten so it can
                    // still capture the old name.
                    Operations.CreateChangeField<ApplicationPhone, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                    _name = value;

                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The lock is released even when the callback or the undo record throws, in
                    // which case the field keeps its old value.
                    ExitWriteLock();
                }
            }
        }

        private void SetDescription(string value, SetReason reason)
        {

            // Unlike a name, a description keeps its line breaks and is only normalized.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            if (_description != value)
            {
                EnterWriteLock();

                try
                {

                    // Undo state is recorded before the value changes, as in SetName.
                    Operations.CreateChangeField<ApplicationPhone, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                    _description = value;

                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// [Getter] Gets the value of Name property for the current application phone (SMS).
        /// </summary>
        public sealed override string Name
        {
            get
            {
                return _name;
            }
        }


        /// <param name="value">Indicates the new value for Name [string]</param>
        public void SetName(string value)
        {
            // The public setter always uses PropertyChanged, so name-clash resolution runs for
            // every rename made through it.
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// [Getter] Gets the value of Description property for the current application phone (SMS).
        /// [Setter] Sets the value of Description property for the current application phone (SMS).
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetDescription(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region Visitors

        #region Methods

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
        
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #endregion

        #region Emulation Methods

        #region Property Descriptors

        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // The combined list is built once and then cached, so later changes to
                // base.Properties are not seen by this node.
                return properties ??= base.Properties.Concat(
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor
                    ).ToArray();
            }
        }

        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // Name and Description are matched first; any other name falls through to the base
            // lookup.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            else if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            else
            {
                return base.GetPropertyByName(name);
            }
        }

        #endregion

        #region Validate
        
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Descriptions longer than 2000 characters produce a verify message instead of being
            // cut at set time.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }

        #endregion

        /// <summary>
        /// Obtains the child collection(s) where we can add a child of the same kind as the provided element.
        /// For example, if we pass a Variable, this method will return the collection(s) that may contain variables.
        /// For types that are not valid for this Node, it returns an empty enumerable.
        /// There are a few special cases where the type might not be directly valid in the previous state, but valid in an upcoming state.
        /// In this case, the types returned should be: <see cref="IIntermediateObject"/> and <see cref="IObjectWithMetadata"/>.
        /// </summary>
        /// <typeparam name="Type">The type that we are trying to insert in the child"/>.</typeparam>
        /// <returns>An enumerable with the valid collections, or an empty enumerable if the type is not valid</returns>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Intermediate objects may land in Metadata or Links, while the direct variant below
            // only lists Metadata; other types yield nothing here after the selector check.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return LinksCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Similar to the `GetCollectionsThatMayHaveChildrenOfType`, but is used for ElementSelector. It differs in the fact that is obtains the direct children that are of the type provided, rather than the collections where an element containing such a child could be added.
        /// </summary>
        /// <typeparam name="Type">The type that we are trying to insert in the child"/>.</typeparam>
        /// <returns>An enumerable with the valid collections, or an empty enumerable if the type is not valid</returns>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // This lists the collections that hold such children directly, so Links is left out
            // for intermediate objects.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return LinksCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #region Child Properties

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                // Setting the same sequence again makes no undo entry.
                if (_metadata != value)
                {
                    Operations.CreateChangeField<ApplicationPhone, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        #endregion
        #region Digest Methods

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            ApplicationPhone currentMatch = (ApplicationPhone)Match.ForeignObject;

            
            // The collection index here has to match MetadataCollectionMetadata, as in
            // AcceptsKindInCollection and TryGetChildCollection.
            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                // A null Metadata skips the reorder, and an update event is raised only when the
                // merge really changed the order.
                if (Metadata != null && Metadata.MergeOrderWith(currentMatch.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
        #endregion

        #endregion
        #region AbstractObject Methods

        #region Collections

        /// <summary>
        /// Returns an Enumerator with all the collections (and their types) that may be part of this node.
        /// </summary>
        /// <returns>Enumerator with possible collections.</returns>
        public override sealed IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // The order of this list is the order in which child collections are listed for
                // the node.
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
            }
        }
        
        #endregion

        #endregion

        #region Child Methods
        
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            
            switch ((uint)collectionIndex)
            {
                
                case (uint)398:
                    
                    // Only metadata kinds that also allow this node as a parent go into this
                    // collection.
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

                default:
                    
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            
            switch ((uint)collectionIndex)
            {
                
                case (uint)398:
                    
                    // The metadata collection is returned as it is, whatever skipUnloadedObjects
                    // says.
                    return _metadata;

                default:
                    
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            
        }

        #endregion
    } // ApplicationPhone
} // Nodes
