/*
 * Models one attribute of a custom entity whose behavior comes from a plugin descriptor, found on
 * each call by looking up the GUID held in _customObjectImplKey through PluginProvider. The object
 * owns two child sequences, custom properties and metadata, and persists them with the key through
 * binary undo serialization and XML load/save. Deletion, rename, refresh, collection updates,
 * verification, icons and naming call the descriptor when the lookup returns one and fall back to
 * base behavior when it returns null. Explicit interface members adapt the object to the plugin
 * and model APIs, and the nested Kind acts as factory, import gatekeeper and property catalog. The
 * key must be set before OnAfterInit runs, because that method synchronizes custom properties and
 * then calls the descriptor's Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using BridaNia.Model.Types;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Data;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Model
{
    public partial class CustomEntityAttribute : AbstractEntityAttribute, BridaNia.Model.Types.IAttribute, BridaNia.Model.Data.IEntityAttribute, ICustomEntityAttribute, PluginAPI.Model.ICustomObjectWithType, ICustomObject, IParent<AbstractMetadata>, IParent<CustomProperty>
    {
        /// <summary>
        /// Set to true at the end of OnAfterInit and OnAfterMerge; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool IsInitialized { get; set; }
        /// <summary>
        /// Per-instance cache for the Properties getter. It is built on first read from
        /// base.Properties plus the implementation-key descriptor and is not rebuilt afterward.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static, so one list is shared by every instance; SpecificPropertyCollection fills it
        /// lazily on first access.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static list of the inherited descriptors. PropertyCollection builds it while holding a
        /// lock on the CustomEntityAttribute type.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static combined list of inherited and specific descriptors, built once under the same
        /// type lock and then reordered by CustomizePropertiesOrder.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region Public interface

        /// <summary>
        /// Create a new CustomEntityAttribute.
        /// </summary>
        protected CustomEntityAttribute(ObjectKey key, CustomObjectDescriptor customObjectDescriptor = null) : base(key)
        {
            // Both sequences start empty rather than null, so readers such as GetPropertyValue and
            // Properties can enumerate them right after construction.
            _customProperties = Collections.EmptySequence<CustomProperty>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The loader and merge factories in Kind pass only a key, so the descriptor is null
            // there. In that case the implementation key is filled in later by
            // LoadCriticalPropertyAttributes or MergeRegularProperties.
            if (customObjectDescriptor != null)
                this._customObjectImplKey = customObjectDescriptor.GetGuid();
        }

        /// <summary>
        /// Create a new CustomEntityAttribute in the given parent.
        /// </summary>
        protected CustomEntityAttribute(AbstractObject parent, ObjectKey key, string name, CustomObjectDescriptor customObjectDescriptor)
            : this((IParent<CustomEntityAttribute>)parent, key, name, customObjectDescriptor.GetGuid())
        { }

        /// <summary>
        /// Create a new CustomEntityAttribute in the given parent, with the implementation key of
        /// its descriptor.
        /// </summary>
        [ModelAPIConstructor]
        internal CustomEntityAttribute(IParent<CustomEntityAttribute> parent, ObjectKey key, string name, Guid customObjectImplKey)
            : base(parent.AsAbstractObject, key, name)
        {
            _customProperties = Collections.EmptySequence<CustomProperty>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The key is assigned before OnAfterInit because OnAfterInit resolves the descriptor
            // from CustomObjectImplKey. Both steps run under the write lock, and the finally block
            // releases the lock even if OnAfterInit or the descriptor's Initialize throws.
            EnterWriteLock();
            try
            {
                this._customObjectImplKey = customObjectImplKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Create a new CustomEntityAttribute.
        /// </summary>
        public CustomEntityAttribute(IUndoDeserializer reader) : base(reader)
        {
            _customProperties = Collections.EmptySequence<CustomProperty>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Reads the fields in the same order Serialize writes them: implementation key, then
            // custom properties, then metadata.
            reader.Read(out this._customObjectImplKey);
            reader.Read(out this._customProperties);
            // A null sequence read from the stream is replaced by an empty one, keeping the rule
            // that neither collection field is ever null.
            if (this._customProperties == null)
                this._customProperties = Collections.EmptySequence<CustomProperty>();
            reader.Read(out this._metadata);
            if (this._metadata == null)
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Writes the base fields first, then each field of this class only when the writer asks
        /// for its metadata, in the order the reader constructor expects.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata))
                writer.Write(this._customObjectImplKey);
            if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata))
                writer.Write(this.CustomProperties);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(this.Metadata);
        }

        /// <summary>
        /// Reads the implementation key together with the base attributes. Every
        /// descriptor-dependent member of this class resolves the descriptor from this key.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            this._customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
        }

        /// <summary>
        /// Adds the implementation key as an XML attribute only when the saver reports that it
        /// should be saved for this object.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata))
                saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, this._customObjectImplKey);
        }

        /// <summary>
        /// Loads each child collection by its collection index, only when the loader accepts that
        /// collection's metadata. The base children load first.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) loader.LoadChildren(this, CustomProperties_CollectionIndex);
            if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, Metadata_CollectionIndex);
        }

        /// <summary>
        /// Saves each collection together with its current count, gated by ShouldSave in the same
        /// way the loader gates loading.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) saver.SaveChildren(this, CustomPropertiesCollectionMetadata, this.CustomProperties, this.CustomProperties.Count);
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }

        /// <summary>
        /// After base processing, the descriptor's OnDelete runs only if the key resolves. Each
        /// GetCustomObjectDescriptor call performs a separate provider lookup.
        /// </summary>
        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();
            if (GetCustomObjectDescriptor() != null) GetCustomObjectDescriptor().OnDelete(this);
        }

        /// <summary>
        /// Same pattern as OnStartingToDelete, but forwards to the descriptor's OnBeforeDelete
        /// hook.
        /// </summary>
        protected override void OnBeforeDelete()
        {
            base.OnBeforeDelete();
            if (GetCustomObjectDescriptor() != null) GetCustomObjectDescriptor().OnBeforeDelete(this);
        }

        /// <summary>
        /// Raises a property update for the implementation key only when the merge actually set it,
        /// in addition to the events the base class raises.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(CustomObjectImplKeyPropertyMetadata)) OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
        }

        #endregion

        #region Model API

        /// <summary>
        /// The underlying Length is stored as text. The getter converts it with AsIntegerLiteral,
        /// and the setter writes the number as a string, for example 50 becomes "50", while null
        /// stays null.
        /// </summary>
        int? BridaNia.Model.Types.IAttribute.Length
        {
            get { return ModelExtensions.AsIntegerLiteral(Length); }
            set { SetLength(value?.ToString()); }
        }

        /// <summary>
        /// Same text-to-number bridge as Length: reading goes through AsIntegerLiteral, and writing
        /// 2 stores "2".
        /// </summary>
        int? BridaNia.Model.Types.IAttribute.Decimals
        {
            get { return ModelExtensions.AsIntegerLiteral(Decimals); }
            set { SetDecimals(value?.ToString()); }
        }

        BridaNia.Model.Types.ITypeSignature BridaNia.Model.Types.IAttribute.DataType
        {
            get { return Type; }
            // The incoming signature is cast to AbstractDatabaseType through TryCast, which
            // receives this object and the property name "DataType".
            set { Type = API.V1.ModelExtensions.TryCast<AbstractDatabaseType>(this, value, "DataType"); }
        }

        BridaNia.Model.IExpression BridaNia.Model.Types.IAttribute.DefaultValue => DefaultValue;

        void BridaNia.Model.Types.IAttribute.SetDefaultValue(string value)
        {
            SetDefaultValue(value);
        }

        string BridaNia.Model.Types.IAttribute.Description
        {
            get { return Description; }
            set { Description = value; }
        }

        bool BridaNia.Model.Types.IAttribute.IsMandatory
        {
            get { return IsMandatory; }
            set { IsMandatory = value; }
        }

        string BridaNia.Model.Types.IAttribute.Name
        {
            get { return Name; }
            // Goes through SetName rather than assigning a field, so renaming fires
            // OnBeforeNameChange and the descriptor can react.
            set { SetName(value); }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IAttribute.Metadata
        {
            get
            {
                // The lambda reads this.Metadata on every use, so the wrapper still sees the
                // current sequence after AddChild replaces it with an initialized one.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
            }
        }

        T BridaNia.Model.Types.IAttribute.CreateMetadata<T>(string name, string managedBy)
        {
            // Creates metadata of type T with this object as parent, no key and the given name,
            // and passes managedBy as the extra constructor argument.
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        BridaNia.Model.Types.IBasicType BridaNia.Model.Data.IEntityAttribute.DataType
        {
            // A direct cast, so when read through this interface, Type must implement IBasicType.
            get { return (BridaNia.Model.Types.IBasicType)Type; }
            set { Type = API.V1.ModelExtensions.TryCast<AbstractDatabaseType>(this, value, "DataType"); }
        }

        BridaNia.Model.Enumerations.DeleteRule BridaNia.Model.Data.IEntityAttribute.DeleteRule
        {
            // Converts between the two DeleteRule enums by underlying numeric value, so the
            // members of both enums must keep matching numbers.
            get { return (BridaNia.Model.Enumerations.DeleteRule)DeleteRule; }
            set { DeleteRule = (BridaNia.Model.Implementation.Enumerations.DeleteRule)value; }
        }

        BridaNia.Model.Enumerations.AutoNumber BridaNia.Model.Data.IEntityAttribute.IsAutoNumber
        {
            // Numeric conversion between the two AutoNumber enums, under the same rule that their
            // values must correspond.
            get { return (BridaNia.Model.Enumerations.AutoNumber)IsAutoNumber; }
            set { IsAutoNumber = (BridaNia.Model.Implementation.Enumerations.AutoNumber)value; }
        }

        string BridaNia.Model.Data.IEntityAttribute.Label
        {
            get { return Label; }
            set { Label = value; }
        }

        string BridaNia.Model.Data.IEntityAttribute.OriginalName
        {
            // Through this interface, the original name is the attribute's DatabaseName.
            get { return DatabaseName; }
            set { DatabaseName = value; }
        }

        string BridaNia.Model.Data.IEntityAttribute.OriginalType
        {
            get { return OriginalType; }
            set { OriginalType = value; }
        }

        IEnumerable<string> BridaNia.Model.Data.IEntityAttribute.TextResourcesIds => GetTextResourcesIds();

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Data.IEntityAttribute.TextResources
        {
            get
            {
                // Returns an empty sequence both when TextResources is null and when its Resources
                // is null, so callers never receive null.
                IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        void BridaNia.Model.Data.IEntityAttribute.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the model Culture enum into a CultureInfo before delegating to the object's
            // own translation method.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void BridaNia.Model.Data.IEntityAttribute.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        BridaNia.Model.IProperty PluginAPI.Model.ICustomObjectWithType.TypePropertyDescriptor => TypePropertyDescriptor;

        void PluginAPI.Model.ICustomObjectWithType.SetType(PluginAPI.Model.IType type)
        {
            // The as-cast yields null for any type that is not an AbstractDatabaseType, and in
            // that case Type is set to null.
            Type = type as AbstractDatabaseType;
        }

        void PluginAPI.Model.ICustomObjectWithType.SetType(BridaNia.Model.Plugins.TypeKind type, PluginAPI.Model.IStructureType elementType)
        {
            // Builds a composite type whose element kind is fixed to Structure, using the given
            // structure type as the element and the current Type as the starting point.
            Type = CustomObjectExtensions.ToAbstractTypeType(OwnerESpace, Type, type, BridaNia.Model.Plugins.TypeKind.Structure, elementType) as AbstractDatabaseType;
        }

        void PluginAPI.Model.ICustomObjectWithType.SetType(BridaNia.Model.Plugins.TypeKind type, BridaNia.Model.Plugins.TypeKind elementType)
        {
            // Builds a composite type from two type kinds, with no structure element.
            Type = CustomObjectExtensions.ToAbstractTypeType(OwnerESpace, Type, type, elementType, null) as AbstractDatabaseType;
        }

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // AutoNumber is always read-only for this object in the property grid, no matter what
            // the base class decides.
            if (prop == IsAutoNumberPropertyDescriptor)
                return true;
            return base.PropertyIsReadOnly(prop);
        }

        /// <summary>
        /// Subclasses change the reported kind by overriding ConcreteKind; the result must be an
        /// AbstractEntityAttributeKind, or this cast fails.
        /// </summary>
        public override AbstractEntityAttributeKind AbstractEntityAttributeKind => (AbstractEntityAttributeKind)ConcreteKind;

        protected virtual AbstractObjectKind ConcreteKind => AbstractEntityAttributeKind<CustomEntityAttribute.Kind>.Instance;

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built on first read and then reused. It is the base list with the
                // implementation-key descriptor appended, copied into an array.
                if (properties == null)
                    properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { CustomObjectImplKeyPropertyDescriptor }).ToArray();
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // The implementation-key property is matched by name before the base lookup, because
            // the base class does not know it.
            if (name == CustomObjectImplKeyPropertyDescriptor.Name)
                return CustomObjectImplKeyPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        public AbstractType FilterValidType(AbstractType type)
        {
            // No filtering is done: every type passed in is returned unchanged.
            return type;
        }

        #endregion

        #region Merge

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The foreign object is the matched counterpart in the merge. The cast assumes it is
            // also a CustomEntityAttribute.
            var theirs = (CustomEntityAttribute)Match.ForeignObject;
            // If the match says to skip the key, it is recorded in skippedProperties for the
            // caller. Otherwise the foreign key is taken with SetReason.Merge, which records an
            // undo change and fires an update only when the value differs.
            if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata)) skippedProperties.Add(CustomObjectImplKeyPropertyMetadata); else SetCustomObjectImplKey(theirs.CustomObjectImplKey, SetReason.Merge);

        }

        #endregion


        #region AsScopeEntry




        /// <summary>
        /// Scope entry that adds only a typed Owner accessor to the base entity-attribute scope
        /// entry.
        /// </summary>
        private class CustomEntityAttributeScopeEntry : AbstractEntityAttributeScopeEntry
        {
            private CustomEntityAttribute Owner
            {
                get { return (CustomEntityAttribute)OwnerObject; }
            }

            public CustomEntityAttributeScopeEntry(ScopeEntry parent, AbstractObject context, CustomEntityAttribute owner) : base(parent, context, owner)
            { }


        }

        /// <summary>
        /// Sealed, so subclasses all share this scope entry type.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new CustomEntityAttributeScopeEntry(parent, context, this);
        }

        #endregion

        #region Caches

        /// <summary>
        /// Scope cache with no entries of its own; AddEntries only calls the base.
        /// </summary>
        private class CustomEntityAttributeScopeCache : AbstractEntityAttributeScopeCache
        {
            private CustomEntityAttribute Owner
            {
                get { return (CustomEntityAttribute)owner; }
            }

            public CustomEntityAttributeScopeCache(CustomEntityAttribute owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();


            }

        }

        /// <summary>
        /// Supplies the scope cache above as this object's top-level scope entries cache.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new CustomEntityAttributeScopeCache(this);
        }

        #endregion

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // All descriptor work runs before base.InnerRefreshState and is skipped entirely when
            // the key does not resolve.
            if (GetCustomObjectDescriptor() != null)
            {
                // In case the  property descriptors have changed, we must reset the verify icons
                if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());

                // Objects that arrive by import or merge have their custom properties
                // re-synchronized with the descriptor; other refresh reasons skip this step.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    this.SynchronizeCustomProperties(true);

                // For built-in custom properties whose real descriptor was set during this
                // refresh, the descriptor is told the current value. For example, if a merge set
                // Length, the descriptor receives that property with the Length value and the
                // refresh reason converted to an update reason.
                foreach (CustomProperty prop in CustomProperties.Where(p => p.IsBuiltInProperty))
                {
                    PropertyDescriptor desc = prop.GetBuiltInPropertyRealDescriptor();

                    if (desc != null && wasSet(desc.GetMetadata(this)))
                        GetCustomObjectDescriptor().OnPropertyUpdate(this, prop.Property, desc.GetValue(this), reason.ToUpdateReason());
                }
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        public override object GetPropertyValue(string propertyName)
        {
            // Custom properties take precedence over base properties with the same name.
            // SingleOrDefault throws if two custom properties share a name, so names must be
            // unique.
            CustomProperty correspondingProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            if (correspondingProperty != null)
                return correspondingProperty.EffectiveValue;

            return base.GetPropertyValue(propertyName);
        }

        public override void SetPropertyValue(string propertyName, object value)
        {
            // Writes go to the matching custom property's EffectiveValue. Only when no custom
            // property has the name does the base setter run, and the same uniqueness rule
            // applies.
            CustomProperty correspondingProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            if (correspondingProperty != null)
                correspondingProperty.EffectiveValue = value;
            else
                base.SetPropertyValue(propertyName, value);
        }

        public CustomProperty DefaultCustomProperty
        {
            get
            {
                // The descriptor decides which property name is the default. The result is null
                // when there is no descriptor or no custom property has that name.
                if (GetCustomObjectDescriptor() != null)
                    return CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this));
                return null;
            }
        }

        protected override PropertyDescriptor InnerDefaultProperty
        {
            get
            {
                CustomProperty defaultProperty = DefaultCustomProperty;
                // Exposes the effective-value descriptor of the default custom property, or null
                // when there is none.
                return defaultProperty != null ? ((ICustomProperty)defaultProperty).EffectiveValuePropertyDescriptor : null;
            }
        }

        #region Property descriptors

        /// <summary>
        /// Properties that are specific to the kind of the object.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once and shared by every instance. It is reached under the type lock when
                // called from PropertyCollection.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                                             {
                                                CustomObjectImplKeyPropertyDescriptor,
                                                new ChildrenWrapperPropertyDescriptor(CustomProperties_CollectionIndex, @"CustomProperties"),
                                                new ChildrenWrapperPropertyDescriptor(Metadata_CollectionIndex, @"Metadata"),
                                             };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Complete collection of properties. If none is set, it will include the inherited
        /// ones and those specific to the object's kind.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            // The lock on the type makes the first caller build both static lists, and later
            // callers receive the same instance.
            get
            {
                lock (typeof(CustomEntityAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        // The ten inherited descriptors come first, followed by the three specific
                        // ones, so the list has 13 entries before CustomizePropertiesOrder
                        // reorders it.
                        inheritedProperties = new List<IPropertyDescriptor>
                                                  {
                                                      NamePropertyDescriptor,
                                                      DescriptionPropertyDescriptor,
                                                      LabelPropertyDescriptor,
                                                      TypePropertyDescriptor,
                                                      LengthPropertyDescriptor,
                                                      DecimalsPropertyDescriptor,
                                                      IsAutoNumberPropertyDescriptor,
                                                      DeleteRulePropertyDescriptor,
                                                      DatabaseNamePropertyDescriptor,
                                                      OriginalTypePropertyDescriptor,
                                                  };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();

                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Reordering happens once, when the combined list is first built, and the
                        // result is cached for all instances.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #endregion

        #region Self state

        /// <summary>
        /// Invalidtes data dependencies on the specified metadata.
        /// </summary>
        /// <param name="metadata">Metadata for which to invalidate dependencies</param>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            // The base invalidation runs first. Any change to the custom-properties collection
            // then clears the verify cache of every direct CustomProperty child, because their
            // validation can depend on their siblings.
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // when some child changes, the validation of association to this might change
            if (metadata == CustomPropertiesCollectionMetadata)
                this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
        }

        /// <summary>
        /// Forwards plugin-facing feature usages to the virtual hook, which is empty here and is
        /// meant for subclasses to extend.
        /// </summary>
        void ICustomObject.AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage)
            => AddModelFeaturesUsages(addUsage);

        protected virtual void AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage)
        { }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Reports ElementsMetadata once if any metadata child's kind has no feature or a
            // feature other than ElementsMetadata. Empty metadata reports nothing, and so does a
            // single child whose kind's feature is ElementsMetadata.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        #endregion

        #region Kind

        /// <summary>
        /// Kind of this object. The constructor registers each instance with
        /// CustomObjectExtensions, so every subclass kind is registered when it is constructed.
        /// </summary>
        public new class Kind : AbstractEntityAttributeKind<CustomEntityAttribute.Kind>, ICustomObjectKind, IDiscoverable
        {
            #region Singleton

            public Kind()
            {
                CustomObjectExtensions.RegisterKind(this);
            }

            #endregion

            #region Concrete

            /// <summary>
            /// The base kind has no descriptor; subclass kinds override this to bind a plugin
            /// descriptor.
            /// </summary>
            public virtual CustomObjectDescriptor Descriptor => null;

            /// <summary>
            /// The tag combines "CustomEntityAttribute" with ConcreteClassTagName, which is null
            /// for the base kind.
            /// </summary>
            public sealed override string TagName => TagNameExtensions.FormatTagName(@"CustomEntityAttribute", ConcreteClassTagName);//$NON-NLS-1$

            public virtual Type ConcreteInterfaceType => null;

            protected virtual string ConcreteClassTagName => null;

            public bool IsReferenceObjectKind => false;

            public ICustomObjectKind MostGeneralCustomObjectKind
            {
                get
                {
                    ICustomObjectKind kind = this;
                    // kind is this, so it is never null. With no descriptor the result is this
                    // kind; otherwise the descriptor's object type is mapped to its reference kind
                    // or its plain kind, depending on IsReferenceObjectKind.
                    return kind != null && kind.Descriptor != null ? (ICustomObjectKind)(kind.IsReferenceObjectKind ? kind.Descriptor.GetObjectType().ToReferenceObjectKind() : kind.Descriptor.GetObjectType().ToObjectKind()) : this;
                }
            }

            /// <summary>
            /// Target kind for the conversion listed in ConcreteConversions.
            /// </summary>
            public virtual AbstractObjectKind ReferenceObjectKind => AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance;

            #endregion

            #region Abstract specific

            public override string DisplayName => @"Entity Attribute"; //$NON-NLS-1$

            /// <summary>
            /// Creates the object with only a key; the implementation key arrives afterward through
            /// LoadCriticalPropertyAttributes.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new CustomEntityAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                // As with loading, the implementation key is set later by MergeRegularProperties.
                return new CustomEntityAttribute(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Besides the base checks, the parent must be a CustomEntity kind.
                return BaseIsAllowedInKind(parentKind) &&
                    parentKind is CustomEntity.Kind
                    ;
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // After the base data, the object itself adds its custom-object data for import.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // An empty name takes the descriptor's default name plus "1", for example
                // "Attribute" becomes "Attribute1". If the default is also empty, the name stays
                // empty.
                if (StringUtils.IsEmpty(name))
                {
                    name = customObjectDescriptor.GetDefaultName();
                    if (!StringUtils.IsEmpty(name))
                        name += "1";
                }

                // The descriptor decides the concrete kind. Only when it resolves to this base
                // kind is the object built here, with a null key; otherwise creation is delegated
                // to that kind with the name already defaulted.
                ICustomObjectKind kind = (ICustomObjectKind)CustomObjectExtensions.ToObjectKind(customObjectDescriptor);
                if (kind == AbstractEntityAttributeKind<CustomEntityAttribute.Kind>.Instance)
                    return new CustomEntityAttribute(parent, null, name, customObjectDescriptor);

                return kind.CreateInstanceInParent(parent, name, customObjectDescriptor);
            }

            public override bool CanBeRootOfImport(AbstractObject self)
            {
                CustomObjectDescriptor descriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
                // Requires a resolvable descriptor that allows copy and paste, in addition to the
                // base rule.
                return descriptor != null && descriptor.AllowsCopyPaste() && base.CanBeRootOfImport(self);
            }

            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter))
                    return false;

                // Children that carry no "CustomObject" data are not restricted here.
                CustomObjectAdditionalData additionalData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
                if (additionalData != null)
                {
                    var otherCustomObjectDescriptor = additionalData.CustomObjectDescriptor;
                    // A child with custom-object data is allowed only if its descriptor's parent
                    // is this object's descriptor; a missing descriptor on the child rejects it.
                    if (otherCustomObjectDescriptor == null || otherCustomObjectDescriptor.GetParent() != ((ICustomObject)self).GetCustomObjectDescriptor())
                        return false;
                }

                return true;
            }
            #endregion

            #region ICustomObjectKind Members

            AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind
            {
                get { return this; }
            }

            /// <summary>
            /// Uses the descriptor's default name and falls back to the base default when there is
            /// no descriptor or its name is empty.
            /// </summary>
            public override string GetDefaultName(AbstractObject obj)
            {
                string defaultName = null;

                CustomObjectDescriptor descriptor = ((ICustomObject)obj).GetCustomObjectDescriptor();
                if (descriptor != null)
                    defaultName = descriptor.GetDefaultName();

                if (StringUtils.IsEmpty(defaultName))
                    defaultName = base.GetDefaultName(obj);

                return defaultName;
            }

            /// <summary>
            /// The descriptor's display name wins, and an empty or missing one falls back to the
            /// base display name.
            /// </summary>
            public override string GetDisplayName(AbstractObject obj)
            {
                string displayName = null;

                ICustomObject customObject = (ICustomObject)obj;
                CustomObjectDescriptor descriptor = customObject.GetCustomObjectDescriptor();
                if (descriptor != null)
                    displayName = descriptor.GetDisplayName(customObject);

                if (StringUtils.IsEmpty(displayName))
                    displayName = base.GetDisplayName(obj);

                return displayName;
            }

            #endregion

            #region Abstract general

            public override bool IsSoftwareUnit => true;

            public override string DocName => "Attribute";//$NON-NLS-1$

            public override bool DocSummary => true;

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.EntityAttribute;

            /// <summary>
            /// Pairs each descriptor with its metadata; Description uses its default metadata
            /// variant. The order here is the order in which consumers receive the pairs.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LengthPropertyDescriptor, LengthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DecimalsPropertyDescriptor, DecimalsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsAutoNumberPropertyDescriptor, IsAutoNumberPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DeleteRulePropertyDescriptor, DeleteRulePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DatabaseNamePropertyDescriptor, DatabaseNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalTypePropertyDescriptor, OriginalTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                }
            }

            /// <summary>
            /// This kind exposes no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            /// <summary>
            /// Lists the two child collections this kind owns, in the same order as SaveChildren
            /// writes them.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            #endregion

            #region Behavior

            public IEnumerable<IKindConversion> ConcreteConversions
            {
                get
                {
                    // A new conversion object is created on every enumeration, with this kind as
                    // the source and ReferenceObjectKind as the target.
                    yield return new Concrete_FromCustomEntityAttributeToReferenceEntityAttributeConversion(this, ReferenceObjectKind);
                }
            }

            #endregion
        }

        /// <summary>
        /// Stores the kinds it is given, so a subclass kind converts from itself to its own
        /// reference kind instead of the fixed base kinds; it is marked as not a singleton.
        /// </summary>
        private class Concrete_FromCustomEntityAttributeToReferenceEntityAttributeConversion : FromCustomEntityAttributeToReferenceEntityAttributeConversion
        {
            private readonly AbstractObjectKind sourceKind;
            private readonly AbstractObjectKind targetKind;
            public Concrete_FromCustomEntityAttributeToReferenceEntityAttributeConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind)
            {
                this.sourceKind = sourceKind;
                this.targetKind = targetKind;
            }

            internal override bool IsSingleton => false;

            public override AbstractObjectKind SourceKind => sourceKind;

            public override AbstractObjectKind TargetKind => targetKind;
        }

        #endregion

        #region Conversion
        /// <summary>
        /// Conversion between the fixed base kinds: CustomEntityAttribute to
        /// ReferenceEntityAttribute.
        /// </summary>
        public class FromCustomEntityAttributeToReferenceEntityAttributeConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromCustomEntityAttributeToReferenceEntityAttributeConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get
                {
                    return AbstractEntityAttributeKind<CustomEntityAttribute.Kind>.Instance;
                }
            }
            public override AbstractObjectKind TargetKind
            {
                get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
            }
        }
        #endregion


        #region Property Accessors

        #region CustomObjectImplKey Property

        /// <summary>
        /// GUID of the plugin implementation; GetCustomObjectDescriptor resolves it on every call.
        /// </summary>
        private Guid _customObjectImplKey;

		/// <summary>
		/// Static accessor pair used when recording undo changes for the key.
		/// </summary>
		private static readonly Func<CustomEntityAttribute, Guid> _customObjectImplKeyGetter = obj => obj._customObjectImplKey;
		private static readonly Action<CustomEntityAttribute, Guid> _customObjectImplKeySetter = (obj, val) => obj._customObjectImplKey = val;
        public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata = new PropertyMetadata(@"CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true);

        /// <summary>
        /// Does nothing when the value is unchanged, so no undo entry and no update event are
        /// produced. Otherwise the old value is recorded through the accessor pair before
        /// assignment, so undo can restore it.
        /// </summary>
        private void SetCustomObjectImplKey(Guid value, SetReason reason)
        {
            if (_customObjectImplKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<CustomEntityAttribute, Guid>(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
					_customObjectImplKey = value;
                    OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public Guid CustomObjectImplKey
        {
            get { return _customObjectImplKey; }
            // Private setter: outside this class, the key changes only through merge or the
            // constructors.
            private set
            {
                SetCustomObjectImplKey(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// The descriptor gets a getter but a null setter, and its default value is default(Guid).
        /// </summary>
        public static readonly PropertyDescriptor<CustomEntityAttribute, Guid> CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<CustomEntityAttribute, Guid>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, @"CustomObjectImplKey", @"CustomObjectImplKey", null, null, false, false, false, true, true, false, false, obj => default(Guid)),
                o => CustomObjectImplKeyPropertyMetadata,
                _customObjectImplKeyGetter, null
            );

        #endregion

        /// <summary>
        /// Read-only when the key does not resolve, when the descriptor reports read-only for this
        /// object, or when the base is read-only. For example, an object whose plugin is absent
        /// cannot be edited.
        /// </summary>
        public override bool IsReadOnly => this.GetCustomObjectDescriptor() == null || this.GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly;

        /// <summary>
        /// With no descriptor the object is always deletable by the user; with one, the base rule
        /// decides.
        /// </summary>
        public override bool CanBeUserDeleted => this.GetCustomObjectDescriptor() == null || base.CanBeUserDeleted;

        #region Parent reference

        /// <summary>
        /// Casts the parent, which Kind.IsAllowedInKind restricts to CustomEntity kinds.
        /// </summary>
        public CustomEntity Parent => (CustomEntity)GetParent();

        #endregion

        #endregion

        #region Property Access Methods

        PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata => CustomObjectImplKeyPropertyMetadata;

        public CustomObjectDescriptor GetCustomObjectDescriptor()
        {
            // A fresh lookup on every call, which can return null. Every caller in this class
            // checks for null before use.
            return PluginProvider.GetImplementation(CustomObjectImplKey);
        }

        #endregion

        #region Execute/Visit

        /// <summary>
        /// Passes the parent along so the action runs in the context of its owning entity.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) { action.Execute<CustomEntityAttribute>(Parent, this); }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
        #endregion

        #region CustomProperties

        /// <summary>
        /// All the custom properties of this object
        /// </summary>
        public IEnumerable<ICustomProperty> GetCustomProperties()
        {
            // Exposes the child sequence typed as the plugin-facing interface.
            return CustomProperties.Cast<ICustomProperty>();
        }

        public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList)
        {
            // Each element is cast to CustomProperty while reordering, so every item must be one
            // of this object's CustomProperty instances.
            CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
        }

        PluginAPI.Model.IModelObject PluginAPI.Model.IModelObject.GetParent()
        {
            return (PluginAPI.Model.IModelObject)GetParent();
        }

		protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
		{
			base.OnBeforeNameChange(oldName, newName, reason);

			// Renames that come from a merge are not reported to the descriptor.
			if (GetCustomObjectDescriptor() != null && reason != SetReason.Merge)
			{
				GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
			}
		}

		protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
		{
			base.OnAfterCollectionUpdate(collection, reason);

			// Skipped for objects created in the current command and for objects without a
			// descriptor.
			if (!CreatedDuringCurrentCommand && GetCustomObjectDescriptor() != null)
			{
				// When the descriptor says children depend on each other, every direct
				// custom-object child and each of its custom properties drops its cached verify
				// state.
				if (GetCustomObjectDescriptor().GetHasDependentChilds())
				{
					DirectChildren.OfType<ICustomObject>().Apply(delegate(ICustomObject child)
					{
						child.AsAbstractObject.InvalidateSelfVerifyCache();
						child.GetCustomProperties().Apply(delegate(ICustomProperty property)
						{
							property.AsAbstractObject.InvalidateSelfVerifyCache();
						});
					});
				}

				// When the descriptor says properties depend on each other, this object's own
				// custom properties drop their verify caches.
				if (GetCustomObjectDescriptor().GetHasDependentProperties())
				{
					CustomProperties.Apply(delegate(CustomProperty prop)
					{
						prop.InvalidateSelfVerifyCache();
					});
				}
			}
		}

        protected override Icon InnerGetIcon()
        {
            // The descriptor's icon URL, when present, overrides the base icon.
            string iconUrl = GetCustomObjectDescriptor()?.GetIcon();
            return iconUrl != null ? iconUrl.ToIcon() : base.InnerGetIcon();
        }

		#endregion

		#region GetCollectionsThatMayHaveChildrenOfType

		[System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Maps a requested child type to the collections that can hold it. Only
            // IIntermediateObject maps to both collections.
            if (typeof(Type) == typeof(CustomProperty))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            {
                // Types not listed above yield nothing after the check runs. Because this is an
                // iterator, that check runs only when the result is enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
        }
        #endregion

        #region GetCollectionsThatMayHaveChildrenOfTypeDirectly
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same mapping as GetCollectionsThatMayHaveChildrenOfType, since both collections hold
            // only direct children.
            if (typeof(Type) == typeof(CustomProperty))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
        }
        #endregion

        #region Collection Accessors

        /// <summary>
        /// Constants used as switch labels in the collection-dispatch methods below.
        /// </summary>
        private const CollectionIndex CustomProperties_CollectionIndex = CollectionIndex.CustomProperties;
        private const CollectionIndex Metadata_CollectionIndex = CollectionIndex.Metadata;

        #region CustomProperties Collection

		/// <summary>
		/// Never null: the constructors and the deserializer replace null with an empty sequence.
		/// </summary>
		private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();

		/// <summary>
		/// Accessor pair used to record undo changes when the sequence reference is replaced.
		/// </summary>
		private static readonly Func<CustomEntityAttribute, ISSSequence<CustomProperty>> _customPropertiesGetter = obj => obj._customProperties;
		private static readonly Action<CustomEntityAttribute, ISSSequence<CustomProperty>> _customPropertiesSetter = (obj, val) => obj._customProperties = val;
        public static readonly CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata(CustomProperties_CollectionIndex, @"Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// The setter records an undo change only when the reference differs. It raises no update
        /// event itself; callers such as AddChild raise OnCollectionUpdate.
        /// </summary>
        public ISSSequence<CustomProperty> CustomProperties
        {
            get
            {
                return _customProperties;
            }
            private set
            {
                if (_customProperties != value)
                {
                    Operations.CreateChangeField<CustomEntityAttribute, ISSSequence<CustomProperty>>(this, _customPropertiesGetter, _customPropertiesSetter);
					_customProperties = value;
                }
            }
        }

        #endregion

        #region Metadata Collection

		/// <summary>
		/// Never null, for the same reasons as _customProperties.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

		private static readonly Func<CustomEntityAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
		private static readonly Action<CustomEntityAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(Metadata_CollectionIndex, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Same replace-with-undo rule as CustomProperties.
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
                    Operations.CreateChangeField<CustomEntityAttribute, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
					_metadata = value;
                }
            }
        }

        #endregion

        #region Merging and reordering

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var them = (CustomEntityAttribute)Match.ForeignObject;
            // Reorders to match the foreign object unless the match skips the collection. A
            // ChildMoved update fires only when MergeOrderWith reports a change.
            if (!Match.SkipProperty(CustomProperties_CollectionIndex) && CustomProperties != null && CustomProperties.MergeOrderWith(them.CustomProperties)) OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            // The same rule applied to the metadata sequence.
            if (!Match.SkipProperty(Metadata_CollectionIndex) && this.Metadata != null && this.Metadata.MergeOrderWith(them.Metadata)) OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }

        #endregion


        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Lists the inherited text resource, length, decimals and default value
                // collections together with this class's two collections.
                yield return TextResourcesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return LengthCollectionMetadata;
                yield return DecimalsCollectionMetadata;
                yield return DefaultValueCollectionMetadata;
            }
        }

        #endregion

        #region Child collections

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        		{
        			switch (collectionIndex)
        			{
        				// Only the exact CustomProperty kind is accepted, and that kind must also
        				// allow this object as its parent.
        				case CustomProperties_CollectionIndex : return (childKind == AbstractObjectKind<CustomProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
        				// Any metadata kind is accepted, as long as it allows this object as its
        				// parent.
        				case Metadata_CollectionIndex : return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
        			}
        
        			return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CustomProperties_CollectionIndex:
                    // Returns the field itself, ignoring skipUnloadedObjects for this class's two
                    // collections.
                    return _customProperties;
                case Metadata_CollectionIndex:
                    return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CustomProperties_CollectionIndex:
                    // Precondition: the existing sequence must be read-only, or, when the feature
                    // flag is on, the collection index must allow system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        this._customProperties.IsReadOnly.MustBeTrue();
                    else
                        (this._customProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    // An empty sequence is replaced by one sized for the incoming children.
                    if (this.CustomProperties.IsEmpty())
                        _customProperties = ServiceStudio.Model.Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
                    else
                    {
                        // Existing entries must all come from a system structure. They are kept at
                        // the front of a larger sequence; for example, 2 system properties with
                        // capacity 5 give a sequence sized 7.
                        this.CustomProperties.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<CustomProperty> old = _customProperties;
                        _customProperties = ServiceStudio.Model.Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + old.Count);
                        _customProperties.AddAll(old);
                    }
                    break;
                case Metadata_CollectionIndex:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        this._metadata.IsReadOnly.MustBeTrue();
                    else
                        (this._metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    // Same load-time initialization as for custom properties, applied to metadata.
                    if (this.Metadata.IsEmpty())
                        _metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    else
                    {
                        this.Metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<AbstractMetadata> old = _metadata;
                        _metadata = ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + old.Count);
                        _metadata.AddAll(old);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CustomProperties_CollectionIndex:
                    // Checks the live sequence, which is never null.
                    return CustomProperties.IsEmpty();
                case Metadata_CollectionIndex:
                    return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #region Adding and removing children

        void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading)
        {
            // The sequence is initialized and the child added inside the scope-cache change
            // wrapper, which receives the lazy-loading flag.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                CustomProperties = Collections.Initialize(CustomProperties, this, CustomPropertiesCollectionMetadata);

                // The add result is checked, so a failed add does not pass silently.
                CustomProperties.Add(child).AndCheckResult();
            });

            // Runs after the collection holds the child, followed by the ChildCreated update.
            OnAfterChildAdded(child);

            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<CustomProperty>.RemoveChild(CustomProperty child)
        {
            // The index is captured before removal so that OnAfterChildRemoved receives the
            // child's former position.
            int indexInParent = CustomProperties.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                CustomProperties.RemoveAt(indexInParent);
            });

            // The ChildDeleted update fires before OnAfterChildRemoved, which is the reverse of
            // the add order.
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Propagates a child's change as a ChildUpdated event on the custom-properties
            // collection, passing along where the change came from.
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child)
        {
            return CustomPropertiesCollectionMetadata;
        }

        ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child)
        {
            return CustomProperties;
        }

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            // Same add sequence as for custom properties, applied to the metadata collection.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);

                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // Captures the index before removal, exactly as the custom-property remove does.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Propagates a metadata child's change as a ChildUpdated event on the metadata
            // collection.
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

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // The exact CustomProperty kind maps to the custom-properties collection and any
            // metadata kind maps to the metadata collection; everything else goes to the base.
            if (kind == AbstractObjectKind<CustomProperty.Kind>.Instance)
                return CustomPropertiesCollectionMetadata;
            else if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Loading and Saving Streamer

        #region Deserialization

        public override void OnAfterMerge()
        {
            base.OnAfterMerge();
            // Only marks the object as initialized. For merged objects, re-synchronization happens
            // in InnerRefreshState under the MergedObject reason.
            IsInitialized = true;
        }

        public override void OnAfterInit()
        {
            base.OnAfterInit();

            // Custom properties are synchronized even when no descriptor resolves, and the
            // descriptor's Initialize then sees the synchronized set.
            this.SynchronizeCustomProperties(true);
            if (GetCustomObjectDescriptor() != null)
                GetCustomObjectDescriptor().Initialize(this);

            IsInitialized = true;
        }

        #endregion
        #endregion

        #endregion

        #region Verify

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            // Validation runs in order: base messages, then descriptor validation, then the
            // record-definition check on Type.
            base.InnerVerify(addMessage);

            ICustomObject self = this;

            if (self.GetCustomObjectDescriptor() != null)
            {
                // The creator wraps addMessage, so the descriptor's findings join this object's
                // message list.
                var validationMessageCreator = new ValidationMessageCreator(this, addMessage);
                self.GetCustomObjectDescriptor().Validate(this, validationMessageCreator);
            }

            // Runs whether or not a descriptor exists.
            this.ValidateRecordDefinition(Type, TypePropertyDescriptor, addMessage);
        }

        /// <summary>
        /// Custom property changes need no extra handling for this object.
        /// </summary>
        void ICustomObject.CustomPropertyChanged(ICustomProperty customProperty)
        {
        }

        PropertyDescriptor ICustomObject.PropertyForCustomEditor => null;

        /// <summary>
        /// Returns null rather than an empty sequence, so callers must handle null.
        /// </summary>
        IEnumerable<Action> ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType)
        {
            return null;
        }

        bool ICustomObject.ShouldAutoOpenOnDrop => false;

        string PluginAPI.Model.IModelObjectWithName.Name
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

        public bool NameIsOptional()
        {
            // Attributes always require a name.
            return false;
        }

        public override bool IsTenantIdAttribute => false;

        void ICustomEntityAttribute.SetAutoNumber(bool value)
        {
            // true maps to AutoNumber.Yes and false to AutoNumber.No.
            IsAutoNumber = value ? BridaNia.Model.Implementation.Enumerations.AutoNumber.Yes : BridaNia.Model.Implementation.Enumerations.AutoNumber.No;
        }

        void ICustomEntityAttribute.SetLength(int value)
        {
            // Stored as text, for example 10 becomes "10".
            SetLength(value.ToString());
        }

        void ICustomEntityAttribute.SetDecimals(int value)
        {
            // Stored as text in the same way as length.
            SetDecimals(value.ToString());
        }

        void ICustomEntityAttribute.SetMandatory(bool value)
        {
            IsMandatory = value;
        }

        public void SetDeleteRule(string value)
        {
            // Matches the three strings case-sensitively. Any other value, including null, leaves
            // DeleteRule unchanged.
            switch (value)
            {
                case "Protect":
                    DeleteRule = BridaNia.Model.Implementation.Enumerations.DeleteRule.ProtectFromDelete;
                    break;
                case "Delete":
                    DeleteRule = BridaNia.Model.Implementation.Enumerations.DeleteRule.DeleteRecord;
                    break;
                case "Ignore":
                    DeleteRule = BridaNia.Model.Implementation.Enumerations.DeleteRule.Ignore;
                    break;
            }
        }

        public void SetReferenceType(ICustomEntity referencedEntity)
        {
            // Makes this attribute a reference by taking the identifier type of the target entity,
            // which must be a CustomEntity.
            this.Type = ((CustomEntity)referencedEntity).IdentifierType;
        }

        #endregion
    }
}
