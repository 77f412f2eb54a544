/*
 * Stores one DateTime value as a named metadata item that can be attached to a wide range of model
 * objects, and wires that value into editing, undo, persistence and merging. Writes made through
 * the public property, the interface Value or a merge all go through SetMetadataValue, which takes
 * the write lock, records an undo change, stores the field and raises a property update. The value
 * is written to binary output by Serialize and read back by the undo-reader constructor, and it
 * moves through XML in LoadPropertyAttributes and SavePropertyAttributes. The nested Kind class
 * describes the type to the metamodel: its tag name, its property list and a factory for the
 * loader and merge. The property descriptor lists are built lazily on first access and then
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Properties;
using static ServiceStudio.Model.BasicTypes;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.ModelFeatures;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;
using DateTime = System.DateTime;
using Boolean = System.Boolean;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a single unified DateTime metadata. 
    /// </summary>
    public sealed partial class DateTimeMetadata : AbstractMetadata, IDateTimeMetadata, IMetadata
    {
        /// <summary>
        /// Exposes the translation resources through the IMetadata interface; when TextResources is
        /// null, callers get an empty sequence instead of null, so they can enumerate without a
        /// null check.
        /// </summary>
        IEnumerable<ITextResource> IMetadata.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        /// <summary>
        /// This explicit interface member converts the Culture into a CultureInfo and then hands
        /// off to the inherited CreateOrUpdateTranslation, which creates or updates the entry for
        /// that id and value.
        /// </summary>
        void IMetadata.CreateOrUpdateTranslation(Culture culture, String id, String value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        /// <summary>
        /// Lets callers holding only an IMetadata reference set the translation behavior of an id;
        /// the work is done by the inherited CreateOrUpdateTranslationBehavior.
        /// </summary>
        void IMetadata.SetTranslationBehavior(String id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// The interface Value is a thin alias for MetadataValue, so a write through
        /// IDateTimeMetadata follows the same lock, undo and notification path as a write to the
        /// public property.
        /// </summary>
        DateTime IDateTimeMetadata.Value
        {
            get { return MetadataValue; }
            set { MetadataValue = value; }
        }

        /// <summary>
        /// A value counts as present only when it differs from default(DateTime), which is
        /// DateTime.MinValue (0001-01-01 00:00:00). A value that was explicitly set to that instant
        /// is therefore treated the same as no value at all.
        /// </summary>
        protected override bool HasValue { get { return MetadataValue != default(DateTime); } }

        /// <summary>
        /// Gives the base class a generic handle on the value property, so shared metadata code can
        /// read or describe the value without knowing that it is a DateTime.
        /// </summary>
        protected override PropertyDescriptor ValuePropertyDescriptor { get { return MetadataValuePropertyDescriptor; } }

        /// <inheritdoc />
        public sealed override AbstractMetadataKind AbstractMetadataKind
        {
            // Every instance returns the same Kind.Instance, so all DateTimeMetadata objects share
            // one kind description: tag name, property list and factories.
            get { return Kind.Instance; }
        }

        /// <summary>
        /// Backing field for the value. It is written directly, with no lock, undo record or
        /// notification, only by LoadPropertyAttributes, the undo-reader constructor and the undo
        /// setter delegate. All other writes go through SetMetadataValue.
        /// </summary>
        private DateTime _metadataValue;

        /// <summary>
        /// These static delegates are passed to the undo system so it can read and restore
        /// _metadataValue directly. Because they touch the field and not the property, restoring a
        /// value through them does not call SetMetadataValue again.
        /// </summary>
        private static readonly Func<DateTimeMetadata, DateTime> _metadataValueGetter = obj => obj._metadataValue;
        private static readonly Action<DateTimeMetadata, DateTime> _metadataValueSetter = (obj, val) => obj._metadataValue = val;

        /// <summary />
        public static readonly PropertyMetadata MetadataValuePropertyMetadata = new PropertyMetadata("MetadataValue", "Value", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary />
        public static readonly DateTimePropertyDescriptor<DateTimeMetadata> MetadataValuePropertyDescriptor = new DateTimePropertyDescriptor<DateTimeMetadata>(
            new PropertyDescriptorInfo(PropertyType.DateTime, "MetadataValue", "MetadataValue", null, null, false, false, false, true, true, true, false, obj => default(DateTime), null),
            o => MetadataValuePropertyMetadata,
            obj => obj.MetadataValue,
            (obj, val) => obj.MetadataValue = val);

        /// <summary />
        private void SetMetadataValue(DateTime value, SetReason reason)
        {
            // When the new value equals the current one, the method returns at once: no lock is
            // taken, no undo change is recorded and no update is raised. Setting the same instant
            // twice in a row therefore leaves only one undo step.
            if (_metadataValue != value)
            {
                // The write lock covers the undo record, the assignment and the notification
                // together. The finally block releases it even if one of these steps throws.
                EnterWriteLock();
                try
                {
                    // The undo change is created before the assignment, while _metadataValueGetter
                    // still returns the old value. Moving this call after the assignment would
                    // mean the getter already returns the new value at that point.
                    Undo.Operations.CreateChangeField(this, _metadataValueGetter, _metadataValueSetter, MetadataValuePropertyDescriptor.PropertyCSharpType);
                    _metadataValue = value;
                    // The update is raised only after the field holds the new value, so listeners
                    // that read MetadataValue in response see the updated instant.
                    OnPropertyUpdate(MetadataValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary />
        public DateTime MetadataValue
        {
            // Reads return the field as it is, without taking the lock.
            get {return _metadataValue; }
            // Ordinary property writes pass SetReason.PropertyChanged; merges call
            // SetMetadataValue with SetReason.Merge.
            set { SetMetadataValue(value, SetReason.PropertyChanged); }
        }

        /// <summary />
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: calling visitor.Visit(this) selects the DateTimeMetadata overload
            // of the visitor, so each visitor can handle this type on its own.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Lets a recursive visitor run its OnEnter overload for this type and passes the
            // visitor's result back to the base traversal.
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // The matching exit hook, paired with CallOnEnterOfVisitor, so a recursive visitor can
            // handle this object after its traversal.
            visitor.OnExit(this);
        }

        /// <summary />
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built on first access from the base descriptors with the value descriptor
                // appended last. Later calls return the same cached array. Unlike
                // PropertyCollection, this build takes no lock.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor [] { MetadataValuePropertyDescriptor }).ToArray();
                }

                return properties;
            }
        }

        /// <summary />
        public override PropertyDescriptor GetPropertyByName(String name)
        {          
            // Only the exact name of the value descriptor ("MetadataValue") is resolved here;
            // every other name, including names that match nothing, is passed to the base lookup.
            if (name == MetadataValuePropertyDescriptor.Name)
            {
                return MetadataValuePropertyDescriptor;
            }
            else
            {
                return base.GetPropertyByName(name);
            }
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // This type adds no checks of its own, so validation messages come only from the base
            // class.
            base.ValidateProperties(addMessage);
        }

        /// <summary />
        public DateTimeMetadata(JavaScript parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        /// <summary>
        /// Each typed-parent overload casts the parent to IParent&lt;AbstractMetadata&gt;. That
        /// cast makes overload resolution pick the general constructor below; without it, the call
        /// would resolve back to the same typed overload. The list of overloads limits which parent
        /// types callers can pass at compile time.
        /// </summary>
        public DateTimeMetadata(InteractionScript parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(RichJavaScript parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(EspaceConfigurations parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(WebStyleSheet parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(InvisibleWebStyleSheet parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ESpace parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(InitialMetadata parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ModelFolder parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(TestCaseFolder parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(WebBlockCustomEvent parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        /// <summary>
        /// The Variables overloads cover global variables, runtime properties, parameters, inputs,
        /// outputs and local variables. Each one forwards unchanged, so all of them build identical
        /// objects.
        /// </summary>
        public DateTimeMetadata(Variables.AbstractGlobalVariable parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.AbstractGlobalClientVariable parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.CustomRuntimeProperty parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.ValidRuntimeProperty parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.SyntheticInputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.AbstractQueryParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.JSInputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.JSOutputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.GenericInputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.WebReferenceGenericInputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.CustomActionInput parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.GenericOutputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.WebReferenceGenericOutputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.CustomActionOutput parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.SerializableInputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.AbstractURLSerializableInputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.ConstantDBInputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.ActivityOutput parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.ProcessInput parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.ProcessOutput parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.SerializableOutputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.LocalVariable parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(DataSetImplicitParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(EntityAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(MetaEntityAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(CustomEntityAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SystemActionStructureAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractReferenceableStructureAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AnonymousStructure parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AnonymousStructureAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractReferenceableEntity parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(MetaEntity parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractReferenceableStaticRecord parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(MetaStaticRecord parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SampleRecord parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(EventFilter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(StaticRecordAttributeValue parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(CustomStaticRecordAttributeValue parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(MetaStaticRecordAttributeValue parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SampleRecordAttributeValue parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractReferenceableDatabaseView parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SystemStructure parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SystemActionStructure parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractReferenceableStructure parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(EntityIndex parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(EntityIndexAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(WebReference parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractWebReferenceExternalData parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(WebService parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(CustomProperty parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(CustomClient parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(CustomService parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(CustomAction parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Timer parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Role parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SystemRole parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ESpaceSentinel parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(PreviousScreen parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractException parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractQueryRecord parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(QueryCondition parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractQueryOrderItem parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractDataTable parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AttributeReference parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractTableOperation parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(DataSource parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(JoinCondition parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Filter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AttributeSort parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(CalculatedAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(GroupByAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AggregateAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(DetailsAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Image parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Locale parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(LocalizedImage parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Resource parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ScriptDependency parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Script parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SMSPattern parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SMSPatternToken parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractFlow parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractElementActionSignature parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(WebReferenceMethod parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(RecordLiteralField parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ListLiteralItem parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Assignment parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Argument parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(TypeConversion parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AttributeMapping parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AttributeMappingTarget parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AttributeMappingSource parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(CustomEventHandler parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SwitchCondition parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ExtendedProperty parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ExtendedEvent parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Permission parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractLink parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ViewDataSourceDependency parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        /// <summary>
        /// Action-flow node parents from the Nodes, NRNodes, ProcessNodes, ScriptNodes and
        /// TestNodes namespaces are accepted in the same way. The namespace prefix only tells apart
        /// parent types that share a name, such as Nodes.SendEmail and NRNodes.SendEmail.
        /// </summary>
        public DateTimeMetadata(Nodes.AbstractTerminalNode parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.AbstractGoToDestinationNode parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.AbstractContentNode parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.AbstractQuery parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.ApplicationPhone parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.WebEntry parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.WebExternalSite parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.Start parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.AbstractExecuteAction parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.SendEmail parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.AttachEmailContent parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.If parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.Switch parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.ForEach parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.Assign parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.QueueInteractiveSMS parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.ErrorHandler parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.AjaxRefresh parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.RefreshQuery parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.RecordListToExcel parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.ExcelToRecordList parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.JSONSerialize parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.JSONDeserialize parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.Comment parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.WaitForMessage parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(NRNodes.AbstractContentNode parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(NRNodes.JavascriptNode parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(NRNodes.FeedbackMessage parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(NRNodes.TriggerEvent parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(NRNodes.SendEmail parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(NRNodes.WebExternalSite parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(RecordListToExcelAttribute parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ProcessNodes.AbstractProcessActivity parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractBuiltinWebWidgetEvent parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(NREvents.AbstractClientSideEvent parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractNonReferenceWidget parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(SpecialListEntry parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractDatabaseType parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ListType parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(BasicTypes.Object parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(BasicTypes.UnknownRecord parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(BasicTypes.UnknownList parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(BasicTypes.UnknownRecordList parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractGenericType parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Nodes.DiagramEntity parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Variables.ScriptTaskOutputParameter parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ScriptActionCallback parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ScriptNodes.ExecuteScriptAction parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ScriptNodes.Validate parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ScriptNodes.AbstractPointer parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ScriptNodes.ClearPointers parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ScriptNodes.ExecuteTutorialBlock parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(BuiltinScriptAction parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ThemeValues parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(Theme parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(AbstractExternalAttributeValue parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(ExpectedRecord parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(TestNodes.AbstractAssert parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        public DateTimeMetadata(TestNodes.ExecuteQuery parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}

        /// <summary>
        /// NewRuntime.Theme has its own overload because it is a different type from the Theme
        /// parent above.
        /// </summary>
        public DateTimeMetadata(NewRuntime.Theme parent, String metadataName, String managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) {}
        /// <summary>
        /// The general constructor: the base sets the parent, name and managing owner, and
        /// OnAfterInit then runs under the write lock. The value starts at default(DateTime), so
        /// HasValue is false until a different value is set.
        /// </summary>
        public DateTimeMetadata(IParent<AbstractMetadata> parent, String metadataName, String managedBy) : base(parent, metadataName, managedBy)
        {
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
        /// Creates a bare object with only its key, used by both factories in Kind. It neither
        /// takes the lock nor calls OnAfterInit. The value is filled in afterwards by
        /// LoadPropertyAttributes or by a merge.
        /// </summary>
        private DateTimeMetadata(ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Takes an explicit key instead of letting the base supply one; after that it initializes
        /// under the write lock just as the public general constructor does.
        /// </summary>
        [ModelAPIConstructor]
        internal DateTimeMetadata(IParent<AbstractMetadata> parent, ObjectKey key, String metadataName, String managedBy) : base(parent, key, metadataName, managedBy)
        {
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

        /// <remarks>This constructor is only used by the undo system.</remarks>
        public DateTimeMetadata(Undo.IUndoDeserializer reader) : base(reader)
        {
            ((IBinaryDeserializer)reader).Read(out _metadataValue);
        }

        /// <summary>
        /// Metamodel description of DateTimeMetadata: its names, the feature it belongs to, its
        /// software unit class, its factories and the properties it declares.
        /// </summary>
        public sealed class Kind : AbstractMetadataKind<Kind>
        {
            public override String TagName => "DateTimeMetadata";
            public override String DisplayName => "DateTimeMetadata";
            public override Boolean ExcludeFromAutoDoc => true;

            /// <summary>
            /// Both the loading path and the merge path create instances through the key-only
            /// constructor. They get an object with the default value and no OnAfterInit call, and
            /// the value is filled in later.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new DateTimeMetadata(key);
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new DateTimeMetadata(key);

            /// <summary>
            /// Marks the type as a software unit; SoftwareUnitClass below gives its specific class.
            /// </summary>
            public override Boolean IsSoftwareUnit => true;

            /// <summary>
            /// DocName is the generic "Metadata" rather than the type name, and ModelFeature ties
            /// the type to the read-only metadata feature.
            /// </summary>
            public override String DocName => "Metadata";
            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature => ModelFeatures.ModelFeatures.ReadOnlyMetadata;


            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.DateTimeMetadata;
            /// <summary>
            /// Lists the six inherited metadata properties and then the value property, each
            /// descriptor paired with its PropertyMetadata. The value comes last, the same position
            /// it has in the instance Properties array.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.MetadataNamePropertyDescriptor, AbstractMetadata.MetadataNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.HiddenPropertyDescriptor, AbstractMetadata.HiddenPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.MandatoryPropertyDescriptor, AbstractMetadata.MandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.ManagedByPropertyDescriptor, AbstractMetadata.ManagedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.CategoryPropertyDescriptor, AbstractMetadata.CategoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.ReadOnlyPropertyDescriptor, AbstractMetadata.ReadOnlyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DateTimeMetadata.MetadataValuePropertyDescriptor, DateTimeMetadata.MetadataValuePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties
            {
                // The type declares no runtime properties, so an empty sequence is returned
                // instead of null.
                get { return Enumerable.Empty<Triplet<String, Boolean, String>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                // The type has no child collections: a DateTimeMetadata is always a leaf in the
                // model tree.
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
        }

        /// <summary>
        /// Scope cache for the top-level scope entries of this type. AddEntries adds nothing beyond
        /// what the base adds, so the scope contents match those of the base metadata cache.
        /// </summary>
        private class DateTimeMetadataScopeCache : AbstractMetadataScopeCache
        {
            /// <summary>
            /// Hides the base Owner with a typed view that casts the stored owner to
            /// DateTimeMetadata.
            /// </summary>
            private new DateTimeMetadata Owner { get { return (DateTimeMetadata)owner; } }

            public DateTimeMetadataScopeCache(DateTimeMetadata owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry returned by AsScopeEntry. It keeps the parent entry, the context and the
        /// owner, and adds no entries of its own.
        /// </summary>
        private class DateTimeMetadataScopeEntry : AbstractMetadataScopeEntry
        {
            /// <summary>
            /// Typed view of OwnerObject, cast to DateTimeMetadata, hiding the base Owner.
            /// </summary>
            private new DateTimeMetadata Owner { get { return (DateTimeMetadata)OwnerObject; } }

            public DateTimeMetadataScopeEntry(ScopeEntry parent, AbstractObject context, DateTimeMetadata owner) : base(parent, context, owner) { }
        }

        /// <summary />
        public override void Serialize(IBinarySerializer writer)
        {
            // The base properties are written first and the value after them, in the same order in
            // which the undo-reader constructor reads them back. The value is written only when
            // the writer says this property should be serialized.
            base.Serialize(writer);
            if (writer.ShouldSerialize(MetadataValuePropertyMetadata))
                writer.Write(_metadataValue);
        }

        /// <summary />
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The loaded value is assigned straight to the field. Loading therefore creates no
            // undo change, raises no property update and takes no lock, even when the loaded value
            // differs from the current one.
            _metadataValue = loader.GetDateTime(MetadataValuePropertyMetadata);
        }

        /// <summary />
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The value is added as an attribute only when the saver decides it should be saved
            // for this object.
            if (saver.ShouldSave(this, MetadataValuePropertyMetadata))
                saver.AddAttribute(MetadataValuePropertyMetadata, _metadataValue);
        }

        /// <summary />
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After a merge, only properties that the wasSet predicate reports as set raise an
            // update. A skipped or unset value stays quiet.
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(MetadataValuePropertyMetadata))
                OnPropertyUpdate(MetadataValuePropertyMetadata);
        }

        /// <inheritdoc />
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // The base properties are merged first. ForeignObject is then cast to
            // DateTimeMetadata, so the matched foreign object must be of this type.
            base.MergeRegularProperties(skippedProperties);

            var other = (DateTimeMetadata)Match.ForeignObject;

            // A skipped value is added to skippedProperties so the caller can tell it apart from
            // merged ones. Otherwise the foreign value is applied through SetMetadataValue with
            // SetReason.Merge, which records undo and raises an update only if the value actually
            // changes.
            if (Match.SkipProperty(MetadataValuePropertyMetadata))
            {
                skippedProperties.Add(MetadataValuePropertyMetadata);
            }
            else
            {
                SetMetadataValue(other.MetadataValue, SetReason.Merge);
            }
        }

        /// <inheritdoc />
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call wraps this object in a new DateTimeMetadataScopeEntry under the given
            // parent entry and context.
            return new DateTimeMetadataScopeEntry(parent, context, this);
        }

        protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Supplies the type-specific cache that the base uses for this object's top-level
            // scope entries.
            return new DateTimeMetadataScopeCache(this);
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once on first access as a one-item list holding only the value descriptor,
                // then reused.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        MetadataValuePropertyDescriptor,
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the DateTimeMetadata type object keeps threads from building these
                // lists at the same time. inheritedProperties is created empty here, so
                // propertyCollection ends up holding the specific descriptors in the order
                // CustomizePropertiesOrder gives them. Once built, the cached list is returned on
                // every later call.
                lock (typeof(DateTimeMetadata))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
    }
}
