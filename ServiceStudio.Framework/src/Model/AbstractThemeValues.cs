/*
 * Holds three string properties of a model object that is never shown to the user: a name, a value
 * and a display name. Each public setter sends its value through a private Set method. That method
 * normalizes the string and, only when the value has changed, records an undoable change and
 * assigns the field under the write lock. It then raises a property update. The static constructor
 * builds the pieces these paths use: raw field getter and setter delegates for the change record,
 * PropertyMetadata keys for saving, merging and events, and descriptors that reach the public
 * properties. The fields are saved and loaded in three ways: a binary undo stream, XML attributes,
 * and merge from a matched foreign object.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ServiceStudio.Model 
{
    public abstract partial class AbstractThemeValues : AbstractObject
    {
        /// <summary>
        /// The backing fields hold normalized strings when set through the setters or merge, but
        /// LoadPropertyAttributes and the undo-reader constructor assign them directly without
        /// normalizing.
        /// </summary>
        private string _propertyName;
        private string _propertyValue;
        private string _propertyDisplayName;
        /// <summary>
        /// These delegates read and write the fields directly, so calling them skips normalization,
        /// locking, change recording and update events; they are handed to
        /// Operations.CreateChangeField.
        /// </summary>
        private static readonly Func<AbstractThemeValues, string> _propertyNameGetter;
        private static readonly Func<AbstractThemeValues, string> _propertyValueGetter;
        private static readonly Func<AbstractThemeValues, string> _propertyDisplayNameGetter;
        private static readonly Action<AbstractThemeValues, string> _propertyNameSetter;
        private static readonly Action<AbstractThemeValues, string> _propertyValueSetter;
        private static readonly Action<AbstractThemeValues, string> _propertyDisplayNameSetter;
        /// <summary>
        /// The metadata objects act as identity keys: writer.ShouldSerialize, saver.ShouldSave,
        /// loader.GetString, Match.SkipProperty and OnPropertyUpdate all take one of them.
        /// </summary>
        public static readonly PropertyMetadata PropertyNamePropertyMetadata;
        public static readonly PropertyMetadata PropertyValuePropertyMetadata;
        public static readonly PropertyMetadata PropertyDisplayNamePropertyMetadata;
        /// <summary>
        /// These descriptors reach the public properties, so a write through a descriptor still
        /// goes through normalization, undo recording and the update event.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractThemeValues> PropertyNamePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractThemeValues> PropertyValuePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractThemeValues> PropertyDisplayNamePropertyDescriptor;
        /// <summary>
        /// Lazily built caches: properties serves the Properties getter, and the three lists serve
        /// the Freezing region.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        private List<IPropertyDescriptor> specificProperties;
        private List<IPropertyDescriptor> inheritedProperties;
        private List<IPropertyDescriptor> propertyCollection;
        #region Abstract Type

        /// <summary>
        /// Concrete subclasses supply this kind, and the sealed override below returns it as the
        /// AbstractObjectKind.
        /// </summary>
        public abstract AbstractThemeValuesKind AbstractThemeValuesKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractThemeValuesKind; }
        }

        #endregion
        #region PropertyName
        /// <summary>
        /// The value is normalized before the comparison, so an input that normalizes to the
        /// current value counts as no change.
        /// </summary>
        private void SetPropertyName(string value,SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // When the value is unchanged, no lock is taken, no undo entry is made and no event is
            // raised.
            if (this._propertyName != value)
            {
                EnterWriteLock();
                try
                {
                    // The change is recorded before the field is written, so the getter passed in
                    // still returns the old value at that moment.
                    Operations.CreateChangeField(this, _propertyNameGetter, _propertyNameSetter, PropertyNamePropertyDescriptor.PropertyCSharpType);
                    this._propertyName = value;
                    // The update event is raised inside the lock, after the new value is stored,
                    // so handlers that read the property see the new value.
                    OnPropertyUpdate(PropertyNamePropertyMetadata);
                }
                finally
                {
                    // The finally block releases the lock even if recording the change or raising
                    // the event throws.
                    ExitWriteLock();
                }
            }
        }

        public  string PropertyName
        {
            get
            {
                return this._propertyName;
            }
            set
            {
                 // Public writes always carry SetReason.PropertyChanged; merge calls the private
                 // setter directly with SetReason.Merge.
                 SetPropertyName(value,SetReason.PropertyChanged);
            }
        }
        #endregion //PropertyName
        #region PropertyValue
        /// <summary>
        /// Follows the same normalize, compare, record, assign and notify sequence as
        /// SetPropertyName, with the value field's delegates and metadata.
        /// </summary>
        private void SetPropertyValue(string value,SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (this._propertyValue != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _propertyValueGetter, _propertyValueSetter, PropertyValuePropertyDescriptor.PropertyCSharpType);
                    this._propertyValue = value;
                    OnPropertyUpdate(PropertyValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public  string PropertyValue
        {
            get
            {
                return this._propertyValue;
            }
            set
            {
                 SetPropertyValue(value,SetReason.PropertyChanged);
            }
        }
        #endregion //PropertyValue
        #region PropertyDisplayName
        /// <summary>
        /// Follows the same sequence again, for the display name.
        /// </summary>
        private void SetPropertyDisplayName(string value,SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (this._propertyDisplayName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _propertyDisplayNameGetter, _propertyDisplayNameSetter, PropertyDisplayNamePropertyDescriptor.PropertyCSharpType);
                    this._propertyDisplayName = value;
                    OnPropertyUpdate(PropertyDisplayNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public  string PropertyDisplayName
        {
            get
            {
                return this._propertyDisplayName;
            }
            set
            {
                 SetPropertyDisplayName(value,SetReason.PropertyChanged);
            }
        }
        #endregion //PropertyDisplayName

        #region Derived

        /// <summary>
        /// Fixed to false for every subclass that does not override it again.
        /// </summary>
        public override bool IsUserVisible { get { return false; } }
        #endregion //Derived

        #region Properties
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built on first access and reused afterwards; ToArray stores the result so the
                // Concat of the base list and the three descriptors runs only once.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        PropertyNamePropertyDescriptor,
                        PropertyValuePropertyDescriptor,
                        PropertyDisplayNamePropertyDescriptor,
                    }).ToArray();
                }
                return properties;
                
            }
        }

        /// <summary>
        /// Checks the three local descriptors by Name in order; any other name, null included, goes
        /// to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == PropertyNamePropertyDescriptor.Name)
            {
                return PropertyNamePropertyDescriptor;
            }
            if (name == PropertyValuePropertyDescriptor.Name)
            {
                return PropertyValuePropertyDescriptor;
            }
            if (name == PropertyDisplayNamePropertyDescriptor.Name)
            {
                return PropertyDisplayNamePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// The base checks run first; then name and value are checked as mandatory, while the
        /// display name is not validated here.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            PropertyNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            PropertyValuePropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion //Methods

        #region Constructors
        /// <summary>
        /// The delegates and metadata are created before the descriptors, and each descriptor's
        /// metadata lambda reads its static field only when it is called.
        /// </summary>
        static AbstractThemeValues()
        {
            _propertyNameGetter = delegate(AbstractThemeValues obj)
            {
                return obj._propertyName;
            };
            _propertyNameSetter = delegate(AbstractThemeValues obj, string val)
            {
                obj._propertyName = val;
            };
            _propertyValueGetter = delegate(AbstractThemeValues obj)
            {
                return obj._propertyValue;
            };
            _propertyValueSetter = delegate(AbstractThemeValues obj, string val)
            {
                obj._propertyValue = val;
            };
            _propertyDisplayNameGetter = delegate(AbstractThemeValues obj)
            {
                return obj._propertyDisplayName;
            };
            _propertyDisplayNameSetter = delegate(AbstractThemeValues obj, string val)
            {
                obj._propertyDisplayName = val;
            };
            // The three metadata entries differ only in their first two string arguments; every
            // flag after them is the same.
            PropertyNamePropertyMetadata = new PropertyMetadata("PropertyName","Name",false,string.Empty,true,false,false,false,false,false,false,false,false,false,false,false,false,true,null);
            PropertyValuePropertyMetadata = new PropertyMetadata("PropertyValue","Value",false,string.Empty,true,false,false,false,false,false,false,false,false,false,false,false,false,true,null);
            PropertyDisplayNamePropertyMetadata = new PropertyMetadata("PropertyDisplayName","DisplayName",false,string.Empty,true,false,false,false,false,false,false,false,false,false,false,false,false,true,null);
            // Apart from the names, the descriptor info for name and value is identical; the
            // display-name descriptor at the end differs in one boolean flag.
            PropertyNamePropertyDescriptor = new StringPropertyDescriptor<AbstractThemeValues>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PropertyName, "PropertyName", "PropertyName", null, null, false, false, false, false, false, false, false, delegate(IObject obj)
            {
                return null;
            }, null), (o) => PropertyNamePropertyMetadata, delegate(AbstractThemeValues obj)
            {
                return obj.PropertyName;
            }, delegate(AbstractThemeValues obj, string val)
            {
                obj.PropertyName = val;
            }, false);
            PropertyValuePropertyDescriptor = new StringPropertyDescriptor<AbstractThemeValues>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PropertyName, "PropertyValue", "PropertyValue", null, null, false, false, false, false, false, false, false, delegate(IObject obj)
            {
                return null;
            }, null), (o) => PropertyValuePropertyMetadata, delegate(AbstractThemeValues obj)
            {
                return obj.PropertyValue;
            }, delegate(AbstractThemeValues obj, string val)
            {
                obj.PropertyValue = val;
            }, false);
            // Here the sixth boolean after the two nulls is true, where the other two descriptors
            // pass false.
            PropertyDisplayNamePropertyDescriptor = new StringPropertyDescriptor<AbstractThemeValues>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PropertyName, "PropertyDisplayName", "PropertyDisplayName", null, null, false, false, false, false, false, true, false, delegate(IObject obj)
            {
                return null;
            }, null), (o) => PropertyDisplayNamePropertyMetadata, delegate(AbstractThemeValues obj)
            {
                return obj.PropertyDisplayName;
            }, delegate(AbstractThemeValues obj, string val)
            {
                obj.PropertyDisplayName = val;
            }, false);
        }

        protected AbstractThemeValues(AbstractObject parent) : base(parent)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Unlike the parent-based constructors, this one takes no write lock.
        /// </summary>
        protected AbstractThemeValues(ObjectKey key):base(key)
        {
        }

        protected internal AbstractThemeValues(AbstractObject parent, ObjectKey key) : base(parent, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads the three fields unconditionally in the order name, value, display name, which is
        /// the order Serialize writes them.
        /// </summary>
        protected AbstractThemeValues(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _propertyName);
            reader.Read(out _propertyValue);
            reader.Read(out _propertyDisplayName);
        }
        #endregion //Constructors

        #region Save

        /// <summary>
        /// Writes base data first, then each field only when writer.ShouldSerialize accepts its
        /// metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(PropertyNamePropertyMetadata))
            {
                writer.Write(_propertyName);
            }
            if (writer.ShouldSerialize(PropertyValuePropertyMetadata))
            {
                writer.Write(_propertyValue);
            }
            if (writer.ShouldSerialize(PropertyDisplayNamePropertyMetadata))
            {
                writer.Write(_propertyDisplayName);
            }
        }

        /// <summary>
        /// Assigns the loaded strings straight to the fields, so no undo entry is recorded and no
        /// update event is raised.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _propertyName = loader.GetString(PropertyNamePropertyMetadata);
            _propertyValue = loader.GetString(PropertyValuePropertyMetadata);
            _propertyDisplayName = loader.GetString(PropertyDisplayNamePropertyMetadata);
        }

        /// <summary>
        /// Adds an XML attribute only for properties that saver.ShouldSave approves for this
        /// object.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, PropertyNamePropertyMetadata))
            {
                saver.AddAttribute(PropertyNamePropertyMetadata, _propertyName);
            }
            if (saver.ShouldSave(this, PropertyValuePropertyMetadata))
            {
                saver.AddAttribute(PropertyValuePropertyMetadata, _propertyValue);
            }
            if (saver.ShouldSave(this, PropertyDisplayNamePropertyMetadata))
            {
                saver.AddAttribute(PropertyDisplayNamePropertyMetadata, _propertyDisplayName);
            }
        }
        #endregion //Save

        #region Merge

        /// <summary>
        /// After a merge, raises an update only for the properties wasSet reports, in the order
        /// name, value, display name.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(PropertyNamePropertyMetadata))
            {
                OnPropertyUpdate(PropertyNamePropertyMetadata);
            }
            if (wasSet(PropertyValuePropertyMetadata))
            {
                OnPropertyUpdate(PropertyValuePropertyMetadata);
            }
            if (wasSet(PropertyDisplayNamePropertyMetadata))
            {
                OnPropertyUpdate(PropertyDisplayNamePropertyMetadata);
            }
        }

        /// <summary>
        /// Each property is either recorded in skippedProperties or copied from the matched foreign
        /// object; the cast throws if the foreign object is not an AbstractThemeValues.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            AbstractThemeValues match = (AbstractThemeValues)Match.ForeignObject;
            if (Match.SkipProperty(PropertyNamePropertyMetadata))
            {
                skippedProperties.Add(PropertyNamePropertyMetadata);
            }
            else
            {
                // Goes through the private setter, so a merged value is normalized and gives an
                // undo entry and an event only when it differs.
                SetPropertyName(match.PropertyName, SetReason.Merge);
            }
            if (Match.SkipProperty(PropertyValuePropertyMetadata))
            {
                skippedProperties.Add(PropertyValuePropertyMetadata);
            }
            else
            {
                SetPropertyValue(match.PropertyValue, SetReason.Merge);
            }
            if (Match.SkipProperty(PropertyDisplayNamePropertyMetadata))
            {
                skippedProperties.Add(PropertyDisplayNamePropertyMetadata);
            }
            else
            {
                SetPropertyDisplayName(match.PropertyDisplayName, SetReason.Merge);
            }
        }
        #endregion //Merge

        #region Freezing
        /// <summary>
        /// Lists the three descriptors in the same order as Properties and builds the list once per
        /// instance.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (this.specificProperties == null)
                {
                    this.specificProperties = new List<IPropertyDescriptor>() {
                    PropertyNamePropertyDescriptor,
                    PropertyValuePropertyDescriptor,
                    PropertyDisplayNamePropertyDescriptor,
    };
                }
                return this.specificProperties;
            }
        }


        /// <summary>
        /// Locks on the type object, so every instance of this class in the process shares one lock
        /// while the list is built.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractThemeValues))
                {
                    if (this.inheritedProperties == null)
                    {
                        // The inherited list is created empty and never filled here, so the
                        // combined collection starts as just the three specific descriptors.
                        this.inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if (this.propertyCollection == null)
                    {
                        this.propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        this.propertyCollection.AddRange(this.inheritedProperties);
                        this.propertyCollection.AddRange(SpecificPropertyCollection);
                            // CustomizePropertiesOrder may reorder the combined list before it is
                            // cached; later calls return the same cached list.
                            CustomizePropertiesOrder(this.propertyCollection);
                        }
                    return this.propertyCollection;
                }
            }
        }
        #endregion //Freezing

        #region Scope
        protected class AbstractThemeValuesScopeCache : AbstractObjectScopeCache
        {
            /// <summary>
            /// A typed view of the owner; the cast throws if the cache belongs to another type.
            /// </summary>
            private new AbstractThemeValues Owner { get { return (AbstractThemeValues)this.owner; } }

            public AbstractThemeValuesScopeCache(AbstractThemeValues owner) : base(owner)
            {

            }

            protected override void AddEntries()
            {
                // Adds no entries beyond those of the base cache.
                base.AddEntries();
            }
        }

        protected class AbstractThemeValuesScopeEntry : AbstractObjectScopeEntry
        {
            /// <summary>
            /// Casts OwnerObject to this type, so it throws if the entry was built for another
            /// type.
            /// </summary>
            private new AbstractThemeValues Owner { get { return (AbstractThemeValues)this.OwnerObject; } }

            public AbstractThemeValuesScopeEntry(ScopeEntry parent, AbstractObject context, AbstractThemeValues owner) : base(parent, context, owner)
            {

            }
        }
        #endregion //Scope
    }
}
