/*
 * Models a metadata entry whose value is a byte array. The entry can hang under any of the many
 * parent model types accepted by the constructors. Every user-facing write goes through
 * MetadataValue and SetMetadataValue. That path changes nothing when the bytes are equal, and
 * otherwise takes the write lock, records an undoable field change, stores the bytes and raises a
 * property update. Loading from XML, reading undo data and the value holder itself set the private
 * _metadataValue directly, so those paths record no undo and raise no notification. The same value
 * is also exposed as the IBinaryMetadata value and as the customizable icon image, and it takes
 * part in binary and XML serialization, merging, scope lookup and the property descriptor lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model
{
    public sealed partial class BinaryMetadata : AbstractMetadata, IBinaryMetadata, IObjectWithCustomizableIcon
    {
        #region IMetadata Explicit Implentation

        /// <summary>
        /// When TextResources is null, the explicit implementation returns an empty sequence
        /// instead of null, so callers can always enumerate the result.
        /// </summary>
        IEnumerable<ITextResource> IMetadata.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
        /// <summary>
        /// The interface passes a Culture, but the class method expects the result of
        /// ToCultureInfo, so the conversion happens here before delegating.
        /// </summary>
        void IMetadata.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        void IMetadata.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
        #endregion

        #region IBinaryMetadata Explicit Implentation
        /// <summary>
        /// Reads and writes go through MetadataValue, so an assignment through the interface gets
        /// the same equality check, undo record and notification as a direct property set.
        /// </summary>
        byte[] IBinaryMetadata.Value {
            get { return MetadataValue; }
            set { MetadataValue = value; }
        }
        #endregion

        #region Internal data structures

        /// <summary>
        /// Stays null until the first assignment to _metadataValue creates it. The holder gets a
        /// reference to its owning object and is disposed when the object is deleted.
        /// </summary>
        private ByteArrayValueHolder __metadataValue;

        /// <summary>
        /// The value is kept in a ByteArrayValueHolder instead of a plain byte[] field.
        /// </summary>
        private byte[] _metadataValue {
            // A holder that was never created reads as null, which matches an entry that has no
            // value.
            get {
                return (__metadataValue == null) ? null : __metadataValue.GetValue();
            }
            // The holder is created the first time a value is assigned, even when that value is
            // null, and later assignments reuse it. No lock is taken here; callers that need one,
            // such as SetMetadataValue, take it themselves.
            set {
                if (__metadataValue == null)
                    __metadataValue = new ByteArrayValueHolder(this);
                __metadataValue.SetValue(value);
            }
        }

        #endregion

        /// <summary>
        /// Releases the value holder once the object is deleted. The null check covers objects that
        /// never had a value assigned.
        /// </summary>
        protected override void OnAfterDelete()
        {
            __metadataValue?.Dispose();
        }

        /// <summary>
        /// Only a null reference counts as having no value, so an empty byte array still gives
        /// true.
        /// </summary>
        protected override bool HasValue {
            get { return MetadataValue != null; }
        }
        /// <summary>
        /// Points the base class at the descriptor of this type's value property, so generic value
        /// handling in AbstractMetadata works on MetadataValue.
        /// </summary>
        protected override PropertyDescriptor ValuePropertyDescriptor {
            get { return MetadataValuePropertyDescriptor; }
        }

        #region Metadata Value

        /// <summary>
        /// These two delegates read and write the raw field without the equality check, lock or
        /// notification. That lets the undo operation created in SetMetadataValue restore an old
        /// value without recording a new change.
        /// </summary>
        private static readonly Func<BinaryMetadata, byte[]> _metadataValueGetter = obj => obj._metadataValue;
        private static readonly Action<BinaryMetadata, byte[]> _metadataValueSetter = (obj, val) => obj._metadataValue = val;

        /// <summary>
        /// Shared metadata for the value property. The same instance is the key used by
        /// serialization, XML save and load, merge skipping and property update events, so all of
        /// those paths refer to one object.
        /// </summary>
        public static readonly PropertyMetadata MetadataValuePropertyMetadata = new PropertyMetadata("MetadataValue", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// The descriptor's accessors go through the public MetadataValue, so editing through the
        /// descriptor also uses SetMetadataValue.
        /// </summary>
        public static readonly PropertyDescriptor MetadataValuePropertyDescriptor = new BinaryPropertyDescriptor<BinaryMetadata>(
            new PropertyDescriptorInfo(PropertyType.Binary, "MetadataValue", "MetadataValue", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => MetadataValuePropertyMetadata,
            obj => obj.MetadataValue,
            (obj, val) => obj.MetadataValue = val);

        /// <summary>
        /// Compares the bytes, not the references. For example, null to null does nothing, and
        /// {1,2} replaced by a new {1,2} does nothing because SequenceEqual is true. {1,2} replaced
        /// by {1,3}, or by null, goes on to record and store the change.
        /// </summary>
        private void SetMetadataValue(byte[] value, SetReason reason)
        {
            if ((_metadataValue == null && value != null) ||
                (_metadataValue != null && (value == null || !_metadataValue.SequenceEqual(value)))) {
                // The write lock is held across recording, storing and notifying, so these three
                // steps happen as one unit for the object.
                EnterWriteLock();
                try {
                    // The change is recorded before the new value is stored, so the getter
                    // delegate still captures the old bytes for undo. Swapping this line with the
                    // next would record the new value as the old one.
                    Operations.CreateChangeField(this, _metadataValueGetter, _metadataValueSetter, MetadataValuePropertyDescriptor.PropertyCSharpType);
                    _metadataValue = value;
                    // The update event is raised after the store, so listeners that read
                    // MetadataValue see the new bytes.
                    OnPropertyUpdate(MetadataValuePropertyMetadata);
                } finally {
                    // The lock is released in finally, so it is freed even when recording or a
                    // listener throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The getter returns the stored array itself. Changing its elements in place skips the
        /// equality check, undo and notification, so a changed value should be assigned as a new
        /// array.
        /// </summary>
        public byte[] MetadataValue {
            get { return _metadataValue; }
            set { SetMetadataValue(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region AbstractObject Overrides

        /// <summary>
        /// Every instance reports the single shared Kind instance, which supplies the type's names,
        /// factories and property list.
        /// </summary>
        public sealed override AbstractMetadataKind AbstractMetadataKind {
            get { return AbstractMetadataKind<Kind>.Instance; }
        }
        /// <summary>
        /// The visitor methods are double dispatch. Each one calls the visitor overload for
        /// BinaryMetadata, so visitors can handle this type specifically.
        /// </summary>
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

        /// <summary>
        /// The list is built on first access from the base properties with the value descriptor
        /// appended last, then cached as an array in properties. No lock is taken, so two first
        /// reads at the same time may each build an equal array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null)
                    properties = base.Properties.Concat(MetadataValuePropertyDescriptor).ToArray();
                return properties;
            }
        }

        /// <summary>
        /// The value property is matched by exact, case-sensitive name first; any other name is
        /// looked up by the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == MetadataValuePropertyDescriptor.Name)
                return MetadataValuePropertyDescriptor;
            return base.GetPropertyByName(name);
        }
        /// <summary>
        /// No checks specific to the binary value are added, so verification messages come only
        /// from the base class.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }
        #endregion

        #region IObjectWithCustomizableIcon Explicit Implentation

        /// <summary>
        /// The icon image is the same byte array as MetadataValue. Setting the image changes the
        /// metadata value, with its undo record and notification, and the reverse also holds.
        /// </summary>
        byte[] IObjectWithCustomizableIcon.Image {
            get { return MetadataValue; }
            set { MetadataValue = value; }
        }

        /// <summary>
        /// The icon image is reported under the same descriptor as the metadata value, so code that
        /// reacts to image changes watches MetadataValue.
        /// </summary>
        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor {
            get { return MetadataValuePropertyDescriptor; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Each typed overload only casts its parent to IParent&lt;AbstractMetadata&gt; and
        /// delegates to the general constructor, so the set of overloads limits which parent types
        /// callers can pass. For a non-sealed parent type, the explicit cast compiles even if the
        /// type does not implement the interface, and it then fails at runtime with
        /// InvalidCastException.
        /// </summary>
        public BinaryMetadata(JavaScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(InteractionScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(RichJavaScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(EspaceConfigurations parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(WebStyleSheet parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(InvisibleWebStyleSheet parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ESpace parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(InitialMetadata parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ModelFolder parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(TestCaseFolder parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(WebBlockCustomEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.AbstractGlobalVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.AbstractGlobalClientVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.CustomRuntimeProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.ValidRuntimeProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.SyntheticInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.AbstractQueryParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.JSInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.JSOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.GenericInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.WebReferenceGenericInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.CustomActionInput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.GenericOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.WebReferenceGenericOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.CustomActionOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.SerializableInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.AbstractURLSerializableInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.ConstantDBInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.ActivityOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.ProcessInput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.ProcessOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.SerializableOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.LocalVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(DataSetImplicitParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(EntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(MetaEntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(CustomEntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SystemActionStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractReferenceableStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AnonymousStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AnonymousStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractReferenceableEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(MetaEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractReferenceableStaticRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(MetaStaticRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SampleRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(EventFilter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(StaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(CustomStaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(MetaStaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SampleRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractReferenceableDatabaseView parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SystemStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SystemActionStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractReferenceableStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(EntityIndex parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(EntityIndexAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(WebReference parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractWebReferenceExternalData parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(WebService parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(CustomProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(CustomClient parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(CustomService parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(CustomAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Timer parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Role parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SystemRole parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ESpaceSentinel parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(PreviousScreen parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractException parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractQueryRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(QueryCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractQueryOrderItem parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractDataTable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AttributeReference parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractTableOperation parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(DataSource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(JoinCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Filter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AttributeSort parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(CalculatedAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(GroupByAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AggregateAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(DetailsAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Image parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Locale parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(LocalizedImage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Resource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ScriptDependency parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Script parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SMSPattern parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SMSPatternToken parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractFlow parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractElementActionSignature parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(WebReferenceMethod parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(RecordLiteralField parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ListLiteralItem parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Assignment parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Argument parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(TypeConversion parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AttributeMapping parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AttributeMappingTarget parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AttributeMappingSource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(CustomEventHandler parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SwitchCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ExtendedProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ExtendedEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Permission parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractLink parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ViewDataSourceDependency parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.AbstractTerminalNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.AbstractGoToDestinationNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.AbstractContentNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.AbstractQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.ApplicationPhone parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.WebEntry parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.WebExternalSite parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.Start parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.AbstractExecuteAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.SendEmail parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.AttachEmailContent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.If parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.Switch parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.ForEach parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.Assign parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.QueueInteractiveSMS parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.ErrorHandler parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.AjaxRefresh parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.RefreshQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.RecordListToExcel parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.ExcelToRecordList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.JSONSerialize parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.JSONDeserialize parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.Comment parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.WaitForMessage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(NRNodes.AbstractContentNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(NRNodes.JavascriptNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(NRNodes.FeedbackMessage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(NRNodes.TriggerEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(NRNodes.SendEmail parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(NRNodes.WebExternalSite parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(RecordListToExcelAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ProcessNodes.AbstractProcessActivity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractBuiltinWebWidgetEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(NREvents.AbstractClientSideEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractNonReferenceWidget parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(SpecialListEntry parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractDatabaseType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ListType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(BasicTypes.Object parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(BasicTypes.UnknownRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(BasicTypes.UnknownList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(BasicTypes.UnknownRecordList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractGenericType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Nodes.DiagramEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Variables.ScriptTaskOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ScriptActionCallback parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ScriptNodes.ExecuteScriptAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ScriptNodes.Validate parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ScriptNodes.AbstractPointer parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ScriptNodes.ClearPointers parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ScriptNodes.ExecuteTutorialBlock parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(BuiltinScriptAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ThemeValues parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(Theme parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(AbstractExternalAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(ExpectedRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(TestNodes.AbstractAssert parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        public BinaryMetadata(TestNodes.ExecuteQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        /// <summary>
        /// A new parent type needs its own overload in the same form as the ones above; all of them
        /// end in the general constructor below.
        /// </summary>
        public BinaryMetadata(NewRuntime.Theme parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        /// <summary>
        /// The base constructor attaches the object to its parent with the given name and managing
        /// owner. OnAfterInit then runs under the write lock, so initialization is not interleaved
        /// with other writes to the object.
        /// </summary>
        public BinaryMetadata(IParent<AbstractMetadata> parent, string metadataName, string managedBy) : base(parent, metadataName, managedBy)
        {
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates an instance from its key only, used when loading and when merging.
        /// The Parent reference is left null and is set afterwards.
        /// </summary>
        private BinaryMetadata(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Takes an explicit object key as well as the parent. The initialization steps under the
        /// lock are the same as in the general constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal BinaryMetadata(IParent<AbstractMetadata> parent, BridaNia.ObjectKeys.ObjectKey key, string metadataName, string managedBy) : base(parent, key, metadataName, managedBy)
        {
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The base constructor reads its fields first, and the value is read after them, in the
        /// same order that Serialize writes them after base.Serialize. The value is assigned to the
        /// field directly, so restoring from undo data records no new change and raises no update
        /// event.
        /// </summary>
        public BinaryMetadata(Undo.IUndoDeserializer reader) : base(reader)
        {
            byte[] metadataValueData;
            reader.Read(out metadataValueData);
            _metadataValue = metadataValueData;
        }

        #endregion

        #region IBinarySerializable & IXmlSerializable Methods

        /// <summary>
        /// The value is written after the base fields, and only when the writer reports that this
        /// property should be serialized.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(MetadataValuePropertyMetadata))
                writer.Write(_metadataValue);
        }

        /// <summary>
        /// The value is read after the base property elements and stored directly in the field, so
        /// loading records no undo step and raises no property update.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            _metadataValue = loader.GetElementBinary(MetadataValuePropertyMetadata);
        }

        /// <summary>
        /// The value element is added only when the saver asks for it for this object, after the
        /// base elements.
        /// </summary>
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            if (saver.ShouldSave(this, MetadataValuePropertyMetadata))
                saver.AddElement(MetadataValuePropertyMetadata, _metadataValue);
        }
        #endregion

        #region IMergeable Interface

        /// <summary>
        /// Raises the value update only when the merge reports that the value property was set,
        /// after the base class has raised events for its own properties.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(MetadataValuePropertyMetadata))
                OnPropertyUpdate(MetadataValuePropertyMetadata);
        }

        /// <summary>
        /// When the match says to skip the value, the property is added to skippedProperties for
        /// the caller. Otherwise the foreign bytes go through SetMetadataValue, which does nothing
        /// if they are equal and otherwise records undo and notifies. The cast assumes the matched
        /// foreign object is also a BinaryMetadata and throws InvalidCastException if it is not.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignBinaryMetadata = (BinaryMetadata)Match.ForeignObject;
            if (Match.SkipProperty(MetadataValuePropertyMetadata)) {
                skippedProperties.Add(MetadataValuePropertyMetadata);
            } else {
                SetMetadataValue(foreignBinaryMetadata.MetadataValue, SetReason.Merge);
            }
        }

        #endregion

        #region Scope API

        /// <summary>
        /// Wraps this object in its own scope entry type; the context object is passed through
        /// unchanged.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new BinaryMetadataScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The top-level scope cache for this type adds nothing beyond the entries that
        /// AbstractMetadataScopeCache builds.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new BinaryMetadataScopeCache(this);
        }

        /// <summary>
        /// The Owner accessor casts the base owner back to BinaryMetadata for use inside the cache.
        /// </summary>
        private class BinaryMetadataScopeCache : AbstractMetadataScopeCache
        {
            private BinaryMetadata Owner { get { return (BinaryMetadata) owner; } }

            public BinaryMetadataScopeCache(BinaryMetadata owner) : base(owner)
            {
            }

            /// <summary>
            /// Only the base entries are added; the binary value adds no scope entries of its own.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// The Owner accessor casts OwnerObject back to BinaryMetadata; all lookup behaviour comes
        /// from AbstractMetadataScopeEntry.
        /// </summary>
        private class BinaryMetadataScopeEntry : AbstractMetadataScopeEntry
        {
            private BinaryMetadata Owner { get { return (BinaryMetadata) OwnerObject; } }

            public BinaryMetadataScopeEntry(ScopeEntry parent, AbstractObject context, BinaryMetadata owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion

        #region AbstractObject Collection Property Accessors

        /// <summary>
        /// Built on first access and cached in specificProperties. It holds only the value
        /// descriptor, which is the one property this type adds on top of its base.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>
                {
                    MetadataValuePropertyDescriptor
                });
            }
        }

        /// <summary>
        /// Locking on the type object makes all instances share one lock, so only one caller at a
        /// time can build or read the collection. inheritedProperties is set to an empty list, so
        /// the combined collection starts with just the specific value descriptor before
        /// CustomizePropertiesOrder runs. For example, zero inherited entries plus one specific
        /// entry gives a one-element list. Once propertyCollection is built it is reused, and later
        /// changes to either source list are not picked up.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(BinaryMetadata))
                {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection =
                            new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion
    }
}
