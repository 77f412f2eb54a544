namespace ServiceStudio.Model {
    using System;
    using System.Diagnostics;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    
    using ServiceStudio;
    using ServiceStudio.Hashes;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ModelMetadata = BridaNia.Model.IMetadata;
    using ObjectKeys = BridaNia.ObjectKeys;
    using ObjectKind = BridaNia.MetaModel.Objects.ObjectKind;
    using Granularity = BridaNia.Internal.Db.Granularity;
    using WebBrowser = BridaNia.Internal.Db.WebBrowser;

    using ServiceStudio.Model.PropertyDescriptors;

    public static partial class Variables {
        #region AbstractURLSerializableInputParameter
    
        [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
        public abstract partial class AbstractURLSerializableInputParameter : AbstractInputParameter {
            
            #region Property: Description

            /// <summary>
            /// Description is defined here for the URL input parameter and has its own engine name,
            /// unlike Type and PreviousTypeValue, which share theirs with the output parameter.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.ReadWriteStringPropertyDescriptor DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReadWriteStringPropertyDescriptor(nameof(Description), engineName: "03c9032719ca4cd6a11a4cf5ac3d97ae");

            public static readonly PropertyMetadata DescriptionPropertyMetadata = PropertyMetadata.Create(
                typePropertyDescriptor: DescriptionPropertyDescriptor, 
                isInherited: false, 
                overrideVisibility: ServiceStudio.Properties.OverrideVisibility.Always, 
                defaultValue: ((ServiceStudio.Model.Interfaces.IObject objContext) => null), 
                onRenderAction: ((AbstractURLSerializableInputParameter o) => DescriptionPropertyMetadata));

            protected string _description;

            /// <summary>
            /// Optional and not shown when empty, so a null or empty description is valid.
            /// </summary>
            [TagProperty(HasUI=true, ShowEmptyValues=false, Required=false)]
            public string Description  {
                [DebuggerStepThrough()]
                get {
                    return _description;
                }
                set {
                    // String equality, so assigning an equal string skips the undo record and
                    // notifications.
                    if(_description == value)
                        return;
                    // No links for a plain string; the delegate only stores the value.
                    Action action_0 = delegate {
            _description = value;
                    };
                    OnChanging(DescriptionPropertyMetadata, _description, action_0);
                    OnChanged(DescriptionPropertyMetadata);
                }
            }
            #endregion
            
            #region Property: Type

            /// <summary>
            /// Same engine name as the output parameter's Type, but typed as
            /// AbstractURLSerializableType, which restricts it to URL-serializable types.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.ReadWriteReferencePropertyDescriptor TypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReadWriteReferencePropertyDescriptor(nameof(Type), engineName: "6237b07774c44e9894a206dbdd27117e");

            public static readonly PropertyMetadata TypePropertyMetadata = PropertyMetadata.Create(
                typePropertyDescriptor: TypePropertyDescriptor, 
                isInherited: false, 
                overrideVisibility: ServiceStudio.Properties.OverrideVisibility.Always, 
                defaultValue: ((ServiceStudio.Model.Interfaces.IObject objContext) => ((AbstractURLSerializableInputParameter)objContext).TypeDefaultValue), 
                onRenderAction: ((AbstractURLSerializableInputParameter o) => TypePropertyMetadata));

            /// <summary>
            /// Null by default; subclasses override it to give the Type metadata a non-null
            /// default.
            /// </summary>
            protected virtual AbstractURLSerializableType TypeDefaultValue {
                get { return null; }
            }

            protected AbstractURLSerializableType _type;

            [TagProperty(HasUI=false)]
            public AbstractURLSerializableType Type  {
                [DebuggerStepThrough()]
                get {
                    return _type;
                }
                set {
                    // Reference comparison; reassigning the same type records nothing.
                    if(_type == value)
                        return;
                    Action action_0 = delegate {
            if(_type != null) {
                // Link the new value before unlinking the old, as in the other reference setters.
                Link(value, _type);
                _type.Unlink(this);
            }
            _type = value;
                    };
                    // Applies the swap through the undo machinery; _type holds the new value after
                    // this returns.
                    OnChanging(TypePropertyMetadata, _type, action_0);
                    // A null new type leaves nothing linked to this owner.
                    if(_type != null)
                        _type.Link(this);
                    OnChanged(TypePropertyMetadata);
                }
            }
            #endregion
            
            #region Property: PreviousTypeValue

            public static readonly ServiceStudio.Model.PropertyDescriptors.NonSerializableReadOnlyPropertyDescriptor PreviousTypeValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NonSerializableReadOnlyPropertyDescriptor(nameof(PreviousTypeValue), engineName: "8dc5667bec49411a9048d92fd14c9875");

            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = PropertyMetadata.Create(
                typePropertyDescriptor: PreviousTypeValuePropertyDescriptor, 
                isInherited: false, 
                overrideVisibility: ServiceStudio.Properties.OverrideVisibility.Always, 
                defaultValue: ((ServiceStudio.Model.Interfaces.IObject objContext) => null), 
                onRenderAction: ((AbstractURLSerializableInputParameter o) => PreviousTypeValuePropertyMetadata));

            protected PreviousValue _previousTypeValue;

            [TagProperty(HasUI=false, AutoReadOnly=true)]
            public PreviousValue PreviousTypeValue  {
                [DebuggerStepThrough()]
                get {
                    return _previousTypeValue;
                }
                set {
                    // No undo step when the same previous-value record is reassigned.
                    if(_previousTypeValue == value)
                        return;
                    Action action_0 = delegate {
            if(_previousTypeValue != null) {
                Link(value, _previousTypeValue);
                _previousTypeValue.Unlink(this);
            }
            _previousTypeValue = value;
                    };
                    OnChanging(PreviousTypeValuePropertyMetadata, _previousTypeValue, action_0);
                    if(_previousTypeValue != null)
                        _previousTypeValue.Link(this);
                    OnChanged(PreviousTypeValuePropertyMetadata);
                }
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="Requested by productivity. Should be fixed in Linked Entities.")]
            public IEnumerable<String> Get_PreviousTypeValue_Names() {
                // Yields nothing when there is no previous value and at most one name otherwise.
                if(PreviousTypeValue != null) { yield return PreviousTypeValue.PreviousName; }
            }
            #endregion
            
            #region Collection Metadata: Metadata
            /// <summary>
            /// This <see cref="ModelMetadata"/> should be used to get information about the <see cref="AbstractMetadata">Metadatas</see> that are owned 
            /// by instances of this <see cref="AbstractObjectKind">kind</see> at <b>design-time</b>. Some of the information included
            /// in this <see cref="ModelMetadata"/> is also incorporated in the <see cref="CollectionMetadata"/> returned by the <see cref="Metadata"/> property.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata = DefaultCollectionOf<AbstractMetadata>(
                collectionPropertyDescriptorExpression: x => x.Metadata, 
                isInherited: false, 
                defaultValue: ((ServiceStudio.Model.Interfaces.IObject objContext) => Collections.Initialize<AbstractMetadata>(((AbstractURLSerializableInputParameter)objContext).Metadata, (AbstractObject)objContext, MetadataCollectionMetadata)), 
                onRenderAction: ((AbstractURLSerializableInputParameter o) => MetadataCollectionMetadata));

            /// <inheritdoc cref="InterfaceCollectionDefinition.Metadata"/>
            public virtual ReadOnlyCollection<AbstractMetadata> Metadata  {
                [DebuggerStepThrough()]
                get {
                    // Each read wraps _metadata in a new read-only view, so callers cannot change
                    // the list through the getter.
                    return new ReadOnlyCollection<AbstractMetadata>(_metadata);
                }
                set {
                    // Compares against the backing sequence, not the read-only view, so this holds
                    // only when that exact sequence is passed back in.
                    if(_metadata == value)
                        return;
                    // The incoming collection is first normalized with this object as owner and
                    // the collection's metadata.
                    var newValue = Collections.Initialize(value, this, MetadataCollectionMetadata);
                    Action action_0 = delegate {
            // New children are linked and appended before the old ones are unlinked and the list
            // is cleared and refilled, so each new child is linked before the old set is released.
            foreach(var child in newValue) {
                Link(child, this);
                _metadata.Add((AbstractMetadata)child);
            }
            foreach(var child in _metadata)
                child.Unlink(this);
            // Clear followed by AddAll leaves exactly the new children in the list, in their given
            // order.
            _metadata.Clear();
            _metadata.AddAll(newValue);
            (this as SyntheticInputParameter)?.InvalidateHashes(HashType.CompilationInterface);
                    };
                    // The read-only view of the current contents is passed as the old value for
                    // undo.
                    OnChanging(MetadataCollectionMetadata, Metadata, action_0);
                    // After the swap, every child in the new list is linked back to this owner.
                    foreach(var child in _metadata)
                        child.Link(this);
                    OnChanged(MetadataCollectionMetadata);
                }
            }

            /// <summary>Appends the specified <paramref name="child"/> at the end of this collection.</summary>
            [DebuggerStepThrough()]
            protected void AddMetadata(AbstractMetadata child) {
                // The delegate re-initializes the collection before adding, so the append works
                // even when the list has not been created yet; AndCheckResult checks that Add
                // succeeded.
                InterfaceCollection_AddLast(child, MetadataCollectionMetadata, delegate() {
                    Metadata = Collections.Initialize<AbstractMetadata>(Metadata, (AbstractObject)this, MetadataCollectionMetadata);
                    ((C5.IList<AbstractMetadata>)Metadata).Add(child).AndCheckResult();
                }
                );
            }

            public int IndexOfMetadata(AbstractMetadata child) {
                return InterfaceCollection_IndexOf(child, MetadataCollectionMetadata);
            }

            /// <summary>Removes all elements that match the condition defined by <paramref name="match"/>.</summary>
            /// <returns>The number of elements that match the condition defined by <paramref name="match"/> have been removed from the collection.</returns>
            /// <param name="match">The <see cref="Predicate"/> delegate that defines the conditions of the elements to remove.</param>
            public int RemoveMetadataWhere(Predicate<AbstractMetadata> match) {
                return InterfaceCollection_RemoveWhere(match, MetadataCollectionMetadata);
            }

            /// <summary>Removes the element at the specified <paramref name="indexInParent"/> of collection.</summary>
            [DebuggerStepThrough()]
            public void RemoveMetadataAt(int indexInParent) {
                // Index-based removal; a valid index is required by the underlying C5 list.
                InterfaceCollection_RemoveAt(MetadataCollectionMetadata, delegate() {
                    ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
                }
                , indexInParent);
            }

            protected ISSSequence<AbstractMetadata> _metadata;

            /// <summary>
            /// Support for down convert
            /// </summary>
            public IEnumerable<ModelMetadata> SequenceModelMetadata  {
                get {
                    // Excludes metadata whose kind belongs to the ElementsMetadata feature; kinds
                    // without a feature are always kept.
                    return Metadata.Where(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata);
                }
            }
            #endregion
            
            /// <summary>
            /// The base items come first, then Type when it is set.
            /// </summary>
            protected override IEnumerable<AbstractObject> OnGetAdditionalSerializableProperties() {
                foreach(var baseItem in base.OnGetAdditionalSerializableProperties())
                    yield return baseItem;

                if (Type != null)
                    yield return Type;
            }
            
            [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
            protected class AbstractURLSerializableInputParameterScopeCache : AbstractInputParameter.AbstractInputParameterScopeCache
            {
                private new AbstractURLSerializableInputParameter Owner { get { return (AbstractURLSerializableInputParameter)owner; } }
                
                public AbstractURLSerializableInputParameterScopeCache(AbstractURLSerializableInputParameter owner) : base(owner)
                {
                }
                
                /// <summary>
                /// Adds no entries beyond those of the base input parameter cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
            protected class AbstractURLSerializableInputParameterScopeEntry : AbstractInputParameter.AbstractInputParameterScopeEntry
            {
                private new AbstractURLSerializableInputParameter Owner { get { return (AbstractURLSerializableInputParameter)OwnerObject; } }
                
                public AbstractURLSerializableInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractURLSerializableInputParameter owner) : base(parent, context, owner)
                {
                }
                
            }
        }
        #endregion
    }
}
