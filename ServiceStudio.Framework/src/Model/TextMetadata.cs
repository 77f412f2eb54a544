/*
 * Models one text-valued metadata entry in the model tree: a named AbstractMetadata object that
 * carries a single string in _metadataValue. User edits, ITextMetadata writes, descriptor writes
 * and merges all go through SetMetadataValue, which normalises the text and, only on a real
 * change, records undo, stores the field and raises the update event under the write lock. XML
 * loading and binary deserialisation fill the field directly instead. The static
 * MetadataValuePropertyMetadata object is the shared key that serializers, savers, merge matching
 * and update events use for the value. The nested Kind supplies names, an ordered property list
 * and key-based factories, while many parent-typed constructors delegate to one IParent
 * constructor.
 */
using ServiceStudio.Merge;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using System.Linq;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Sealed, so the overrides below are final and no subclass can change how the value is stored,
    /// verified or serialized. The IMetadata and ITextMetadata members are implemented explicitly,
    /// so they are reachable only through a reference typed as one of those interfaces, not through
    /// a TextMetadata variable.
    /// </summary>
    public sealed class TextMetadata : AbstractMetadata,
                                       BridaNia.Model.ITextMetadata {
        #region Interface Implementation

        /// <summary>
        /// When TextResources is null, this returns an empty sequence instead of null.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IMetadata.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

        /// <summary>
        /// Explicit interface implementations cannot be called through this, so the call below
        /// binds to the model's CreateOrUpdateTranslation overload that takes a CultureInfo and
        /// does not recurse into this method. The id and value are passed on untouched.
        /// </summary>
        void BridaNia.Model.IMetadata.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
            // The interface culture is converted to a CultureInfo before it is passed to the
            // model's own translation method.
            this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        /// <summary>
        /// The id and behaviour are forwarded without any conversion, unlike the culture in
        /// CreateOrUpdateTranslation. The target method has a different name from the interface
        /// member, so the call cannot loop back into this implementation.
        /// </summary>
        void BridaNia.Model.IMetadata.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion


        #region ITextMetadata Implementation

        /// <summary>
        /// This maps straight to MetadataValue, so interface writes are normalised, recorded for
        /// undo and raise the update event.
        /// </summary>
        string BridaNia.Model.ITextMetadata.Value {
            // Reads go through the public property with no lock, so an interface read sees exactly
            // the string a model read sees.
            get => MetadataValue;
            // Interface writes reach SetMetadataValue tagged as SetReason.PropertyChanged, the
            // same reason as a direct edit, so the two cannot be told apart once inside that
            // method.
            set => MetadataValue = value;
        }

        #endregion

        #region AbstractObject Implementation

        /// <summary>
        /// Every instance returns the same static Kind.Instance, so the tag, names, property list
        /// and factories are shared by all TextMetadata objects rather than held per instance.
        /// </summary>
        public sealed override AbstractMetadataKind AbstractMetadataKind => Kind.Instance;

        #region MetadataValue Property

        /// <summary>
        /// Holds the one value this type adds over AbstractMetadata. It has no initialiser, so it
        /// starts as null; it is written by SetMetadataValue, by the static setter delegate, by
        /// LoadPropertyAttributes and by the deserializing constructor.
        /// </summary>
        private string _metadataValue;

        /// <summary>
        /// The public static setter and getter let the undo recorder read and restore
        /// _metadataValue directly. Writing through them bypasses normalisation, locking and the
        /// update event.
        /// </summary>
        public static Action<TextMetadata, string> _metadataValueSetter = (TextMetadata obj, string val) => { obj._metadataValue = val; };
        /// <summary>
        /// The getter and setter are handed as a pair to Operations.CreateChangeField, together
        /// with the descriptor's PropertyCSharpType. Because they are static they hold no instance
        /// and take the target object as their first argument, so one pair serves every
        /// TextMetadata.
        /// </summary>
        public static Func<TextMetadata, string> _metadataValueGetter = (TextMetadata obj) => { return obj._metadataValue; };

        /// <summary>
        /// This single object identifies the value throughout the class: ShouldSerialize,
        /// ShouldSave, AddAttribute, GetString, SkipProperty, wasSet, OnPropertyUpdate and the Kind
        /// property list all receive it, so those steps agree on which property they handle only
        /// while they share this instance. The two leading strings are nameof(MetadataValue) and
        /// the literal Value, and string.Empty is passed as a further argument.
        /// </summary>
        public static PropertyMetadata MetadataValuePropertyMetadata = new PropertyMetadata(
            nameof(MetadataValue),
            "Value",
            false,
            string.Empty,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            null);

        /// <summary>
        /// The descriptor's getter and setter lambdas go through the public MetadataValue property,
        /// so a write made through the descriptor is normalised, recorded and announced like a
        /// direct edit. The metadata lambda ignores its argument and returns the shared
        /// MetadataValuePropertyMetadata for every instance. This same object is returned by
        /// Properties, GetPropertyByName, SpecificPropertyCollection and ValuePropertyDescriptor.
        /// </summary>
        public static StringPropertyDescriptor<TextMetadata> MetadataValuePropertyDescriptor = new StringPropertyDescriptor<TextMetadata>(
            new PropertyDescriptorInfo(PropertyType.Text, nameof(MetadataValue), nameof(MetadataValue), null, null, false, false, false, true, true, true, false, obj => null, null),
            (TextMetadata o) => MetadataValuePropertyMetadata,
            obj => obj.MetadataValue,
            (obj, val) => { obj.MetadataValue = val; },
            false);

        /// <summary>
        /// The reason argument is accepted but not used in this body. A merge and a user edit both
        /// go through the same normalise, record and notify steps.
        /// </summary>
        private void SetMetadataValue(string value, SetReason reason) {
            // The value is normalised before it is compared, so the comparison, the undo record
            // and the stored field all see the same form. Two inputs that differ only in newlines,
            // or that normalise to the same empty form, therefore count as no change.
            value = value.FixEmptyStringAndRemoveNewLines();
            // When the normalised value equals the stored one, nothing happens: no lock is taken,
            // no undo entry is recorded and no update event is raised.
            if (_metadataValue != value) {
                // The lock is taken only on the change path, after the comparison above has
                // decided a write is needed. The try and finally around the three steps release it
                // even when one of them throws.
                EnterWriteLock();
                try {
                    // The change is recorded for undo before the field is overwritten. The
                    // recorder reads the old value through the getter delegate, so it must run
                    // while _metadataValue still holds that old value. Swapping these two lines
                    // would record the new value as the old one.
                    Operations.CreateChangeField(this, _metadataValueGetter, _metadataValueSetter, MetadataValuePropertyDescriptor.PropertyCSharpType);
                    // The value stored here is the normalised form computed at the top of the
                    // method, not the string the caller passed in.
                    _metadataValue = value;
                    // The update event runs while the write lock is still held, so handlers see
                    // the new value before any other writer can change it.
                    OnPropertyUpdate(MetadataValuePropertyMetadata);
                }
                finally {
                    // If CreateChangeField throws, the field keeps its old value. If
                    // OnPropertyUpdate throws, the new value and its undo record are already in
                    // place, and the exception still propagates once the lock is released here.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The public read and write surface for the value on the class itself; reads return the
        /// field directly without entering any lock.
        /// </summary>
        public string MetadataValue {
            get => _metadataValue;
            // Every write that arrives through this setter, including those from
            // ITextMetadata.Value and the descriptor's setter lambda, is tagged
            // SetReason.PropertyChanged. MergeRegularProperties calls SetMetadataValue directly
            // with SetReason.Merge instead.
            set => SetMetadataValue(value, SetReason.PropertyChanged);
        }

        #endregion

        /// <summary>
        /// Double dispatch: inside this method this has the static type TextMetadata, so the
        /// compiler picks the best Visit overload the visitor declares for that type.
        /// DebuggerNonUserCode makes the debugger step over this plumbing.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        /// <summary>
        /// The same dispatch pattern for the recursive visitor: OnEnter is chosen by the
        /// TextMetadata static type, and its VisitorResult is returned unchanged to the caller
        /// driving the walk.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// The OnExit overload is chosen the same way as OnEnter, and there is no result to return.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        /// <summary>
        /// The array is built on first access and then cached, with the value descriptor appended
        /// after the base descriptors.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties => properties ??= base.Properties.Concat(MetadataValuePropertyDescriptor).ToArray();

        public override PropertyDescriptor? GetPropertyByName(string name) {
            // Name lookup for the value descriptor is an exact string comparison. Any other name
            // falls through to the base class.
            if (name == MetadataValuePropertyDescriptor.Name) {
                // The static descriptor returned here is the same object that Properties appends,
                // so callers can compare descriptors by reference.
                return MetadataValuePropertyDescriptor;
            }
            // Whatever the base returns, including null for an unknown name, is passed back
            // unchanged.
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// No checks beyond the base class exist for the value property.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            // Only the base checks run here. The format check for Tags and Category entries lives
            // in InnerVerify, and both report through an addMessage callback of the same type.
            base.ValidateProperties(addMessage);
        }

        #region Kind

        /// <summary>
        /// Describes the TextMetadata type rather than one instance: its names, documentation
        /// flags, ordered descriptor and metadata pairs, child collections and the factories that
        /// create instances from an ObjectKey. The generic base takes Kind itself as its type
        /// argument.
        /// </summary>
        public sealed class Kind : AbstractMetadataKind<Kind> {
            /// <summary>
            /// TagName and DisplayName return the same literal but are separate members, so
            /// changing one leaves the other as it is. DocName below returns a different word.
            /// </summary>
            public override string TagName => "TextMetadata";
            public override string DisplayName => "TextMetadata";
            public override bool ExcludeFromAutoDoc => true;

            /// <summary>
            /// Both the loader and merge create an empty instance from a key, and its properties
            /// are filled in afterwards.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                // Calls the private key constructor, which Kind can reach because it is nested
                // inside TextMetadata.
                return new TextMetadata(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                // The merge factory has the same body as the loader factory, so a merge-created
                // instance starts in the same state as a loaded one.
                return new TextMetadata(key);
            }

            #region AbstractMetadataKind Implementation


            public override bool IsSoftwareUnit {
                get => true;
            }

            /// <summary>
            /// Returns the general word Metadata, unlike TagName and DisplayName, which both name
            /// this specific type.
            /// </summary>
            public override string DocName {
                get => "Metadata";
            }

            /// <summary>
            /// Places the kind in the Metadata software unit class. Together with IsSoftwareUnit
            /// returning true and DocName, this is a constant for the kind with no per-object
            /// variation.
            /// </summary>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.Metadata;

            /// <summary>
            /// Listed in this order, with the value descriptor last, after the descriptors
            /// inherited from AbstractMetadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                // An iterator getter: each enumeration runs the body again from the start and
                // yields seven pairs one at a time. Nothing is cached, so a caller that enumerates
                // twice gets the same seven pairs twice.
                get {
                    // The six inherited pairs are named one by one from the AbstractMetadata
                    // static fields, so a descriptor added to AbstractMetadata does not show up in
                    // this list unless a line is added here.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.MetadataNamePropertyDescriptor, AbstractMetadata.MetadataNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.HiddenPropertyDescriptor, AbstractMetadata.HiddenPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.MandatoryPropertyDescriptor, AbstractMetadata.MandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.ManagedByPropertyDescriptor, AbstractMetadata.ManagedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.CategoryPropertyDescriptor, AbstractMetadata.CategoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.ReadOnlyPropertyDescriptor, AbstractMetadata.ReadOnlyPropertyMetadata);
                    // This pair uses the same static descriptor and metadata objects as the rest
                    // of the class, so code that matches on either of them finds this entry.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TextMetadata.MetadataValuePropertyDescriptor, TextMetadata.MetadataValuePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    // The kind declares no runtime properties, so callers iterating this sequence
                    // do no work.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children {
                get {
                    // No child collection metadata is declared, so the only data this kind carries
                    // is described by its properties.
                    return Enumerable.Empty<CollectionMetadata>();
                }
            }

            #endregion
        }

        #endregion


        #region Constructor(s)

        /// <summary>
        /// Each typed overload only narrows which parents are allowed at compile time. All of them
        /// cast to IParent&lt;AbstractMetadata&gt; and share the constructor below, so adding a
        /// parent kind means adding one more overload.
        /// </summary>
        public TextMetadata(JavaScript parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        /// <summary>
        /// Like every typed overload in this list, this one performs an explicit reference cast to
        /// IParent&lt;AbstractMetadata&gt;, which is checked at run time. A null parent passes
        /// through the cast as null and reaches the base constructor unchanged.
        /// </summary>
        public TextMetadata(InteractionScript parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(RichJavaScript parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ServiceStudio.Model.EspaceConfigurations parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(WebStyleSheet parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(InvisibleWebStyleSheet parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ESpace parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(InitialMetadata parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ModelFolder parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(TestCaseFolder parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(WebBlockCustomEvent parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        /// <summary>
        /// When an argument's type matches more than one overload, for example a type that derives
        /// from two listed types, the compiler picks the most specific one. If none is better, the
        /// call is ambiguous and does not compile, although every overload ends in the same
        /// constructor.
        /// </summary>
        public TextMetadata(Variables.AbstractGlobalVariable parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.AbstractGlobalClientVariable parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.CustomRuntimeProperty parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.ValidRuntimeProperty parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.SyntheticInputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.AbstractQueryParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.JSInputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.JSOutputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.GenericInputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.WebReferenceGenericInputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.CustomActionInput parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.GenericOutputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.WebReferenceGenericOutputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.CustomActionOutput parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.SerializableInputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.AbstractURLSerializableInputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.ConstantDBInputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.ActivityOutput parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.ProcessInput parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.ProcessOutput parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.SerializableOutputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.LocalVariable parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(DataSetImplicitParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(EntityAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(MetaEntityAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(CustomEntityAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SystemActionStructureAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractReferenceableStructureAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AnonymousStructure parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AnonymousStructureAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractReferenceableEntity parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(MetaEntity parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractReferenceableStaticRecord parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(MetaStaticRecord parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SampleRecord parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(EventFilter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(StaticRecordAttributeValue parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(CustomStaticRecordAttributeValue parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(MetaStaticRecordAttributeValue parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SampleRecordAttributeValue parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractReferenceableDatabaseView parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SystemStructure parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SystemActionStructure parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractReferenceableStructure parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(EntityIndex parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(EntityIndexAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(WebReference parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractWebReferenceExternalData parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(WebService parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(CustomProperty parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(CustomClient parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(CustomService parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(CustomAction parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Timer parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Role parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SystemRole parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ESpaceSentinel parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(PreviousScreen parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractException parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractQueryRecord parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(QueryCondition parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractQueryOrderItem parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractDataTable parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AttributeReference parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractTableOperation parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(DataSource parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(JoinCondition parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Filter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AttributeSort parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(CalculatedAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(GroupByAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AggregateAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(DetailsAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Image parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Locale parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(LocalizedImage parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Resource parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ScriptDependency parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Script parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SMSPattern parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SMSPatternToken parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractFlow parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractElementActionSignature parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(WebReferenceMethod parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(RecordLiteralField parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ListLiteralItem parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Assignment parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Argument parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(TypeConversion parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AttributeMapping parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AttributeMappingTarget parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AttributeMappingSource parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(CustomEventHandler parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SwitchCondition parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ExtendedProperty parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ExtendedEvent parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Permission parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractLink parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ViewDataSourceDependency parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.AbstractTerminalNode parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.AbstractGoToDestinationNode parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        /// <summary>
        /// Nodes.AbstractContentNode and NRNodes.AbstractContentNode further down are distinct
        /// types, since two overloads with the same parameter type could not both compile. The
        /// namespace prefix decides which one a call binds to.
        /// </summary>
        public TextMetadata(Nodes.AbstractContentNode parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.AbstractQuery parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.ApplicationPhone parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.WebEntry parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        /// <summary>
        /// Nodes.WebExternalSite is a different type from NRNodes.WebExternalSite below, so each
        /// has its own overload, and the argument's static type picks between them.
        /// </summary>
        public TextMetadata(Nodes.WebExternalSite parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.Start parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.AbstractExecuteAction parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        /// <summary>
        /// Nodes.SendEmail and NRNodes.SendEmail are distinct types with separate overloads, so a
        /// send email node from either namespace can own a TextMetadata.
        /// </summary>
        public TextMetadata(Nodes.SendEmail parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.AttachEmailContent parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.If parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.Switch parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.ForEach parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.Assign parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.QueueInteractiveSMS parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.ErrorHandler parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.AjaxRefresh parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.RefreshQuery parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.RecordListToExcel parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.ExcelToRecordList parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.JSONSerialize parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.JSONDeserialize parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.Comment parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.WaitForMessage parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(NRNodes.AbstractContentNode parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(NRNodes.JavascriptNode parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(NRNodes.FeedbackMessage parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(NRNodes.TriggerEvent parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(NRNodes.SendEmail parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(NRNodes.WebExternalSite parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(RecordListToExcelAttribute parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ProcessNodes.AbstractProcessActivity parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractBuiltinWebWidgetEvent parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(NREvents.AbstractClientSideEvent parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractNonReferenceWidget parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(SpecialListEntry parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractDatabaseType parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ListType parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(BasicTypes.Object parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(BasicTypes.UnknownRecord parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(BasicTypes.UnknownList parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(BasicTypes.UnknownRecordList parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractGenericType parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Nodes.DiagramEntity parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Variables.ScriptTaskOutputParameter parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ScriptActionCallback parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ScriptNodes.ExecuteScriptAction parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ScriptNodes.Validate parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ScriptNodes.AbstractPointer parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ScriptNodes.ClearPointers parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ScriptNodes.ExecuteTutorialBlock parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(BuiltinScriptAction parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ThemeValues parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(Theme parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(AbstractExternalAttributeValue parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(ExpectedRecord parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(TestNodes.AbstractAssert parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        public TextMetadata(TestNodes.ExecuteQuery parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }
        /// <summary>
        /// Model.NewRuntime.Theme must be a different type from the Theme accepted earlier, because
        /// two overloads with the same parameter type would not compile. Callers pick between them
        /// by the argument's static type.
        /// </summary>
        public TextMetadata(Model.NewRuntime.Theme parent, string metadataName, string managedBy)
            : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>)parent, metadataName, managedBy) { }

        /// <summary>
        /// OnAfterInit runs under the write lock so that initialisation is not seen half-done by
        /// other writers. The finally block releases the lock even if OnAfterInit throws.
        /// </summary>
        public TextMetadata(global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata> parent, string metadataName, string managedBy) : base(parent, metadataName, managedBy) {
            EnterWriteLock();
            try {
                // By this point the base constructor has finished with parent, name and managedBy.
                // _metadataValue is still null, because the field has no initialiser and nothing
                // in this constructor assigns it, unless OnAfterInit itself sets it.
                OnAfterInit();
            }
            finally {
                ExitWriteLock();
            }
        }

        #region External
        /// <summary>
        /// This constructor is used by the loader and by merge through Kind. It does not call
        /// OnAfterInit, and the value stays null until properties are loaded or merged.
        /// </summary>
        private TextMetadata(ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Marks the constructor for model API use. Unlike the public IParent constructor, it also
        /// passes a caller-supplied ObjectKey to the base. Being internal, it can only be called
        /// from this assembly or from assemblies it grants access to.
        /// </summary>
        [ModelAPIConstructor]
        internal TextMetadata(global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata> parent, ObjectKey key, string metadataName, string managedBy) : base(parent, key, metadataName, managedBy) {
            // The same lock and OnAfterInit sequence as the public IParent constructor, so both
            // parent-based paths finish initialisation the same way. Only the key-only constructor
            // used by Kind skips it.
            EnterWriteLock();
            try {
                // As in the public constructor, _metadataValue is still null here; passing a key
                // does not bring a value with it.
                OnAfterInit();
            }
            finally {
                ExitWriteLock();
            }
        }
        #endregion

        #endregion

        #region TextMetadata serialization
        /// <summary>
        /// The read order must match the write order in Serialize: the base data first, then the
        /// value.
        /// </summary>
        public TextMetadata(IUndoDeserializer reader) : base(reader) {
            // This reads the value with no check. Serialize writes it only when ShouldSerialize
            // allows, so the reader and writer must agree on that condition.
            reader.Read(out _metadataValue);
        }

        /// <summary>
        /// Writes the base data before the value, the same order in which the deserializing
        /// constructor reads them. Inserting a write between the two would shift what that
        /// constructor reads into _metadataValue.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            // The write is conditional on ShouldSerialize. Whether this stays aligned with the
            // unconditional read in the deserializing constructor depends on the serializer in
            // use.
            if (writer.ShouldSerialize(MetadataValuePropertyMetadata)) { writer.Write(_metadataValue); }
        }

        /// <summary>
        /// Base attributes are loaded first, then the value. No comparison with the old value is
        /// made, so a load always overwrites whatever the field held.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // Loading assigns the field directly, without normalisation, undo recording or update
            // events. A loaded value can therefore keep newlines that SetMetadataValue would have
            // removed.
            _metadataValue = loader.GetString(MetadataValuePropertyMetadata);
        }

        /// <summary>
        /// Saves the raw field, so a value that came in with newlines through loading is saved with
        /// them. A value set through MetadataValue is saved in its normalised form.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            // The attribute is written only when ShouldSave allows. When it is omitted, the value
            // on load comes from whatever loader.GetString returns for a missing attribute.
            if (saver.ShouldSave(this, MetadataValuePropertyMetadata)) { saver.AddAttribute(MetadataValuePropertyMetadata, _metadataValue); }
        }

        /// <summary>
        /// Base events are raised before the value's event, and wasSet decides separately for each
        /// property whether its event is raised.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            // After a merge, the update event is raised only for the properties the merge actually
            // set.
            if (wasSet(MetadataValuePropertyMetadata)) { OnPropertyUpdate(MetadataValuePropertyMetadata); }
        }

        /// <summary>
        /// The base merge runs first, so the shared skippedProperties set already holds any base
        /// properties that were skipped before the value is considered. The caller then sees one
        /// set covering both levels.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            // Match must be set, and its foreign object must be a TextMetadata. If it is not, the
            // cast throws InvalidCastException.
            var mergeSource = (TextMetadata)Match!.ForeignObject;

            // A value skipped by the match is added to skippedProperties and left unchanged.
            // Otherwise the value from the foreign object is applied through SetMetadataValue,
            // which normalises it, records it for undo and raises the update event.
            if (Match.SkipProperty(MetadataValuePropertyMetadata)) { skippedProperties.Add(MetadataValuePropertyMetadata); } else { SetMetadataValue(mergeSource.MetadataValue, SetReason.Merge); };
        }
        #endregion

        #region TextMetadataScopeEntry

        /// <summary>
        /// A new scope entry is created on every call and linked to the given parent entry and
        /// context. Nothing is cached here, unlike the top-level cache below.
        /// </summary>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
            return new TextMetadataScopeEntry(parent, context, this);
        }
        #endregion

        #region TextMetadataScopeCache

        /// <summary>
        /// Supplies a top-level scope cache bound to this instance as its owner.
        /// </summary>
        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
            return new TextMetadataScopeCache(this);
        }

        /// <summary>
        /// Adds nothing to AbstractMetadataScopeCache: AddEntries only calls the base, and Owner
        /// casts the base owner field to TextMetadata. The constructor accepts only a TextMetadata,
        /// so the stored owner starts as one.
        /// </summary>
        private class TextMetadataScopeCache : AbstractMetadataScopeCache {
            private TextMetadata Owner => (TextMetadata)owner;

            public TextMetadataScopeCache(TextMetadata owner) : base(owner) { }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }
        #endregion

        #region TextMetadataScopeEntry

        /// <summary>
        /// Gives the scope entry for a TextMetadata its own type while keeping all the behaviour of
        /// AbstractMetadataScopeEntry. Owner casts OwnerObject back to TextMetadata.
        /// </summary>
        private class TextMetadataScopeEntry : AbstractMetadataScopeEntry {
            private TextMetadata Owner => (TextMetadata)OwnerObject;

            public TextMetadataScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, TextMetadata owner) :
                base(parent, context, owner) { }
        }
        #endregion

        #region Specific and Inherited properties

        //contains all the properties for the specific Text metadata class
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // This is built lazily on first access and then reused, without the lock used in
                // PropertyCollection.
                specificProperties ??= new List<IPropertyDescriptor>() {
                    TextMetadata.MetadataValuePropertyDescriptor
                };
                // The list holds exactly one descriptor, the value's. The same list object is
                // returned on every later call.
                return specificProperties;
            }
        }

        //merge specific and inherited properties
        protected override List<IPropertyDescriptor> PropertyCollection {
            // propertyCollection joins inheritedProperties and SpecificPropertyCollection only
            // once. For example, if inheritedProperties held six descriptors, the joined list
            // would hold seven before CustomizePropertiesOrder rearranges them.
            get {
                // A lock on the type object makes the build of propertyCollection happen once
                // across all threads. Any other code that locks on typeof(TextMetadata) will
                // contend with this lock.
                lock (typeof(TextMetadata)) {
                    // inheritedProperties is created empty here when null. In that case the
                    // combined list holds only the specific properties.
                    if (inheritedProperties == null) {
                        // Creating an empty list here means the AddRange below never receives a
                        // null inherited list.
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    // The combined list is built once and cached. Later changes to
                    // inheritedProperties or SpecificPropertyCollection are not reflected in it.
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        // SpecificPropertyCollection is read while the type lock is held, so on
                        // this path its lazy build also happens under that lock.
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The order is customised after the inherited and specific lists are
                        // joined, so the final order is not simply inherited properties followed
                        // by specific ones.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    // The cached list itself is returned, not a copy, so any change a caller makes
                    // to it is seen by every later caller.
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Null and empty both count as no value. Whitespace-only text counts as a value.
        /// </summary>
        protected override bool HasValue => !MetadataValue.IsNullOrEmpty();

        /// <summary>
        /// InnerVerify passes this descriptor into its VerifyMessage, so a Tags or Category format
        /// message points at the value property.
        /// </summary>
        protected override PropertyDescriptor ValuePropertyDescriptor => TextMetadata.MetadataValuePropertyDescriptor;
        #endregion

        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            // Base checks run first and report through the same addMessage, so any base messages
            // come before the format message added below.
            base.InnerVerify(addMessage);
            // The check only applies when the name is exactly "Tags" or "Category". string.Equals
            // is ordinal and case-sensitive, so "tags" or "CATEGORY" are never checked.
            if (MetadataName.Equals("Tags") || MetadataName.Equals("Category")) {
                // An empty or null value skips the format check, so a blank Tags or Category entry
                // raises no message here. This relies on HasValue, which tests MetadataValue for
                // null or empty.
                if (HasValue) {
                    // A value is flagged when any comma-separated item is empty or only
                    // whitespace. For example, "a,,b" splits into "a", "" and "b", and " a, "
                    // splits into " a" and " ", so both are flagged. A trailing comma such as "a,"
                    // also yields an empty last item and is flagged. "a, b" passes, because " b"
                    // holds a non-whitespace character.
                    if (MetadataValue.Split(',').Any(s => { return string.IsNullOrWhiteSpace(s); })) {
                        // The second argument is a sample of the expected format built from the
                        // singular, lower-case metadata name. For "Tags" it is built from whatever
                        // Pluralizer.ToSingular returns for "tags", followed by 1, 2 and 3 and
                        // joined by commas. The same expression is evaluated three times, so the
                        // three items always share one base word.
                        addMessage(new VerifyMessage(this, this.ValuePropertyDescriptor, VerifyMessageId.InvalidFormat, new[] { DisplayName, $"{Pluralizer.ToSingular(MetadataName.ToLowerInvariant())}1,{Pluralizer.ToSingular(MetadataName.ToLowerInvariant())}2,{Pluralizer.ToSingular(MetadataName.ToLowerInvariant())}3" }));
                    }
                }
            }
        }

        #endregion
    }
}
