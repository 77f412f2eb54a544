/*
 * Models a named metadata entry that holds one boolean value and can be attached to a wide range
 * of parent model objects. Every write to the value goes through SetMetadataValue. That method
 * takes the object's write lock, records an undo field change, stores the value and raises a
 * property update. The nested Kind supplies the descriptive facts for this object type, lists its
 * properties in a fixed order and creates key-only instances when loading or merging. The value is
 * carried through binary serialization, XML attribute load and save, and merge, always after the
 * base class has handled its own state. Property descriptor lists are built on first use and then
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model
{
    public sealed class BooleanMetadata : AbstractMetadata, BridaNia.Model.IMetadata, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IBooleanMetadata
    {
        #region Metadata

        //counter part of IMetadata
        IEnumerable<ITextResource> IMetadata.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        // counter part of IMetadata
        void IMetadata.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

        // counter part of IMetadata
        void IMetadata.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);


        #endregion

        #region IBooleanMetadata

        /// <summary>
        /// The interface property reads and writes through MetadataValue rather than the field, so
        /// a write made through IBooleanMetadata still gets the lock, the undo record and the
        /// change notification.
        /// </summary>
        bool IBooleanMetadata.Value { get => MetadataValue; set => MetadataValue = value; }

        #endregion
        #region MVP

        /// <summary>
        /// A boolean always has a value (false when never set), so this type reports having a value
        /// without looking at any state.
        /// </summary>
        protected override bool HasValue => true;
        /// <summary>
        /// Tells the base class which descriptor stands for this metadata's value, here the boolean
        /// MetadataValue descriptor defined below.
        /// </summary>
        protected override PropertyDescriptor ValuePropertyDescriptor => MetadataValuePropertyDescriptor;

        #endregion

        #region Kind
        /// <summary>
        /// Per-type descriptor for BooleanMetadata; the instance used elsewhere is reached as
        /// Kind.Instance through the AbstractMetadataKind override.
        /// </summary>
        public sealed class Kind : AbstractMetadataKind<Kind>
        {
            /// <summary>
            /// Both the tag name and the display name are the literal type name, so anything keyed
            /// on either one must match that exact string.
            /// </summary>
            public override string TagName => "BooleanMetadata";
            public override string DisplayName => "BooleanMetadata";

            /// <summary>
            /// Marks this kind to be left out of automatically generated documentation.
            /// </summary>
            public override bool ExcludeFromAutoDoc => true;
            /// <summary>
            /// Builds an object from a key alone through the private constructor. No parent is set
            /// and the value starts at false until a later step fills in the state.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new BooleanMetadata(key);
            /// <summary>
            /// Merge creates instances the same way as the loader, with only a key.
            /// MergeRegularProperties later copies the value from the matched foreign object.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)    => new BooleanMetadata(key);

            /// <summary>
            /// Classed as a software unit of class Metadata, documented under the name "Metadata".
            /// </summary>
            public override bool IsSoftwareUnit => true;
            public override string DocName => "Metadata";
            public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => global::BridaNia.Model.Implementation.SoftwareUnitClass.Metadata;
            /// <summary>
            /// Yields the six shared AbstractMetadata property pairs first and the boolean value
            /// pair last. Anything that relies on property order sees MetadataValue as the seventh
            /// and final entry.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Each pair links a descriptor, used for reading and writing, with its
                    // PropertyMetadata, the key used in serialization, merge and notifications.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.MetadataNamePropertyDescriptor, AbstractMetadata.MetadataNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.HiddenPropertyDescriptor, AbstractMetadata.HiddenPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.MandatoryPropertyDescriptor, AbstractMetadata.MandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.ManagedByPropertyDescriptor, AbstractMetadata.ManagedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.CategoryPropertyDescriptor, AbstractMetadata.CategoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.ReadOnlyPropertyDescriptor, AbstractMetadata.ReadOnlyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MetadataValuePropertyDescriptor, MetadataValuePropertyMetadata);
                }
            }
            /// <summary>
            /// Declares no runtime properties; the sequence is always empty.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>();}}
            /// <summary>
            /// Declares no child collections, so this object is a leaf in the model tree.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children { get { return Enumerable.Empty<CollectionMetadata>();}}



        }
        #endregion

        #region MetadataValue

        /// <summary>
        /// Backing store for the value. Its default of false matches the descriptor's DefaultValue.
        /// Serialization, XML loading and undo write it directly; everything else should go through
        /// SetMetadataValue.
        /// </summary>
        private bool _metadataValue;

        /// <summary>
        /// Changes the value only when it differs. Writing the same value returns at once, with no
        /// lock, no undo entry and no notification. For example, when the current value is false,
        /// setting false does nothing, while setting true takes the lock, creates one undo record,
        /// stores true and raises one update.
        /// </summary>
        private void SetMetadataValue(bool value, SetReason reason)
        {
            // The equality check runs before the lock is taken.
            if (_metadataValue != value)
            {
                // The lock is held around the undo record, the assignment and the notification, so
                // the three happen as one step with respect to other lock users.
                EnterWriteLock();
                try
                {
                    // Called before the assignment, while the getter still returns the old value.
                    // The undo entry gets the getter, the setter and the property's C# type so
                    // that it can restore the field later.
                    Undo.Operations.CreateChangeField(this, _metadataValueGetter, _metadataValueSetter, MetadataValuePropertyDescriptor.PropertyCSharpType);
                    // Direct field write; routing this through the public setter would recurse
                    // back into this method.
                    _metadataValue = value;

                    // Raised after the new value is stored, so handlers that read MetadataValue
                    // see the updated value.
                    OnPropertyUpdate(MetadataValuePropertyMetadata);
                }
                finally
                {
                    // Releasing the lock in finally keeps the object from staying locked if
                    // recording the undo entry or notifying throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Static accessors given to the undo machinery. They read and write the raw field, so
        /// restoring a value through them skips SetMetadataValue and does not record a second undo
        /// entry from here.
        /// </summary>
        private static readonly Func<BooleanMetadata, bool> _metadataValueGetter = obj => obj._metadataValue;
        /// <summary>
        /// Assigns the field without locking or notification; it is only handed to
        /// Undo.Operations.CreateChangeField.
        /// </summary>
        private static readonly Action<BooleanMetadata, bool> _metadataValueSetter = (obj, val) => obj._metadataValue = val;

        /// <summary>
        /// Metadata for the value property, named "MetadataValue" with the label "Value". This one
        /// instance is the key used by ShouldSerialize, ShouldSave, GetBoolean, AddAttribute,
        /// Match.SkipProperty, wasSet and OnPropertyUpdate, so those checks rely on reference
        /// identity with this field.
        /// </summary>
        internal static readonly PropertyMetadata MetadataValuePropertyMetadata = new PropertyMetadata("MetadataValue", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Public entry point for the value. Reads return the field directly; writes are tagged
        /// with SetReason.PropertyChanged and apply the equality check, lock and undo logic in
        /// SetMetadataValue.
        /// </summary>
        public bool MetadataValue
        {
            get
            {
                return _metadataValue;
            }
            set
            {
                SetMetadataValue(value, SetReason.PropertyChanged);
            }
        }

        #endregion

        #region Framework

        /// <summary>
        /// Returns the shared Kind singleton, so all BooleanMetadata objects report the same kind
        /// instance.
        /// </summary>
        public sealed override AbstractMetadataKind AbstractMetadataKind => Kind.Instance;

        [DebuggerNonUserCode] // Visitor indirection makes debugging difficult
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the call picks the visitor's Visit overload for BooleanMetadata
            // from the static type of this.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode] // Visitor indirection makes debugging difficult
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Forwards entry into a recursive traversal to the visitor's BooleanMetadata overload
            // and passes its result back so the visitor can control the walk.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode] // Visitor indirection makes debugging difficult
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Matching exit callback, called after the traversal has dealt with this object.
            visitor.OnExit(this);
        }

        #endregion

        #region IObject

        /// <summary>
        /// Built on first access from the base properties followed by the value descriptor, then
        /// stored as an array in the properties field, so later calls reuse the same array. This
        /// cache is filled without a lock.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties => 
            properties ?? (properties = base.Properties.Concat(MetadataValuePropertyDescriptor).ToArray());

        /// <summary>
        /// Checks this type's own property name first and only then falls back to the base lookup.
        /// A base property with the same name would therefore be shadowed by MetadataValue.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Compares with == on strings, so the match is exact and case-sensitive.
            if (name == MetadataValuePropertyDescriptor.Name) return MetadataValuePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        #region MetadataValue

        /// <summary>
        /// Boolean descriptor for the value: marked read-only and persistent, with a default of
        /// false. Its getter and setter go through MetadataValue, so edits made through the
        /// descriptor also get undo support and notifications. The o =&gt;
        /// MetadataValuePropertyMetadata lambda links the descriptor to the same metadata key used
        /// everywhere else.
        /// </summary>
        private static readonly PropertyDescriptor MetadataValuePropertyDescriptor = 
            new BooleanPropertyDescriptor<BooleanMetadata>(
                new PropertyDescriptorInfo(
                    PropertyType.Boolean,                   /* Kind                  */
                    "MetadataValue",                        /* MetaName              */
                    "MetadataValue",                        /* Name                  */
                    null,                                   /* Id                    */
                    null,                                   /* Category              */
                    false,                                  /* IsStatic              */
                    false,                                  /* MemberOfDataStructure */
                    false,                                  /* IsId                  */
                    true,                                   /* ReadOnly              */
                    true,                                   /* Persistent            */
                    false,                                  /* WhereAllowed          */
                    false,                                  /* NullableOptimized     */
                    obj => false,                           /* DefaultValue          */
                    null                                    /* ModelFeature          */
                ),
                o => MetadataValuePropertyMetadata,
                obj => obj.MetadataValue,
                (obj, val) => obj.MetadataValue = val
                );

        #endregion

        /// <summary>
        /// Adds no checks for the boolean value; validation messages come only from the base class.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Each typed constructor casts its parent to IParent&lt;AbstractMetadata&gt; and calls the
        /// shared constructor. The cast only picks the overload; the set of overloads fixes which
        /// parent types can be passed directly with their static type.
        /// </summary>
        public BooleanMetadata(JavaScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(InteractionScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(RichJavaScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(EspaceConfigurations parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(WebStyleSheet parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(InvisibleWebStyleSheet parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ESpace parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(InitialMetadata parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ModelFolder parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(TestCaseFolder parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(WebBlockCustomEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.AbstractGlobalVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.AbstractGlobalClientVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.CustomRuntimeProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.ValidRuntimeProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.SyntheticInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.AbstractQueryParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.JSInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.JSOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.GenericInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.WebReferenceGenericInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.CustomActionInput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.GenericOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.WebReferenceGenericOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.CustomActionOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.SerializableInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.AbstractURLSerializableInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.ConstantDBInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.ActivityOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.ProcessInput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.ProcessOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.SerializableOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.LocalVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(DataSetImplicitParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(EntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(MetaEntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(CustomEntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SystemActionStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractReferenceableStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AnonymousStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AnonymousStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractReferenceableEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(MetaEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractReferenceableStaticRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(MetaStaticRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SampleRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(EventFilter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(StaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(CustomStaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(MetaStaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SampleRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractReferenceableDatabaseView parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SystemStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SystemActionStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractReferenceableStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(EntityIndex parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(EntityIndexAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(WebReference parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractWebReferenceExternalData parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(WebService parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(CustomProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(CustomClient parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(CustomService parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(CustomAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Timer parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Role parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SystemRole parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ESpaceSentinel parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(PreviousScreen parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractException parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractQueryRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(QueryCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractQueryOrderItem parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractDataTable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AttributeReference parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractTableOperation parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(DataSource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(JoinCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Filter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AttributeSort parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(CalculatedAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(GroupByAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AggregateAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(DetailsAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Image parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Locale parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(LocalizedImage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Resource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ScriptDependency parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Script parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SMSPattern parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SMSPatternToken parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractFlow parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractElementActionSignature parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(WebReferenceMethod parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(RecordLiteralField parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ListLiteralItem parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Assignment parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Argument parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(TypeConversion parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AttributeMapping parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AttributeMappingTarget parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AttributeMappingSource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(CustomEventHandler parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SwitchCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ExtendedProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ExtendedEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Permission parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractLink parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ViewDataSourceDependency parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.AbstractTerminalNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.AbstractGoToDestinationNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.AbstractContentNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.AbstractQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.ApplicationPhone parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.WebEntry parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.WebExternalSite parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.Start parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.AbstractExecuteAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.SendEmail parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.AttachEmailContent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.If parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.Switch parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.ForEach parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.Assign parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.QueueInteractiveSMS parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.ErrorHandler parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.AjaxRefresh parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.RefreshQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.RecordListToExcel parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.ExcelToRecordList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.JSONSerialize parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.JSONDeserialize parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.Comment parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.WaitForMessage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ProcessNodes.AbstractProcessActivity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(NRNodes.AbstractContentNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(NRNodes.JavascriptNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(NRNodes.FeedbackMessage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(NRNodes.TriggerEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(NRNodes.SendEmail parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(NRNodes.WebExternalSite parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(RecordListToExcelAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractBuiltinWebWidgetEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(NREvents.AbstractClientSideEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractNonReferenceWidget parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(SpecialListEntry parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractDatabaseType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ListType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(BasicTypes.Object parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(BasicTypes.UnknownRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(BasicTypes.UnknownList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(BasicTypes.UnknownRecordList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractGenericType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Nodes.DiagramEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Variables.ScriptTaskOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ScriptActionCallback parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ScriptNodes.ExecuteScriptAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ScriptNodes.Validate parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ScriptNodes.AbstractPointer parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ScriptNodes.ClearPointers parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ScriptNodes.ExecuteTutorialBlock parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(BuiltinScriptAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ThemeValues parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(Theme parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(AbstractExternalAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(ExpectedRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(TestNodes.AbstractAssert parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(TestNodes.ExecuteQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public BooleanMetadata(NewRuntime.Theme parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        /// <summary>
        /// Shared public constructor: the base stores the parent, name and managedBy, then
        /// OnAfterInit runs under the write lock. The lock is released in finally even if
        /// initialization throws. The value is not set here, so it starts at false.
        /// </summary>
        public BooleanMetadata(IParent<AbstractMetadata> parent, string metadataName, string managedBy) : base(parent, metadataName, managedBy)
        {
            EnterWriteLock();
            try
            {
                // Runs after the base constructor has finished, so initialization sees a fully
                // built base object.
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Key-only constructor used by Kind for loading and merging. It skips OnAfterInit and the
        /// lock and leaves the value at false.
        /// </summary>
        private BooleanMetadata(ObjectKey key) : base(key) { }
        /// <summary>
        /// Same as the public shared constructor, but takes an explicit object key instead of
        /// leaving the key to the base. It runs OnAfterInit under the write lock in the same way.
        /// </summary>
        [ModelAPIConstructor]
        internal BooleanMetadata(IParent<AbstractMetadata> parent, ObjectKey key, string metadataName, string managedBy) : base(parent, key, metadataName, managedBy)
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
        /// Rebuilds an object from an undo stream. The base reads its own state first, then one
        /// boolean is read straight into the field, so no lock is taken, no undo entry is recorded
        /// and no notification is raised.
        /// </summary>
        public BooleanMetadata(IUndoDeserializer reader) : base(reader)
        {
            // Reads happen in stream order, so this read has to come after everything the base
            // constructor reads.
            reader.Read(out _metadataValue);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the base state first and then the value, and only when the writer says this
        /// property should be serialized.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // When ShouldSerialize returns false, no bytes are written for the value.
            if (writer.ShouldSerialize(MetadataValuePropertyMetadata))
                writer.Write(_metadataValue);
        }

        /// <summary>
        /// Lets the base read its own attributes, then reads the boolean attribute keyed by
        /// MetadataValuePropertyMetadata directly into the field. Because the setter is bypassed,
        /// loading records no undo entry and raises no update.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _metadataValue = loader.GetBoolean(MetadataValuePropertyMetadata);
        }

        /// <summary>
        /// Base attributes are saved first. The value attribute is added only when ShouldSave
        /// approves it for this object and property, so the XML may have no value attribute at all.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, MetadataValuePropertyMetadata))
                saver.AddAttribute(MetadataValuePropertyMetadata, _metadataValue);
        }

        #endregion

        #region Merge

        /// <summary>
        /// After a merge, raises the update notification for the value only when the merge reports
        /// that it set MetadataValue. The base handles notifications for the shared properties
        /// first.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // wasSet is asked with the same metadata instance used to write the value, so the
            // check matches by that key.
            if (wasSet(MetadataValuePropertyMetadata)) OnPropertyUpdate(MetadataValuePropertyMetadata);
        }

        /// <summary>
        /// Copies the value from the matched foreign object after the base properties are merged.
        /// Match.ForeignObject is cast to BooleanMetadata, so the match is expected to be of the
        /// same type.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var match = (BooleanMetadata)Match.ForeignObject;
            // When the match says this property should be skipped, it is added to
            // skippedProperties so the caller knows it was left alone, and the method returns
            // before writing anything.
            if (Match.SkipProperty(MetadataValuePropertyMetadata))
            {
                skippedProperties.Add(MetadataValuePropertyMetadata);
                return;
            }
            // Goes through SetMetadataValue with SetReason.Merge. If the values are already equal
            // nothing happens; otherwise an undo entry is recorded and an update is raised. For
            // example, a local true and a foreign false gives one change to false.
            SetMetadataValue(match.MetadataValue, SetReason.Merge);
        }

        #endregion

        #region Scope

        /// <summary>
        /// Wraps this object in a scope entry that sits under the given parent entry, with the
        /// given context object.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new BooleanMetadataScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Creates the cache that holds this object's top-level scope entries. The base decides
        /// when this method is called.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new BooleanMetadataScopeCache(this);
        }

        /// <summary>
        /// Scope cache for this type. It adds no entries of its own beyond those from
        /// AbstractMetadataScopeCache.
        /// </summary>
        private class BooleanMetadataScopeCache : AbstractMetadataScopeCache
        {
            /// <summary>
            /// Typed view of the base owner field; the cast always succeeds because the constructor
            /// only accepts BooleanMetadata.
            /// </summary>
            private BooleanMetadata Owner => (BooleanMetadata)owner;

            public BooleanMetadataScopeCache(BooleanMetadata owner) : base(owner) { }

            /// <summary>
            /// Only calls the base, so the entries offered are exactly those of the shared metadata
            /// cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for this type that adds no behaviour beyond AbstractMetadataScopeEntry.
        /// </summary>
        private class BooleanMetadataScopeEntry : AbstractMetadataScopeEntry
        {
            /// <summary>
            /// Typed access to the owner object. It is safe to cast because the only constructor
            /// takes a BooleanMetadata.
            /// </summary>
            private BooleanMetadata Owner => (BooleanMetadata)OwnerObject;

            public BooleanMetadataScopeEntry(ScopeEntry parent, AbstractObject context, BooleanMetadata owner)
                : base(parent, context, owner) { }
        }

        #endregion

        #region All Property

        /// <summary>
        /// Lists the properties specific to this type, which is only the value descriptor. The list
        /// is built on first access and kept in specificProperties, without a lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // A null check followed by an assignment, so two threads reaching this at once
                // could each build a list; both lists hold the same single descriptor.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                              {
                                  /* Generated */ MetadataValuePropertyDescriptor,
                              };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Combined property list of the inherited properties followed by the specific ones, then
        /// reordered by CustomizePropertiesOrder. It is built once and cached.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the Type object for BooleanMetadata, so all instances wait on one
                // shared lock while the list is checked and built.
                lock (typeof(BooleanMetadata))
                {
                    if (inheritedProperties == null)
                    {
                        // Inherited properties start as an empty list here, so the combined list
                        // ends up holding only what SpecificPropertyCollection returns.
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // Inherited entries are added before the specific ones. With an empty
                        // inherited list and the single value descriptor, the list before
                        // reordering is just [MetadataValue].
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Reordering happens once, when the list is first built; later calls
                        // return the already ordered cached list without reordering it again.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    // Returns the cached list itself, not a copy, so callers that change it change
                    // what every later caller receives.
                    return propertyCollection;
                }
            }
        }
        #endregion
    }
}
