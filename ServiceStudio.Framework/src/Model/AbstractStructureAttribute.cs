/*
 * Models one field of a structure, holding its name, label, data type, a name-based record of a
 * lost type reference, and an optional JSON name. Each property setter goes through a private Set
 * method that takes the write lock, records an undo change with Operations.CreateChangeField
 * before assigning the backing field, and then raises OnPropertyUpdate. When a type reference is
 * replaced by null, the attribute keeps a PreviousValue so it can rebind to a type of that name
 * later, through Rebind or through InnerRefreshState after an import or merge. Binary
 * serialization, XML load and save, merge and the undo constructor all handle the five fields in
 * the order name, label, type, previous type, JSON name. Verification looks for JSON-name clashes
 * among sibling attributes, so changes to a name or a JSON name clear the verify caches of all
 * siblings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using System.Linq.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Types;
using BridaNia.Model.Data;
using ServiceStudio.Import;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Concrete subclasses supply AbstractStructureAttributeKind, and the sealed
    /// AbstractAttributeKind override returns it. Most plugin and signature interface members just
    /// forward to the public properties declared below.
    /// </summary>
    public abstract class AbstractStructureAttribute: AbstractAttribute, IAttributeSignature, BridaNia.Model.IObjectSignature, IStructureAttributeSignature,
        ServiceStudio.PluginAPI.Model.IModelObjectWithType, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.PluginAPI.Model.IModelObjectWithName, IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject, IObjectWithWritableName, IObjectWithPropertiesReferedByName, IReferer, ServiceStudio.PluginAPI.Model.IStructureField
    {
        public abstract global::ServiceStudio.Model.AbstractStructureAttributeKind AbstractStructureAttributeKind { get; }
        private string _name;
        private string _label;
        private AbstractSerializableType _type;
        /// <summary>
        /// Stays null while Type is bound. It is filled only in the cases where a type reference is
        /// lost: replacement by null, a foreign type with no live local match during merge, or a
        /// failed resolution after import.
        /// </summary>
        private PreviousValue _previousTypeValue;
        private string _nameInJSON;
        /// <summary>
        /// Per-instance cache for the Properties getter, built on first access.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so every subclass instance shares them once they are
        /// built.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Signature

        ITypeSignature IAttributeSignature.DataType
        {
            get { return Type; }
        }

        string IAttributeSignature.Name
        {
            get { return Name; }
        }

        string IStructureAttributeSignature.Label
        {
            get { return Label; }
        }
        
        string IStructureAttributeSignature.NameInJSON
        {
            get { return NameInJSON; }
        }

        #endregion

        #region Icons

        /// <summary>
        /// Both icons are loaded once, when the type is initialized.
        /// </summary>
        public static readonly Icon StructureRefAttributeIcon = ("ServiceStudio.Framework/Images/StructureRefAttribute.ico").ToIcon();

        public static readonly Icon StructureRecordAttributeIcon = ("ServiceStudio.Framework/Images/StructureRecordAttribute.ico").ToIcon(); 

        #endregion


        public override AbstractType AttributeType
        {
            get { return Type; }
            set { Type = (AbstractSerializableType)value; }
        }

        protected override PropertyMetadata AttributeTypePropertyMetadata
        {
            get { return TypePropertyMetadata; }
        }

        protected override ITypePropertyDescriptor AttributeTypePropertyDescriptor
        {
            get { return TypePropertyDescriptor; }
        }

        public override PreviousValue AttributePreviousType
        {
            get { return PreviousTypeValue; }
         
        }

        public override PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadata;
        }

        /// <summary>
        /// The EntityIdentifierType test runs first, so a type that matched both tests would get
        /// the reference icon. A null type fails both tests and gets defaultIcon.
        /// </summary>
        public static Icon GetIcon(AbstractType type, Icon defaultIcon)
        {
            if (type is EntityIdentifierType)
            {
                return StructureRefAttributeIcon;
            }
            if (type is ICompoundType)
            {
                return StructureRecordAttributeIcon;
            }
            return defaultIcon;
        }

        public override Icon Icon
        {
            get { return GetIcon(Type, base.Icon); }
        }

        /// <summary>
        /// Moves only the JSON-name property into the "Advanced" group; every other property keeps
        /// the base grouping.
        /// </summary>
        internal override string GetPropertyGroupOverride(PropertyDescriptor prop)
        {
            if (prop == NameInJSONPropertyDescriptor)
            {
                return "Advanced";
            }

            return base.GetPropertyGroupOverride(prop);
        }

        /// <summary>
        /// wasSet reports which properties the refreshing operation wrote. Siblings are invalidated
        /// on a name or JSON-name change because each sibling's clash check in InnerVerify reads
        /// these two values.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet.Invoke(TypePropertyMetadata))
            {
                OnTypeChanged(reason);
            }

            if (wasSet.Invoke(NamePropertyMetadata) || wasSet.Invoke(NameInJSONPropertyMetadata))
            {
                InvalidateCacheForSiblingAttributes();
            }
        }

        /// <summary>
        /// Requires the parent to be an AbstractStructure. A non-empty JSON name is reported when
        /// another attribute with a different Name uses the same JSON name, or when a sibling with
        /// no JSON name has a Name equal to it. Example: JSON name "id" next to a sibling named
        /// "id" with an empty JSON name gives a message. The attribute itself never matches: the
        /// first test excludes its own Name, and the second needs an empty JSON name.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            
            var structure = (AbstractStructure)GetParent();
            
            if (!NameInJSON.IsNullOrEmpty() &&
                structure.GetAttributes().Any(at => ((AbstractStructureAttribute)at).NameInJSON == NameInJSON && at.Name != Name ||
                    ((AbstractStructureAttribute)at).NameInJSON.IsNullOrEmpty() && at.Name == NameInJSON))
            {
                addMessage(new VerifyMessage(this, NameInJSONPropertyDescriptor, VerifyMessageId.InvalidAttribute_SameNameInJSON, Name, structure.Name));
            }
        }

        /// <summary>
        /// Deleting this attribute can remove a clash that its siblings reported, so their cached
        /// verify results are dropped.
        /// </summary>
        protected override void OnAfterDelete()
        {
            base.OnAfterDelete();
            InvalidateCacheForSiblingAttributes();
        }

        /// <summary>
        /// The loop also visits this attribute, since it is one of its parent's attributes.
        /// </summary>
        private void InvalidateCacheForSiblingAttributes()
        {
            var structure = (AbstractStructure)GetParent();
            foreach (AbstractAttribute at in structure.GetAttributes())
            {
                at.InvalidateSelfVerifyCache();
            }
        }

        public override string GetLabel()
        {
            return Label;
        }

        #region IModelElement

        string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name
        {
            get { return Name; }
            set { SetName(value); }
        }
        
        /// <summary>
        /// A missing type is reported as the plugin "none" type, so plugin callers never receive
        /// null here.
        /// </summary>
        PluginAPI.Model.IType ServiceStudio.PluginAPI.Model.IModelObjectWithType.Type
        {
            get
            {
                if (Type != null)
                {
                    return Type;
                }
                return AbstractType.PluginNoneType.Instance;
            }
        }

        /// <summary>
        /// Length is stored as text. The setter turns 50 into "50" and null into a cleared value,
        /// and the getter parses it back with AsIntegerLiteral.
        /// </summary>
        int? ServiceStudio.PluginAPI.Model.IStructureField.Length
        {
            get { return Length.AsIntegerLiteral(); }
            set { SetLength(value.HasValue ? value.Value.ToString() : null); }
        }

        int? PluginAPI.Model.IStructureField.Decimals
        {
            get
            {
                return Decimals.AsIntegerLiteral();
            }
            set
            {
                this.SetDecimals(value.HasValue ? value.Value.ToString() : null);
            }
        }

        ServiceStudio.PluginAPI.Model.IStructureType ServiceStudio.PluginAPI.Model.IStructureField.ParentStructure
        {
            get { return (ServiceStudio.PluginAPI.Model.IStructureType)GetParent(); }
        }

        /// <summary>
        /// Structure fields never report as auto-number.
        /// </summary>
        bool IStructureField.IsAutoNumber
        {
            get { return false; }
        }

        #endregion

        #region Plugin API Properties

        /// <summary>
        /// After the base ordering, Name is moved to the front and Description is placed directly
        /// after it.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            properties.MoveToBeginning(NamePropertyDescriptor);
            properties.MoveAfter(DescriptionPropertyDescriptor, NamePropertyDescriptor);
        }

        bool IStructureField.IsAppropriateToBeDisplayed(global::ServiceStudio.PluginAPI.Model.UI.IContentNode owner)
        {
            return this.IsAppropriateToBeDisplayed(owner);
        }

        bool IStructureField.IsPictureField(global::ServiceStudio.PluginAPI.Model.UI.IContentNode owner)
        {
            return this.IsPictureField(owner);
        }

        public sealed override AbstractAttributeKind AbstractAttributeKind => this.AbstractStructureAttributeKind;

        #endregion

        #region Property Accessors

        /// <summary>
        /// Only user edits (PropertyChanged) go through NameClash, which may adjust the name to
        /// avoid a collision. Merge and other reasons keep the name as given. The comparison runs
        /// after normalization, so a value that normalizes to the current name changes nothing.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change hook runs while Name still holds the old value. For the
                    // base class it may also update Label and infer Type, all inside the same
                    // write lock.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // The change is recorded before the field is assigned, while the getter still
                    // returns the old name.
                    Operations.CreateChangeField<AbstractStructureAttribute, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLabel(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_label != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractStructureAttribute, string>(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                    _label = value;
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// AbstractType.HandleTypeChange sees the old and new types before anything changes. Any
        /// callbacks it returns run only after OnPropertyUpdate.
        /// </summary>
        private void SetType(AbstractSerializableType value, SetReason reason)
        {
            if (_type != value)
            {
                EnterWriteLock();
                try
                {
                    var lateCallback = AbstractType.HandleTypeChange(this, _type, value); 
                    AbstractSerializableType previousValue = _type;

                    Operations.CreateChangeField<AbstractStructureAttribute, AbstractSerializableType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                    
                    _type = value;
                    // Referer links are kept in step with the field: the new type gains this
                    // attribute and the old type loses it.
                    if (_type != null)
                    {
                        _type.AddReferer(this);
                    }
                    if (previousValue != null)
                    {
                        previousValue.RemoveReferer(this);
                    }

                    // A null set by ReferenceReplaced on a live object keeps the old type as a
                    // PreviousValue for rebinding by name. A null set for any other reason leaves
                    // PreviousTypeValue untouched. A non-null type always clears it.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            IReferedByName referedByName = previousValue;
                            PreviousTypeValue = new PreviousValue(this, referedByName);
                        }
                    }
                    else
                    {
                        PreviousTypeValue = null;
                    }


                    OnPropertyUpdate(TypePropertyMetadata);

                    if (lateCallback != null)
                    {
                        lateCallback.Apply(a => a());      
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the OwnerESpace named-reference registry in step with the field: the old value is
        /// unregistered before it is replaced, and the new one is registered afterwards.
        /// </summary>
        private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
        {
            if (_previousTypeValue != value)
            {
              EnterWriteLock();
              try
              {
                if (_previousTypeValue != null)
                {
                  OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                }

                Operations.CreateChangeField<AbstractStructureAttribute, PreviousValue>(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                _previousTypeValue = value;
                if (_previousTypeValue != null)
                {
                  OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                }
                OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
              }
              finally
              {
                ExitWriteLock();
              }
            }
        }

        private void SetNameInJSON(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_nameInJSON != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractStructureAttribute, string>(this, _nameInJSONGetter, _nameInJSONSetter, NameInJSONPropertyDescriptor.PropertyCSharpType);
                    _nameInJSON = value;
                    OnPropertyUpdate(NameInJSONPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Name has no setter. It is written through SetName so that normalization, clash handling
        /// and the before-change hook always run.
        /// </summary>
        public sealed override String Name
        {
            get { return _name;}
        }

        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }
        
        public String Label
        {
            get { return _label;}
            set { SetLabel(value, SetReason.PropertyChanged); }
        }
        
        public AbstractSerializableType Type
        {
            get { return _type;}
            set { SetType(value, SetReason.PropertyChanged); }
        }
        
        /// <summary>
        /// These static delegates read and write the backing fields directly, bypassing the Set
        /// methods with their locks, hooks and notifications. They are handed to the undo change
        /// records.
        /// </summary>
        static readonly Func<AbstractStructureAttribute, String> _nameGetter = obj => obj._name;
        static readonly Action<AbstractStructureAttribute, String> _nameSetter = (obj, val) => obj._name = val;
        
        static readonly Func<AbstractStructureAttribute, String> _labelGetter = obj => obj._label;
        static readonly Action<AbstractStructureAttribute, String> _labelSetter = (obj, val) => obj._label = val;
        
        static readonly Func<AbstractStructureAttribute, AbstractSerializableType> _typeGetter = obj => obj._type;
        static readonly Action<AbstractStructureAttribute, AbstractSerializableType> _typeSetter = (obj, val) => obj._type = val;
        
        /// <summary>
        /// The setter is protected. Outside code changes this value through the getter and setter
        /// pairs given to TypePropertyDescriptor.
        /// </summary>
        public PreviousValue PreviousTypeValue
        {
            get { return _previousTypeValue; }
            protected set
            {
                SetPreviousTypeValue(value, SetReason.PropertyChanged);
            }
        }

        static readonly Func<AbstractStructureAttribute, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;
        static readonly Action<AbstractStructureAttribute, PreviousValue> _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;

        public String NameInJSON
        {
            get { return _nameInJSON; }
            set { SetNameInJSON(value, SetReason.PropertyChanged); }
        }

        static readonly Func<AbstractStructureAttribute, String> _nameInJSONGetter = obj => obj._nameInJSON;
        static readonly Action<AbstractStructureAttribute, String> _nameInJSONSetter = (obj, val) => obj._nameInJSON = val;

        #endregion

        #region Properties

        /// <summary>
        /// Built once per instance from the base list plus these five descriptors. ToArray makes
        /// later enumerations reuse one array instead of re-running Concat.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                                                            {
                                                                NamePropertyDescriptor,
                                                                LabelPropertyDescriptor,
                                                                TypePropertyDescriptor,
                                                                PreviousTypeValuePropertyDescriptor,
                                                                NameInJSONPropertyDescriptor
                                                            }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Each name is checked against the descriptors declared here before falling back to the
        /// base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(String name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == LabelPropertyDescriptor.Name)
            {
                return LabelPropertyDescriptor;
            }
            if (name == TypePropertyDescriptor.Name)
            {
                return TypePropertyDescriptor;
            }
            if (name == PreviousTypeValuePropertyDescriptor.Name)
            {
                return PreviousTypeValuePropertyDescriptor;
            }
            if (name == NameInJSONPropertyDescriptor.Name)
            {
                return NameInJSONPropertyDescriptor;
            }
            
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// The mandatory check on Type always runs. The full type validation runs only for
        /// user-visible attributes.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            TypePropertyDescriptor.ValidateMandatory(this, addMessage);
            if (IsUserVisible)
            {
                TypePropertyDescriptor.Validate(this, addMessage, true);
            }
        }

        #endregion

        #region IObjectWithTypeProperty

        ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
        {
            get { return TypePropertyDescriptor; }
        }

        PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
        {
            get { return TypePropertyMetadata; }
        }

        AbstractType IObjectWithTypeProperty.Type
        {
            get { return Type; }
            set { Type = (AbstractSerializableType)value; }
        }

        #endregion

        #region Type Functions


        /// <summary>
        /// Types that are not AbstractSerializableType become null. In name-based inference the
        /// caller then keeps the current Type.
        /// </summary>
        public AbstractType FilterValidType(AbstractType type)
        {
            return type as AbstractSerializableType;
        }

        /// <summary>
        /// The default data type is the Text type of the owning eSpace.
        /// </summary>
        public AbstractSerializableType TypeDefaultValue
        {
            get { return BasicTypes.GetTextType(OwnerESpace); }
        }
        
        #endregion

        #region Construction

        /// <summary>
        /// Assigns Text only if nothing, including name-based inference during SetName, has set a
        /// type yet.
        /// </summary>
        private void InitializeDefaultValues()
        {
           if (Type == null)
           {
                Type = TypeDefaultValue;
           }
        }



        /// <summary>
        /// Name is set before the default type, inside one write lock, so the before-name-change
        /// hook can set Label and infer Type first.
        /// </summary>
        protected AbstractStructureAttribute(AbstractObject parent, String name)
            : base(parent)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }


        /// <summary>
        /// Sets no name and no default type; the fields stay unassigned here.
        /// </summary>
        protected AbstractStructureAttribute(ObjectKey key)
            : base(key)
        {
        }


        internal protected AbstractStructureAttribute(AbstractObject parent, ObjectKey key, String name)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }


        /// <summary>
        /// Reads the fields in a fixed order (name, label, type, previous type, JSON name), so the
        /// undo stream must have been written in that same order.
        /// </summary>
        protected AbstractStructureAttribute(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _name);
            reader.Read(out _label);
            reader.Read(out _type);
            reader.Read(out _previousTypeValue);
            reader.Read(out _nameInJSON);
        }

        #endregion

        #region Abstract Member Implementation
        
        /// <summary>
        /// Each metadata entry gives the property name and the conceptual schema name, then the
        /// mandatory flag, the default value and a row of flags. Type uses the schema name
        /// "DataType", and its default is given as the expression text "OwnerESpace.GetTextType()".
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = 
            new PropertyMetadata("Name","Name", //Name, ConceptualSchemaName
                                  true,
                                  string.Empty, //Default value
                                  false, false, false, false, false, true, false, true, false, false, false, true, false, false,
                                  null);

        public static readonly PropertyMetadata LabelPropertyMetadata = 
            new PropertyMetadata("Label","Label", //Name, ConceptualSchemaName
                                  false,
                                  string.Empty, //Default value
                                  false, false, false, false, true, false, false, false, false, false, false, false, false, false,
                                  null);
        
        public static readonly PropertyMetadata TypePropertyMetadata = 
            new PropertyMetadata("Type","DataType", //Name, ConceptualSchemaName
                                  true,
                                  "OwnerESpace.GetTextType()", //Default value
                                  true, true, true, true, false, true, false, true, false, false, false, false, false, false,
                                  null);

        public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = 
            new PropertyMetadata("PreviousTypeValue","", //Name, ConceptualSchemaName
                                  false,
                                  string.Empty, //Default value
                                  true, false, false, false, true, false, true, false, false, false, false, false, false, true,
                                  null);

        public static readonly PropertyMetadata NameInJSONPropertyMetadata = 
            new PropertyMetadata("NameInJSON","NameInJSON", //Name, ConceptualSchemaName
                                  false,
                                  string.Empty, //Default value
                                  false, false, false, false, false, true, false, false, false, false, false, false, false, false,
                                  null);

        /// <summary>
        /// The Name setter calls SetName, so edits made through the descriptor get the same
        /// NameClash handling and hooks as direct calls.
        /// </summary>
        public static readonly PropertyDescriptor NamePropertyDescriptor = new NamePropertyDescriptor<AbstractStructureAttribute>(
            new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, 
                false, false, false, true, true, false, false,
                (IObject obj) => null,
                null
            ),
            (AbstractStructureAttribute o) => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));

        public static readonly PropertyDescriptor LabelPropertyDescriptor =  new StringPropertyDescriptor<AbstractStructureAttribute>(
            new PropertyDescriptorInfo(PropertyType.Label, "Label", "Label", null, null, 
                false, false, false, true, true, true, false,
                (IObject obj) => null,
                null),
            (AbstractStructureAttribute o) => LabelPropertyMetadata, obj => obj.Label, (obj, val) => obj.Label = val, false);

        /// <summary>
        /// Default values come from TypeDefaultValue. The extra PreviousTypeValue getter and setter
        /// let the descriptor resolve and coerce types while keeping the lost reference.
        /// </summary>
        public static readonly TypePropertyDescriptor
            <AbstractStructureAttribute, AbstractSerializableType> TypePropertyDescriptor = new TypePropertyDescriptor
            <AbstractStructureAttribute, AbstractSerializableType>(
            new PropertyDescriptorInfo(PropertyType.DataType, "Type", "Data Type", null, null, 
                false, false, false, true, true, false, false,
                (IObject obj) => ((AbstractStructureAttribute)obj).TypeDefaultValue,
                null),
            (AbstractStructureAttribute o) => TypePropertyMetadata, 
            obj => obj.Type, 
            (obj, val) => obj.Type = val,
            obj => obj.PreviousTypeValue,
            (obj, val) => obj.PreviousTypeValue = val);

        /// <summary>
        /// The descriptor is given no setter and is linked to TypePropertyDescriptor.
        /// </summary>
        public static readonly PropertyDescriptor PreviousTypeValuePropertyDescriptor =  new PreviousValuePropertyDescriptor<AbstractStructureAttribute>(
            new PropertyDescriptorInfo(PropertyType.PreviousTypeValue, "PreviousTypeValue", "PreviousTypeValue", null, null, 
                true, false, false, false, false, false, false,
                (IObject obj) => null,
                null),
            (AbstractStructureAttribute o) => PreviousTypeValuePropertyMetadata,
            obj => obj.PreviousTypeValue,
            TypePropertyDescriptor
            );

        public static readonly PropertyDescriptor NameInJSONPropertyDescriptor = new StringPropertyDescriptor<AbstractStructureAttribute>(
            new PropertyDescriptorInfo(PropertyType.NameInJSON, "NameInJSON", "Name in JSON", null, "JSON Properties", 
                false, false, false, true, true, true, false,
                (IObject obj) => null,
                null),
            (AbstractStructureAttribute o) => NameInJSONPropertyMetadata, obj => obj.NameInJSON, (obj, val) => obj.NameInJSON = val, false);


        /// <summary>
        /// Nothing in this hook runs during a merge. When an attribute is named for the first time,
        /// the label is derived from the new name only if it is still empty. On a rename, the label
        /// follows only if it is empty or still equals StringUtils.ToLabel(oldName), so a label
        /// typed by the user survives the rename.
        /// </summary>
        protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
        { 
            base.InnerOnBeforeNameChange(oldName, newName, reason);            
            
            if(reason != SetReason.Merge) {
                
                if (oldName.IsEmpty()) {
                    
                    if (Label.IsEmpty()) {
                        Label = BridaNia.RuntimeCommon.StringUtils.ToLabel(newName);
                    }
                } 
                else if (Label.IsEmpty() || Label == BridaNia.RuntimeCommon.StringUtils.ToLabel(oldName)) {
                    Label = BridaNia.RuntimeCommon.StringUtils.ToLabel(newName);
                }

                // With the feature on, both IsLoadingOrImporting and IsImporting must be false
                // before a type is inferred. With it off, only IsLoadingOrImporting is checked.
                bool shouldSetValue = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter
                    ? (!IsLoadingOrImporting && !IsImporting)
                    : (!IsLoadingOrImporting);

                // The type is inferred only for user edits on a writable attribute whose Type
                // property is not read-only. The ?? keeps the current Type when inference returns
                // nothing or a non-serializable type.
                if (reason == SetReason.PropertyChanged && !IsReadOnly && shouldSetValue && !PropertyIsReadOnly(TypePropertyDescriptor))
                { 
                     Type = (AbstractSerializableType)FilterValidType(this.GetTypeBasedOnName<AbstractSerializableType>(oldName,newName)) ?? Type;
                }
            }
        }

        /// <summary>
        /// The writer decides which fields to write. For compilation-interface hashes, the
        /// referenced type's own hash is appended, or Guid.Empty when there is no type, so a change
        /// to that type's interface also changes this attribute's hash.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(LabelPropertyMetadata))
            {
                writer.Write(_label);
            }
            if (writer.ShouldSerialize(TypePropertyMetadata))
            {
                writer.Write(_type);
            }
            if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
            {
                writer.Write(_previousTypeValue);
            }
            if (writer.ShouldSerialize(NameInJSONPropertyMetadata))
            {
                writer.Write(_nameInJSON);
            }
            if (writer.ForCompilationInterfaceHash)
            {
                writer.Write(Type == null ? Guid.Empty : Type.GetHash(HashType.CompilationInterface).Value);
            }
        }
        
        /// <summary>
        /// Assigns the fields directly. This means no undo record, no lock, no referer registration
        /// on the type and no named-reference registration.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _label = loader.GetString(LabelPropertyMetadata);
            _type = loader.LoadReference<AbstractSerializableType>(this, TypePropertyMetadata);
            _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            _nameInJSON = loader.GetString(NameInJSONPropertyMetadata);
        }

        /// <summary>
        /// Signature serializers save the original name instead of the current one. The
        /// previous-type attribute is saved only when the type is null, which marks a dangling
        /// reference.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? this.GetOriginalNameOrName() : _name);
            }
            if (saver.ShouldSave(this, LabelPropertyMetadata))
            {
                saver.AddAttribute(LabelPropertyMetadata, _label);
            }
            if (saver.ShouldSave(this, TypePropertyMetadata))
            {
                saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type ?? null);
            }
            if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata))
            {
                if (_previousTypeValue != null && _type == null)
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
            }
            if (saver.ShouldSave(this, NameInJSONPropertyMetadata))
            {
                saver.AddAttribute(NameInJSONPropertyMetadata, _nameInJSON);
            }
        }

        /// <summary>
        /// Acts only when the replaced object is this attribute's current type. A replacement that
        /// is not a serializable type becomes null, and the ReferenceReplaced reason then makes
        /// SetType keep the old type as PreviousTypeValue.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_type != null && previousObject == _type)
            {
                var value = newObject as AbstractSerializableType;
                SetType(value, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Expects change tracking to be off, and clears the field directly without updating
        /// referers or recording a previous value.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_type != null && previousObject == _type)
            {
                _type = null;
            }
        }

        /// <summary>
        /// Yields the base objects first and then the type, if there is one.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var o in base.ReferedObjects)
                {
                    yield return o;
                }
                if (_type != null)
                {
                    yield return _type;
                }
            }
        }
        #endregion    

        #region IObjectWithPropertyReferedByName

        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            return Rebind(renamedObj);
        }

        /// <summary>
        /// Returns true when nothing needed binding, that is when there is no previous value or the
        /// renamed object's name differs (compared ignoring case). Binding happens only if the
        /// renamed object is a serializable type, the name it is known by from here matches the
        /// recorded one, and both descriptor checks accept it. Otherwise the result is false.
        /// </summary>
        protected virtual bool Rebind(IReferedByName renamedObj)
        {
            bool rebound = true;

            string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string name = renamedObj.AsAbstractObject.Name;
            if (PreviousTypeValue != null && name.EqualsIgnoreCase(PreviousTypeValue.PreviousName))
            {
                var t = renamedObj as AbstractSerializableType;
                if (t == null)
                {
                    rebound = false;
                }
                else if (nameUsedInReference.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) &&
                         TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                {
                    Type = t;
                    PreviousTypeValue = null;
                }
                else
                {
                    rebound = false;
                }
            }
            return rebound;
        }

        /// <summary>
        /// Yields at most one name: the type name this attribute is still waiting to bind to.
        /// </summary>
        protected virtual IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                if (PreviousTypeValue != null)
                {
                    yield return PreviousTypeValue.PreviousName;
                }
            }
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get { return UnboundReferencesNames; }
        }
        #endregion

        #region Merge

        /// <summary>
        /// For each property the merge wrote, an update notification is raised.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            var attrNameWasSet = wasSet.Invoke(NamePropertyMetadata);

            if (attrNameWasSet)
            { OnPropertyUpdate(NamePropertyMetadata); }

            if (wasSet.Invoke(LabelPropertyMetadata))
            { OnPropertyUpdate(LabelPropertyMetadata); }
            
            if (wasSet.Invoke(TypePropertyMetadata))
            { OnPropertyUpdate(TypePropertyMetadata); }

            if (wasSet.Invoke(PreviousTypeValuePropertyMetadata))
            { OnPropertyUpdate(PreviousTypeValuePropertyMetadata); }

            if (wasSet.Invoke(NameInJSONPropertyMetadata))
            { OnPropertyUpdate(NameInJSONPropertyMetadata); }

        }

        /// <summary>
        /// The previous type is merged before the type. When SetType receives null with reason
        /// Merge, it leaves PreviousTypeValue alone, so a value copied from the foreign side or
        /// built below survives. A non-null type clears it. The name merge skips NameClash, and the
        /// hook makes no label or type changes during a merge.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            AbstractStructureAttribute foreignAttr = (AbstractStructureAttribute)Match.ForeignObject;

            if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousTypeValuePropertyMetadata);
            }
            else
            {
                SetPreviousTypeValue(foreignAttr.PreviousTypeValue, SetReason.Merge);
            }
            
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);

            }
            else
            {
                SetName(foreignAttr.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(LabelPropertyMetadata))
            {
                skippedProperties.Add(LabelPropertyMetadata);
            }
            else
            {
                SetLabel(foreignAttr.Label , SetReason.Merge);
            }
            if (Match.SkipProperty(TypePropertyMetadata))
            {
                skippedProperties.Add(TypePropertyMetadata);
            }
            else
            {
                AbstractSerializableType foreignType = foreignAttr.Type;
                // A foreign type is mapped to its local counterpart, and a zombie counterpart
                // counts as missing. If the foreign attribute had a type but no live local match
                // exists, that type is kept as a PreviousValue so it can be rebound by name later.
                AbstractSerializableType foreignTypeInLocal = foreignType == null ? null : (AbstractSerializableType)MatchTree.ForeignToLocal(foreignType);
                if (foreignTypeInLocal != null && foreignTypeInLocal.IsZombie) {
                    foreignTypeInLocal = null;
                }

                if (foreignTypeInLocal == null && foreignType != null)
                {
                    IReferedByName referedByName = foreignType;
                    PreviousTypeValue = new PreviousValue(this, referedByName);
                }

                SetType(foreignTypeInLocal, SetReason.Merge);
            }
            if (Match.SkipProperty(NameInJSONPropertyMetadata))
            {
                skippedProperties.Add(NameInJSONPropertyMetadata);
            }
            else
            {
                SetNameInJSON(foreignAttr.NameInJSON, SetReason.Merge);
            }
        }
        #endregion

        /// <summary>
        /// Runs only for imported or merged objects that are not zombies and hold a previous value.
        /// A valid current type wins and the previous value is dropped. Otherwise the type is
        /// looked up from the previous value. If the lookup fails, the name is registered with the
        /// eSpace so a later rename or a new type can rebind it. If it succeeds, the previous value
        /// is cleared.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (PreviousTypeValue != null && !IsZombie)
                {
                    if (Type != null)
                    {
                        if (TypePropertyDescriptor.IsValid(this, Type))
                        {
                            PreviousTypeValue = null;
                        }
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            }
                            else
                            {
                                PreviousTypeValue = null;
                            }
                        }
                    }
                    else
                    {
                        Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                        if (Type == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                        }
                        else
                        {
                            PreviousTypeValue = null;
                        }
                    }
                }
            }

            // After any rebinding, the descriptor coerces the type and keeps a previous value
            // where it needs to.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #region IObjectWithWritableName

        /// <summary>
        /// Structure attributes always require a name.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            get { return false; }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }
        #endregion


        #region Property Colections

        /// <summary>
        /// The list is built lazily without a lock and shared by all instances. It also includes
        /// Length, Decimals, IsMandatory and DefaultValue descriptors, which are not declared in
        /// this class.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        LabelPropertyDescriptor,
                        TypePropertyDescriptor,
                        LengthPropertyDescriptor,
                        DecimalsPropertyDescriptor,
                        IsMandatoryPropertyDescriptor,
                        DefaultValuePropertyDescriptor,
                        NameInJSONPropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Built once under a lock on this type and shared by every subclass, so the instance that
        /// first reaches it fixes the order for all. Description comes first, then the specific
        /// list, and then CustomizePropertiesOrder puts Name first and Description second.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof (AbstractStructureAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            DescriptionPropertyDescriptor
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

        #region Cache Classes
        /// <summary>
        /// Adds no entries beyond the base cache. It exposes the owner as an
        /// AbstractStructureAttribute.
        /// </summary>
        protected class AbstractStructureAttributeScopeCache : AbstractAttributeScopeCache
        {

            private AbstractStructureAttribute Owner
            {
                get { return (AbstractStructureAttribute)owner; }
            }

            public AbstractStructureAttributeScopeCache(AbstractStructureAttribute owner)
                : base(owner)                
            {
                
            }

            protected override void AddEntries()
            {
                base.AddEntries();               
            }
        }
        #endregion
        #region Scope Entries

        /// <summary>
        /// Scope entry whose owner is exposed as an AbstractStructureAttribute through a cast of
        /// OwnerObject.
        /// </summary>
        protected class AbstractStructureAttributeScopeEntry : AbstractAttributeScopeEntry
        {
            private AbstractStructureAttribute Owner { get { return (AbstractStructureAttribute)OwnerObject; } }
            public AbstractStructureAttributeScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context,
                AbstractStructureAttribute owner)
                : base(parent, context, owner)                
            {

            }
        }
        #endregion
    }
}
