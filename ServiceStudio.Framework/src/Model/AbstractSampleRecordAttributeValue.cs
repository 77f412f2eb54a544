/*
 * Defines the abstract model object for a sample record attribute value that holds one string,
 * Value. Edits go through SetValue, which normalizes the string, records an undo change under the
 * write lock and raises a property update. Binary serialization, attribute load and save, and
 * merge all move the field using ValuePropertyMetadata as the shared key. Property lists are built
 * lazily and cached: one list per instance and others shared by every instance. Derived types
 * supply the concrete kind, which also answers the base class kind query.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Import;
    using Merge;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using PropertyDescriptors;
    using Scope;
    using Serialization;
    using Undo;

    public abstract partial class AbstractSampleRecordAttributeValue : AbstractAttributeValue
    {
        public abstract global::ServiceStudio.Model.AbstractSampleRecordAttributeValueKind AbstractSampleRecordAttributeValueKind { get; }
        private string _value;
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Value

        /// <summary>
        /// These delegates let the undo operation read and write the field directly, without going
        /// through SetValue.
        /// </summary>
        private static readonly Func<AbstractSampleRecordAttributeValue, string> _valueGetter = obj => obj._value;
        private static readonly Action<AbstractSampleRecordAttributeValue, string> _valueSetter = (obj, val) => obj._value = val;
        
        /// <summary>
        /// This metadata is the single key used by wasSet, serialization, saving, merge skipping
        /// and property update events for Value.
        /// </summary>
        public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Value", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// The descriptor reads and writes through the Value property, so generic edits also pass
        /// through SetValue and its undo recording.
        /// </summary>
        public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractSampleRecordAttributeValue> ValuePropertyDescriptor
            = new PropertyDescriptors.StringPropertyDescriptor<AbstractSampleRecordAttributeValue>(
                new PropertyDescriptorInfo(PropertyType.Value, "Value", "Value", null, null, false, false, false, true, true, false, false, obj => null),
                o => ValuePropertyMetadata,
                obj => obj.Value,
                (obj, val) => obj.Value = val);

        public sealed override PropertyDescriptors.PropertyDescriptor GetValuePropertyDescriptor()
        {
            return ValuePropertyDescriptor;
        }

        /// <summary>
        /// Base refresh runs first, so derived state is current before previews are invalidated.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // Do this only after the ESpace is loaded
            // If we refresh while we are loading we call the callback for each property and we want only the ones that we need not all
            if (!OwnerESpace.IsLoading && !ESpaceInstances.IsUnregisteredESpace(OwnerESpace) && !IsZombie && wasSet(ValuePropertyMetadata))
            {
                // Expressions that depend on the owning attribute may show this value in a
                // preview, so their previews are invalidated when it changes.
                GetAttribute().InvalidateDependentExpressionPreviews();
            }
        }

        #endregion

        #region Species

        public sealed override AbstractAttributeValueKind AbstractAttributeValueKind => this.AbstractSampleRecordAttributeValueKind;

        #endregion

        /// <summary>
        /// The value is normalized before comparing, so inputs that normalize to the current value
        /// record no undo step and raise no update.
        /// </summary>
        private void SetValue(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    // The change is registered with undo before the field is overwritten, while
                    // the getter still returns the old value.
                    Undo.Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string Value
        {
            get { return _value; }
            set { SetValue(value, SetReason.PropertyChanged); }
        }

        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance and copied into an array, so later reads return the same
                // sequence.
                if (properties == null)
                {
                    properties = base.Properties.Concat(ValuePropertyDescriptor).ToArray();
                }
                return properties;
            }
        }


        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // Value is matched by name here; every other name falls to the base lookup.
            if (name == ValuePropertyDescriptor.Name)
                return ValuePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        #region Constructors

        protected AbstractSampleRecordAttributeValue(AbstractObject parent)
            : base(parent)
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

        protected AbstractSampleRecordAttributeValue(ObjectKey key) : base(key)
        {

        }

        #endregion

        #region Deserialize/Serialize

        /// <summary>
        /// The base constructor consumes its own data first, then the string is read from the same
        /// reader.
        /// </summary>
        protected AbstractSampleRecordAttributeValue(Undo.IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _value);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The value is written after the base data and only when the writer asks for this
            // metadata.
            if (writer.ShouldSerialize(ValuePropertyMetadata))
            {
                writer.Write(_value);
            }
        }
        #endregion

        #region Load/Save

        /// <summary>
        /// Loads property attributes from an attribute reader.
        /// </summary>
        /// <param name="loader">the attribute reader to be used.</param>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Loading assigns the field directly, so no undo step is recorded and no property
            // update is raised.
            _value = loader.GetString(ValuePropertyMetadata); 
        }

        /// <summary>
        /// Save property attributes to an attribute reader.
        /// </summary>
        /// <param name="saver">The objects where the attributes are going to be saved.</param>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The attribute is added only when the saver decides this property should be saved for
            // this object.
            if (saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.AddAttribute(ValuePropertyMetadata, _value);
            }
        }

        #endregion

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // Merge paths can set the field in ways that raise no event, so the update is raised
            // here for each merged property that was set.
            if (wasSet(ValuePropertyMetadata))
            {
                OnPropertyUpdate(ValuePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The match's foreign object is expected to be of this same type; any other type makes
            // the cast throw.
            var typedMatch = (AbstractSampleRecordAttributeValue)Match.ForeignObject;

            if (Match.SkipProperty(ValuePropertyMetadata))
            {
                // A skipped property is reported back in the set and the local value stays
                // untouched.
                skippedProperties.Add(ValuePropertyMetadata);
            }else
            {
                // Going through SetValue means a merged value is normalized and undoable, and
                // raises an update only if it differs.
                SetValue(typedMatch.Value, SetReason.Merge);
            }
        }

        #endregion

        #region PropertyCollection

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The list is static, so it is created once and shared by all instances; it is
                // read inside the lock taken in PropertyCollection.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor> {
                        ValuePropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object serializes the first build of the shared static lists
                // across threads.
                lock (typeof(AbstractSampleRecordAttributeValue))
                {
                    // In this class the inherited list is only ever created empty, so the
                    // collection contains only the specific descriptors.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Ordering is applied once, when the shared list is first built, and every
                        // later call reuses that order.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion

        #region Scope caching

        /// <summary>
        /// The scope cache adds no entries of its own beyond those of the base cache.
        /// </summary>
        protected class AbstractSampleRecordAttributeValueScopeCache : AbstractAttributeValueScopeCache
        {
            private AbstractSampleRecordAttributeValue Owner => (AbstractSampleRecordAttributeValue)owner;

            public AbstractSampleRecordAttributeValueScopeCache(AbstractSampleRecordAttributeValue owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// The scope entry keeps the owner typed as this class; it adds nothing else to the base
        /// entry.
        /// </summary>
        protected class AbstractSampleRecordAttributeValueScopeEntry : AbstractAttributeValueScopeEntry
        {
            private AbstractSampleRecordAttributeValue Owner => (AbstractSampleRecordAttributeValue)OwnerObject;

            public AbstractSampleRecordAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSampleRecordAttributeValue owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion
    }
}
