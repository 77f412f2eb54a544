/*
 * Abstract model node that holds two strings, a Value and a Label, and keeps them consistent
 * across editing, undo, persistence, merging and validation. Both setters normalize their input
 * and skip unchanged text. Otherwise they record an undo step and assign under the write lock,
 * then raise a property update. Binary, XML and undo-stream paths move the two fields in
 * Value-then-Label order, bypassing the setters. Merge pairs an entry with its counterpart by
 * Value in some cases and copies foreign values back through the setters. Property descriptors and
 * lists are cached lazily and exposed to the inherited property and validation machinery.
 */
using BridaNia.Internal.Db;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using static ServiceStudio.Undo.Operations;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractSpecialListEntry : AbstractObject, IIntermediateObject
    {
        /// <summary>
        /// Backing fields for Value and Label, written through SetValue and SetLabel during editing
        /// and merge, and directly by the load and deserialization paths.
        /// </summary>
        private string _value;
        private string _label;
        /// <summary>
        /// Per-instance cache for Properties, filled on first access and never rebuilt afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These static lists are shared by every instance of this class and its subclasses and are
        /// built once on first use.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Returns true whatever the flag, so this object always contributes its properties.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }
        #region merge
        /// <summary>
        /// A merge id keyed by Value is used unless FirstIfSingleOrDefault, applied to the parent's
        /// collection with a match on equal Value, yields null. In that case the base id is kept. A
        /// keyed id lets the two sides of a merge be paired by value text.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            if (CollectionMetadata.GetCollection(GetParent()).Cast<AbstractSpecialListEntry>().FirstIfSingleOrDefault(entry => entry.Value == Value) == null)
            {
                return base.InnerGetMergeId();
            }
            return new MergeId(this, Value);
        }
        #endregion

        /// <summary>
        /// Direct field accessors handed to CreateChangeField, so the undo record reads and writes
        /// the field without the normalization or recording done in SetValue.
        /// </summary>
        private static readonly Func<AbstractSpecialListEntry, string> _valueGetter = obj => obj._value;
        private static readonly Action<AbstractSpecialListEntry, string> _valueSetter = (obj, val) => obj._value = val;

        private static readonly Func<AbstractSpecialListEntry, string> _labelGetter = obj => obj._label;
        private static readonly Action<AbstractSpecialListEntry, string> _labelSetter = (obj, val) => obj._label = val;

        public abstract AbstractSpecialListEntryKind AbstractSpecialListEntryKind { get; }

        /// <summary>
        /// Sealed so the object kind always comes from the subclass's AbstractSpecialListEntryKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractSpecialListEntryKind; } }
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind { get { return AbstractSpecialListEntryKind; } }

        #region Setters

        /// <summary>
        /// Normalization happens before the comparison, so text that only differs by what
        /// FixEmptyStringAndRemoveNewLines removes ends here with no lock, undo record or event.
        /// CreateChangeField runs while _value still holds the old text, before the assignment and
        /// the update notification.
        /// </summary>
        private void SetValue(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_value == value)
            {
                return;
            }

            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);

                _value = value;
                OnPropertyUpdate(ValuePropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Same sequence as SetValue, applied to _label and the Label metadata: normalize, return
        /// early on equal text, otherwise record the change, assign and notify under the write
        /// lock.
        /// </summary>
        private void SetLabel(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_label == value)
            {
                return;
            }

            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);

                _label = value;
                OnPropertyUpdate(LabelPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The value
        /// </summary>
        public string Value
        {
            get { return _value; }
            // Public edits go through SetValue with the PropertyChanged reason, so they get
            // normalization, undo and notification.
            set { SetValue(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// The label
        /// </summary>
        public string Label
        {
            get { return _label; }
            set { SetLabel(value, SetReason.PropertyChanged); }
        }

        public override bool IsUserVisible => false;
        
        #endregion

        #region Properties All metadata usages in module

        /// <summary>
        /// These metadata objects are the keys used by serialization, merge skipping, update events
        /// and text resources for the two fields.
        /// </summary>
        public static readonly PropertyMetadata ValuePropertyMetadata =
            new PropertyMetadata("Value", "Value", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        public static readonly PropertyMetadata LabelPropertyMetadata =
            new PropertyMetadata("Label", "Label", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        #endregion

        #region Property descriptors

        public static readonly IdentifierPropertyDescriptor<AbstractSpecialListEntry> ValuePropertyDescriptor =
            new IdentifierPropertyDescriptor<AbstractSpecialListEntry>(new PropertyDescriptorInfo(PropertyType.Identifier, "Value", "Value", null, null, false, false, false, true, true, false, false, null), o => ValuePropertyMetadata, o => o.Value, (o, val) => o.Value = val);

        public static readonly StringPropertyDescriptor<AbstractSpecialListEntry> LabelPropertyDescriptor =
            new StringPropertyDescriptor<AbstractSpecialListEntry>(new PropertyDescriptorInfo(PropertyType.String, "Label", "Option", null, null, false, false, false, true, true, false, false, null), o => LabelPropertyMetadata, o => o.Label, (o, val) => o.Label = val);

        #endregion
        
        /// <summary>
        /// Base properties followed by the Value and Label descriptors, materialized into an array
        /// on first access and cached in the properties field.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties => properties ?? (properties = CollectionsExtensions.Concat(base.Properties, 
            new PropertyDescriptor[] { ValuePropertyDescriptor, LabelPropertyDescriptor }).ToArray());

        /// <summary>
        /// Own descriptors are matched by name first, and any other name falls through to the base
        /// lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ValuePropertyDescriptor.Name)
            {
                return ValuePropertyDescriptor;
            }
            if (name == LabelPropertyDescriptor.Name)
            {
                return LabelPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Value is checked for both presence and content, while Label is checked only for
        /// presence.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            ValuePropertyDescriptor.ValidateMandatory(this, addMessage);
            ValuePropertyDescriptor.ValidateValue(this, addMessage);
            LabelPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #region Constructors & Destructor

        protected AbstractSpecialListEntry(AbstractObject parent)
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

        protected AbstractSpecialListEntry(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Reads Value then Label straight into the fields after the base state, with no
        /// normalization, lock or update event.
        /// </summary>
        protected AbstractSpecialListEntry(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _value);
            reader.Read(out _label);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Base state is written first, then each field only when the writer accepts its metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ValuePropertyMetadata)) { writer.Write(_value); }
            if (writer.ShouldSerialize(LabelPropertyMetadata)) { writer.Write(_label); }
        }

        /// <summary>
        /// Fields are assigned directly from the loader, so loading creates no undo records and
        /// raises no update events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _value = loader.GetString(ValuePropertyMetadata);
            _label = loader.GetString(LabelPropertyMetadata);
        }

        /// <summary>
        /// Each field becomes an XML attribute only when the saver decides it should be saved for
        /// this object.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, ValuePropertyMetadata)) { saver.AddAttribute(ValuePropertyMetadata, _value); }
            if (saver.ShouldSave(this, LabelPropertyMetadata)) { saver.AddAttribute(LabelPropertyMetadata, _label); }
        }

        #endregion

        #region Deserialization support

        /// <summary>
        /// After merged data is applied, an update is raised only for properties the predicate
        /// reports as set, after the base class has raised its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(ValuePropertyMetadata)) { OnPropertyUpdate(ValuePropertyMetadata); }
            if (wasSet(LabelPropertyMetadata)) { OnPropertyUpdate(LabelPropertyMetadata); }
        }

        #endregion

        /// <summary>
        /// Match.ForeignObject is cast to this type and supplies the incoming values. Each property
        /// is either added to skippedProperties or copied through its setter with the Merge reason.
        /// That means normalization, undo recording and update events apply, and identical values
        /// change nothing.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            AbstractSpecialListEntry result = (AbstractSpecialListEntry) Match.ForeignObject;

            if (Match.SkipProperty(ValuePropertyMetadata)) { skippedProperties.Add(ValuePropertyMetadata); }
            else { SetValue(result.Value, SetReason.Merge); }
            if (Match.SkipProperty(LabelPropertyMetadata)) { skippedProperties.Add(LabelPropertyMetadata); }
            else { SetLabel(result.Label, SetReason.Merge); }
        }

        /// <summary>
        /// Only Label is offered as a translatable text resource, and only when the object kind
        /// reports translation resources for it.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);

            if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, LabelPropertyMetadata.Name, Label))
            {
                action(LabelPropertyMetadata.Name, TextResourceType.Property, Label);
            }
        }

        #region Property List

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Lazy initialization without a lock; the list holds the Value and Label
                // descriptors in that order.
                if (specificProperties == null)
                    specificProperties = new List<IPropertyDescriptor>
                    {
                    ValuePropertyDescriptor,
                    LabelPropertyDescriptor
                    };
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type object serializes the one-time build of the shared static
                // lists.
                lock (typeof (AbstractSpecialListEntry))
                {
                    // inheritedProperties is created empty here, so the combined list starts from
                    // no inherited entries.
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>();
                    if (propertyCollection == null)
                    {
                        // Built once: inherited entries, then the specific descriptors, then
                        // reordered by CustomizePropertiesOrder. Later calls return the same
                        // shared list.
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

        #region Scope

        /// <summary>
        /// Scope entry whose Owner property casts the owning object back to this type.
        /// </summary>
        protected class AbstractSpecialListEntryScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractSpecialListEntry Owner { get { return (AbstractSpecialListEntry) OwnerObject; } }
            public AbstractSpecialListEntryScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSpecialListEntry owner) : base(parent, context, owner) { }
        }

        protected class AbstractSpecialListEntryScopeCache : AbstractObjectScopeCache
        {
            private AbstractSpecialListEntry Owner { get { return (AbstractSpecialListEntry) owner; } }
            public AbstractSpecialListEntryScopeCache(AbstractSpecialListEntry owner) : base(owner) { }
            /// <summary>
            /// Adds only the entries the base cache provides.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        #endregion

    }
}
