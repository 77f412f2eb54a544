using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    /// <summary>
    /// A named piece of metadata (Text, Numeric, Boolean, DateTime or Binary) attached to a model object. The base holds
    /// what every kind shares: the name, who manages it, its category, and the Hidden, Mandatory and ReadOnly flags; each
    /// concrete kind adds its MetadataValue and says whether it is set.
    /// </summary>
    public abstract partial class AbstractMetadata : AbstractObject, IMetadata
    {
        /// <summary>
        /// Every metadata kind hangs in a parent's metadata collection (an IParent of AbstractMetadata).
        /// </summary>
        public override void Execute(ParentDependentAction action)
        {
            action.Execute((IParent<AbstractMetadata>)GetParent(), this);
        }

        #region IMetadata

        string IMetadata.Name {
            get { return MetadataName; }
            set { MetadataName = value; }
        }

        string IMetadata.ManagedBy => ManagedBy;

        bool IMetadata.Mandatory {
            get { return Mandatory; }
            set { Mandatory = value; }
        }

        bool IMetadata.Hidden {
            get { return Hidden; }
            set { Hidden = value; }
        }

        IEnumerable<ITextResource> IMetadata.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        void IMetadata.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

        void IMetadata.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

        #endregion

        #region Kind and value

        public abstract AbstractMetadataKind AbstractMetadataKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind => AbstractMetadataKind;

        /// <summary>Whether the concrete kind holds a value; a mandatory metadata without one is reported by Verify.</summary>
        protected abstract bool HasValue { get; }

        /// <summary>The descriptor of the concrete kind's MetadataValue.</summary>
        protected abstract PropertyDescriptor ValuePropertyDescriptor { get; }

        #endregion

        #region Fields

        private string _metadataName;
        private bool _hidden;
        private bool _mandatory;
        private string _managedBy;
        private string _category;
        private bool _readOnly;

        /// <summary>Caches of the concrete kinds' property lists, built on first use.</summary>
        protected PropertyDescriptor[] properties;
        protected List<IPropertyDescriptor> specificProperties;
        protected List<IPropertyDescriptor> inheritedProperties;
        protected List<IPropertyDescriptor> propertyCollection;

        private static readonly Func<AbstractMetadata, string> _metadataNameGetter = obj => obj._metadataName;
        private static readonly Action<AbstractMetadata, string> _metadataNameSetter = (obj, val) => obj._metadataName = val;
        private static readonly Func<AbstractMetadata, bool> _hiddenGetter = obj => obj._hidden;
        private static readonly Action<AbstractMetadata, bool> _hiddenSetter = (obj, val) => obj._hidden = val;
        private static readonly Func<AbstractMetadata, bool> _mandatoryGetter = obj => obj._mandatory;
        private static readonly Action<AbstractMetadata, bool> _mandatorySetter = (obj, val) => obj._mandatory = val;
        private static readonly Func<AbstractMetadata, string> _managedByGetter = obj => obj._managedBy;
        private static readonly Action<AbstractMetadata, string> _managedBySetter = (obj, val) => obj._managedBy = val;
        private static readonly Func<AbstractMetadata, string> _categoryGetter = obj => obj._category;
        private static readonly Action<AbstractMetadata, string> _categorySetter = (obj, val) => obj._category = val;
        private static readonly Func<AbstractMetadata, bool> _readOnlyGetter = obj => obj._readOnly;
        private static readonly Action<AbstractMetadata, bool> _readOnlySetter = (obj, val) => obj._readOnly = val;

        #endregion

        #region Property metadata and descriptors

        public static readonly PropertyMetadata MetadataNamePropertyMetadata = new PropertyMetadata("MetadataName", "Name", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata HiddenPropertyMetadata = new PropertyMetadata("Hidden", "Hidden", false, "False", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata MandatoryPropertyMetadata = new PropertyMetadata("Mandatory", "Mandatory", false, "False", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata ManagedByPropertyMetadata = new PropertyMetadata("ManagedBy", "ManagedBy", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata CategoryPropertyMetadata = new PropertyMetadata("Category", "Category", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata ReadOnlyPropertyMetadata = new PropertyMetadata("ReadOnly", "ReadOnly", false, "False", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        public static readonly PropertyDescriptor MetadataNamePropertyDescriptor = new StringPropertyDescriptor<AbstractMetadata>(
            new PropertyDescriptorInfo(PropertyType.Text, "MetadataName", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => MetadataNamePropertyMetadata, obj => obj.MetadataName, (obj, val) => obj.MetadataName = val);
        public static readonly PropertyDescriptor HiddenPropertyDescriptor = new BooleanPropertyDescriptor<AbstractMetadata>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "Hidden", "Hidden", null, null, false, false, false, true, true, false, false, obj => false, null),
            o => HiddenPropertyMetadata, obj => obj.Hidden, (obj, val) => obj.Hidden = val);
        public static readonly PropertyDescriptor MandatoryPropertyDescriptor = new BooleanPropertyDescriptor<AbstractMetadata>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "Mandatory", "Mandatory", null, null, false, false, false, true, true, false, false, obj => false, null),
            o => MandatoryPropertyMetadata, obj => obj.Mandatory, (obj, val) => obj.Mandatory = val);
        public static readonly PropertyDescriptor ManagedByPropertyDescriptor = new StringPropertyDescriptor<AbstractMetadata>(
            new PropertyDescriptorInfo(PropertyType.Text, "ManagedBy", "ManagedBy", null, null, true, false, false, true, true, true, false, obj => null, null),
            o => ManagedByPropertyMetadata, obj => obj.ManagedBy, (obj, val) => obj.SetManagedBy(val, SetReason.PropertyChanged));
        public static readonly PropertyDescriptor CategoryPropertyDescriptor = new StringPropertyDescriptor<AbstractMetadata>(
            new PropertyDescriptorInfo(PropertyType.Text, "Category", "Category", null, null, false, false, false, true, true, true, false, obj => null, null),
            o => CategoryPropertyMetadata, obj => obj.Category, (obj, val) => obj.Category = val);
        public static readonly PropertyDescriptor ReadOnlyPropertyDescriptor = new BooleanPropertyDescriptor<AbstractMetadata>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "ReadOnly", "ReadOnly", null, null, false, false, false, true, true, false, false, obj => false, null),
            o => ReadOnlyPropertyMetadata, obj => obj.ReadOnly, (obj, val) => obj.ReadOnly = val);

        private static readonly PropertyDescriptor[] OwnPropertyDescriptors = {
            MetadataNamePropertyDescriptor, HiddenPropertyDescriptor, MandatoryPropertyDescriptor,
            ManagedByPropertyDescriptor, CategoryPropertyDescriptor, ReadOnlyPropertyDescriptor
        };

        #endregion

        #region Properties

        public string MetadataName {
            get { return _metadataName; }
            set { SetString(value, SetReason.PropertyChanged, _metadataNameGetter, _metadataNameSetter, MetadataNamePropertyDescriptor, MetadataNamePropertyMetadata); }
        }

        public sealed override string Name => _metadataName;

        public bool Hidden {
            get { return _hidden; }
            set { SetBoolean(value, _hiddenGetter, _hiddenSetter, HiddenPropertyDescriptor, HiddenPropertyMetadata); }
        }

        public bool Mandatory {
            get { return _mandatory; }
            set { SetBoolean(value, _mandatoryGetter, _mandatorySetter, MandatoryPropertyDescriptor, MandatoryPropertyMetadata); }
        }

        /// <summary>Who created the metadata (an extension or plugin name); set once on creation.</summary>
        public string ManagedBy => _managedBy;

        private void SetManagedBy(string value, SetReason reason) =>
            SetString(value, reason, _managedByGetter, _managedBySetter, ManagedByPropertyDescriptor, ManagedByPropertyMetadata);

        public string Category {
            get { return _category; }
            set { SetString(value, SetReason.PropertyChanged, _categoryGetter, _categorySetter, CategoryPropertyDescriptor, CategoryPropertyMetadata); }
        }

        public bool ReadOnly {
            get { return _readOnly; }
            set { SetBoolean(value, _readOnlyGetter, _readOnlySetter, ReadOnlyPropertyDescriptor, ReadOnlyPropertyMetadata); }
        }

        private void SetString(string value, SetReason reason, Func<AbstractMetadata, string> getter, Action<AbstractMetadata, string> setter,
            PropertyDescriptor descriptor, PropertyMetadata metadata)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (getter(this) != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, getter, setter, descriptor.PropertyCSharpType);
                    setter(this, value);
                    OnPropertyUpdate(metadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetBoolean(bool value, Func<AbstractMetadata, bool> getter, Action<AbstractMetadata, bool> setter,
            PropertyDescriptor descriptor, PropertyMetadata metadata)
        {
            if (getter(this) != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, getter, setter, descriptor.PropertyCSharpType);
                    setter(this, value);
                    OnPropertyUpdate(metadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public override IEnumerable<PropertyDescriptor> Properties => base.Properties.Concat(OwnPropertyDescriptors);

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            return OwnPropertyDescriptors.FirstOrDefault(p => p.Name == name) ?? base.GetPropertyByName(name);
        }

        #endregion

        #region Constructors

        /// <summary>The name and owner are in place before the metadata joins its parent.</summary>
        protected AbstractMetadata(IParent<AbstractMetadata> parent, string metadataName, string managedBy)
            : base(parent.AsAbstractObject, obj => ((AbstractMetadata)obj).InitNames(metadataName, managedBy))
        {
        }

        protected AbstractMetadata(IParent<AbstractMetadata> parent, ObjectKey key, string metadataName, string managedBy)
            : base(parent.AsAbstractObject, key, obj => ((AbstractMetadata)obj).InitNames(metadataName, managedBy), null)
        {
        }

        protected AbstractMetadata(ObjectKey key) : base(key)
        {
        }

        /// <summary>Reads the fields in the order <see cref="Serialize"/> writes them.</summary>
        protected AbstractMetadata(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _metadataName);
            reader.Read(out _hidden);
            reader.Read(out _mandatory);
            reader.Read(out _managedBy);
            reader.Read(out _category);
            reader.Read(out _readOnly);
        }

        private void InitNames(string metadataName, string managedBy)
        {
            _metadataName = metadataName.FixEmptyStringAndRemoveNewLines();
            _managedBy = managedBy.FixEmptyStringAndRemoveNewLines();
        }

        #endregion

        #region Serialization

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(_metadataName);
            writer.Write(_hidden);
            writer.Write(_mandatory);
            writer.Write(_managedBy);
            writer.Write(_category);
            writer.Write(_readOnly);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _metadataName = loader.GetString(MetadataNamePropertyMetadata);
            _hidden = loader.GetBoolean(HiddenPropertyMetadata);
            _mandatory = loader.GetBoolean(MandatoryPropertyMetadata);
            _managedBy = loader.GetString(ManagedByPropertyMetadata);
            _category = loader.GetString(CategoryPropertyMetadata);
            _readOnly = loader.GetBoolean(ReadOnlyPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, MetadataNamePropertyMetadata))
                saver.AddAttribute(MetadataNamePropertyMetadata, _metadataName);
            if (saver.ShouldSave(this, HiddenPropertyMetadata))
                saver.AddAttribute(HiddenPropertyMetadata, _hidden);
            if (saver.ShouldSave(this, MandatoryPropertyMetadata))
                saver.AddAttribute(MandatoryPropertyMetadata, _mandatory);
            if (saver.ShouldSave(this, ManagedByPropertyMetadata))
                saver.AddAttribute(ManagedByPropertyMetadata, _managedBy);
            if (saver.ShouldSave(this, CategoryPropertyMetadata))
                saver.AddAttribute(CategoryPropertyMetadata, _category);
            if (saver.ShouldSave(this, ReadOnlyPropertyMetadata))
                saver.AddAttribute(ReadOnlyPropertyMetadata, _readOnly);
        }

        #endregion

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            foreach (var descriptor in OwnPropertyDescriptors) {
                var metadata = descriptor.GetMetadata(this);
                if (wasSet(metadata))
                    OnPropertyUpdate(metadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreign = (AbstractMetadata)Match.ForeignObject;
            MergeString(MetadataNamePropertyMetadata, foreign._metadataName, _metadataNameGetter, _metadataNameSetter, MetadataNamePropertyDescriptor, skippedProperties);
            MergeBoolean(HiddenPropertyMetadata, foreign._hidden, _hiddenGetter, _hiddenSetter, HiddenPropertyDescriptor, skippedProperties);
            MergeBoolean(MandatoryPropertyMetadata, foreign._mandatory, _mandatoryGetter, _mandatorySetter, MandatoryPropertyDescriptor, skippedProperties);
            MergeString(ManagedByPropertyMetadata, foreign._managedBy, _managedByGetter, _managedBySetter, ManagedByPropertyDescriptor, skippedProperties);
            MergeString(CategoryPropertyMetadata, foreign._category, _categoryGetter, _categorySetter, CategoryPropertyDescriptor, skippedProperties);
            MergeBoolean(ReadOnlyPropertyMetadata, foreign._readOnly, _readOnlyGetter, _readOnlySetter, ReadOnlyPropertyDescriptor, skippedProperties);
        }

        private void MergeString(PropertyMetadata metadata, string foreignValue, Func<AbstractMetadata, string> getter, Action<AbstractMetadata, string> setter,
            PropertyDescriptor descriptor, HashSet<PropertyMetadata> skippedProperties)
        {
            if (Match.SkipProperty(metadata))
                skippedProperties.Add(metadata);
            else
                SetString(foreignValue, SetReason.Merge, getter, setter, descriptor, metadata);
        }

        private void MergeBoolean(PropertyMetadata metadata, bool foreignValue, Func<AbstractMetadata, bool> getter, Action<AbstractMetadata, bool> setter,
            PropertyDescriptor descriptor, HashSet<PropertyMetadata> skippedProperties)
        {
            if (Match.SkipProperty(metadata))
                skippedProperties.Add(metadata);
            else
                SetBoolean(foreignValue, getter, setter, descriptor, metadata);
        }

        #endregion

        #region Verify

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            if (Mandatory && !HasValue)
                addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.RequiredPropertyValue_Property, ValuePropertyDescriptor.GetDisplayName(this)));
        }

        #endregion

        #region Scope

        protected class AbstractMetadataScopeCache : ServiceStudio.Scope.AbstractObjectScopeCache
        {
            public AbstractMetadataScopeCache(AbstractMetadata owner) : base(owner)
            {
            }
        }

        protected class AbstractMetadataScopeEntry : ServiceStudio.Scope.AbstractObjectScopeEntry
        {
            public AbstractMetadataScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractMetadata owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion
    }
}
