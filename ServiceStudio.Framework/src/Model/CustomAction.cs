#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic.Integrations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Logic;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public partial class CustomAction : AbstractActionSignature, IActionSignature, IFlowSignature, IConsumedAction, ICustomAction,
            Interfaces.IInputParametersProvider, Interfaces.IAction, Interfaces.IReferedInScope, Interfaces.ICustomObject,
            Interfaces.IObjectWithExtendedProperties, Interfaces.IAsyncAction, Interfaces.IObjectWithDescription, Interfaces.IObjectWithWritableName,
            Interfaces.IParent<CustomProperty>, Interfaces.IParent<CustomActionInput>, Interfaces.IParent<CustomActionOutput>,
            Interfaces.IParent<ExtendedProperty>, Interfaces.IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IExecuteActionTarget {
        public bool IsInitialized { get; set; }
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Parent
        public new Interfaces.IParent<CustomAction> Parent {
            get { return (Interfaces.IParent<CustomAction>)GetParent(); }
        }
        #endregion

        #region Execute
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute(Parent, this);
        }
        #endregion

        #region Accept
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }
        #endregion

        #region CallVisitor
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        #endregion

        #region Properties
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = base.Properties.Concat(
                               NamePropertyDescriptor
                              ,DescriptionPropertyDescriptor
                              ,CachePropertyDescriptor
                              ,CustomObjectImplKeyPropertyDescriptor
                              ,CreatedByPropertyDescriptor
                              ,LastModifiedByPropertyDescriptor
                              ,LastModifiedDatePropertyDescriptor
                              ,LastMergedByPropertyDescriptor
                              ,LastMergedDatePropertyDescriptor
                              ).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; }
            if (name == DescriptionPropertyDescriptor.Name) { return DescriptionPropertyDescriptor; }
            if (name == CachePropertyDescriptor.Name) { return CachePropertyDescriptor; }
            if (name == CustomObjectImplKeyPropertyDescriptor.Name) { return CustomObjectImplKeyPropertyDescriptor; }
            if (name == CreatedByPropertyDescriptor.Name) { return CreatedByPropertyDescriptor; }
            if (name == LastModifiedByPropertyDescriptor.Name) { return LastModifiedByPropertyDescriptor; }
            if (name == LastModifiedDatePropertyDescriptor.Name) { return LastModifiedDatePropertyDescriptor; }
            if (name == LastMergedByPropertyDescriptor.Name) { return LastMergedByPropertyDescriptor; }
            if (name == LastMergedDatePropertyDescriptor.Name) { return LastMergedDatePropertyDescriptor; }
            return base.GetPropertyByName(name);
        }
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            CachePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        CachePropertyDescriptor,
                        CustomObjectImplKeyPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, "CustomProperties"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(CustomAction)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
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

        #region Metadata
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata CachePropertyMetadata = new PropertyMetadata("Cache", "Cache", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
        public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomProperties, "Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);
        public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(CustomActionInput.Kind), false, false, false, true, false, true, false, false, false, false);
        public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(CustomActionOutput.Kind), true, false, false, true, false, true, false, false, false, false);
        public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties, null, false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        public static readonly NamePropertyDescriptor<CustomAction> NamePropertyDescriptor = new NamePropertyDescriptor<CustomAction>(
            new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
        public static readonly DescriptionPropertyDescriptor<CustomAction> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<CustomAction>(
            new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
            o => DescriptionPropertyMetadata, obj => obj.Description, (obj, val) => obj.Description = val);
        public static readonly NullableIntegerPropertyDescriptor<CustomAction> CachePropertyDescriptor = new NullableIntegerPropertyDescriptor<CustomAction>(
            new PropertyDescriptorInfo(PropertyType.Cache, "Cache", "Cache in Minutes", null, "Advanced", false, false, false, true, true, true, false, obj => null, null),
            o => CachePropertyMetadata, obj => obj.Cache, (obj, val) => obj.Cache = val);
        public static readonly PropertyDescriptor<CustomAction, Guid> CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<CustomAction, Guid>(
            new PropertyDescriptorInfo(PropertyType.CustomObjectImplKey, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, obj => default(Guid), null),
            o => CustomObjectImplKeyPropertyMetadata, obj => obj.CustomObjectImplKey, null);
        public static readonly StringPropertyDescriptor<CustomAction> CreatedByPropertyDescriptor = new StringPropertyDescriptor<CustomAction>(
            new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
        public static readonly StringPropertyDescriptor<CustomAction> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<CustomAction>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
        public static readonly DateTimePropertyDescriptor<CustomAction> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<CustomAction>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
        public static readonly StringPropertyDescriptor<CustomAction> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<CustomAction>(
            new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
        public static readonly DateTimePropertyDescriptor<CustomAction> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<CustomAction>(
            new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
        #endregion

        #region Constructors
        protected CustomAction(AbstractObject parent, ObjectKey key, string name, CustomObjectDescriptor customObjectDescriptor)
                : this((Interfaces.IParent<CustomAction>)parent, key, name, ((BridaNia.Model.Plugins.AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid()) {
        }

        protected CustomAction(ObjectKey key, CustomObjectDescriptor customObjectDescriptor = null) : base(key) {
            if (customObjectDescriptor != null) {
                _customObjectImplKey = ((BridaNia.Model.Plugins.AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid();
            }
        }

        [ModelAPIConstructor]
        internal CustomAction(Interfaces.IParent<CustomAction> parent, ObjectKey key, string name, Guid customObjectImplKey) : base(parent.AsAbstractObject, key) {
            _customProperties = Collections.EmptySequence<CustomProperty>();
            _inputParameters = Collections.EmptySequence<CustomActionInput>();
            _outputParameters = Collections.EmptySequence<CustomActionOutput>();
            _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                _customObjectImplKey = customObjectImplKey;
                SetName(name);
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        public CustomAction(IUndoDeserializer reader) : base(reader) {
            IBinaryDeserializer deserializer = (IBinaryDeserializer)reader;
            deserializer.Read(out _name);
            deserializer.Read(out _description);
            deserializer.Read(out _cache);
            deserializer.Read(out _customObjectImplKey);
            deserializer.Read(out _createdBy);
            deserializer.Read(out _lastModifiedBy);
            deserializer.Read(out _lastModifiedDate);
            deserializer.Read(out _lastMergedBy);
            deserializer.Read(out _lastMergedDate);
            deserializer.Read(out _customProperties);
            if (_customProperties == null) {
                _customProperties = Collections.EmptySequence<CustomProperty>();
            }
            deserializer.Read(out _inputParameters);
            if (_inputParameters == null) {
                _inputParameters = Collections.EmptySequence<CustomActionInput>();
            }
            deserializer.Read(out _outputParameters);
            if (_outputParameters == null) {
                _outputParameters = Collections.EmptySequence<CustomActionOutput>();
            }
            deserializer.Read(out _extendedProperties);
            if (_extendedProperties == null) {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }
            deserializer.Read(out _metadata);
            if (_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        #endregion

        #region Properties access and initialization
        // --- Name ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		string _name;
		static readonly Func<CustomAction, string> _nameGetter = obj => obj._name;
		static readonly Action<CustomAction, string> _nameSetter = (obj, val) => obj._name = val;
        public sealed override string Name {
            get {
                return _name;
            }
        }
        public void SetName(string value) {
            SetName(value, SetReason.PropertyChanged);
        }
        private void SetName(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (reason == SetReason.InitializingDefaultValue) {
                value = NameClash(this, value);
            }

            if (_name != value) {
                EnterWriteLock();
                try {
                    if (!OwnerESpace.SkipOnBeforeNameChange) {
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // --- Description ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		string _description;
		static readonly Func<CustomAction, string> _descriptionGetter = obj => obj._description;
		static readonly Action<CustomAction, string> _descriptionSetter = (obj, val) => obj._description = val;
        public string Description {
            get {
                return _description;
            }
            set {
                SetDescription(value, SetReason.PropertyChanged);
            }
        }
        private void SetDescription(string value, SetReason reason) {
            value = value.FixEmptyStringAndNormalizeNewLines();

            if (_description != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // --- Cache ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		int? _cache;
		static readonly Func<CustomAction, int?> _cacheGetter = obj => obj._cache;
		static readonly Action<CustomAction, int?> _cacheSetter = (obj, val) => obj._cache = val;
        public int? Cache {
            get {
                return _cache;
            }
            set {
                SetCache(value, SetReason.PropertyChanged);
            }
        }
        private void SetCache(int? value, SetReason reason) {

            if (_cache != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _cacheGetter, _cacheSetter, CachePropertyDescriptor.PropertyCSharpType);
                    _cache = value;
                    OnPropertyUpdate(CachePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // --- CustomObjectImplKey ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		Guid _customObjectImplKey;
		static readonly Func<CustomAction, Guid> _customObjectImplKeyGetter = obj => obj._customObjectImplKey;
		static readonly Action<CustomAction, Guid> _customObjectImplKeySetter = (obj, val) => obj._customObjectImplKey = val;
        public Guid CustomObjectImplKey {
            get {
                return _customObjectImplKey;
            }
            private set {
                SetCustomObjectImplKey(value, SetReason.PropertyChanged);
            }
        }
        private void SetCustomObjectImplKey(Guid value, SetReason reason) {

            if (_customObjectImplKey != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
                    _customObjectImplKey = value;
                    OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // --- CreatedBy ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		string _createdBy;
		static readonly Func<CustomAction, string> _createdByGetter = obj => obj._createdBy;
		static readonly Action<CustomAction, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        public string CreatedBy {
            get {
                return _createdBy;
            }
            set {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }
        private void SetCreatedBy(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // --- LastModifiedBy ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		string _lastModifiedBy;
		static readonly Func<CustomAction, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
		static readonly Action<CustomAction, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        public string LastModifiedBy {
            get {
                return _lastModifiedBy;
            }
            set {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }
        private void SetLastModifiedBy(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // --- LastModifiedDate ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		DateTime _lastModifiedDate;
		static readonly Func<CustomAction, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
		static readonly Action<CustomAction, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        public DateTime LastModifiedDate {
            get {
                return _lastModifiedDate;
            }
            set {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }
        private void SetLastModifiedDate(DateTime value, SetReason reason) {

            if (_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // --- LastMergedBy ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		string _lastMergedBy;
		static readonly Func<CustomAction, string> _lastMergedByGetter = obj => obj._lastMergedBy;
		static readonly Action<CustomAction, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        public string LastMergedBy {
            get {
                return _lastMergedBy;
            }
            set {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }
        private void SetLastMergedBy(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // --- LastMergedDate ---
#if SSMODELPROPCHANGE_MARKUP
        private 
#endif
		DateTime _lastMergedDate;
		static readonly Func<CustomAction, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
		static readonly Action<CustomAction, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        public DateTime LastMergedDate {
            get {
                return _lastMergedDate;
            }
            set {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }
        private void SetLastMergedDate(DateTime value, SetReason reason) {

            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        // --- CustomProperties ---
#if SSMODELPROPCHANGE_MARKUP
        private
#endif
		ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
		static readonly Func<CustomAction, ISSSequence<CustomProperty>> _customPropertiesGetter = obj => obj._customProperties;
		static readonly Action<CustomAction, ISSSequence<CustomProperty>> _customPropertiesSetter = (obj, val) => obj._customProperties = val;
        public ISSSequence<CustomProperty> CustomProperties {
            get {
                return _customProperties;
            }
            private set {
                if (_customProperties != value) {
                    Operations.CreateChangeField(this, _customPropertiesGetter, _customPropertiesSetter);
                    _customProperties = value;
                }
            }
        }

        // --- InputParameters ---
#if SSMODELPROPCHANGE_MARKUP
        private
#endif
		ISSSequence<Variables.CustomActionInput> _inputParameters = Collections.EmptySequence<Variables.CustomActionInput>();
		static readonly Func<CustomAction, ISSSequence<Variables.CustomActionInput>> _inputParametersGetter = obj => obj._inputParameters;
		static readonly Action<CustomAction, ISSSequence<Variables.CustomActionInput>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
        public ISSSequence<Variables.CustomActionInput> InputParameters {
            get {
                return _inputParameters;
            }
            private set {
                if (_inputParameters != value) {
                    Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                    _inputParameters = value;
                }
            }
        }

        // --- OutputParameters ---
#if SSMODELPROPCHANGE_MARKUP
        private
#endif
		ISSSequence<Variables.CustomActionOutput> _outputParameters = Collections.EmptySequence<Variables.CustomActionOutput>();
		static readonly Func<CustomAction, ISSSequence<Variables.CustomActionOutput>> _outputParametersGetter = obj => obj._outputParameters;
		static readonly Action<CustomAction, ISSSequence<Variables.CustomActionOutput>> _outputParametersSetter = (obj, val) => obj._outputParameters = val;
        public ISSSequence<Variables.CustomActionOutput> OutputParameters {
            get {
                return _outputParameters;
            }
            private set {
                if (_outputParameters != value) {
                    Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
                    _outputParameters = value;
                }
            }
        }

        // --- ExtendedProperties ---
#if SSMODELPROPCHANGE_MARKUP
        private
#endif
        ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
        static readonly Func<CustomAction, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = obj => obj._extendedProperties;
        static readonly Action<CustomAction, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;
        public ISSSequence<ExtendedProperty> ExtendedProperties {
            get {
                return _extendedProperties;
            }
            private set {
                if (_extendedProperties != value) {
                    Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                    _extendedProperties = value;
                }
            }
        }

        // --- Metadata ---
#if SSMODELPROPCHANGE_MARKUP
        private
#endif
		ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		static readonly Func<CustomAction, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
		static readonly Action<CustomAction, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                if (_metadata != value) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        #endregion

        #region Object state
        public override bool IsMergeUnit {
            get { return true; }
        }
        public override bool IsReadOnly {
            get {
                return GetCustomObjectDescriptor() == null || GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly;
            }
        }
        public override bool CanBeUserDeleted {
            get {
                return GetCustomObjectDescriptor() == null || base.CanBeUserDeleted;
            }
        }
        public override IComparer<AbstractObject> CustomViewCollectionOrder {
            get { return CustomClient.ActionsComparer.Instance; }
        }
        public override Icon Icon {
            get { return ((Interfaces.IObject)Parent).AsAbstractObject.Icon; }
        }
        public override Icon IconForTree {
            get { return InnerGetIcon(); }
        }
        protected override Icon InnerGetIcon() {
            CustomObjectDescriptor descriptor = GetCustomObjectDescriptor();
            string iconPath = descriptor?.GetIcon();
            if (iconPath != null) {
                return iconPath.ToIcon();
            }
            return base.InnerGetIcon();
        }
        public bool NameIsOptional() {
            return false;
        }
        public bool IsAsync {
            get { return true; }
        }
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop) {
            return base.PropertyIsUserVisible(prop);
        }
        public override SoftwareUnitClass SoftwareUnitClass {
            get {
                if (GetParent() is Interfaces.ICustomObject customParent) {
                    object interoperability = customParent.GetCustomProperties().FirstOrDefault(p => p.Name == "Interoperability")?.EffectiveValue;
                    if (interoperability != null
                            && Enum.TryParse(interoperability.ToString(), out BridaNia.Model.Implementation.Enumerations.Interoperability parsedInteroperability)
                            && parsedInteroperability == BridaNia.Model.Implementation.Enumerations.Interoperability.Enabled) {
                        return SoftwareUnitClass.Interoperable;
                    }
                }
                return base.SoftwareUnitClass;
            }
        }
        public override AbstractActionSignatureKind AbstractActionSignatureKind {
            get { return (AbstractActionSignatureKind)ConcreteKind; }
        }
        protected virtual AbstractObjectKind ConcreteKind {
            get { return AbstractActionSignatureKind<CustomAction.Kind>.Instance; }
        }
        public bool IsVisibleOnReferer(Interfaces.IReferer referer) {
            return AbstractExecuteAction.BaseIsVisibleOnReferer(this, referer);
        }
        public bool IsVisibleOnActionFlow(AbstractActionFlow actionFlow, AbstractExecuteActionKind kindToMatch) {
            return AbstractExecuteAction.BaseIsVisibleOnActionFlow(this, actionFlow, kindToMatch);
        }
        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
            OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
        }
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            if (GetCustomObjectDescriptor() != null) {
                ValidationMessageCreator messageCreator = new ValidationMessageCreator(this, addMessage);
                GetCustomObjectDescriptor().Validate(this, messageCreator);
            }
        }
        #endregion

        #region Custom Object
        public CustomObjectDescriptor GetCustomObjectDescriptor() {
            return PluginProvider.GetImplementation(CustomObjectImplKey);
        }
        public IEnumerable<Interfaces.ICustomProperty> GetCustomProperties() {
            return CustomProperties.Cast<Interfaces.ICustomProperty>();
        }
        public void SetCustomPropertiesOrderTo(IEnumerable<Interfaces.ICustomProperty> orderList) {
            CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
        }
        public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues() {
            return this.GetExtendedPropertySuggestions();
        }
        public CustomProperty DefaultCustomProperty {
            get {
                if (GetCustomObjectDescriptor() != null) {
                    return CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this));
                }
                return null;
            }
        }
        protected override PropertyDescriptor InnerDefaultProperty {
            get {
                CustomProperty defaultProperty = DefaultCustomProperty;
                if (defaultProperty != null) {
                    return ((Interfaces.ICustomProperty)defaultProperty).EffectiveValuePropertyDescriptor;
                }
                return null;
            }
        }
        public override object GetPropertyValue(string propertyName) {
            CustomProperty customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            if (customProperty != null) {
                return customProperty.EffectiveValue;
            }
            return base.GetPropertyValue(propertyName);
        }
        public override void SetPropertyValue(string propertyName, object value) {
            CustomProperty customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            if (customProperty != null) {
                customProperty.EffectiveValue = value;
                return;
            }
            base.SetPropertyValue(propertyName, value);
        }
        protected virtual void AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage) {
        }
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion

        #region Action Parameters
        public ICustomActionInput CreateActionInput(CustomObjectDescriptor inputDescriptor) {
            return CreateActionInput(null, inputDescriptor);
        }
        public ICustomActionInput CreateActionInput(string name, CustomObjectDescriptor inputDescriptor) {
            CheckInputDescriptor(inputDescriptor);
            return (ICustomActionInput)((ICustomObjectKind)AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance).CreateInstanceInParent(this, name, inputDescriptor);
        }
        public ICustomActionInput CreateActionInput(string name, int index, CustomObjectDescriptor inputDescriptor) {
            CheckInputDescriptor(inputDescriptor);
            AbstractObject input = ((ICustomObjectKind)AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance).CreateInstanceInParent(this, name, inputDescriptor);
            ((ISSSequence)InputParameters).ChangeIndex(input, index, false);
            return (ICustomActionInput)input;
        }
        public ICustomActionOutput CreateActionOutput(string name, CustomObjectDescriptor outputDescriptor) {
            CheckOutputDescriptor(outputDescriptor);
            return (ICustomActionOutput)((ICustomObjectKind)AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance).CreateInstanceInParent(this, name, outputDescriptor);
        }
        public ICustomActionOutput CreateActionOutput(string name, int index, CustomObjectDescriptor outputDescriptor) {
            CheckOutputDescriptor(outputDescriptor);
            AbstractObject output = ((ICustomObjectKind)AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance).CreateInstanceInParent(this, name, outputDescriptor);
            ((ISSSequence)OutputParameters).ChangeIndex(output, index, false);
            return (ICustomActionOutput)output;
        }
        private void CheckInputDescriptor(CustomObjectDescriptor inputDescriptor) {
            if (inputDescriptor == null || inputDescriptor.GetObjectType() != CustomObjectType.ActionInput || inputDescriptor.GetParent() != GetCustomObjectDescriptor()) {
                throw new ArgumentException("Invalid input descriptor.");
            }
        }
        private void CheckOutputDescriptor(CustomObjectDescriptor outputDescriptor) {
            if (outputDescriptor == null || outputDescriptor.GetObjectType() != CustomObjectType.ActionOutput || outputDescriptor.GetParent() != GetCustomObjectDescriptor()) {
                throw new ArgumentException("Invalid output descriptor.");
            }
        }
        protected virtual global::BridaNia.Model.IInputParameter CreateInputParameter(string name, IKey key) {
            throw new NotImplementedException("This method must be overriden");
        }
        protected virtual IOutputParameter CreateOutputParameter(string name, IKey key) {
            throw new NotImplementedException("This method must be overriden");
        }
        #endregion

        #region Events
        protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason) {
            base.OnBeforeNameChange(oldName, newName, reason);
            if (GetCustomObjectDescriptor() != null && reason != SetReason.Merge) {
                GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
            }
        }
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.OnAfterCollectionUpdate(collection, reason);
            if (!CreatedDuringCurrentCommand && GetCustomObjectDescriptor() != null) {
                if (GetCustomObjectDescriptor().GetHasDependentChilds()) {
                    DirectChildren.OfType<Interfaces.ICustomObject>().Apply(child => {
                        ((Interfaces.IObject)child).AsAbstractObject.InvalidateSelfVerifyCache();
                        child.GetCustomProperties().Apply(property => {
                            ((Interfaces.IObject)property).AsAbstractObject.InvalidateSelfVerifyCache();
                        });
                    });
                }
                if (GetCustomObjectDescriptor().GetHasDependentProperties()) {
                    CustomProperties.Apply(prop => {
                        prop.InvalidateSelfVerifyCache();
                    });
                }
            }
        }
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata) {
                this.ReferersOfType<ParsedExpression>().Apply(expr => {
                    expr.Rebind(null);
                });
            }
            this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => {
                extProp.InvalidateSelfVerifyCache();
            });
        }
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            if (metadata == CustomPropertiesCollectionMetadata) {
                this.GetDirectChildrenOfType<CustomProperty>().Apply(o => {
                    o.InvalidateSelfVerifyCache();
                });
            }
        }
        public override void OnAfterMerge() {
            base.OnAfterMerge();
            IsInitialized = true;
        }
        public override void OnAfterInit() {
            base.OnAfterInit();
            this.SynchronizeCustomProperties(true);
            if (GetCustomObjectDescriptor() != null) {
                GetCustomObjectDescriptor().Initialize(this);
            }
            IsInitialized = true;
        }
        protected override void OnStartingToDelete() {
            base.OnStartingToDelete();
            if (GetCustomObjectDescriptor() != null) {
                GetCustomObjectDescriptor().OnDelete(this);
            }
        }
        protected override void OnBeforeDelete() {
            base.OnBeforeDelete();
            if (GetCustomObjectDescriptor() != null) {
                GetCustomObjectDescriptor().OnBeforeDelete(this);
            }
        }
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            if (GetCustomObjectDescriptor() != null) {
                if (GetCustomObjectDescriptor().GetHasDependentProperties()) {
                    CustomProperties.Apply(prop => {
                        prop.InvalidateSelfVerifyCache();
                    });
                }
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    this.SynchronizeCustomProperties(true);
                }
                foreach (CustomProperty builtInProperty in CustomProperties.Where(p => p.IsBuiltInProperty)) {
                    PropertyDescriptor realDescriptor = builtInProperty.GetBuiltInPropertyRealDescriptor();
                    if (realDescriptor != null && wasSet(realDescriptor.GetMetadata(this))) {
                        GetCustomObjectDescriptor().OnPropertyUpdate(this, builtInProperty.Property, realDescriptor.GetValue(this), reason.ToUpdateReason());
                    }
                }
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }
        #endregion

        #region Children
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<T>() {
            Type type = typeof(T);
            if (type == typeof(AbstractVariable)
                    || type == typeof(Interfaces.ICustomObject)
                    || type == typeof(Interfaces.IInputOrOutputParameter)
                    || type == typeof(Interfaces.IObjectWithChangeTracking)
                    || type == typeof(Interfaces.IObjectWithDefaultValue)
                    || type == typeof(Interfaces.IObjectWithTypeProperty)
                    || type == typeof(Interfaces.IObjectWithWritableName)
                    || type == typeof(Interfaces.IParameter)
                    || type == typeof(Interfaces.IReferedByName)
                    || type == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)
                    || type == typeof(Interfaces.IWatchable)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (type == typeof(CustomProperty) || type == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (type == typeof(ExtendedProperty) || type == typeof(Interfaces.IObjectThatMayContainJavaScript)) {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IInputParameter) || type == typeof(AbstractInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IIntermediateObject)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IObjectWithMetadata)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IReferenceableElement)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (type == typeof(AbstractOutputParameter)) {
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(type);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<T>() {
            Type type = typeof(T);
            if (type == typeof(AbstractVariable)
                    || type == typeof(Interfaces.ICustomObject)
                    || type == typeof(Interfaces.IInputOrOutputParameter)
                    || type == typeof(Interfaces.IObjectWithChangeTracking)
                    || type == typeof(Interfaces.IObjectWithDefaultValue)
                    || type == typeof(Interfaces.IObjectWithTypeProperty)
                    || type == typeof(Interfaces.IObjectWithWritableName)
                    || type == typeof(Interfaces.IParameter)
                    || type == typeof(Interfaces.IReferedByName)
                    || type == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)
                    || type == typeof(Interfaces.IWatchable)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (type == typeof(CustomProperty)) {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (type == typeof(ExtendedProperty) || type == typeof(Interfaces.IObjectThatMayContainJavaScript)) {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IInputParameter) || type == typeof(AbstractInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IIntermediateObject)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IObjectWithMetadata)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (type == typeof(Interfaces.IReferenceableElement)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (type == typeof(AbstractOutputParameter)) {
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(type);
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case CollectionIndex.CustomProperties:
                    return childKind == AbstractObjectKind<CustomProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.InputParameters:
                    return childKind is CustomActionInput.Kind && childKind.IsAllowedIn(this);
                case CollectionIndex.OutputParameters:
                    return childKind is CustomActionOutput.Kind && childKind.IsAllowedIn(this);
                case CollectionIndex.ExtendedProperties:
                    return childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case CollectionIndex.CustomProperties:
                    return _customProperties;
                case CollectionIndex.InputParameters:
                    return _inputParameters;
                case CollectionIndex.OutputParameters:
                    return _outputParameters;
                case CollectionIndex.ExtendedProperties:
                    return _extendedProperties;
                case CollectionIndex.Metadata:
                    return _metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            bool readOnlyCheckRelaxed = FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly;
            switch (collectionIndex) {
                case CollectionIndex.CustomProperties: {
                    (_customProperties.IsReadOnly || (readOnlyCheckRelaxed && collectionIndex.MayContainSystemObjects())).MustBeTrue();
                    if (Collections.IsEmpty<CustomProperty>(_customProperties)) {
                        _customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
                        return;
                    }
                    _customProperties.All(x => x.FromSystemStructure).MustBeTrue();
                    ISSSequence<CustomProperty> systemItems = _customProperties;
                    _customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + systemItems.Count);
                    ((C5.IExtensible<CustomProperty>)_customProperties).AddAll(systemItems);
                    return;
                }
                case CollectionIndex.InputParameters: {
                    (_inputParameters.IsReadOnly || (readOnlyCheckRelaxed && collectionIndex.MayContainSystemObjects())).MustBeTrue();
                    if (Collections.IsEmpty<CustomActionInput>(_inputParameters)) {
                        _inputParameters = Collections.CreateSSSequence<CustomActionInput>(this, InputParametersCollectionMetadata, capacity);
                        return;
                    }
                    _inputParameters.All(x => x.FromSystemStructure).MustBeTrue();
                    ISSSequence<CustomActionInput> systemItems = _inputParameters;
                    _inputParameters = Collections.CreateSSSequence<CustomActionInput>(this, InputParametersCollectionMetadata, capacity + systemItems.Count);
                    ((C5.IExtensible<CustomActionInput>)_inputParameters).AddAll(systemItems);
                    return;
                }
                case CollectionIndex.OutputParameters: {
                    (_outputParameters.IsReadOnly || (readOnlyCheckRelaxed && collectionIndex.MayContainSystemObjects())).MustBeTrue();
                    if (Collections.IsEmpty<CustomActionOutput>(_outputParameters)) {
                        _outputParameters = Collections.CreateSSSequence<CustomActionOutput>(this, OutputParametersCollectionMetadata, capacity);
                        return;
                    }
                    _outputParameters.All(x => x.FromSystemStructure).MustBeTrue();
                    ISSSequence<CustomActionOutput> systemItems = _outputParameters;
                    _outputParameters = Collections.CreateSSSequence<CustomActionOutput>(this, OutputParametersCollectionMetadata, capacity + systemItems.Count);
                    ((C5.IExtensible<CustomActionOutput>)_outputParameters).AddAll(systemItems);
                    return;
                }
                case CollectionIndex.ExtendedProperties: {
                    (_extendedProperties.IsReadOnly || (readOnlyCheckRelaxed && collectionIndex.MayContainSystemObjects())).MustBeTrue();
                    if (Collections.IsEmpty<ExtendedProperty>(_extendedProperties)) {
                        _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                        return;
                    }
                    _extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
                    ISSSequence<ExtendedProperty> systemItems = _extendedProperties;
                    _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + systemItems.Count);
                    ((C5.IExtensible<ExtendedProperty>)_extendedProperties).AddAll(systemItems);
                    return;
                }
                case CollectionIndex.Metadata: {
                    (_metadata.IsReadOnly || (readOnlyCheckRelaxed && collectionIndex.MayContainSystemObjects())).MustBeTrue();
                    if (Collections.IsEmpty<AbstractMetadata>(_metadata)) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        return;
                    }
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    ISSSequence<AbstractMetadata> systemItems = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemItems.Count);
                    ((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(systemItems);
                    return;
                }
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    return;
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.CustomProperties:
                    return Collections.IsEmpty<CustomProperty>(CustomProperties);
                case CollectionIndex.InputParameters:
                    return Collections.IsEmpty<CustomActionInput>(InputParameters);
                case CollectionIndex.OutputParameters:
                    return Collections.IsEmpty<CustomActionOutput>(OutputParameters);
                case CollectionIndex.ExtendedProperties:
                    return Collections.IsEmpty<ExtendedProperty>(ExtendedProperties);
                case CollectionIndex.Metadata:
                    return Collections.IsEmpty<AbstractMetadata>(Metadata);
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind == AbstractObjectKind<CustomProperty.Kind>.Instance) {
                return CustomPropertiesCollectionMetadata;
            }
            if (kind is CustomActionInput.Kind) {
                return InputParametersCollectionMetadata;
            }
            if (kind is CustomActionOutput.Kind) {
                return OutputParametersCollectionMetadata;
            }
            if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) {
                return ExtendedPropertiesCollectionMetadata;
            }
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region IParent<CustomProperty>
        void Interfaces.IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                CustomProperties = Collections.Initialize<CustomProperty>(CustomProperties, this, CustomPropertiesCollectionMetadata, null);
                ((C5.IList<CustomProperty>)CustomProperties).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        void Interfaces.IParent<CustomProperty>.RemoveChild(CustomProperty child) {
            int indexInParent = ((C5.IList<CustomProperty>)CustomProperties).IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<CustomProperty>)CustomProperties).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        void Interfaces.IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata Interfaces.IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child) {
            return CustomPropertiesCollectionMetadata;
        }
        ISSCollection<CustomProperty> Interfaces.IParent<CustomProperty>.GetChildCollection(CustomProperty child) {
            return CustomProperties;
        }
        #endregion

        #region IParent<CustomActionInput>
        void Interfaces.IParent<CustomActionInput>.AddChild(CustomActionInput child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                InputParameters = Collections.Initialize<CustomActionInput>(InputParameters, this, InputParametersCollectionMetadata, null);
                ((C5.IList<CustomActionInput>)InputParameters).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        void Interfaces.IParent<CustomActionInput>.RemoveChild(CustomActionInput child) {
            int indexInParent = ((C5.IList<CustomActionInput>)InputParameters).IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<CustomActionInput>)InputParameters).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        void Interfaces.IParent<CustomActionInput>.OnChildUpdate(CustomActionInput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata Interfaces.IParent<CustomActionInput>.GetChildCollectionMetadata(CustomActionInput child) {
            return InputParametersCollectionMetadata;
        }
        ISSCollection<CustomActionInput> Interfaces.IParent<CustomActionInput>.GetChildCollection(CustomActionInput child) {
            return InputParameters;
        }
        #endregion

        #region IParent<CustomActionOutput>
        void Interfaces.IParent<CustomActionOutput>.AddChild(CustomActionOutput child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                OutputParameters = Collections.Initialize<CustomActionOutput>(OutputParameters, this, OutputParametersCollectionMetadata, null);
                ((C5.IList<CustomActionOutput>)OutputParameters).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        void Interfaces.IParent<CustomActionOutput>.RemoveChild(CustomActionOutput child) {
            int indexInParent = ((C5.IList<CustomActionOutput>)OutputParameters).IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<CustomActionOutput>)OutputParameters).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        void Interfaces.IParent<CustomActionOutput>.OnChildUpdate(CustomActionOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata Interfaces.IParent<CustomActionOutput>.GetChildCollectionMetadata(CustomActionOutput child) {
            return OutputParametersCollectionMetadata;
        }
        ISSCollection<CustomActionOutput> Interfaces.IParent<CustomActionOutput>.GetChildCollection(CustomActionOutput child) {
            return OutputParameters;
        }
        #endregion

        #region IParent<ExtendedProperty>
        void Interfaces.IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                ExtendedProperties = Collections.Initialize<ExtendedProperty>(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, null);
                ((C5.IList<ExtendedProperty>)ExtendedProperties).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        void Interfaces.IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
            int indexInParent = ((C5.IList<ExtendedProperty>)ExtendedProperties).IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<ExtendedProperty>)ExtendedProperties).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        void Interfaces.IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata Interfaces.IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
            return ExtendedPropertiesCollectionMetadata;
        }
        ISSCollection<ExtendedProperty> Interfaces.IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
            return ExtendedProperties;
        }
        #endregion

        #region IParent<AbstractMetadata>
        void Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, MetadataCollectionMetadata, null);
                ((C5.IList<AbstractMetadata>)this.Metadata).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        void Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            int indexInParent = ((C5.IList<AbstractMetadata>)this.Metadata).IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<AbstractMetadata>)this.Metadata).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        void Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }
        ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return this.Metadata;
        }
        #endregion

        #region Serialization
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(CachePropertyMetadata)) {
                writer.Write(_cache);
            }
            if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata)) {
                writer.Write(_customObjectImplKey);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata)) {
                writer.Write((ISSCollection<CustomProperty>)CustomProperties);
            }
            if (writer.ShouldSerialize(InputParametersCollectionMetadata)) {
                writer.Write((ISSCollection<CustomActionInput>)InputParameters);
            }
            if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) {
                writer.Write((ISSCollection<CustomActionOutput>)OutputParameters);
            }
            if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) {
                writer.Write((ISSCollection<ExtendedProperty>)ExtendedProperties);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write((ISSCollection<AbstractMetadata>)this.Metadata);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _cache = loader.GetNullableInteger(CachePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            IsInitialized = true;
        }

        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            _customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, CachePropertyMetadata)) {
                saver.AddAttribute(CachePropertyMetadata, _cache);
            }
            if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata)) {
                saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, _customObjectImplKey);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.CustomProperties);
            }
            if (loader.ShouldLoad(InputParametersCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            }
            if (loader.ShouldLoad(OutputParametersCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.OutputParameters);
            }
            if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) {
                saver.SaveChildren(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
            }
            if (saver.ShouldSave(this, InputParametersCollectionMetadata)) {
                saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
            }
            if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) {
                saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
            }
            if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) {
                saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }
        #endregion

        #region Merge
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            CustomAction foreign = (CustomAction)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.CustomProperties) && CustomProperties != null && CustomProperties.MergeOrderWith(foreign.CustomProperties)) {
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
            if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(foreign.InputParameters)) {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
            if (!Match.SkipProperty(CollectionIndex.OutputParameters) && OutputParameters != null && OutputParameters.MergeOrderWith(foreign.OutputParameters)) {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
            if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(foreign.ExtendedProperties)) {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
            if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(foreign.Metadata)) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(DescriptionPropertyMetadata)) {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if (wasSet(CachePropertyMetadata)) {
                OnPropertyUpdate(CachePropertyMetadata);
            }
            if (wasSet(CustomObjectImplKeyPropertyMetadata)) {
                OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata)) {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata)) {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata)) {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata)) {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata)) {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            CustomAction foreign = (CustomAction)Match.ForeignObject;
            if (Match.SkipProperty(NamePropertyMetadata)) {
                skippedProperties.Add(NamePropertyMetadata);
            } else {
                SetName(foreign.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                skippedProperties.Add(DescriptionPropertyMetadata);
            } else {
                SetDescription(foreign.Description, SetReason.Merge);
            }
            if (Match.SkipProperty(CachePropertyMetadata)) {
                skippedProperties.Add(CachePropertyMetadata);
            } else {
                SetCache(foreign.Cache, SetReason.Merge);
            }
            if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata)) {
                skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
            } else {
                SetCustomObjectImplKey(foreign.CustomObjectImplKey, SetReason.Merge);
            }
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            } else {
                SetCreatedBy(foreign.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            } else {
                SetLastModifiedBy(foreign.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            } else {
                SetLastModifiedDate(foreign.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            } else {
                SetLastMergedBy(foreign.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            } else {
                SetLastMergedDate(foreign.LastMergedDate, SetReason.Merge);
            }
        }
        #endregion

        #region Scopes
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new CustomActionScopeEntry(parent, context, this);
        }
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new CustomActionScopeCache(this);
        }
        #endregion

        #region IActionSignature
        IEnumerable<IInputParameterSignature> IActionSignature.InputParameters => InputParameters.OfType<IInputParameterSignature>();

        IEnumerable<IOutputParameterSignature> IActionSignature.OutputParameters => OutputParameters.OfType<IOutputParameterSignature>();

        string IFlowSignature.Name { get => Name; set => SetName(value); }
        #endregion

        #region IConsumedAction
        int? IConsumedAction.CacheInMinutes { get => Cache; set => Cache = value; }
        string IConsumedAction.CreatedBy { get => CreatedBy; set => CreatedBy = value; }
        string IConsumedAction.Description { get => Description; set => Description = value; }
        string IConsumedAction.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
        DateTime IConsumedAction.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }
        string IConsumedAction.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }
        DateTime IConsumedAction.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }
        IEnumerable<string> IConsumedAction.TextResourcesIds => GetTextResourcesIds();
        ISequence<global::BridaNia.Model.IExtendedProperty> IConsumedAction.ExtendedProperties =>
            new SequenceOfModelObjects<global::BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c);
        ISequence<global::BridaNia.Model.IInputParameter> IConsumedAction.InputParameters =>
            new SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, CustomActionInput>(() => InputParameters, c => c);
        ISequence<IMetadata> IConsumedAction.Metadata =>
            new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
        ISequence<IOutputParameter> IConsumedAction.OutputParameters =>
            new SequenceOfModelObjects<IOutputParameter, CustomActionOutput>(() => OutputParameters, c => c);
        IEnumerable<ITextResource> IConsumedAction.TextResources
            => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        global::BridaNia.Model.IExtendedProperty IConsumedAction.CreateExtendedProperty() {
            return new ExtendedProperty(this);
        }
        global::BridaNia.Model.IInputParameter IConsumedAction.CreateInputParameter(string name, IKey key) {
            return CreateInputParameter(name, key);
        }
        T IConsumedAction.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }
        void IConsumedAction.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }
        IOutputParameter IConsumedAction.CreateOutputParameter(string name, IKey key) {
            return CreateOutputParameter(name, key);
        }
        void IConsumedAction.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        #endregion

        #region ICustomAction
        IEnumerable<ICustomActionInput> ICustomAction.InputParameters => InputParameters.Cast<ICustomActionInput>();

        IEnumerable<ICustomActionOutput> ICustomAction.OutputParameters => OutputParameters.Cast<ICustomActionOutput>();

        string IModelObjectWithName.Name { get => Name; set => SetName(value); }

        IModelObject IModelObject.GetParent() {
            return GetParent();
        }
        #endregion

        #region IAction and parameter providers
        IEnumerable<AbstractInputParameter> Interfaces.IAction.InputParameters => InputParameters.Cast<AbstractInputParameter>();

        IEnumerable<AbstractOutputParameter> Interfaces.IAction.OutputParameters => OutputParameters.Cast<AbstractOutputParameter>();

        IEnumerable<Interfaces.IInputParameter> Interfaces.IArgumentParametersProvider<Interfaces.IInputParameter>.Parameters => InputParameters.Cast<Interfaces.IInputParameter>();

        bool Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.MayAddNewParameter => false;

        AbstractObjectKind Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.ParametersKind => AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance;

        Interfaces.IInputParameter Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type) {
            throw new InvalidOperationException("Cannot add parameters in custom actions.");
        }
        #endregion

        #region ICustomObject
        void Interfaces.ICustomObject.CustomPropertyChanged(Interfaces.ICustomProperty customProperty) {
        }
        PropertyDescriptor Interfaces.ICustomObject.PropertyForCustomEditor => null;
        IEnumerable<Action> Interfaces.ICustomObject.OnBeforeExpressionTypeChange(Interfaces.ICustomProperty customProperty, AbstractType oldType, AbstractType newType) {
            return null;
        }
        bool Interfaces.ICustomObject.ShouldAutoOpenOnDrop => false;
        PropertyMetadata Interfaces.ICustomObject.CustomObjectImplKeyPropertyMetadata => CustomObjectImplKeyPropertyMetadata;
        void Interfaces.ICustomObject.AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage) {
            AddModelFeaturesUsages(addUsage);
        }
        #endregion

        #region Other interfaces
        IEnumerable<AbstractExtendedProperty> Interfaces.IObjectWithExtendedProperties.ExtendedProperties => ExtendedProperties.Cast<AbstractExtendedProperty>();
        CollectionMetadata Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;

        bool Interfaces.IAsyncAction.InvalidateIsAsync() {
            return false;
        }
        bool Interfaces.IAsyncAction.IsAsyncByDefinition => IsAsync;

        bool Interfaces.IObjectWithWritableName.NameIsOptional => false;
        PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

        PropertyMetadata Interfaces.IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;
        string Interfaces.IObjectWithDescription.CompleteDescription => Description;
        #endregion

        public class Kind : AbstractActionSignatureKind<Kind>, ICustomObjectKind, IDiscoverable {
            private static readonly Icon _icon;
            public Kind() {
                CustomObjectExtensions.RegisterKind(this);
            }
            public virtual CustomObjectDescriptor Descriptor {
                get { return null; }
            }
            public sealed override string TagName {
                get {
                    return "CustomAction".FormatTagName(ConcreteClassTagName);
                }
            }
            public virtual Type ConcreteInterfaceType {
                get { return null; }
            }
            protected virtual string ConcreteClassTagName {
                get { return null; }
            }
            public bool IsReferenceObjectKind => false;

            public ICustomObjectKind MostGeneralCustomObjectKind =>
                this is { Descriptor: { } descriptor }
                    ? (ICustomObjectKind)(this.IsReferenceObjectKind ? descriptor.GetObjectType().ToReferenceObjectKind() : descriptor.GetObjectType().ToObjectKind())
                    : this;

            public virtual AbstractObjectKind ReferenceObjectKind => null;

            #region Kind Properties
            public override string DisplayName {
                get {
                    return "Action";
                }
            }
            public override Icon Icon {
                get {
                    return _icon;
                }
            }
            public override bool ExcludeFromAutoDoc {
                get {
                    return true;
                }
            }
            static Kind() {
                _icon = "ServiceStudio.Framework/Images/Action.ico".ToIcon();
            }
            #endregion
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new CustomAction(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new CustomAction(key);
            }

            public override string ESpaceTreeTab {
                get {
                    return "Logic";
                }
            }
            public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                return ((ICustomObject)obj).GetCustomObjectDescriptor()?.GetESpaceTab()
                        ?? this.ESpaceTreeTab;
            }
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && (parentKind is CustomClient.Kind || parentKind is CustomService.Kind);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((Interfaces.ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
                if (StringUtils.IsEmpty(name)) {
                    name = customObjectDescriptor.GetDefaultName();
                    if (!StringUtils.IsEmpty(name)) {
                        name += "1";
                    }
                }

                ICustomObjectKind kind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();
                if(kind == AbstractActionSignatureKind<Kind>.Instance) {
                    return new CustomAction(parent, null, name, customObjectDescriptor);
                }

                return kind.CreateInstanceInParent(parent, name, customObjectDescriptor);
            }

            public override bool CanBeRootOfImport(AbstractObject self) {
                CustomObjectDescriptor customObjectDescriptor = ((ICustomObject)self).GetCustomObjectDescriptor();
                if (customObjectDescriptor == null || !customObjectDescriptor.AllowsCopyPaste()) {
                    return false;
                }
                return base.CanBeRootOfImport(self);
            }

            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter) {
                if(!base.AllowImportOf(self, childKind, childAdditionalDataGetter)) {
                    return false;
                }

                CustomObjectAdditionalData actionData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
                if(actionData != null) {
                    CustomObjectDescriptor descriptor = actionData.CustomObjectDescriptor;
                    if (descriptor == null || descriptor.GetParent() != ((ICustomObject)self).GetCustomObjectDescriptor()) {
                        return false;
                    }
                }

                return true;
            }

            AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind => this;

            public override string GetDefaultName(AbstractObject obj) {
                string name = null;

                CustomObjectDescriptor descriptor = ((ICustomObject)obj).GetCustomObjectDescriptor();
                if(descriptor != null) {
                    name = descriptor.GetDefaultName();
                }
                if (StringUtils.IsEmpty(name)) {
                    name = base.GetDefaultName(obj);
                }

                return name;
            }

            public override string GetDisplayName(AbstractObject obj) {
                string name = null;

                ICustomObject customObject = (ICustomObject)obj;
                CustomObjectDescriptor descriptor = customObject.GetCustomObjectDescriptor();
                if (descriptor != null) {
                    name = descriptor.GetDisplayName(customObject);
                }
                if (StringUtils.IsEmpty(name)) {
                    name = base.GetDisplayName(obj);
                }

                return name;
            }

            public override string DefaultName {
                get { return "Action"; }
            }
            public override bool IsSoftwareUnit {
                get { return true; }
            }
            public override string DocName {
                get { return "CustomAction"; }
            }
            public override bool CountReferers {
                get { return true; }
            }
            public override bool DocSummary {
                get { return true; }
            }
            public override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.CustomAction; }
            }

            #region Writable Properties

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.NamePropertyDescriptor, CustomAction.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.DescriptionPropertyDescriptor, CustomAction.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.CachePropertyDescriptor, CustomAction.CachePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.CustomObjectImplKeyPropertyDescriptor, CustomAction.CustomObjectImplKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.CreatedByPropertyDescriptor, CustomAction.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.LastModifiedByPropertyDescriptor, CustomAction.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.LastModifiedDatePropertyDescriptor, CustomAction.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.LastMergedByPropertyDescriptor, CustomAction.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomAction.LastMergedDatePropertyDescriptor, CustomAction.LastMergedDatePropertyMetadata);
                }
            }
            #endregion

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            #region Children
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return CustomAction.CustomPropertiesCollectionMetadata;
                    yield return CustomAction.InputParametersCollectionMetadata;
                    yield return CustomAction.OutputParametersCollectionMetadata;
                    yield return CustomAction.ExtendedPropertiesCollectionMetadata;
                    yield return CustomAction.MetadataCollectionMetadata;
                }
            }
            #endregion
            public IEnumerable<IKindConversion> ConcreteConversions { 
                get {
                    yield break;
                }
            }
        }

        #region Scope Classes
        private class CustomActionScopeCache : AbstractActionSignatureScopeCache {
            private new CustomAction Owner {
                get { return (CustomAction)owner; }
            }

            public CustomActionScopeCache(CustomAction owner)
                    : base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();
                if (!AvoidEntry(CustomAction.InputParametersCollectionMetadata)) {
                    Owner.InputParameters.Apply(obj => {
                        Add((Interfaces.IReferedInScope)obj);
                    });
                }
                if (!AvoidEntry(CustomAction.OutputParametersCollectionMetadata)) {
                    Owner.OutputParameters.Apply(obj => {
                        Add((Interfaces.IReferedInScope)obj);
                    });
                }
            }
        }

        private class CustomActionScopeEntry : AbstractActionSignatureScopeEntry {
            private new CustomAction Owner {
                get { return (CustomAction)OwnerObject; }
            }

            public CustomActionScopeEntry(ScopeEntry parent, AbstractObject context, CustomAction owner) :
                    base(parent, context, owner) {
            }
        }
        #endregion
    }
}
