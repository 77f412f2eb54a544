/*
 * Models one attribute mapping inside a type conversion: a required flag plus exactly one target
 * child, one source child and a sequence of metadata children. Every change goes through the same
 * route. The field is first handed to Operations with a getter and setter while it still holds the
 * old value, then it is overwritten, then a property or collection update event is raised. Two
 * constructors exist: the public one builds a fresh mapping with new target and source children,
 * and the key-based one is used by loading and merging and gets its children later. Undo
 * serialization and XML loading read and write the fields in the same order: flag, target, source,
 * metadata.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Commands;
using ServiceStudio.Hashes;
using ServiceStudio.WeakReferences;

// BEGIN USER BLOCK: usings
// END USER BLOCK


namespace ServiceStudio.Model
{
    public sealed partial class AttributeMapping : AbstractObject, IIntermediateObject
    {
        /// <summary>
        /// Backing value for IsMandatory. It is written raw by the loaders and the undo reader, and
        /// through SetIsMandatory everywhere else.
        /// </summary>
        private bool _isMandatory;
        /// <summary>
        /// Per-instance cache for Properties, built on first read as the base descriptors followed
        /// by IsMandatoryPropertyDescriptor.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        // BEGIN USER BLOCK: constructors_kind
        public sealed partial class Kind : IIntermediateObjectKind
        {
            /// <summary>
            /// Returns no property group, so the properties of a mapping are shown without group
            /// qualification.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                return null;
            }

            /// <summary>
            /// False, so no group name is added to the displayed name of an intermediate object of
            /// this kind.
            /// </summary>
            bool IIntermediateObjectKind.GroupIsPartOfName
            {
                get
                {
                    return false;
                }
            }
        }
        // END USER BLOCK
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            // Returns true whatever forceShowHiddenProperties is, so a mapping always contributes
            // its properties.
            return true;
        }
        
        // BEGIN USER BLOCK: AttributeMapping
        public bool IsValidConversion
        {
            get
            {
                // The target is checked first. An invalid target makes the conversion invalid even
                // when the source is fine. This reads TargetValue.Value directly, so it relies on
                // the target child existing.
                if (!TargetValue.Value.IsValid)
                {
                    return false;
                }

                // A missing source value is only acceptable when the mapping is optional. For
                // example, with no source and IsMandatory false the result is true, and with
                // IsMandatory true it is false.
                if (SourceValue.Value == null)
                {
                    return !IsMandatory;
                }

                // When both sides are present, the result is simply whether the source value is
                // valid.
                return SourceValue.Value.IsValid;
            }
        }

        public bool IsEmptyMapping
        {
            get
            {
                // Looks only at the source's Value, not at whether the source child exists, so it
                // expects the child that OnAfterInit or InnerRefreshState creates.
                return SourceValue.Value == null;
            }
        }

        /// <summary>
        /// Clears cached scope and expression data on both sides, target first and then source.
        /// Both children must be present.
        /// </summary>
        internal void InvalidateScopeAndExpressions()
        {
            TargetValue.InvalidateScopeAndExpressions();
            SourceValue.InvalidateScopeAndExpressions();
        }

        protected override MergeId InnerGetMergeId()
        {
            // The merge identity is the mapping's position among its parent's mappings, so
            // mappings match across merges by index. For example, the third mapping gets index 2.
            int index = Parent.AttributesMappings.IndexOf(this);
            return new MergeId(this, index);
        }

        public override string ToString()
        {
            // Renders as "target = source" using each child's own text.
            return TargetValue.ToString() + " = " + SourceValue.ToString();
        }
        // END USER BLOCK

        // BEGIN XMLDOC ISMANDATORY
        // Property obtained from the XML SubElement Property 'IsMandatory' with description ''
        // END XMLDOC

        // BEGIN XMLDOC TARGET
        // Property obtained from the XML SubElement Property 'Target' with description ''
        // END XMLDOC

        // BEGIN XMLDOC SOURCE
        // Property obtained from the XML SubElement Property 'Source' with description ''
        // END XMLDOC

        // BEGIN XMLDOC METADATA
        // Property obtained from the XML SubElement Property 'Metadata' with description ''
        // END XMLDOC

        // BEGIN KIND
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                // The explicit interface version below returns the same singleton, so both views
                // of the kind agree.
                return AbstractObjectKind<Kind>.Instance;
            }
        }
        
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get
            {
                return AbstractObjectKind<Kind>.Instance;
            }
        }
        // END KIND

        // BEGIN PROPERTY ISMANDATORY
        private void SetIsMandatory(bool value, SetReason reason)
        {
            // An unchanged value returns early, with no lock, no recorded change and no update
            // event.
            if (_isMandatory != value)
            {
                // The write lock is held across the recorded change, the assignment and the
                // notification, and it is released in finally even if a listener throws.
                EnterWriteLock();

                try
                {
                    // Called before the assignment so the getter still sees the old value when the
                    // change is recorded.
                    Operations.CreateChangeField(this, _isMandatoryGetter, _isMandatorySetter, IsMandatoryPropertyDescriptor.PropertyCSharpType);

                    _isMandatory = value;

                    // Raises the update only after the field already holds the new value, so
                    // listeners read the new value.
                    OnPropertyUpdate(IsMandatoryPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// The public setter always passes SetReason.PropertyChanged. Merging calls SetIsMandatory
        /// directly with SetReason.Merge instead.
        /// </summary>
        public bool IsMandatory
        {
            get
            {
                return _isMandatory;
            }
            set
            {
                SetIsMandatory(value, SetReason.PropertyChanged);
            }
        }
        // END PROPERTY ISMANDATORY

        public override bool IsUserVisibleInMerge
        {
            // BEGIN USER BLOCK: merge_condition
            get
            {
                // Mappings are never shown to the user as separate items during merge.
                return false;
            }
            // END USER BLOCK
        }

        // BEGIN STRUCTURE PARENT
        public TypeConversion Parent
        {
            get
            {
                // The cast assumes the parent is a TypeConversion, which Kind.IsAllowedInKind
                // enforces.
                return (TypeConversion)GetParent();
            }
        }
        
        // END STRUCTURE PARENT

        // BEGIN STRUCTURE PARENTSTUFF

        public sealed override void Execute(ParentDependentAction action)
        {
            // Hands the action both the owning TypeConversion and this mapping, so the action can
            // work relative to the parent.
            action.Execute(Parent, this);
        }
        
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: picks the Visit overload for AttributeMapping.
            visitor.Visit(this);
        }
        
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Lets a recursive visitor run its AttributeMapping-specific entry handler and decide
            // how traversal goes on.
            return visitor.OnEnter(this);
        }
        
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        // END STRUCTURE PARENTSTUFF

        // BEGIN STRUCTURE PROPERTIES

        public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // ToArray freezes the concatenation, so later reads neither rebuild it nor
                    // enumerate base.Properties again.
                    properties = base.Properties.Concat(new PropertyDescriptor[] { IsMandatoryPropertyDescriptor }).ToArray();
                }

                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // IsMandatory is resolved here. Any other name goes to the base lookup.
            if (name == IsMandatoryPropertyDescriptor.Name)
            {
                return IsMandatoryPropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }
        // END STRUCTURE PROPERTIES

        
       protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
        {
            // No checks are added beyond the base ones.
            base.ValidateProperties(addMessage);
        }

        // BEGIN STRUCTURE CHILDREN
        
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // This is an iterator, so nothing here runs until the result is enumerated. For
            // IIntermediateObject all three child collections are reported.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return TargetValueCollectionMetadata;
                yield return SourceValueCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }

            // Metadata children are not IObjectWithMetadata candidates, so only target and source
            // are listed for that type.
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return TargetValueCollectionMetadata;
                yield return SourceValueCollectionMetadata;
                yield break;
            }

            // For any other type, the type is passed to this check and the sequence ends empty.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return TargetValueCollectionMetadata;
                yield return SourceValueCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return TargetValueCollectionMetadata;
                yield return SourceValueCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        // END STRUCTURE CHILDREN



        // BEGIN PROPERTYFIELDS ISMANDATORY
        private static readonly System.Func<ServiceStudio.Model.AttributeMapping, bool> _isMandatoryGetter = (AttributeMapping obj) => obj._isMandatory;
        /// <summary>
        /// Raw field getter and setter that skip SetIsMandatory, used when the change is recorded
        /// through Operations.
        /// </summary>
        private static readonly System.Action<ServiceStudio.Model.AttributeMapping, bool> _isMandatorySetter = (AttributeMapping obj, bool val) => { obj._isMandatory = val; };

        /// <summary>
        /// PropertyMetadata for the property IsMandatory.
        /// </summary>
        public static readonly PropertyMetadata IsMandatoryPropertyMetadata = new PropertyMetadata(
            "IsMandatory", // Name
            "IsMandatory", // Display name
            false, // Dependency sensitive
            string.Empty, // Initialization Expression
            true, // Passed by reference
            false, // Is visible
            false,
            false,
            false,
            false, // Extended property
            false, // Is protected
            false, // Is read only
            false, // Is New
            false, // Is Inherited
            false, // not self contained
            false, // Show in lists
            false, // Can have expression
            true, // Required
            null // Link to the documentation
        );
        
        /// <summary>
        /// The descriptor's getter and setter go through the public IsMandatory property, so edits
        /// made through the descriptor take the normal locked and notified path.
        /// </summary>
        public static readonly PropertyDescriptors.BooleanPropertyDescriptor<AttributeMapping> IsMandatoryPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<AttributeMapping>(
            new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Property, "IsMandatory", "IsMandatory", null, null, false, false, false, false, false, false , false, (ServiceStudio.Model.Interfaces.IObject obj) => false, null),
            (o) => IsMandatoryPropertyMetadata,
            (obj) => obj.IsMandatory,
            (obj,val) => { obj.IsMandatory = val; }
        );
        
        // END PROPERTYFIELDS ISMANDATORY
        
        // BEGIN STRUCTURE FIELDS
        // END STRUCTURE FIELDS
        
        // BEGIN COLLECTIONFIELDS TARGET
        private static readonly System.Func<ServiceStudio.Model.AttributeMapping, ServiceStudio.Model.AttributeMappingTarget> _targetValueGetter = (AttributeMapping obj) => obj._targetValue;
        /// <summary>
        /// Raw accessors used by the TargetValue setter when it records a change. Target is a
        /// single-valued collection (Multiple is false) whose kind is AttributeMappingTarget.Kind.
        /// </summary>
        private static readonly System.Action<ServiceStudio.Model.AttributeMapping, ServiceStudio.Model.AttributeMappingTarget> _targetValueSetter = (AttributeMapping obj, AttributeMappingTarget val) => { obj._targetValue = val; };
        /// <summary>
        /// CollectionMetadata for the collection Target.
        /// </summary>
        public static readonly CollectionMetadata TargetValueCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Target, // Index on parent
                "Target", // Name
                false, // Dependency sensitive
                false, // Is Inherita
                true, // Issd Owner
                true, // Enable sub-item additions delegation
                false, // Enable sub-item deletions delegation
                false, // Enable sub-item update delegation
                false, // Is extended
                null, // Icon resource name
                "All", // Category
                false, // Show in lists
                typeof(AttributeMappingTarget.Kind), // Kind of child elements
                false, // Impact user association
                false, // Multiple
                false, // ImpactsTypeReversedProperties
                false, // ImpactsPreloadHint
                false, // IsEmbedded
                false, // IsRequired
                false, // IsInputParameter
                false, // Is primary key
                false,
                false // Is NonExportable
            );
        // END COLLECTIONFIELDS TARGET

        // BEGIN COLLECTIONFIELDS SOURCE
        private static readonly System.Func<ServiceStudio.Model.AttributeMapping, ServiceStudio.Model.AttributeMappingSource> _sourceValueGetter = (AttributeMapping obj) => obj._sourceValue;
        /// <summary>
        /// Raw accessors used by the SourceValue setter. Source is set up like Target, as a single,
        /// owned child of AttributeMappingSource.Kind.
        /// </summary>
        private static readonly System.Action<ServiceStudio.Model.AttributeMapping, ServiceStudio.Model.AttributeMappingSource> _sourceValueSetter = (AttributeMapping obj, AttributeMappingSource val) => { obj._sourceValue = val; };
        /// <summary>
        /// CollectionMetadata for the collection Source.
        /// </summary>
        public static readonly CollectionMetadata SourceValueCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Source, // Index on parent
                "Source", // Name
                false, // Dependency sensitive
                false, // Is Inherita
                true, // Issd Owner
                true, // Enable sub-item additions delegation
                false, // Enable sub-item deletions delegation
                false, // Enable sub-item update delegation
                false, // Is extended
                null, // Icon resource name
                "All", // Category
                false, // Show in lists
                typeof(AttributeMappingSource.Kind), // Kind of child elements
                false, // Impact user association
                false, // Multiple
                false, // ImpactsTypeReversedProperties
                false, // ImpactsPreloadHint
                false, // IsEmbedded
                false, // IsRequired
                false, // IsInputParameter
                false, // Is primary key
                false,
                false // Is NonExportable
            );
        // END COLLECTIONFIELDS SOURCE
        
        // BEGIN COLLECTIONFIELDS METADATA
        private static readonly System.Func<ServiceStudio.Model.AttributeMapping, global::ServiceStudio.Model.ISSSequence<ServiceStudio.Model.AbstractMetadata>> _metadataGetter = (AttributeMapping obj) => obj._metadata;
        /// <summary>
        /// Raw accessors for the metadata sequence. Unlike Target and Source, this collection is
        /// Multiple, embedded, unnamed, and does not delegate additions.
        /// </summary>
        private static readonly System.Action<ServiceStudio.Model.AttributeMapping, global::ServiceStudio.Model.ISSSequence<ServiceStudio.Model.AbstractMetadata>> _metadataSetter = (AttributeMapping obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };
                /// <summary>
        /// CollectionMetadata for the collection Metadata.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Metadata, // Index on parent
                null, // Name
                false, // Dependency sensitive
                false, // Is Inherita
                true, // Issd Owner
                false, // Enable sub-item additions delegation
                false, // Enable sub-item deletions delegation
                false, // Enable sub-item update delegation
                false, // Is extended
                null, // Icon resource name
                "All", // Category
                false, // Show in lists
                typeof(AbstractMetadataKind), // Kind of child elements
                false, // Impact user association
                true, // Multiple
                false, // ImpactsTypeReversedProperties
                false, // ImpactsPreloadHint
                true, // IsEmbedded
                false, // IsRequired
                false, // IsInputParameter
                false, // Is primary key
                false,
                false // Is NonExportable
            );
        // END COLLECTIONFIELDS METADATA

        
        // BEGIN CONSTRUCTORS
        /// <summary>
        /// Constructor called when creating the object and its key (when user is creating a new item to include in the model). NOT FOR LOADING ITEMS!
        /// </summary>
        public AttributeMapping(TypeConversion parent)
            : this((IParent<AttributeMapping>)parent)
        {

        }

        /// <summary>
        /// Function called after the object is fully inistialized and it's key is valid, so it can contain other object keys before that are pointing at him as parent.
        /// </summary>
        public override void OnAfterInit()
        {
            // DO NOT COPY TO LOADER CONSTRUCTOR
            // DO NOT COPY TO MERGE CONSTRUCTOR
            base.OnAfterInit();
            // A freshly created mapping gets new target and source children with this mapping as
            // parent. The key-based constructor skips this, so loaded and merged objects get their
            // children from the data.
            new AttributeMappingTarget(this);
            new AttributeMappingSource(this);
        }
        
        /// <summary>
        /// Creation path for new user items: it starts metadata as the empty sequence and runs
        /// OnAfterInit under the write lock, so the children are created while the lock is held.
        /// </summary>
        public AttributeMapping(IParent<AttributeMapping> parent) : base(parent.AsAbstractObject)
        {
            // Set before OnAfterInit so Metadata is never null while the children are being added.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The lock is released in finally even if creating a child fails.
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Include the constructor that's compatible with LoadObject
        /// </summary>
        private AttributeMapping(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
            // Only the empty metadata placeholder is set here. InitializeCollectionDuringLoad
            // later replaces it with a real sequence once the loader knows the capacity.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // BEGIN USER BLOCK: LoadObject
            // After this constructor will be called a Deserializer constructor
            // With all the child of this object
            // END USER BLOCK
        }
        // END CONSTRUCTORS


        // BEGIN SERIALIZATION

        /// <summary>
        /// A constructor that loads this object from an Undo scope
        /// </summary>
        public AttributeMapping(IUndoDeserializer reader)
            : base(reader)
        {
            // Placeholder so the field is set even before the reader fills it.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _isMandatory);
            reader.Read(out _targetValue);
            reader.Read(out _sourceValue);
            // The reads follow the same order as the writes in Serialize: flag, target, source,
            // metadata.
            reader.Read(out _metadata);
        
            // BEGIN USER BLOCK: deserializator_repair
            if (_metadata == null)
            {
                // A null sequence from the undo data is replaced by the empty sequence, so later
                // code can call Metadata methods without checking for null.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            // END USER BLOCK
        }
        
        /// <summary>
        /// Serialize this object to an Undo file
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // The base state is written first, matching the reader, whose base constructor
            // consumes it first.
            base.Serialize(writer);
            // Each item is written only when the serializer accepts its metadata, in the order
            // flag, target, source, metadata.
            if (writer.ShouldSerialize(IsMandatoryPropertyMetadata))
            {
                writer.Write(_isMandatory);
            }
            if (writer.ShouldSerialize(TargetValueCollectionMetadata))
            {
                writer.Write(TargetValue);
            }
            if (writer.ShouldSerialize(SourceValueCollectionMetadata))
            {
                writer.Write(SourceValue);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }
        

# pragma warning disable RECS0091

        /// <summary>
        /// Load properties marked as attribute 
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Reads the flag from the element's attributes after the base attributes, overwriting
            // whatever value the constructor left.
            _isMandatory = loader.GetBoolean(IsMandatoryPropertyMetadata);
            
            // BEGIN USER BLOCK: LoadPropertyAttributes
            // END USER BLOCK
        }

        /// <summary>
        /// Save the properties of this object as attributes
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The flag becomes an attribute only when the saver asks for it.
            if (saver.ShouldSave(this, IsMandatoryPropertyMetadata))
            {
                saver.AddAttribute(IsMandatoryPropertyMetadata, _isMandatory);
            }
            
            
            // BEGIN USER BLOCK: SavePropertyAttributes
            // END USER BLOCK
        }
# pragma warning restore RECS0091


        
        /// <summary>
        /// Load the children of this object
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            // Children are loaded per collection in the order target, source, metadata, each only
            // if the loader accepts that collection.
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(TargetValueCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Target);
            }
            if (loader.ShouldLoad(SourceValueCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Source);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Save the children of this object
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            // Saves the base children, then target and source as single children, then metadata as
            // a list together with its count.
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, TargetValueCollectionMetadata))
            {
                saver.SaveChild(this, TargetValueCollectionMetadata, TargetValue);
            }
            if (saver.ShouldSave(this, SourceValueCollectionMetadata))
            {
                saver.SaveChild(this, SourceValueCollectionMetadata, SourceValue);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                // The count is passed along with the sequence so the saver knows how many metadata
                // items follow.
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        // END SERIALIZATION

        // BEGIN USER BLOCK: Initialization

        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            /// <summary>
            /// Loader and merge creation both use the key-only constructor, so no default target or
            /// source is made and the real children arrive afterwards.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new AttributeMapping(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new AttributeMapping(key);
            }

            /// <summary>
            /// A mapping can be placed only directly under a TypeConversion, in addition to the
            /// base rules.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) &&
                    parentKind == AbstractObjectKind<TypeConversion.Kind>.Instance;
            }
        }
        // END USER BLOCK

        // BEGIN XMLDOC

        // Structure Kind AttributeMapping
        // Property obtained from the XML Property 'isMandatory' with description ''
        // Property obtained from the XML Property 'Target' with description ''
        // Property obtained from the XML Property 'Source' with description ''
        // Property obtained from the XML Property 'Metadata' with description ''
        // Property obtained from the XML Property 'UserLabel' with description ''
        // Property obtained from the XML Property 'ExtendedProperties' with description ''
        // Property obtained from the XML Property 'UserDescription' with description ''
        // Property obtained from the XML Property 'UserDescriptionResource' with description ''
        // Property obtained from the XML Property 'TextResources' with description ''
        // Property obtained from the XML Property 'UserLabelResource' with description ''
        // END XMLDOC


        // BEGIN KINDDEFINITION
        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            /// <summary>
            /// The same string serves as the tag name and as the display name.
            /// </summary>
            public override string TagName
            {
                get
                {
                    return "AttributeMapping";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "AttributeMapping";
                }
            }

            /// <summary>
            /// Excluded from automatic documentation and classed as a structure unit.
            /// </summary>
            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.Structure;
                }
            }

            /// <summary>
            /// Pairs the single own property descriptor with its metadata for kind-level
            /// reflection.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                }
            }

            public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Has no runtime properties.
                    return global::System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Lists only the three own collections. Instance ChildCollections also puts the text
            /// resources collection first.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return TargetValueCollectionMetadata;
                    yield return SourceValueCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }
        // END KINDDEFINITION
        
        // BEGIN ACCEPTSKINDINCOLLECTION

        static AttributeMapping()
        {
        }

        /// <summary>
        /// Order here is text resources, target, source, metadata.
        /// </summary>
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return TargetValueCollectionMetadata;
                yield return SourceValueCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// True if children of kind childKind are allowed inside Kind.AttributeMapping
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Each child must have the right kind for its collection and must also accept this
            // mapping as a parent through IsAllowedIn.
            switch (collectionIndex)
            {
                case CollectionIndex.Target:
                    return (childKind == AbstractObjectKind<AttributeMappingTarget.Kind>.Instance) &&
                        childKind.IsAllowedIn(this);
                case CollectionIndex.Source:
                    return (childKind == AbstractObjectKind<AttributeMappingSource.Kind>.Instance) &&
                        childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    // Metadata takes any kind derived from AbstractMetadataKind, while target and
                    // source require their exact singleton kinds.
                    return (childKind is AbstractMetadataKind) &&
                        childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        
        /// <summary>
        /// Obtains the collection with the children at the given 'collectionIndex' or yields null if the collection does not exist.      
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Single-valued children are wrapped as sequences so callers can treat every
            // collection alike. Metadata is returned as it is.
            switch (collectionIndex)
            {
                case CollectionIndex.Target:
                    // A null target presumably becomes an empty sequence; the wrapper's behavior
                    // is not shown here.
                    return Collections.ToSSSequence(_targetValue);
                case CollectionIndex.Source:
                    return Collections.ToSSSequence(_sourceValue);
                case CollectionIndex.Metadata:
                    return _metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Replaces the metadata placeholder with a real sequence sized for the loaded items. Other
        /// collections are left to the base.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // By default the current sequence must still be the read-only placeholder. With
                // the feature enabled, a collection that may hold system objects is also accepted.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }

                // In the usual case nothing has been added yet, so a sequence with exactly the
                // requested capacity is created.
                if (_metadata.IsEmpty()) // normal case
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else // system object case
                {
                    // Any items already present must come from the system structure. They are kept
                    // by copying them into the new sequence ahead of the loaded ones.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    // Let's copy everything
                    ISSSequence<AbstractMetadata> oldMetadata = _metadata;
                    // Capacity covers both groups. For example, 3 loaded items plus 2 existing
                    // system items gives 5, with the 2 system items first.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                    _metadata.AddAll(oldMetadata);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        /// <summary>
        /// Checks if the collection of children at the given 'collectionIndex' is empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // Target and source count as empty when their single child is null. Metadata counts as
            // empty when the sequence has no items.
            switch (collectionIndex)
            {
                case CollectionIndex.Target:
                    return TargetValue == null;
                case CollectionIndex.Source:
                    return SourceValue == null;
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
    }
        // END ACCEPTSKINDINCOLLECTION


    // BEGIN COLLECTIONACCESS TARGET
    public sealed partial class AttributeMapping : IParent<AbstractMetadata>, IParent<AttributeMappingSource>, IParent<AttributeMappingTarget>
    {
        /// <summary>
        /// Starts as the shared empty sequence. A real one is created on the first added child or
        /// during load.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private AttributeMappingTarget _targetValue;
        private AttributeMappingSource _sourceValue;
        /// <summary>
        /// Static caches shared by all mappings. They are built lazily by
        /// SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region IParent<AttributeMappingTarget>

        /// <summary>
        /// The assignment runs inside DoModelChangeAffectingScopeCaches, which is told whether this
        /// is lazy loading.
        /// </summary>
        void IParent<AttributeMappingTarget>.AddChild(AttributeMappingTarget child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // The slot must be empty. A second target is never added over an existing one.
                    DebugExtensions.MustNotBeSet(TargetValue);
                    TargetValue = child;
                });

            // Add notifications run in this order: the child-added hook first, then the
            // ChildCreated collection update.
            OnAfterChildAdded(child);

            OnCollectionUpdate(TargetValueCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<AttributeMappingTarget>.RemoveChild(AttributeMappingTarget child)
        {
            // A single child has no list position, so -1 is reported as its index.
            int indexInParent = -1;

            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
                {
                    DebugExtensions.MustBeSet(TargetValue);
                    TargetValue = null;
                });

            // For removal the order is reversed compared with add: the collection update comes
            // first, then the child-removed hook.
            OnCollectionUpdate(TargetValueCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// An update inside the target is passed upward as a ChildUpdated event on the Target
        /// collection, along with the original change details, before the child-updated hook runs.
        /// </summary>
        void IParent<AttributeMappingTarget>.OnChildUpdate(AttributeMappingTarget child, ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(TargetValueCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AttributeMappingTarget>.GetChildCollectionMetadata(AttributeMappingTarget child)
        {
            return TargetValueCollectionMetadata;
        }

        ISSCollection<AttributeMappingTarget> IParent<AttributeMappingTarget>.GetChildCollection(AttributeMappingTarget child)
        {
            // Wraps the current target, so the child sees itself as the only item in its
            // collection.
            return Collections.ToSSSequence(TargetValue);
        }
        #endregion
        // END COLLECTIONACCESS TARGET
        // BEGIN COLLECTIONACCESS SOURCE
        #region IParent<AttributeMappingSource>

        void IParent<AttributeMappingSource>.AddChild(AttributeMappingSource child, bool isLazyLoading)
        {
            // Same protocol as the target: scope-cache-aware assignment into an empty slot, then
            // the hook, then the ChildCreated event.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    DebugExtensions.MustNotBeSet(SourceValue);
                    SourceValue = child;
                });

            OnAfterChildAdded(child);

            OnCollectionUpdate(SourceValueCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<AttributeMappingSource>.RemoveChild(AttributeMappingSource child)
        {
            int indexInParent = -1;

            // Removal is never lazy loading, so false is passed explicitly. The slot must be set
            // before it is cleared.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
                {
                    DebugExtensions.MustBeSet(SourceValue);
                    SourceValue = null;
                });

            OnCollectionUpdate(SourceValueCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AttributeMappingSource>.OnChildUpdate(AttributeMappingSource child, ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SourceValueCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AttributeMappingSource>.GetChildCollectionMetadata(AttributeMappingSource child)
        {
            return SourceValueCollectionMetadata;
        }

        ISSCollection<AttributeMappingSource> IParent<AttributeMappingSource>.GetChildCollection(AttributeMappingSource child)
        {
            return Collections.ToSSSequence(SourceValue);
        }
        #endregion
        // END COLLECTIONACCESS SOURCE
        // BEGIN COLLECTIONACCESS METADATA
        #region IParent<AbstractMetadata>

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            // Lazy loading is forwarded so the scope-cache handling can tell loading apart from an
            // edit.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Swaps the empty placeholder for a real sequence before the first add. Going
                    // through the Metadata setter records the change only if a different sequence
                    // is returned.
                    this.Metadata = Collections.Initialize(this.Metadata, this, AttributeMapping.MetadataCollectionMetadata);
                    this.Metadata.Add(child).AndCheckResult();
                });

            OnAfterChildAdded(child);

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The position is taken before removal and checked, and it is the index then given to
            // OnAfterChildRemoved.
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
                {
                    // Removes by the index found above.
                    this.Metadata.RemoveAt(indexInParent);
                });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
        #endregion
        // END COLLECTIONACCESS METADATA

        // BEGIN GETCHILDCOLLECTIONMETADATAFORKIND

        /// <summary>
        /// Gets the metadata for the collection containing child objects of the given kind.
        /// </summary>
        /// <exception cref="ArgumentException">The given kind is not expected as a child.</exception>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Target and source match by exact singleton kind. Metadata matches any
            // AbstractMetadataKind, and all other kinds go to the base.
            if (kind == AbstractObjectKind<AttributeMappingTarget.Kind>.Instance)
            {
                return TargetValueCollectionMetadata;
            }

            if (kind == AbstractObjectKind<AttributeMappingSource.Kind>.Instance)
            {
                return SourceValueCollectionMetadata;
            }

            // Checked after the exact kinds, so target and source kinds never reach this test.
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }
        // END GETCHILDCOLLECTIONMETADATAFORKIND

        // BEGIN AUTOPROPERTIES
        public AttributeMappingTarget TargetValue
        {
            get
            {
                return _targetValue;
            }
            private set
            {
                // Reference comparison skips recording and assignment when the same child, or null
                // again, is set.
                if (!ReferenceEquals(_targetValue, value))
                {
                    // Recorded before the assignment so the old child is captured. These setters
                    // are private and are called only from the IParent methods and load code of
                    // this type.
                    Operations.CreateChangeField(this, _targetValueGetter, _targetValueSetter);
                    _targetValue = value;
                }
            }
        }

        public AttributeMappingSource SourceValue
        {
            get
            {
                return _sourceValue;
            }
            private set
            {
                if (!ReferenceEquals(_sourceValue, value))
                {
                    Operations.CreateChangeField(this, _sourceValueGetter, _sourceValueSetter);
                    _sourceValue = value;
                }
            }
        }

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                // The same rule as the child setters: a sequence is only recorded when a different
                // instance is assigned.
                if (!ReferenceEquals(_metadata, value))
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        // END AUTOPROPERTIES

        // BEGIN USER BLOCK: implementations
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After a merge, the IsMandatory update event is raised only when the merge actually
            // set that property.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(IsMandatoryPropertyMetadata))
            {
                OnPropertyUpdate(IsMandatoryPropertyMetadata);
            }
        }

        /// <summary>
        /// Copies the flag from the matched foreign mapping unless the merge skips it, in which
        /// case the property is added to skippedProperties for the caller.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (AttributeMapping)Match.ForeignObject;
            // A skipped property is never written here.
            if (Match.SkipProperty(IsMandatoryPropertyMetadata))
            {
                skippedProperties.Add(IsMandatoryPropertyMetadata);
            }
            else
            {
                // Uses SetReason.Merge and goes through SetIsMandatory, so an equal value changes
                // nothing and raises no event.
                this.SetIsMandatory(foreignObject.IsMandatory, SetReason.Merge);
            }
        }



        /// <summary>
        /// Reorders this mapping's metadata to follow the foreign mapping's order, unless the merge
        /// skips the Metadata collection.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            AttributeMapping foreignObject = (AttributeMapping)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                if (this.Metadata != null)
                {
                    // A ChildMoved event is raised only when MergeOrderWith reports that the order
                    // changed.
                    if (this.Metadata.MergeOrderWith(foreignObject.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }
        }

        /// <summary>
        /// Each call builds a new scope entry that wraps this mapping for the given parent entry
        /// and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new AttributeMappingScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Adds no scope behavior beyond the base entry. Owner only gives typed access to the
        /// wrapped mapping.
        /// </summary>
        class AttributeMappingScopeEntry : AbstractObjectScopeEntry
        {
            private AttributeMapping Owner
            {
                get
                {
                    return (AttributeMapping)OwnerObject;
                }
            }

            public AttributeMappingScopeEntry(ScopeEntry parent, AbstractObject context, AttributeMapping owner)
                : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Top-level scope entries are cached through a mapping-specific cache.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new AttributeMappingScopeCache(this);
        }
        
        private class AttributeMappingScopeCache : AbstractObjectScopeCache
        {
            private AttributeMapping Owner
            {
                get
                {
                    return (AttributeMapping)owner;
                }
            }

            public AttributeMappingScopeCache(AttributeMapping owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Adds only the base entries. A mapping contributes no extra names of its own.
            /// </summary>
            protected override void AddEntries()
            {
                
                base.AddEntries();
            }
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Import and merge can leave a mapping without a target or source, so a missing one is
            // recreated before the base refresh runs. Other refresh reasons leave the children as
            // they are.
            if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
            {
                if (this.TargetValue == null)
                {
                    new AttributeMappingTarget(this);
                }
                if (this.SourceValue == null)
                {
                    new AttributeMappingSource(this);
                }
            }

            // The base refresh runs after the children are restored, so it sees a complete
            // mapping.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // When IsMandatory changed, cached verification for the whole source subtree is
            // cleared so it is recomputed against the new flag. This relies on SourceValue being
            // present.
            if (wasSet(IsMandatoryPropertyMetadata))
            {
                ModelExtensions.RecursiveInvalidateVerifyCache(SourceValue);
            }
        }
        
        /// <summary>
        /// Gets the specific properties for this object type.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            // Built once for all instances. It lists IsMandatory, then wrappers for the source,
            // target and metadata children, in that order.
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>()
                    {
                        IsMandatoryPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Source, "SourceValue"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Target, "TargetValue"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                    };
                }

                return specificProperties;
            }
        }
        
        /// <summary>
        /// Gets the names of the properties of this type of Abstract Object.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type serializes the first build of the shared lists, and
                // SpecificPropertyCollection is only filled from inside this lock.
                lock (typeof(AttributeMapping))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    
                    if (propertyCollection == null)
                    {
                        // The inherited part is always an empty list here, so the combined list
                        // holds only the specific descriptors.
                        propertyCollection = new List<IPropertyDescriptor>(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The order is adjusted once, when the list is built, and the cached
                        // result is returned on later calls.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Reports the ElementsMetadata feature when at least one metadata child's kind has no
            // feature or a different one. For example, two children whose kinds both report
            // ElementsMetadata add no usage, while one child with a null feature adds it once.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null
                || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        // END USER BLOCK
    }
}
