/*
 * Models the conversion of a value from a source element type to a target element type, for an
 * assignment, an argument or a send-email node. The conversion is stored as two flags, two type
 * references with their remembered names, and child attribute mappings. The static constructor
 * builds the metadata and descriptors that loading, saving, merging, undo and property display
 * work through. Each setter records an undo change and raises an update under the write lock. The
 * static Refresh reads a TypeConversionInfo from the parent's expression and required type, then
 * deletes, creates or rebuilds the conversion, and the instance Refresh reconciles the mappings
 * with the target record's attributes. Validate and IsUserVisible compare the stored state with
 * freshly computed type info.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using BridaNia.Model.Concurrency;
using ServiceStudio.Model;

namespace ServiceStudio.Model {
    /// <summary>
    /// A TypeConversion is an object that represents all the attributes mappings necessary to convert
    /// an object from one type to another.
    ///
    /// For example, if we wish to pass a structure to a process as if it was
    /// an Entity, we would use a TypeConversion. Sometimes, attribute mappings also need to be converted.
    /// In that case, we use the TypeConversion again.
    ///
    /// TypeConversions only contain attributes mappings and its types; there is no additional information.
    /// </summary>
    public sealed partial class TypeConversion : AbstractObject, IIntermediateObject, IParent<AttributeMapping>,
                          IParent<AbstractMetadata>, IObjectWithPropertiesReferedByName {
        /// <summary>
        /// One getter per backing field, handed to Operations.CreateChangeField together with the
        /// matching setter below, so a change record can read a field's current value on any
        /// instance without the field being exposed.
        /// </summary>
        private static readonly Func<TypeConversion, ISSSequence<AttributeMapping>> _attributesMappingsGetter = obj => obj._attributesMappings;
        private static readonly Func<TypeConversion, bool> _isListConversionGetter = obj => obj._isListConversion;
        private static readonly Func<TypeConversion, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Func<TypeConversion, PreviousValue> _previousSourceElementTypeValueGetter = obj => obj._previousSourceElementTypeValue;
        private static readonly Func<TypeConversion, PreviousValue> _previousTargetElementTypeValueGetter = obj => obj._previousTargetElementTypeValue;
        private static readonly Func<TypeConversion, AbstractType> _sourceElementTypeGetter = obj => obj._sourceElementType;
        private static readonly Func<TypeConversion, AbstractType> _targetElementTypeGetter = obj => obj._targetElementType;
        private static readonly Func<TypeConversion, bool> _useImplicitConversionGetter = obj => obj._useImplicitConversion;
        /// <summary>
        /// Setter counterparts of the getters above. Each pair must name the same field, or an
        /// undone change would restore the value into the wrong member.
        /// </summary>
        private static readonly Action<TypeConversion, ISSSequence<AttributeMapping>> _attributesMappingsSetter = (obj, val) => obj._attributesMappings = val;
        private static readonly Action<TypeConversion, bool> _isListConversionSetter = (obj, val) => obj._isListConversion = val;
        private static readonly Action<TypeConversion, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        private static readonly Action<TypeConversion, PreviousValue> _previousSourceElementTypeValueSetter = (obj, val) => obj._previousSourceElementTypeValue = val;
        private static readonly Action<TypeConversion, PreviousValue> _previousTargetElementTypeValueSetter = (obj, val) => obj._previousTargetElementTypeValue = val;
        private static readonly Action<TypeConversion, AbstractType> _sourceElementTypeSetter = (obj, val) => obj._sourceElementType = val;
        private static readonly Action<TypeConversion, AbstractType> _targetElementTypeSetter = (obj, val) => obj._targetElementType = val;
        private static readonly Action<TypeConversion, bool> _useImplicitConversionSetter = (obj, val) => obj._useImplicitConversion = val;
        /// <summary>
        /// Property metadata for the six stored properties. It is assigned once in the static
        /// constructor and then used as the key for serialization, merge skipping, update events
        /// and change detection.
        /// </summary>
        public static readonly PropertyMetadata IsListConversionPropertyMetadata;
        public static readonly PropertyMetadata PreviousSourceElementTypeValuePropertyMetadata;
        public static readonly PropertyMetadata PreviousTargetElementTypeValuePropertyMetadata;
        public static readonly PropertyMetadata SourceElementTypePropertyMetadata;
        public static readonly PropertyMetadata TargetElementTypePropertyMetadata;
        public static readonly PropertyMetadata UseImplicitConversionPropertyMetadata;
        /// <summary>
        /// Collection metadata for the two child sequences. It identifies the collection in load,
        /// save, merge ordering and update events.
        /// </summary>
        public static readonly CollectionMetadata AttributesMappingsCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Descriptors wrap the public properties, so generic editors write through the same
        /// setters (and the same undo and notification steps) as code does.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<TypeConversion> IsListConversionPropertyDescriptor;
        public static readonly PropertyDescriptor<TypeConversion, PreviousValue> PreviousSourceElementTypeValuePropertyDescriptor;
        public static readonly PropertyDescriptor<TypeConversion, PreviousValue> PreviousTargetElementTypeValuePropertyDescriptor;
        public static readonly ReferedByNamePropertyDescriptor<TypeConversion, AbstractType> SourceElementTypePropertyDescriptor;
        public static readonly ReferedByNamePropertyDescriptor<TypeConversion, AbstractType> TargetElementTypePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<TypeConversion> UseImplicitConversionPropertyDescriptor;
        // The element types and their previous values as Argument sets its ConcreteParameterType pair, the mappings as a
        // sequence of children, the metadata as every object's.
        static TypeConversion() {
            // chosen: the tree holds no value for this (the two flags, as a plain persisted boolean of the model)
            IsListConversionPropertyMetadata = new PropertyMetadata("IsListConversion", "IsListConversion", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            // Same flag pattern as the IsListConversion entry; both booleans are described
            // identically.
            UseImplicitConversionPropertyMetadata = new PropertyMetadata("UseImplicitConversion", "UseImplicitConversion", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            // The source and target reference entries differ from the boolean ones in one flag,
            // which the previous-value entries below also set.
            SourceElementTypePropertyMetadata = new PropertyMetadata("SourceElementType", "SourceElementType", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            TargetElementTypePropertyMetadata = new PropertyMetadata("TargetElementType", "TargetElementType", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            // The previous-value entries have an empty second name and set one more flag than the
            // reference entries; the two sides are otherwise built the same way.
            PreviousSourceElementTypeValuePropertyMetadata = new PropertyMetadata("PreviousSourceElementTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            PreviousTargetElementTypeValuePropertyMetadata = new PropertyMetadata("PreviousTargetElementTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            // Mappings collection, keyed by CollectionIndex.AttributesMappings and typed by the
            // AttributeMapping kind; AcceptsKindInCollection enforces the same kind.
            AttributesMappingsCollectionMetadata = new CollectionMetadata(CollectionIndex.AttributesMappings, "AttributesMappings", false, false, true, false, false, false, false, null, "All", false, typeof(AttributeMapping.Kind), false, false, false, false, false, false, false, false, false, false);
            // Metadata collection, with a null name and the abstract metadata kind type, so any
            // metadata kind is described by this one entry.
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            // The boolean descriptor's setter calls the IsListConversion property, so an edit
            // through the descriptor runs SetIsListConversion with the PropertyChanged reason.
            IsListConversionPropertyDescriptor = new BooleanPropertyDescriptor<TypeConversion>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsListConversion", "IsListConversion", null, null, false, false, false, false, false, false, false, obj => false, null),
                o => IsListConversionPropertyMetadata, obj => obj.IsListConversion, (obj, val) => obj.IsListConversion = val);
            UseImplicitConversionPropertyDescriptor = new BooleanPropertyDescriptor<TypeConversion>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "UseImplicitConversion", "UseImplicitConversion", null, null, false, false, false, false, false, false, false, obj => false, null),
                o => UseImplicitConversionPropertyMetadata, obj => obj.UseImplicitConversion, (obj, val) => obj.UseImplicitConversion = val);
            // Receives accessors for both the reference and its PreviousValue, so descriptor-level
            // work such as GetValueByPreviousValue and CoerceValueAndKeepPrevious can fall back to
            // the remembered name.
            SourceElementTypePropertyDescriptor = new ReferedByNamePropertyDescriptor<TypeConversion, AbstractType>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "SourceElementType", "SourceElementType", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => SourceElementTypePropertyMetadata, obj => obj.SourceElementType, (obj, val) => obj.SourceElementType = val, obj => obj.PreviousSourceElementTypeValue, (obj, val) => obj.PreviousSourceElementTypeValue = val);
            // Takes SourceElementTypePropertyDescriptor as an argument, so that descriptor must
            // already be assigned above; moving this statement earlier would pass null.
            PreviousSourceElementTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<TypeConversion>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousReferenceValue, "PreviousSourceElementTypeValue", "PreviousSourceElementTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                o => PreviousSourceElementTypeValuePropertyMetadata, obj => obj.PreviousSourceElementTypeValue, SourceElementTypePropertyDescriptor);
            // Same construction as the source reference descriptor, pointing at the target fields.
            TargetElementTypePropertyDescriptor = new ReferedByNamePropertyDescriptor<TypeConversion, AbstractType>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "TargetElementType", "TargetElementType", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => TargetElementTypePropertyMetadata, obj => obj.TargetElementType, (obj, val) => obj.TargetElementType = val, obj => obj.PreviousTargetElementTypeValue, (obj, val) => obj.PreviousTargetElementTypeValue = val);
            // Depends on TargetElementTypePropertyDescriptor having been created on the statement
            // above, for the same reason as the source pair.
            PreviousTargetElementTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<TypeConversion>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousReferenceValue, "PreviousTargetElementTypeValue", "PreviousTargetElementTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                o => PreviousTargetElementTypeValuePropertyMetadata, obj => obj.PreviousTargetElementTypeValue, TargetElementTypePropertyDescriptor);
        }
        /// <summary>
        /// The two flags are recomputed by Refresh from TypeConversionInfo and read by Validate;
        /// IsListConversion mirrors whether the source was a record list.
        /// </summary>
        private bool _isListConversion;
        private bool _useImplicitConversion;
        /// <summary>
        /// The element types are kept as live references; while one is set, this object is
        /// registered as a referer on it (see the setters).
        /// </summary>
        private AbstractType _sourceElementType;
        /// <summary>
        /// Holds the name of a type that could not be bound, so Rebind or InnerRefreshState can
        /// reattach it later. It is cleared whenever the matching reference gets a non-null value.
        /// </summary>
        private PreviousValue _previousSourceElementTypeValue;
        private AbstractType _targetElementType;
        private PreviousValue _previousTargetElementTypeValue;
        /// <summary>
        /// Starts as the shared empty sequence. A real sequence replaces it on the first AddChild
        /// (through Collections.Initialize) or on InitializeCollectionDuringLoad, so code must not
        /// cache the reference across those calls.
        /// </summary>
        private ISSSequence<AttributeMapping> _attributesMappings = Collections.EmptySequence<AttributeMapping>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Per-instance cache of the full descriptor list, filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every TypeConversion. They are built lazily on first use and
        /// never rebuilt.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Kind singleton: it tells the model framework the tag name, how to create instances
        /// during load and merge, which parents are legal, and which properties and child
        /// collections exist.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind {
            public override String TagName { get { return "TypeConversion"; } }
            public override string DisplayName { get { return "TypeConversion"; } }

            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Loader and merge both use the key constructor, which skips OnAfterInit. Field values
            /// arrive afterwards through LoadPropertyAttributes or the merge methods.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new TypeConversion(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new TypeConversion(key);
            }

            /// <summary>
            /// Only an Assignment, Argument or SendEmail parent is allowed, and only if the base
            /// check passes. This matches the three typed public constructors.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) &&
                    (parentKind == AbstractObjectKind<Assignment.Kind>.Instance || parentKind == AbstractObjectKind<Argument.Kind>.Instance || parentKind == AbstractNodeKind<NRNodes.SendEmail.Kind>.Instance);
            }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.TypeConversion; } }

            /// <summary>
            /// Only the four user-facing properties are listed; the two PreviousValue properties
            /// appear in Properties and GetPropertyByName but not here.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsListConversionPropertyDescriptor, IsListConversionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseImplicitConversionPropertyDescriptor, UseImplicitConversionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SourceElementTypePropertyDescriptor, SourceElementTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetElementTypePropertyDescriptor, TargetElementTypePropertyMetadata);
                }
            }

            /// <summary>
            /// A TypeConversion exposes no runtime properties, so this is always empty.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<Triplet<String, bool, String>>();
                }
            }

            /// <summary>
            /// Lists the mappings before the metadata, the same order InnerLoadChildren and
            /// SaveChildren use.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return AttributesMappingsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// No group is used for the intermediate-object display, and GroupIsPartOfName is
            /// false, so names are not prefixed.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) {
                return null;
            }

            bool IIntermediateObjectKind.GroupIsPartOfName {
                get {
                    return false;
                }
            }
        }

        /// <summary>
        /// Both kind accessors return the same singleton, so comparisons against
        /// AbstractObjectKind&lt;Kind&gt;.Instance hold for either view.
        /// </summary>
        public override sealed AbstractObjectKind AbstractObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }

        #region Properties
        // Field+Property IsListConversion of type System.Boolean.Boolean
        private void SetIsListConversion(bool value, SetReason reason) {
            // The equality check comes first, so assigning the current value creates no undo
            // record and raises no update. CreateChangeField is called before the assignment so
            // that it can still read the old value.
            if (_isListConversion != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _isListConversionGetter, _isListConversionSetter, IsListConversionPropertyDescriptor.PropertyCSharpType);
                    _isListConversion = value;
                    // The update is raised while the write lock is still held, so listeners see
                    // the new value before any other writer can change it.
                    OnPropertyUpdate(IsListConversionPropertyMetadata);
                } finally {
                    // The finally block releases the lock even if change recording or a listener
                    // throws; otherwise the object would stay locked.
                    ExitWriteLock();
                }
            }
        }

        public bool IsListConversion {
            get { return _isListConversion; }
            // Public writes always use PropertyChanged; only merge passes SetReason.Merge, by
            // calling SetIsListConversion directly.
            set { SetIsListConversion(value, SetReason.PropertyChanged); }
        }
        // Field+Property UseImplicitConversion of type System.Boolean.Boolean
        private void SetUseImplicitConversion(bool value, SetReason reason) {
            // Same pattern as SetIsListConversion: a no-op on an equal value, otherwise an undo
            // record, the assignment and an update under the lock.
            if (_useImplicitConversion != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _useImplicitConversionGetter, _useImplicitConversionSetter, UseImplicitConversionPropertyDescriptor.PropertyCSharpType);
                    _useImplicitConversion = value;
                    OnPropertyUpdate(UseImplicitConversionPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public bool UseImplicitConversion {
            get { return _useImplicitConversion; }
            set { SetUseImplicitConversion(value, SetReason.PropertyChanged); }
        }
        // Field+Property SourceElementType of type ServiceStudio.Model.AbstractType?
        private void SetSourceElementType(AbstractType value, SetReason reason) {
            // Reference equality decides whether anything changes; assigning the same type object
            // again does nothing, not even clear a remembered name.
            if (_sourceElementType != value) {
                EnterWriteLock();
                try {
                    // The old value is captured before the overwrite, because it is needed
                    // afterwards both to drop this object from its referers and to build a
                    // PreviousValue.
                    AbstractType previousValue = _sourceElementType;
                    Operations.CreateChangeField(this, _sourceElementTypeGetter, _sourceElementTypeSetter, SourceElementTypePropertyDescriptor.PropertyCSharpType);
                    _sourceElementType = value;
                    if (_sourceElementType != null) {
                        // The new type gains this object as a referer and then the old one loses
                        // it, so each type's referer list names exactly the conversions that point
                        // at it.
                        _sourceElementType.AddReferer(this);
                    }
                    if (previousValue != null) {
                        previousValue.RemoveReferer(this);
                    }
                    // A name is remembered only when the reference is cleared by ReplaceReferences
                    // on a live object. For example, if type Customer is replaced by an object
                    // that is not an AbstractType, SourceElementType becomes null and
                    // PreviousSourceElementTypeValue stores Customer. Clearing through the public
                    // setter leaves any existing previous value as it is.
                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie) {
                            IReferedByName previousValueReference = previousValue;
                            PreviousSourceElementTypeValue = new PreviousValue(this, previousValueReference);
                        }
                    } else {
                        // Any non-null assignment drops the remembered name, because the reference
                        // is bound again; this runs through the PreviousValue setter and its
                        // registry step.
                        PreviousSourceElementTypeValue = null;
                    }
                    OnPropertyUpdate(SourceElementTypePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public AbstractType SourceElementType {
            get { return _sourceElementType; }
            set { SetSourceElementType(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Like the other setters, this skips equal values. In addition, it unregisters the old
        /// PreviousValue from the owner module before the change and registers the new one
        /// afterwards, so the module's named-reference registry always matches the field.
        /// </summary>
        private void SetPreviousSourceElementTypeValue(PreviousValue value, SetReason reason) {
            if (_previousSourceElementTypeValue != value) {
                EnterWriteLock();
                try {
                    if (_previousSourceElementTypeValue != null) {
                        // Unregistering happens before CreateChangeField and the assignment, while
                        // the field still holds the old PreviousValue object that was registered.
                        OwnerESpace.UnregisterNamedReference(this, _previousSourceElementTypeValue);
                    }
                    Operations.CreateChangeField(this, _previousSourceElementTypeValueGetter, _previousSourceElementTypeValueSetter, PreviousSourceElementTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousSourceElementTypeValue = value;
                    if (_previousSourceElementTypeValue != null) {
                        // Null values are not registered, so clearing the field only removes the
                        // old registration.
                        OwnerESpace.RegisterNamedReference(this, _previousSourceElementTypeValue);
                    }
                    OnPropertyUpdate(PreviousSourceElementTypeValuePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // For reference properties, we also need a PreviousValue property (set to null by default), that enables storing a previous value of this reference.
        // This allows us to "remember" bindings, which is required for...
        // * ...backwards compatibility, where we must store references with readable names to different ESpaces, that may not be loaded in Service Studio.
        // * ...Intermediate references, where we can't afford to enumerate through all available objects to find a specific one, so we just store its name
        //      as a PreviousValue and do a lookup on that.
        public PreviousValue PreviousSourceElementTypeValue {
            get { return _previousSourceElementTypeValue; }
            // The private setter means only this class changes the remembered name: the reference
            // setter, Rebind, merge and InnerRefreshState.
            private set { SetPreviousSourceElementTypeValue(value, SetReason.PropertyChanged); }
        }
        // Field+Property TargetElementType of type ServiceStudio.Model.AbstractType?
        private void SetTargetElementType(AbstractType value, SetReason reason) {
            // Mirrors SetSourceElementType for the target: referer bookkeeping, a name remembered
            // only for ReferenceReplaced on a live object, and the name cleared on any non-null
            // value.
            if (_targetElementType != value) {
                EnterWriteLock();
                try {
                    AbstractType previousValue = _targetElementType;
                    Operations.CreateChangeField(this, _targetElementTypeGetter, _targetElementTypeSetter, TargetElementTypePropertyDescriptor.PropertyCSharpType);
                    _targetElementType = value;
                    if (_targetElementType != null) {
                        _targetElementType.AddReferer(this);
                    }
                    if (previousValue != null) {
                        previousValue.RemoveReferer(this);
                    }
                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie) {
                            IReferedByName previousValueReference = previousValue;
                            PreviousTargetElementTypeValue = new PreviousValue(this, previousValueReference);
                        }
                    } else {
                        PreviousTargetElementTypeValue = null;
                    }
                    OnPropertyUpdate(TargetElementTypePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public AbstractType TargetElementType {
            get { return _targetElementType; }
            set { SetTargetElementType(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Mirrors SetPreviousSourceElementTypeValue: unregister the old value, record the change,
        /// assign, then register the new non-null value with the owner module.
        /// </summary>
        private void SetPreviousTargetElementTypeValue(PreviousValue value, SetReason reason) {
            if (_previousTargetElementTypeValue != value) {
                EnterWriteLock();
                try {
                    if (_previousTargetElementTypeValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousTargetElementTypeValue);
                    }
                    Operations.CreateChangeField(this, _previousTargetElementTypeValueGetter, _previousTargetElementTypeValueSetter, PreviousTargetElementTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousTargetElementTypeValue = value;
                    if (_previousTargetElementTypeValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousTargetElementTypeValue);
                    }
                    OnPropertyUpdate(PreviousTargetElementTypeValuePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        // For reference properties, we also need a PreviousValue property (set to null by default), that enables storing a previous value of this reference.
        // This allows us to "remember" bindings, which is required for...
        // * ...backwards compatibility, where we must store references with readable names to different ESpaces, that may not be loaded in Service Studio.
        // * ...Intermediate references, where we can't afford to enumerate through all available objects to find a specific one, so we just store its name
        //      as a PreviousValue and do a lookup on that.
        public PreviousValue PreviousTargetElementTypeValue {
            get { return _previousTargetElementTypeValue; }
            private set { SetPreviousTargetElementTypeValue(value, SetReason.PropertyChanged); }
        }
        #endregion Properties

        /// <summary>
        /// Conversions are never shown as their own entries in merge.
        /// </summary>
        public override bool IsUserVisibleInMerge {
            get {
                return false;
            }
        }

        /// <summary>
        /// The cast assumes the parent implements IParent&lt;TypeConversion&gt;, which holds for
        /// the three allowed parent kinds; any other parent throws InvalidCastException.
        /// </summary>
        public IParent<TypeConversion> Parent { get { return (IParent<TypeConversion>)GetParent(); } }

        /// <summary>
        /// Double dispatch: the action receives both the typed parent and this object.
        /// </summary>
        public override sealed void Execute(ParentDependentAction action) {
            action.Execute(Parent, this);
        }

        [DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        // properties
        public override IEnumerable<PropertyDescriptor> Properties {
            // Built on first access by appending the six descriptors to base.Properties and
            // freezing the result with ToArray. Later changes to base.Properties are therefore not
            // seen by this instance.
            get {
                if (properties == null)
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                                                                                     IsListConversionPropertyDescriptor, UseImplicitConversionPropertyDescriptor, SourceElementTypePropertyDescriptor, PreviousSourceElementTypeValuePropertyDescriptor, TargetElementTypePropertyDescriptor, PreviousTargetElementTypeValuePropertyDescriptor, }).ToArray();
                return properties;
            }
        }

        /// <summary>
        /// An ordinal name lookup over the six local descriptors, including both PreviousValue
        /// ones; any other name is resolved by the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == IsListConversionPropertyDescriptor.Name)
                return IsListConversionPropertyDescriptor;
            if (name == UseImplicitConversionPropertyDescriptor.Name)
                return UseImplicitConversionPropertyDescriptor;
            if (name == SourceElementTypePropertyDescriptor.Name)
                return SourceElementTypePropertyDescriptor;
            if (name == PreviousSourceElementTypeValuePropertyDescriptor.Name)
                return PreviousSourceElementTypeValuePropertyDescriptor;
            if (name == TargetElementTypePropertyDescriptor.Name)
                return TargetElementTypePropertyDescriptor;
            if (name == PreviousTargetElementTypeValuePropertyDescriptor.Name)
                return PreviousTargetElementTypeValuePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Source and target element types are both mandatory, so a conversion with either
        /// reference unset produces a verification message from the descriptor.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            SourceElementTypePropertyDescriptor.ValidateMandatory(this, addMessage);
            TargetElementTypePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// Answers for the type parameter: IIntermediateObject yields both collections,
        /// IObjectWithMetadata yields only the mappings, and any other type yields nothing after
        /// the selector check.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return AttributesMappingsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return AttributesMappingsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gives the same answers as the non-direct version, since neither collection nests other
        /// conversions.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return AttributesMappingsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return AttributesMappingsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #region Children

        // Children AttributesMappings of type ServiceStudio.Model.AttributeMapping*.AttributeMapping*
        public ISSSequence<AttributeMapping> AttributesMappings {
            // The private setter records an undo change before replacing the whole sequence
            // object. AddChild uses it when Collections.Initialize swaps the shared empty sequence
            // for a real one.
            get { return _attributesMappings; }
            private set {
                if (_attributesMappings != value) {
                    // No OnCollectionUpdate is raised here; callers that change the contents raise
                    // their own events.
                    Operations.CreateChangeField(this, _attributesMappingsGetter, _attributesMappingsSetter);
                    _attributesMappings = value;
                }
            }
        }
        // Children Metadata of type ServiceStudio.Model.AbstractMetadata*.AbstractMetadata*
        public ISSSequence<AbstractMetadata> Metadata {
            get { return _metadata; }
            private set {
                if (_metadata != value) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        /// <summary>
        /// During merge, each local sequence is reordered to the foreign object's order unless
        /// merge skips that collection. ChildMoved is raised only when MergeOrderWith reports that
        /// the order actually changed.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            var foreignObject = (TypeConversion)Match.ForeignObject;
            // Checks if the field 'AttributesMappings' in the foreign object equals the field 'AttributesMappings' in this object,
            // ignoring the location of new objects:
            if (!Match.SkipProperty(CollectionIndex.AttributesMappings) &&
                AttributesMappings != null) {
                // The null test above guards the call; the sequences are initialised to empty
                // sequences, not null, by every constructor.
                if (AttributesMappings.MergeOrderWith(foreignObject.AttributesMappings)) {
                    OnCollectionUpdate(AttributesMappingsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            // Checks if the field 'Metadata' in the foreign object equals the field 'Metadata' in this object,
            // ignoring the location of new objects:
            if (!Match.SkipProperty(CollectionIndex.Metadata) &&
                Metadata != null) {
                if (Metadata.MergeOrderWith(foreignObject.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
        /// <summary>
        /// Includes the base TextResources collection ahead of the two own collections;
        /// Kind.Children lists only the own two.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return AttributesMappingsCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }
        // adding and removing elements
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            // Each own collection accepts only its own kind and only if that kind also passes
            // IsAllowedIn for this parent; other indexes go to the base class.
            switch (collectionIndex) {
                case CollectionIndex.AttributesMappings:
                    return childKind == AbstractObjectKind<AttributeMapping.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        /// <summary>
        /// Returns the field itself, which may still be the shared empty sequence. The
        /// skipUnloadedObjects flag only matters for base collections.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case CollectionIndex.AttributesMappings:
                    return _attributesMappings;
                case CollectionIndex.Metadata:
                    return _metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
        // this method is called when we are about to load a batch of children...
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            // Called before a batch of children is loaded, with the expected count as capacity, so
            // the sequence is allocated once at the right size.
            switch (collectionIndex) {
                case CollectionIndex.AttributesMappings:
                    // a TypeConversion's collections are also read only, but we still allow deserializing things that
                    // are part of the system structure (this is needed for backwards compatibility)
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_attributesMappings.IsReadOnly);
                    } else {
                        DebugExtensions.MustBeTrue(_attributesMappings.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // An empty sequence is simply replaced by a new one of the requested capacity,
                    // and nothing is copied.
                    if (_attributesMappings.IsEmpty()) {
                        // we don't bother clearing... it's enough to replace it with a new collection!
                        _attributesMappings = this.CreateSSSequence<AttributeMapping>(AttributesMappingsCollectionMetadata,
                                                                                       capacity);
                    } else {
                        // Existing entries must all come from the system structure. The new
                        // sequence is sized for both sets; for example, 2 existing mappings and
                        // capacity 5 give room for 7, with the 2 copied first so loaded ones
                        // follow them.
                        DebugExtensions.MustBeTrue(_attributesMappings.All(x => x.FromSystemStructure));
                        // create a new list with some extra space, copy the current values and replace it...
                        var previousValues = _attributesMappings;
                        _attributesMappings = this.CreateSSSequence<AttributeMapping>(AttributesMappingsCollectionMetadata,
                                                                                       capacity + previousValues.Count);
                        _attributesMappings.AddAll(previousValues);
                    }
                    break;
                case CollectionIndex.Metadata:
                    // a TypeConversion's collections are also read only, but we still allow deserializing things that
                    // are part of the system structure (this is needed for backwards compatibility)
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    } else {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // Same handling as the mappings case: assert read-only (or allowed system
                    // content), then replace an empty sequence, or re-create a larger one with the
                    // existing system entries copied first.
                    if (_metadata.IsEmpty()) {
                        // we don't bother clearing... it's enough to replace it with a new collection!
                        _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata,
                                                                                       capacity);
                    } else {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        // create a new list with some extra space, copy the current values and replace it...
                        var previousValues = _metadata;
                        _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata,
                                                                                       capacity + previousValues.Count);
                        _metadata.AddAll(previousValues);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }
        /// <summary>
        /// Reads through the public properties, which are never null because every constructor
        /// installs at least an empty sequence.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.AttributesMappings:
                    return AttributesMappings.IsEmpty();
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
        // IParent Implementation for children AttributesMappings

        void IParent<AttributeMapping>.AddChild(AttributeMapping child, bool isLazyLoading) {
            // Initializing and adding both run inside the module's scope-cache wrapper, so the
            // sequence swap and the insertion happen as one model change. AndCheckResult asserts
            // that Add returned true.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                AttributesMappings = Collections.Initialize(AttributesMappings, this, AttributesMappingsCollectionMetadata, null);
                DebugExtensions.AndCheckResult(AttributesMappings.Add((child)));
            });

            // OnAfterChildAdded runs before the collection event here, while RemoveChild raises
            // the collection event first and then calls OnAfterChildRemoved.
            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributesMappingsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AttributeMapping>.RemoveChild(AttributeMapping child) {
            // The index is looked up (and asserted found) before removal, because
            // OnAfterChildRemoved needs the position the child occupied.
            int indexInParent = AttributesMappings.IndexOf((child)).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate { AttributesMappings.RemoveAt(indexInParent); });

            // The collection update comes after RemoveAt, so listeners see the sequence without
            // the child.
            OnCollectionUpdate(AttributesMappingsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AttributeMapping>.OnChildUpdate(AttributeMapping child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // A change inside a mapping is reported as ChildUpdated on the mappings collection,
            // passing along the original change metadata and owner so that listeners can trace it.
            OnCollectionUpdate(AttributesMappingsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AttributeMapping>.GetChildCollectionMetadata(AttributeMapping child) {
            return AttributesMappingsCollectionMetadata;
        }

        ISSCollection<AttributeMapping> IParent<AttributeMapping>.GetChildCollection(AttributeMapping child) {
            return AttributesMappings;
        }
        // IParent Implementation for children Metadata

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            // Same steps as the mappings AddChild, applied to the metadata sequence.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata, null);
                DebugExtensions.AndCheckResult(Metadata.Add((child)));
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            int indexInParent = Metadata.IndexOf((child)).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate { Metadata.RemoveAt(indexInParent); });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        // returns the collection that corresponds to this child
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // The AttributeMapping kind maps to the mappings collection and any metadata kind to
            // the metadata collection; other kinds are resolved by the base class.
            if (kind == AbstractObjectKind<AttributeMapping.Kind>.Instance) return TypeConversion.AttributesMappingsCollectionMetadata;
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion children
        #region Serialization
        // constructors

        public TypeConversion(Assignment parent)
            : this((IParent<TypeConversion>)parent) {
        }

        /// <summary>
        /// The typed constructors limit callers at compile time to the parent kinds that
        /// Kind.IsAllowedInKind accepts, then delegate to the IParent overload.
        /// </summary>
        public TypeConversion(Argument parent)
            : this((IParent<TypeConversion>)parent) {
        }

        public TypeConversion(NRNodes.SendEmail parent)
            : this((IParent<TypeConversion>)parent) {
        }

        /// <summary>
        /// Used for conversions created in the model, as the static Refresh does. OnAfterInit runs
        /// under the write lock after the empty sequences are installed.
        /// </summary>
        public TypeConversion(IParent<TypeConversion> parent) : base(parent.AsAbstractObject)
        {
            _attributesMappings = Collections.EmptySequence<AttributeMapping>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The lock is taken in the constructor so that initialization logic cannot interleave
            // with other writers on this object.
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
        /// Only the Kind factories call this. OnAfterInit is not run, and all fields stay at their
        /// defaults until the loader or merge fills them.
        /// </summary>
        private TypeConversion(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            _attributesMappings = Collections.EmptySequence<AttributeMapping>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Undo deserialization reads the fields in the exact order Serialize writes them: two
        /// booleans, source, its previous value, target, its previous value, mappings, metadata.
        /// Reordering either side would put values into the wrong fields.
        /// </summary>
        public TypeConversion(IUndoDeserializer reader) : base(reader) {
            _attributesMappings = Collections.EmptySequence<AttributeMapping>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _isListConversion);
            reader.Read(out _useImplicitConversion);
            reader.Read(out _sourceElementType);
            reader.Read(out _previousSourceElementTypeValue);
            reader.Read(out _targetElementType);
            reader.Read(out _previousTargetElementTypeValue);
            // A null sequence read back is replaced by an empty sequence, keeping the rule that
            // the collection properties never return null.
            reader.Read(out _attributesMappings);
            if (_attributesMappings == null) {
                _attributesMappings = Collections.EmptySequence<AttributeMapping>();
            }
            reader.Read(out _metadata);
            if (_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Base fields go first, then each own field in the same order the undo constructor reads
        /// them. Each field is guarded by ShouldSerialize on its metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(IsListConversionPropertyMetadata)) {
                writer.Write(_isListConversion);
            }
            if (writer.ShouldSerialize(UseImplicitConversionPropertyMetadata)) {
                writer.Write(_useImplicitConversion);
            }
            if (writer.ShouldSerialize(SourceElementTypePropertyMetadata)) {
                writer.Write(_sourceElementType);
            }
            if (writer.ShouldSerialize(PreviousSourceElementTypeValuePropertyMetadata)) {
                writer.Write(_previousSourceElementTypeValue);
            }
            if (writer.ShouldSerialize(TargetElementTypePropertyMetadata)) {
                writer.Write(_targetElementType);
            }
            if (writer.ShouldSerialize(PreviousTargetElementTypeValuePropertyMetadata)) {
                writer.Write(_previousTargetElementTypeValue);
            }
            if (writer.ShouldSerialize(AttributesMappingsCollectionMetadata)) {
                writer.Write(AttributesMappings);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
        }

        // load the values of the attributes for the object.
        // loader may have this properties: IsListConversion UseImplicitConversion SourceElementType PreviousSourceElementTypeValue TargetElementType PreviousTargetElementTypeValue
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            // The fields are written directly instead of through the setters, so the setters' undo
            // records, referer bookkeeping, PreviousValue registration and update events do not
            // run here. InnerRefreshState later resolves remembered names.
            base.LoadPropertyAttributes(loader);
            _isListConversion = loader.GetBoolean(IsListConversionPropertyMetadata);
            _useImplicitConversion = loader.GetBoolean(UseImplicitConversionPropertyMetadata);
            _sourceElementType = loader.LoadReference<AbstractType>(this, SourceElementTypePropertyMetadata);
            _previousSourceElementTypeValue = loader.GetPreviousValue(PreviousSourceElementTypeValuePropertyMetadata);
            _targetElementType = loader.LoadReference<AbstractType>(this, TargetElementTypePropertyMetadata);
            _previousTargetElementTypeValue = loader.GetPreviousValue(PreviousTargetElementTypeValuePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, IsListConversionPropertyMetadata)) {
                saver.AddAttribute(IsListConversionPropertyMetadata, _isListConversion);
            }
            if (saver.ShouldSave(this, UseImplicitConversionPropertyMetadata)) {
                saver.AddAttribute(UseImplicitConversionPropertyMetadata, _useImplicitConversion);
            }
            if (saver.ShouldSave(this, SourceElementTypePropertyMetadata)) {
                saver.SaveReference(this, SourceElementTypePropertyMetadata, PreviousSourceElementTypeValuePropertyMetadata, _sourceElementType == null ? null : _sourceElementType);
            }
            // A remembered name is saved only while the reference is unbound, so the file never
            // carries a stored name next to a bound reference for the same property.
            if (saver.ShouldSave(this, PreviousSourceElementTypeValuePropertyMetadata) && _previousSourceElementTypeValue != null && _sourceElementType == null) {
                saver.AddAttribute(PreviousSourceElementTypeValuePropertyMetadata, _previousSourceElementTypeValue);
            }
            if (saver.ShouldSave(this, TargetElementTypePropertyMetadata)) {
                saver.SaveReference(this, TargetElementTypePropertyMetadata, PreviousTargetElementTypeValuePropertyMetadata, _targetElementType == null ? null : _targetElementType);
            }
            if (saver.ShouldSave(this, PreviousTargetElementTypeValuePropertyMetadata) && _previousTargetElementTypeValue != null && _targetElementType == null) {
                saver.AddAttribute(PreviousTargetElementTypeValuePropertyMetadata, _previousTargetElementTypeValue);
            }
        }
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            // Mappings load before metadata, the same order SaveChildren and Kind.Children use.
            if (loader.ShouldLoad(AttributesMappingsCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.AttributesMappings);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, AttributesMappingsCollectionMetadata)) {
                // The current count is passed along with the sequence, so the saver knows how many
                // children to write.
                saver.SaveChildren(this, AttributesMappingsCollectionMetadata, AttributesMappings, AttributesMappings.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        #endregion Serialization
        #region References

        /// <summary>
        /// When an object this conversion points to is replaced, the new object is cast to
        /// AbstractType; a non-type or null yields null. The ReferenceReplaced reason then makes
        /// the setter remember the old name instead of silently losing the binding.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);
            if (_sourceElementType != null && previousObject == _sourceElementType) {
                // The "as" cast means a replacement of another kind unbinds the reference instead
                // of throwing.
                AbstractType newValue = newObject as AbstractType;
                SetSourceElementType(newValue, SetReason.ReferenceReplaced);
            }
            if (_targetElementType != null && previousObject == _targetElementType) {
                AbstractType newValue = newObject as AbstractType;
                SetTargetElementType(newValue, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            // Asserts that change tracking is off, because the fields are cleared directly,
            // without undo records, referer updates or a remembered name.
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_sourceElementType != null && previousObject == _sourceElementType) {
                _sourceElementType = null;
            }
            if (_targetElementType != null && previousObject == _targetElementType) {
                _targetElementType = null;
            }
        }

        /// <summary>
        /// Yields the base references first and then each non-null element type; unset references
        /// are not reported.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (AbstractObject abstractObject in base.ReferedObjects) {
                    yield return abstractObject;
                }
                if (_sourceElementType != null) {
                    yield return _sourceElementType;
                }
                if (_targetElementType != null) {
                    yield return _targetElementType;
                }
            }
        }

        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
            // Starts true, so an object that matches neither remembered name reports success; each
            // side that matches by name but cannot bind turns the result false.
            bool newNameMatches = true;
            string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string newName = renamedObj.AsAbstractObject.Name;
            // The renamed object's new name is compared case-insensitively with the stored name.
            // Example: stored "Order" and a type now named "order", with the same
            // name-used-in-reference, which the descriptor accepts, becomes SourceElementType and
            // the stored name is cleared.
            if (PreviousSourceElementTypeValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousSourceElementTypeValue.PreviousName)) {
                AbstractType concreteObj = renamedObj as AbstractType;
                if (concreteObj == null) {
                    newNameMatches = false;
                } else {
                    // Binding also needs the name-used-in-reference to match the one stored, plus
                    // both descriptor checks; a same-named type reached through a different
                    // reference path stays unbound.
                    if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousSourceElementTypeValue.PreviousNameUsedInReference) && SourceElementTypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceElementTypePropertyDescriptor, renamedObj)) {
                        SourceElementType = concreteObj;
                        PreviousSourceElementTypeValue = null;
                    } else {
                        newNameMatches = false;
                    }
                }
            }
            // Same test for the target side. One renamed object can bind both sides when both
            // stored names match it.
            if (PreviousTargetElementTypeValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousTargetElementTypeValue.PreviousName)) {
                AbstractType concreteObj = renamedObj as AbstractType;
                if (concreteObj == null) {
                    newNameMatches = false;
                } else {
                    if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousTargetElementTypeValue.PreviousNameUsedInReference) && TargetElementTypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TargetElementTypePropertyDescriptor, renamedObj)) {
                        TargetElementType = concreteObj;
                        PreviousTargetElementTypeValue = null;
                    } else {
                        newNameMatches = false;
                    }
                }
            }
            // A false result tells the caller that a name matched but the object could not be
            // bound to at least one side.
            return newNameMatches;
        }

        /// <summary>
        /// Lists the stored names of whichever sides are unbound, in source-then-target order; an
        /// empty result means both are bound or were never named.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
            get {
                if (PreviousSourceElementTypeValue != null) yield return PreviousSourceElementTypeValue.PreviousName;
                if (PreviousTargetElementTypeValue != null) yield return PreviousTargetElementTypeValue.PreviousName;
            }
        }
        #endregion

        #region Merge
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            // After merge has set fields directly, this raises an update for each own property
            // that merge reports as set, so listeners catch up.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(IsListConversionPropertyMetadata)) OnPropertyUpdate(IsListConversionPropertyMetadata);
            if (wasSet(UseImplicitConversionPropertyMetadata)) OnPropertyUpdate(UseImplicitConversionPropertyMetadata);
            if (wasSet(SourceElementTypePropertyMetadata)) OnPropertyUpdate(SourceElementTypePropertyMetadata);
            if (wasSet(PreviousSourceElementTypeValuePropertyMetadata)) OnPropertyUpdate(PreviousSourceElementTypeValuePropertyMetadata);
            if (wasSet(TargetElementTypePropertyMetadata)) OnPropertyUpdate(TargetElementTypePropertyMetadata);
            if (wasSet(PreviousTargetElementTypeValuePropertyMetadata)) OnPropertyUpdate(PreviousTargetElementTypeValuePropertyMetadata);
        }

        /// <summary>
        /// PreviousValue fields merge first, then the booleans, then the references. A reference
        /// step can therefore overwrite the PreviousValue copied from the foreign object, either
        /// with a name built here or with null when a binding succeeds.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (TypeConversion)Match.ForeignObject;
            // Checks if the field 'PreviousSourceElementTypeValue' in the foreign object equals the field 'PreviousSourceElementTypeValue' in this object,
            // ignoring the location of new objects:
            if (Match.SkipProperty(PreviousSourceElementTypeValuePropertyMetadata)) {
                // Skipped properties are collected for the caller instead of merged.
                skippedProperties.Add(PreviousSourceElementTypeValuePropertyMetadata);
            } else {
                SetPreviousSourceElementTypeValue(foreignObject.PreviousSourceElementTypeValue, SetReason.Merge);
            }
            // Checks if the field 'PreviousTargetElementTypeValue' in the foreign object equals the field 'PreviousTargetElementTypeValue' in this object,
            // ignoring the location of new objects:
            if (Match.SkipProperty(PreviousTargetElementTypeValuePropertyMetadata)) {
                skippedProperties.Add(PreviousTargetElementTypeValuePropertyMetadata);
            } else {
                SetPreviousTargetElementTypeValue(foreignObject.PreviousTargetElementTypeValue, SetReason.Merge);
            }
            // Checks if the field 'IsListConversion' in the foreign object equals the field 'IsListConversion' in this object,
            // ignoring the location of new objects:
            if (Match.SkipProperty(IsListConversionPropertyMetadata)) {
                skippedProperties.Add(IsListConversionPropertyMetadata);
            } else {
                SetIsListConversion(foreignObject.IsListConversion, SetReason.Merge);
            }
            // Checks if the field 'UseImplicitConversion' in the foreign object equals the field 'UseImplicitConversion' in this object,
            // ignoring the location of new objects:
            if (Match.SkipProperty(UseImplicitConversionPropertyMetadata)) {
                skippedProperties.Add(UseImplicitConversionPropertyMetadata);
            } else {
                SetUseImplicitConversion(foreignObject.UseImplicitConversion, SetReason.Merge);
            }
            // Checks if the field 'SourceElementType' in the foreign object equals the field 'SourceElementType' in this object,
            // ignoring the location of new objects:
            if (Match.SkipProperty(SourceElementTypePropertyMetadata)) {
                skippedProperties.Add(SourceElementTypePropertyMetadata);
            } else {
                {
                    // The foreign type is translated to its local match; a match that is a zombie
                    // counts as no match.
                    AbstractType foreignValue = foreignObject.SourceElementType;
                    // MatchTree.ForeignToLocal maps the foreign object to its local counterpart in
                    // the merge tree; a null foreign value skips the lookup.
                    AbstractType localValue = foreignValue == null ? null : (AbstractType)MatchTree.ForeignToLocal(foreignValue);
                    if (localValue != null && localValue.IsZombie) localValue = null;
                    // With a foreign type but no usable local one, the foreign type's name is
                    // remembered first. The setter, called next with null and the Merge reason,
                    // does not clear it, so InnerRefreshState can try to resolve the name later.
                    if (localValue == null && foreignValue != null) {
                        IReferedByName foreignValueReference = foreignValue;
                        PreviousSourceElementTypeValue = new PreviousValue(this, foreignValueReference);
                    }
                    // When a local type was found, the setter's non-null branch clears any
                    // remembered name, including one merged just above.
                    SetSourceElementType(localValue, SetReason.Merge);
                }
            }
            // Checks if the field 'TargetElementType' in the foreign object equals the field 'TargetElementType' in this object,
            // ignoring the location of new objects:
            if (Match.SkipProperty(TargetElementTypePropertyMetadata)) {
                skippedProperties.Add(TargetElementTypePropertyMetadata);
            } else {
                {
                    AbstractType foreignValue = foreignObject.TargetElementType;
                    AbstractType localValue = foreignValue == null ? null : (AbstractType)MatchTree.ForeignToLocal(foreignValue);
                    if (localValue != null && localValue.IsZombie) localValue = null;
                    if (localValue == null && foreignValue != null) {
                        IReferedByName foreignValueReference = foreignValue;
                        PreviousTargetElementTypeValue = new PreviousValue(this, foreignValueReference);
                    }
                    SetTargetElementType(localValue, SetReason.Merge);
                }
            }
        }

        #endregion Merge

        #region Scope entries

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            // Each call wraps this conversion in a new scope entry under the given parent and
            // context.
            return new TypeConversionScopeEntry(parent, context, this);
        }

        class TypeConversionScopeEntry : AbstractObjectScopeEntry {
            TypeConversion Owner { get { return (TypeConversion)OwnerObject; } }

            public TypeConversionScopeEntry(ScopeEntry parent, AbstractObject context, TypeConversion owner) : base(parent, context, owner) {
            }
        }
        #endregion

        #region Scope caches

        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            // The top-level scope cache adds no entries beyond the base ones; AddEntries only
            // calls the base.
            return new TypeConversionScopeCache(this);
        }
        class TypeConversionScopeCache : AbstractObjectScopeCache {
            TypeConversion Owner { get { return (TypeConversion)owner; } }

            public TypeConversionScopeCache(TypeConversion owner) : base(owner) {
            }

            /// <summary>
            /// Nothing specific to conversions is added to scope.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        #endregion scope caches

        #region RefreshState
        /// <summary>
        /// After import or merge, remembered names are resolved in this order: a valid bound
        /// reference wins and the name is dropped; otherwise the descriptor looks the name up; if
        /// that fails, the name is registered with the module so that a later object can bind it.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                // Zombie conversions are left alone, since they must not be changed.
                if (PreviousSourceElementTypeValue != null && !IsZombie) {
                    // A bound reference that the descriptor still accepts makes the stored name
                    // redundant, so it is discarded.
                    if (SourceElementType != null && SourceElementTypePropertyDescriptor.IsValid(this, SourceElementType)) {
                        PreviousSourceElementTypeValue = null;
                    } else {
                        // The looked-up type goes through the public setter. A non-null result
                        // already clears the stored name there, and a null result leaves it in
                        // place.
                        SourceElementType = SourceElementTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceElementTypeValue);
                        if (SourceElementType == null) {
                            // Loading assigns the field without the setter's registration step, so
                            // an unresolved name is registered here with the module.
                            OwnerESpace.RegisterNamedReference(this, PreviousSourceElementTypeValue);
                        } else {
                            PreviousSourceElementTypeValue = null;
                        }
                    }
                }
                if (PreviousTargetElementTypeValue != null && !IsZombie) {
                    if (TargetElementType != null && TargetElementTypePropertyDescriptor.IsValid(this, TargetElementType)) {
                        PreviousTargetElementTypeValue = null;
                    } else {
                        TargetElementType = TargetElementTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTargetElementTypeValue);
                        if (TargetElementType == null) {
                            OwnerESpace.RegisterNamedReference(this, PreviousTargetElementTypeValue);
                        } else {
                            PreviousTargetElementTypeValue = null;
                        }
                    }
                }
            }
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                // Runs after the name resolution above, so coercion sees the final bound values;
                // each descriptor's coercion keeps a previous value for whatever it changes.
                SourceElementTypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                TargetElementTypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        #endregion

        #region Get* Utilities
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Built once for all instances: the four user-facing descriptors plus wrappers
                // that expose the two child collections as properties.
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                                                      IsListConversionPropertyDescriptor, UseImplicitConversionPropertyDescriptor, 
                                                      SourceElementTypePropertyDescriptor, TargetElementTypePropertyDescriptor, 
                                                      
                                                     
                                                     new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributesMappings,"AttributesMappings"),
                                                     new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata,"Metadata"),
                                                  };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // The lock on the type serializes the lazy build shared by all instances, so two
                // threads cannot both build and publish the list.
                lock (typeof(TypeConversion)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // inheritedProperties is always empty here, so the collection consists of
                        // the specific properties in the order CustomizePropertiesOrder gives
                        // them.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #endregion Get* Utilities
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);

            // ElementsMetadata usage is reported when at least one metadata child's kind has no
            // model feature or a feature other than ElementsMetadata; children whose feature is
            // ElementsMetadata alone do not trigger it.
            if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null) || (c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        public void Refresh(bool force) {
            // Finds the one expression property of the parent whose conversion is this object;
            // Single throws if none or several do, so each conversion must belong to exactly one
            // expression property.
            IExpressionPropertyDescriptor property = ((IObject)Parent).AsAbstractObject.Properties.OfType<IExpressionPropertyDescriptor>().Single(p => p.GetTypeConversion(Parent) == this);
            Refresh((IObjectWithTypeConversions)Parent, property, force);
        }

        public static void Refresh(IObjectWithTypeConversions obj, IExpressionPropertyDescriptor property, bool force) {
            // Unless forced, refreshing is skipped while the module is loading and during merge
            // steps other than RefreshState and RefreshDataSetType, so conversions are not rebuilt
            // from half-built types.
            if (!force) {
                var objAbstractObject = obj.AsAbstractObject;
                if (objAbstractObject.OwnerESpace.IsLoading) {
                    // avoid refreshing data set when loading a module
                    return;
                }
                // The comparison phase of a merge falls outside these three steps and returns
                // early.
                if (!objAbstractObject.MergeStep.IsOneOf(MergeStep.NotMerging, MergeStep.RefreshState, MergeStep.RefreshDataSetType)) {
                    // avoid querying info about data sets when we are comparing two ESpaces...
                    return;
                }
            }
            // The info reads the parent's current expression type and required type; missing
            // either leaves both element types null, which fails the target check below.
            var info = new TypeConversionInfo((IParent<TypeConversion>)obj, property);
            // With an invalid target the existing conversion is kept untouched instead of deleted,
            // for example while the required type is still unknown.
            if (!IsValidTargetElementType(obj.AsAbstractObject.OwnerESpace, info)) {
                return;
            }

            var typeConversion = property.GetTypeConversion(obj);
            // When no conversion is needed any existing one is deleted. Example: source list of A
            // and target single B differ in list-ness, so NeedsTypeConversion is false and the
            // conversion goes.
            if (!NeedsTypeConversion(info)) {
                // no conversion
                if (typeConversion != null) typeConversion.Delete();
                return;
            }
            // An invalid source (null, zombie or the module's unknown record type) returns without
            // deleting, unlike the cases around it.
            if (!IsValidSourceElementType(obj.AsAbstractObject.OwnerESpace, info)) {
                return;
            }
            // Only record sources keep a conversion; for other sources, any existing one is
            // deleted.
            if (!(info.SourceElementType is AbstractRecord)) {
                // we can't have an independent type conversion for basic or entity data
                if (typeConversion != null) typeConversion.Delete();
                return;
            }

            // A conversion is created on demand with obj as parent and is then populated by the
            // instance Refresh.
            if (typeConversion == null) typeConversion = new TypeConversion((IParent<TypeConversion>)obj);
            typeConversion.Refresh(info);
        }

        static bool IsValidSourceElementType(ESpace module, TypeConversionInfo info) {
            // Rejects a missing or zombie source and the module's unknown record type; the static
            // Refresh keeps an existing conversion when this fails.
            return info.SourceElementType != null && !info.SourceElementType.IsZombie
                && (info.SourceElementType != BasicTypes.GetUnknownRecordType(module));
        }

        static bool IsValidTargetElementType(ESpace module, TypeConversionInfo info) {
            // No zombie test is needed here, since TypeConversionInfo already turns zombie element
            // types into null. Generic types are rejected along with the unknown record type.
            return info.TargetElementType != null
                && (info.TargetElementType != BasicTypes.GetUnknownRecordType(module))
                && !(info.TargetElementType is AbstractGenericType);
        }

        static bool NeedsTypeConversion(TypeConversionInfo info) {
            // Returns false when list-ness differs, when both element types share a UniqueId, or,
            // for single values, when the target is basic, an entity identifier or reachable by
            // implicit record cast. Example: single record A to single record B with no implicit
            // cast returns true.
            if (info.SourceIsListType != info.TargetIsListType) {
                return false;
            }
            if (info.SourceElementType != null) {
                // This reads TargetElementType without a null test; callers check
                // IsValidTargetElementType first, which guarantees it is set.
                if (info.TargetElementType.UniqueId == info.SourceElementType.UniqueId) {
                    return false;
                }
            }
            if (!info.TargetIsListType) {
                // The basic and identifier shortcut only applies to single values; list targets
                // skip it and fall through to true.
                if (info.TargetElementType.AbstractTypeKind.IsBasicType || info.TargetElementType is EntityIdentifierType) {
                    return false;
                }

                if (info.HasRecordImplicitConversion) {
                    return false;
                }
            }
            return true;
        }

        // returns the text of the mapping's target, or null when the target expression is missing or deleted
        private static string GetSafeTargetText(AttributeMapping mapping) {
            // Used by duplicate healing, HasDuplicateMappingTargets and the hardened reorder, all
            // of which must tolerate mappings whose target is gone.
            AbstractExpression targetExpr = mapping.TargetValue.Value;
            if (targetExpr == null || targetExpr.IsZombie) return null;
            return targetExpr.GetText();
        }

        // when enabled, mappings that share a target are deleted, keeping one that has a source value
        private void Refresh(TypeConversionInfo info) {
            // Duplicate healing runs before anything else so that the lookups below, which use
            // SingleOrDefault on the target text, never meet two mappings with the same target and
            // throw.
            if (FeaturesProvider.Values.HealDuplicateTypeConversionMappings) {
                if (!IsZombie) {
                // Mappings are grouped by target text, and only groups of two or more are kept.
                // Within a group, OrderByDescending puts mappings with a source value first
                // (stably), and Skip(1) marks all but the first for deletion. Example: X (target
                // Name, no source) and Y (target Name, source set) leaves Y and deletes X.
                var duplicates = AttributesMappings.Where(m => !m.IsZombie)
                    .Select(m => (Mapping: m, Target: GetSafeTargetText(m)))
                    .Where(p => p.Target != null)
                    .GroupBy(p => p.Target)
                    .Where(g => g.Skip(1).Any())
                    .SelectMany(g => g.OrderByDescending(p => p.Mapping.SourceValue.Value != null).Skip(1))
                    .ToList();
                if (!duplicates.IsEmpty()) {
                    // The telemetry records how many mappings were deleted, not how many groups
                    // held duplicates.
                    Logger.Log(LogLevel.Warning, "Healed duplicate type conversion mappings", () => new TelemetryParameters { { "object", this }, { "duplicateCount", duplicates.Count } });
                    duplicates.Apply(p => p.Mapping.Delete());
                }
                }
                // Deleting mappings can leave this conversion a zombie; in that case nothing below
                // may touch it.
                if (IsZombie) return;
            }

            // Each setter skips unchanged values, so refreshing an up-to-date conversion creates
            // no undo records for these four properties.
            IsListConversion = info.SourceIsListType;
            SourceElementType = info.SourceElementType;
            TargetElementType = info.TargetElementType;
            UseImplicitConversion = info.HasRecordImplicitConversion;
            // With an implicit record cast no per-attribute mapping is needed, so every mapping is
            // deleted. ToArray is taken first because Delete changes the collection being
            // enumerated.
            if (UseImplicitConversion) {
                // The early return skips both the cleanup and the reorder, since the collection is
                // already empty.
                AttributesMappings.ToArray().Apply(m => m.Delete());
                return;
            }
            UseImplicitConversion = false;

            // Set of mappings not yet claimed. Each mapping that is reused or recreated is removed
            // from it, and whatever is left at the end is deleted as stale.
            HashSet<AttributeMapping> attributeMappings = new HashSet<AttributeMapping>(AttributesMappings);
            // attributes and allTargetRecAttrs hold the same array. pendingTargetRecAttrs stays
            // null unless the per-attribute loop runs, and that null later decides whether
            // mappings are reordered.
            RecordAttributeReference[] allTargetRecAttrs = null, attributes = null;
            Queue<RecordAttributeReference> pendingTargetRecAttrs = null;
            var actualTargetRecAttrs = new List<RecordAttributeReference>();
            RecordAttributeReference[] allSourceRecAttrs = null;

            // With either type unset nothing is claimed, so the cleanup below deletes every
            // mapping.
            if (TargetElementType != null && SourceElementType != null) {
                AbstractRecord targetRec = TargetElementType as AbstractRecord;
                // The cast relies on the static Refresh having returned early for any source that
                // is not an AbstractRecord.
                allSourceRecAttrs = ((AbstractRecord)SourceElementType).GetAllAttributes(false, true).ToArray();
                if (targetRec != null) {
                    AbstractNamedRecord targetNamedRec = TargetElementType as AbstractNamedRecord;
                    // A single top-level source attribute whose type is the target record itself
                    // means the source wraps the target, as in a list of one-field structures.
                    // FirstIfSingleOrDefault returns null when there are zero or several.
                    var matchingTargetTopLevelAttr = allSourceRecAttrs.FirstIfSingleOrDefault(a => a.ParentField == null && a.Field.AttributeType == targetNamedRec);
                    // The target attribute list is taken after the wrapping check, because that
                    // check only needs source attributes.
                    attributes = allTargetRecAttrs = targetRec.GetAllAttributes(false, true).ToArray();

                    // GetAllAttributes can affect model state, so the zombie check is repeated
                    // after it.
                    if (IsZombie) {
                        return;
                    }

                    // Set when the single "Value" mapping covers the whole record, which stops the
                    // per-attribute loop from running.
                    var isBasicListTypeConversion = false;
                    if (targetNamedRec != null && matchingTargetTopLevelAttr != null) {
                        // The wrapping shortcut maps the whole record to "Value" only when the
                        // target has no field named "Value" and no user mapping on the children
                        // must stay expanded.
                        if (!allTargetRecAttrs.Any(a => a.Field?.Name == "Value")) {
                            // expr is passed by ref: if every existing child mapping is empty it
                            // becomes an empty string, and if the children all map field for field
                            // into one identifier parent it becomes that parent's name.
                            string expr = matchingTargetTopLevelAttr.CompoundName;
                            // HasCheckCustomTypeConversion looks at existing mappings for every
                            // target attribute. If they must stay expanded, the shortcut is
                            // dropped and the per-attribute loop runs instead.
                            if (!HasCheckCustomTypeConversion(allTargetRecAttrs, matchingTargetTopLevelAttr, ref expr)) {
                                // Creates or claims one mapping with target text "Value". An
                                // already existing "Value" mapping keeps its own source, because
                                // CreateOrUpdateMapping only sets the source on new mappings.
                                var mapping = CreateOrUpdateMapping(attributeMappings, "Value", expr);
                                mapping.IsMandatory = true;
                                isBasicListTypeConversion = true;
                            }
                        }
                    }
                    if (!isBasicListTypeConversion) {
                        // Target attributes are visited breadth-first in GetAllAttributes order.
                        // This relies on a parent's children following it directly, so the Peek
                        // loop below can skip them all.
                        pendingTargetRecAttrs = new Queue<RecordAttributeReference>(attributes);
                        // Each pass takes one target attribute. It either reuses a mapping,
                        // creates one, leaves its children for later passes, or skips it.
                        while (!pendingTargetRecAttrs.IsEmpty()) {
                            var attrToMatch = pendingTargetRecAttrs.Dequeue();
                            string name = attrToMatch.CompoundName;
                            // Attributes with no compound name get no mapping and are left out of
                            // actualTargetRecAttrs.
                            if (name.IsNullOrEmpty())
                                continue;
                            // The lookup only searches the set of unclaimed mappings, so a mapping
                            // claimed earlier in this refresh cannot be returned again.
                            AttributeMapping mapping = FindMappingFor(attributeMappings, name);

                            // if mapping already exists...
                            bool mappingApplied = false;
                            // A mapping that already has a source is kept as it is and only has
                            // its expressions rebound; user edits are never overwritten here.
                            if (mapping != null && mapping.SourceValue.Value!= null) {
                                // The scope and expressions are invalidated so the kept source and
                                // target are re-resolved against the possibly changed types.
                                mapping.InvalidateScopeAndExpressions();
                                // avoid turning these mappings into zombie mappings in the next call to Apply()
                                attributeMappings.Remove(mapping);

                                mappingApplied = true;
                            }
                            else {
                                // try to find a matching field in the source record
                                RecordAttributeReference sourceAttr = GetSourceAttr(attrToMatch, allTargetRecAttrs, allSourceRecAttrs, out mappingApplied);

                                // A null source attribute leaves sourceExpr null, which creates a
                                // mapping with only a target, unless one of the skips below
                                // applies first.
                                string sourceExpr = sourceAttr == null ? null : sourceAttr.CompoundName;
                                // An unmatched top-level record attribute gets no mapping of its
                                // own; its children are handled one by one as they are dequeued.
                                if (!mappingApplied && sourceAttr == null && attrToMatch.IsTopLevelRecordAttr)
                                    continue;

                                // For a top-level record attribute, the existing mappings of its
                                // direct children decide whether it collapses into one mapping.
                                // sourceExpr may become an empty string, an identifier parent
                                // name, or null.
                                if (attrToMatch.IsTopLevelRecordAttr) {
                                    bool skipAttrs;
                                    // mappingApplied is passed as skipChildrenAttrs, so an
                                    // ambiguous same-type match in the source still allows
                                    // collapsing when the children's mappings are all empty.
                                    CheckCustomTypeConversion(attrToMatch, allTargetRecAttrs, sourceAttr, mappingApplied, out skipAttrs, ref sourceExpr);
                                    if (skipAttrs)
                                        continue;
                                }
                                // Any non-null source, including an empty string, counts as
                                // applied, so the children are dropped from the queue.
                                if (sourceExpr != null) {
                                    mappingApplied = true;
                                }
                                // The mapping is created or claimed for the target name; an
                                // existing mapping found here has no source, and it keeps none.
                                mapping = CreateOrUpdateMapping(attributeMappings, name, sourceExpr);
                            }

                            // mappingApplied==true means we have a record conversion for a top level record attribute
                            if (mappingApplied) {
                                // all subrecord fields will be skipped
                                while (!pendingTargetRecAttrs.IsEmpty() && pendingTargetRecAttrs.Peek().ParentField == attrToMatch.Field) {
                                    // Example: top-level Customer mapped as a whole, with
                                    // Customer.Name and Customer.Id queued right after it; both
                                    // are dequeued and get no mappings, so the final cleanup
                                    // deletes any mappings they had.
                                    pendingTargetRecAttrs.Dequeue();
                                }
                            }

                            // Mandatory status is copied from the target field on every refresh,
                            // so a change to the field's IsMandatory reaches its mapping.
                            mapping.IsMandatory = attrToMatch.Field.IsMandatory;
                            // we end up needing all the expressions in order to sort the mappings...
                            actualTargetRecAttrs.Add(attrToMatch);
                        }
                    }
                } else if (TargetElementType.AbstractTypeKind.IsBasicType || TargetElementType is EntityIdentifierType) {
                    // Non-record basic or identifier targets get one "Value" mapping with no
                    // source. Other non-record targets claim nothing, so every mapping is deleted
                    // below.
                    CreateOrUpdateMapping(attributeMappings, "Value");
                }
            }
            // Whatever was not claimed above no longer matches a target attribute and is removed.
            attributeMappings.Apply(m => m.Delete());
            // Reordering only follows the per-attribute loop. The wrapping shortcut and the basic
            // path keep the existing order.
            if (pendingTargetRecAttrs != null) {
                // Mappings are ordered by the position of their target in actualTargetRecAttrs.
                // The hardened path sends unreadable or unmatched targets to the end
                // (int.MaxValue). The other path dereferences the target and the match result
                // directly, so every remaining mapping must have a readable target with a match.
                if (FeaturesProvider.Values.HardenTypeConversionCrashPaths) {
                    // Unreadable targets are logged at error level but still ordered; they sort to
                    // the end.
                    if (AttributesMappings.Any(m => GetSafeTargetText(m) == null)) {
                        Logger.Log(LogLevel.Error, "Type conversion mapping without readable target at reorder", () => new TelemetryParameters { { "object", this } });
                    }
                    // Example: actualTargetRecAttrs is [Name, Age] and the mappings are in the
                    // order Age, Name; they get keys 1 and 0 and are reordered to Name, Age.
                    // OrderBy is stable, so several mappings at int.MaxValue keep their relative
                    // order.
                    AttributesMappings.SetOrderTo(AttributesMappings.OrderBy(mapping => actualTargetRecAttrs.GetIndexOfAndObject(targetAttr => GetSafeTargetText(mapping) == targetAttr.CompoundName)?.First ?? int.MaxValue));
                } else {
                    // Each mapping is keyed by the index of the first target attribute whose
                    // compound name equals its target text.
                    AttributesMappings.SetOrderTo(AttributesMappings.OrderBy(mapping => actualTargetRecAttrs.GetIndexOfAndObject(targetAttr => mapping.TargetValue.Value.GetText() == targetAttr.CompoundName).First));
                }
            }
        }

        static bool AreSameTypes(AbstractType targetType, AbstractType sourceType) {
            // The same type object always matches. Entity identifier types match across entities
            // when either entity's identifier attribute is typed with the other's identifier type.
            if (targetType == sourceType) return true;
#warning This here is basically a HACK due to the way the EntityIdentifierType works (SSDEV-9096);

            // Both types must be identifier types, and each has a parent entity whose identifier
            // is looked up.
            if (targetType is EntityIdentifierType etargetType && sourceType is EntityIdentifierType esourceType) {
                AbstractAttribute targetIdentifier = etargetType.Parent.GetIdentifier();
                AbstractAttribute sourceIdentifier = esourceType.Parent.GetIdentifier();
                if ((targetIdentifier != null && targetIdentifier.AttributeType == esourceType) || (sourceIdentifier != null && sourceIdentifier.AttributeType == etargetType)) {
                    return true;
                }
            }
            // A source identifier also matches a plain target whose underlying type equals the
            // underlying type of the identifier's final type, which lets an identifier map to a
            // matching basic attribute.
            if (sourceType is EntityIdentifierType e && targetType != null && AbstractType.GetFinalType(e)?.UnderlyingType == targetType.UnderlyingType) {
                return true;
            }
            return false;
        }

        RecordAttributeReference GetSourceAttr(RecordAttributeReference targetAttr, RecordAttributeReference[] allTargetRecAttrs,  RecordAttributeReference[] sourceRecAttrs, out bool skipChildrenAttrs) {
            // Each lookup step runs only while the previous ones found nothing; the first step
            // succeeds only when source and target share the very same field object.
            RecordAttributeReference sourceAttr = null;
            // Lookup order is: the same field object, then the entity identifier counterpart, then
            // the same name with a compatible type, then a unique anonymous-structure match of the
            // same type.
            sourceAttr = sourceRecAttrs.FirstIfSingleOrDefault(a => a.Field == targetAttr.Field);

            if (sourceAttr == null) {
                // The identifier step only applies when the target attribute is its own entity's
                // identifier.
                var targetEntity = targetAttr.Field.GetParent() as AbstractEntity;
                if (targetEntity != null && targetAttr.Field == targetEntity.GetIdentifier()) {
                    // If the target identifier is typed as another entity's identifier, that
                    // entity's identifier field is searched for directly in the source.
                    if (targetAttr.Field.AttributeType is EntityIdentifierType) {
                        AbstractEntity matchingEntity = ((AbstractEntity)(targetAttr.Field.AttributeType.GetParent()));
                        sourceAttr = sourceRecAttrs.FirstIfSingleOrDefault(
                            a => a.Field == matchingEntity.GetIdentifier());
                    } else {
                        // Otherwise, any source attribute that is its entity's identifier and has
                        // the target entity's IdentifierType is taken, provided exactly one
                        // qualifies.
                        sourceAttr = sourceRecAttrs.FirstIfSingleOrDefault(
                            a => (a.Field.GetParent() is AbstractEntity) &&
                                a.Field == ((AbstractEntity)(a.Field.GetParent())).GetIdentifier() &&
                                a.Field.AttributeType == targetEntity.IdentifierType);
                    }
                }
            }
            if (sourceAttr == null) {
                // Names are compared with ==, so the match is case-sensitive, unlike the
                // case-insensitive name checks in Rebind.
                sourceAttr = sourceRecAttrs.FirstIfSingleOrDefault(
                                               a => a.Field.Name == targetAttr.Field.Name &&
                                               // allow conversion between identifier and non identifier attributes
                                               AreSameTypes(targetAttr.Field.AttributeType, a.Field.AttributeType));

                // Soft constraint: do not auto-map an Entity attribute with the same name.
                // Note: a column of the source Record with the same name as the target
                // Entity Identifier will be left unmapped by auto-completion. Explicit and
                // inferred mappings still work as usual.
                if (sourceAttr != null) {
                    // Both parents must be entities for the identifier exclusion below; a record
                    // source attribute with the same name is kept.
                    var sourceFieldParent = sourceAttr.Field.GetParent() as AbstractEntity;
                    var targetFieldParent = targetAttr.Field.GetParent() as AbstractEntity;

                    // An entity identifier in the source is never auto-mapped to a same-named
                    // attribute of another entity; the mapping is left for the user.
                    if (sourceFieldParent != null && targetFieldParent != null && sourceAttr.Field == sourceFieldParent.GetIdentifier()) sourceAttr = null;
                }
            }

            // Starts false on every path; only the anonymous-structure step below can set it.
            skipChildrenAttrs = false;
            // This step only runs for top-level record attributes that are still unmatched; nested
            // attributes never get a type-only match.
            if (sourceAttr == null && targetAttr.IsTopLevelRecordAttr) {
                // check if it has a unique match in anonymous structures
                var anonymousStructureMatches = sourceRecAttrs.Where(a => a.Field.AttributeType == targetAttr.Field.AttributeType);
                // skipChildrenAttrs is true whenever some source attribute has the same type, even
                // if it is ambiguous. The value is only taken when the target holds a single
                // attribute of that type and the source holds exactly one match.
                skipChildrenAttrs = !anonymousStructureMatches.IsEmpty();
                // Example: the target has one top-level Address of type A, and the source has one
                // attribute of type A, which is taken. With two type-A source attributes the
                // result stays null, but skipChildrenAttrs is true.
                if (allTargetRecAttrs.Where(a => a.Field.AttributeType == targetAttr.Field.AttributeType).IsSingle()) {
                    sourceAttr = anonymousStructureMatches.FirstIfSingleOrDefault();
                }
            }
            return sourceAttr;
        }

        bool HasCheckCustomTypeConversion(RecordAttributeReference[] targetAttrsToCheck, RecordAttributeReference candidateSourceAttr, ref string sourceExpr) {
            bool mustKeepExpanded;
            // Passes skipChildrenAttrs as true, so when every existing child mapping is empty the
            // whole-record shortcut proceeds with an empty source string rather than expanding.
            InnerCheckCustomTypeConversion(targetAttrsToCheck, candidateSourceAttr: candidateSourceAttr, skipChildrenAttrs: true, mustKeepExpanded: out mustKeepExpanded, ref sourceExpr);
            return mustKeepExpanded;
        }

        void CheckCustomTypeConversion(RecordAttributeReference targetAttr, RecordAttributeReference[] allTargetRecAttrs, RecordAttributeReference candidateSourceAttr, bool skipChildrenAttrs, out bool mustKeepExpanded, ref string sourceExpr) {
            // Only the direct children of the attribute are checked; their ParentField is the
            // attribute's field.
            RecordAttributeReference[] targetAttrsToCheck = allTargetRecAttrs.Where(a => a.ParentField == targetAttr.Field).ToArray();
            InnerCheckCustomTypeConversion(targetAttrsToCheck, candidateSourceAttr, skipChildrenAttrs, out mustKeepExpanded, ref sourceExpr);
        }

        public AttributeMapping GetMappingFor(string targetExpr) {
            // Searches all current mappings, claimed or not, unlike the refresh lookups, which
            // only search the unclaimed set.
            return FindMappingFor(AttributesMappings, targetExpr);
        }

        /// <summary>
        /// SingleOrDefault throws InvalidOperationException when two mappings have the same target
        /// text, which is why duplicate healing runs before Refresh does any lookups.
        /// </summary>
        static AttributeMapping FindMappingFor(IEnumerable<AttributeMapping> mappings, string targetExpr) {
            // avoid NullPointerException on TargetValue.Value due to bug SSDEV-9101
            return mappings.SingleOrDefault(m => (m.TargetValue.Value != null) && (m.TargetValue.Value.GetText() == targetExpr));
        }

        private void InnerCheckCustomTypeConversion(RecordAttributeReference[] targetAttrsToCheck, RecordAttributeReference candidateSourceAttr, bool skipChildrenAttrs, out bool mustKeepExpanded, ref string sourceExpr) {
            // Looks up the existing mappings for the children being checked, to decide whether the
            // parent may be collapsed into a single mapping.
            AttributeMapping[] childrenMappings = targetAttrsToCheck.Select(f => this.GetMappingFor(f.CompoundName)).Where(m => m != null).ToArray();
            // With no existing child mappings nothing constrains the parent, and sourceExpr is
            // returned unchanged.
            if (childrenMappings.IsEmpty()) {
                mustKeepExpanded = false;
            } else if (childrenMappings.All(m => m.SourceValue.Value == null)) {
                // for subtypes or anonymous structures: if candidate source has not been found or type is anonymous structure
                if (candidateSourceAttr == null && !skipChildrenAttrs) {
                    // With no candidate source and no type-only match, the parent stays expanded
                    // so the user can fill the children in.
                    mustKeepExpanded = true;
                } else {
                    // With a candidate or a type-only match, empty children collapse into one
                    // parent mapping.
                    mustKeepExpanded = false;
                    // When all children are empty, an empty source string still creates the parent
                    // mapping. CreateOrUpdateMapping only skips SetValue on null, not on an empty
                    // string.
                    sourceExpr = ""; // to create a mapping from empty deep structure
                }
            } else if (childrenMappings.Any(m => m.SourceValue == null)) {
                // A child whose SourceValue holder is null forces expansion and clears any
                // candidate source expression.
                mustKeepExpanded = true;
                sourceExpr = null;
            }
            else {
                // The parent collapses to an identifier source only when every child mapping
                // points, field for field, into one and the same source parent. Distinct followed
                // by FirstIfSingleOrDefault yields null on any disagreement or on a null entry.
                string candidateId = childrenMappings
                                         .Select(m => ExtractParentFieldIfIdMapping(m))
                                         .Distinct()
                                         .FirstIfSingleOrDefault();
                // Example: children Customer.Name ← Client.Name and Customer.Id ← Client.Id, each
                // pair referring to the same attribute, both yield "Client", so the parent mapping
                // becomes Customer ← Client.
                if (candidateId != null) {
                    mustKeepExpanded = false;
                    sourceExpr = candidateId;
                }
                else {
                    mustKeepExpanded = true;
                }
            }
        }

        string ExtractParentFieldIfIdMapping(AttributeMapping m) {
            // Both sides must be parsed expressions; text-only values never count as identifier
            // mappings.
            if (!(m.SourceValue.Value is ParsedExpression sourceExpr) || !(m.TargetValue.Value is ParsedExpression targetExpr))
                return null;

            // The source must be a compound identifier such as Client.Name with no indexer; an
            // indexed source like Client[0].Name is rejected.
            if (!(sourceExpr.RootExpressionElement is CompoundIdentifier sourceCompoundIdentifier) || sourceCompoundIdentifier.Indexer != null)
                return null;

            // For a compound target, both sides' trailing parts must refer to the same non-null
            // object and have equal element types, for example Client.Name and Customer.Name both
            // ending in the same attribute.
            if (targetExpr.RootExpressionElement is CompoundIdentifier targetCompoundIdentifier) {
                if (targetCompoundIdentifier.Indexer != null)
                    return null;

                // A reference that is still unresolved on either side disqualifies the mapping
                // instead of matching by name.
                if (sourceCompoundIdentifier.Rest.ReferedObject == null
                 || targetCompoundIdentifier.Rest.ReferedObject == null
                 || sourceCompoundIdentifier.Rest.ReferedObject != targetCompoundIdentifier.Rest.ReferedObject)
                    return null;

                if (sourceCompoundIdentifier.ElementType != targetCompoundIdentifier.ElementType)
                    return null;
            }
            else {
                // Otherwise the target must be a plain identifier; any other expression shape
                // returns null.
                if (!(targetExpr.RootExpressionElement is Identifier targetIdentifier))
                    return null;

                // The source's trailing part must refer to the same object as the plain target
                // identifier.
                if (sourceCompoundIdentifier.Rest.ReferedObject == null
                 || targetIdentifier.ReferedObject == null
                 || sourceCompoundIdentifier.Rest.ReferedObject != targetIdentifier.ReferedObject)
                    return null;

                // The source head's element type must be the record that owns the target
                // attribute. Example: target Name and source Client.Name, where Client's type owns
                // Name, returns "Client".
                if (sourceCompoundIdentifier.ElementType == null
                 || sourceCompoundIdentifier.ElementType.Type != targetIdentifier.ReferedObject.GetParent())
                    return null;
            }

            // in this step we are going to use names, since these attributes may not belong to the same dataset
            return sourceCompoundIdentifier.Reference.DisplayValue;
        }

        private AttributeMapping CreateOrUpdateMapping(HashSet<AttributeMapping> mappings, string targetExpr, string sourceExpr = null) {
            // The lookup only covers the passed set, which holds unclaimed mappings, so every
            // target text is claimed at most once per refresh.
            AttributeMapping mapping = FindMappingFor(mappings, targetExpr);
            // If the mapping already exists, then we don't have to create a new one.
            if (mapping == null) {
                // A newly created mapping is not added to the set, so the final cleanup, which
                // deletes what is left in the set, never removes it.
                mapping = new AttributeMapping(this);
                mapping.TargetValue.SetValue(targetExpr);
                // A null source leaves the new mapping with only a target, while an empty string
                // is still written.
                if (sourceExpr != null) {
                    mapping.SourceValue.SetValue(sourceExpr);
                }
            } else {
                // to avoid problems when assigning a source value that has same name as before
                mapping.InvalidateScopeAndExpressions();
                // Removing the mapping from the set marks it as claimed, so the final cleanup
                // keeps it and a second lookup with the same target cannot return it again.
                mappings.Remove(mapping); // don't allow re-use
            }
            // The returned mapping is either the new one or the claimed existing one, whose source
            // value is left untouched.
            return mapping;
        }

        public override string ToString() {
            return ToString(false);
        }

        /// <summary>
        /// Prints the parent's display name, the flags, the type names when set, the derived
        /// visibility values, then each mapping as "target  = source", with an empty string for a
        /// missing source.
        /// </summary>
        public string ToString(bool orderMappings) {
            StringBuilder builder = new StringBuilder();
            // Print metadata
            builder.Append(GetParent().AsAbstractObject.DisplayName).Append("\n");
            builder.AppendFormat("  IsListConversion: {0}\n", IsListConversion);
            builder.AppendFormat("  UseImplicitConversion: {0}\n", UseImplicitConversion);
            if (SourceElementType != null) {
                builder.AppendFormat("  SourceElementType: {0}\n", SourceElementType.DisplayName);
            }
            if (TargetElementType != null) {
                builder.AppendFormat("  TargetElementType: {0}\n", TargetElementType.DisplayName);
            }
            builder.AppendFormat("  IsSubtypingConversion: {0}\n", IsSubtypingConversion);
            builder.AppendFormat("  UsesDefaultSubtypingMapping: {0}\n", UsesDefaultSubtypingMapping);
            builder.AppendFormat("  IsWrappingConversion: {0}\n", IsWrappingConversion);
            builder.AppendFormat("  IsUserVisible: {0}\n", IsUserVisible);

            if (!AttributesMappings.IsEmpty()) {
                IEnumerable<AttributeMapping> mappings = AttributesMappings;
                if (orderMappings) {
                    // Ordering by the text before the first dot groups mappings by their top-level
                    // target field; OrderBy is stable, so the original order is kept within a
                    // group.
                    mappings = mappings.OrderBy(m => GetParentFieldPart(m.TargetValue.Value));
                }

                builder.Append("  Mappings\n");
                foreach (var mapping in mappings) {
                    // The target text is read directly, so every printed mapping must still have a
                    // target expression.
                    builder.AppendFormat("    {0}  = {1}\n", mapping.TargetValue.Value.GetText(), mapping.SourceValue.Value == null ? "" : mapping.SourceValue.Value.GetText());
                }
            }

            return builder.ToString();
        }

        private static string GetParentFieldPart(AbstractExpression expr) {
            string path = expr.GetText();
            // Example: "Order.Id" gives "Order" and "Total", which has no dot, is returned whole.
            int index = path.IndexOf(".");
            if (index == -1) {
                return path;
            }
            return path.Substring(0, index);
        }

        /// <summary>
        /// After base processing, any merge or import that set either element type invalidates
        /// every mapping's scope and expressions. If both were set, this happens twice.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // ToList takes a snapshot so that invalidation cannot disturb the enumeration of the
            // live sequence.
            if (wasSet(TargetElementTypePropertyMetadata)) {
                AttributesMappings.ToList().Apply(m => m.InvalidateScopeAndExpressions());
            }
            if (wasSet(SourceElementTypePropertyMetadata)) {
                AttributesMappings.ToList().Apply(m => m.InvalidateScopeAndExpressions());
            }
        }

        static bool IsSingletonAnonymousStructure(AbstractType type) {
            // True only for an anonymous structure that some record names as its singleton
            // anonymous structure; any other type, including null, gives false.
            return type is AnonymousStructure ast && ast.RecordForWhichThisIsTheSingletonAnonymousStructure != null;
        }

        internal bool SourceIsSingletonAnonymousStructure {
            get { return IsSingletonAnonymousStructure(SourceElementType); }
        }

        internal bool TargetIsSingletonAnonymousStructure {
            get { return IsSingletonAnonymousStructure(TargetElementType); }
        }

        bool IsSubtypingConversion {
            get {
                return HasSubtypingConversionTo(SourceElementType, TargetElementType);
            }
        }

        bool UsesDefaultSubtypingMapping {
            get {
                // Compares source and target display names pairwise. An empty collection counts as
                // using the default mapping, because All on an empty sequence is true.
                return AttributesMappings.All(m => m.SourceValue.DisplayName == m.TargetValue.DisplayName);
            }
        }

        bool IsWrappingConversion {
            get {
                return HasWrappingConversionTo(SourceElementType, TargetElementType);
            }
        }

        public override bool IsUserVisible {
            get {
                // Visibility is only decided here when both types are set; otherwise the base rule
                // applies.
                if (TargetElementType != null && SourceElementType != null) {
                    bool shouldAutoRemove = false;
                    // Subtyping with identical attribute names, or wrapping, needs no user input,
                    // so such a conversion is hidden unless every mapping is empty or verification
                    // reports messages.
                    bool isSafeConversion = IsSubtypingConversion && UsesDefaultSubtypingMapping || IsWrappingConversion;
                    if (isSafeConversion) {
                        // A conversion of this kind is still shown when all its mappings are empty
                        // or Verify reports anything; Verify runs only for these conversions.
                        shouldAutoRemove = AllMappingsAreEmpty || Verify().Any();
                    }
                    // && binds tighter than ||, so the condition above reads (subtyping with
                    // default names) or wrapping; anything else is always visible.
                    return !isSafeConversion || shouldAutoRemove;
                } else {
                    return base.IsUserVisible;
                }
            }
        }

        public VerifyMessage Validate(IObject owner, IExpressionPropertyDescriptor property, Func<VerifyMessage> getInvalidTypeMessage) {
            // When the feature flag is on, a stale conversion is reported before every other
            // check, including the implicit-conversion shortcut.
            if (FeaturesProvider.Values.RaiseErrorForStaleTypeConversions) {
                string staleReason = GetStaleReason(new TypeConversionInfo((IParent<TypeConversion>)owner, property));
                if (staleReason != null) {
                    Logger.Log(LogLevel.Warning, "Stale type conversion flagged", () => new TelemetryParameters { { "object", this }, { "reason", staleReason } });
                    return new VerifyMessage(owner, property.AsPropertyDescriptor, VerifyMessageId.OutdatedTypeConversionMapping, owner.AsAbstractObject.AbstractObjectKind.DisplayName, owner.AsAbstractObject.DisplayName);
                }
            }

            // An implicit record cast needs no mappings, so nothing else is checked.
            if (UseImplicitConversion) {
                return null;
            }
            TypeConversionInfo info = new TypeConversionInfo((IParent<TypeConversion>)owner, property);
            // Types are compared by reference against a freshly computed info; if the expression's
            // types moved on without a Refresh, the caller's invalid-type message is returned.
            if (info.TargetElementType != TargetElementType || info.SourceElementType != SourceElementType) {
                return getInvalidTypeMessage();
            }
            // When every mapping is a valid conversion, one last check reports a conversion whose
            // mappings are all empty and optional as missing; otherwise the result is null.
            if (AttributesMappings.All(m => m.IsValidConversion)) {
                // check if either there are no attribute mappings or all of them are empty
                if (AllMappingsAreEmpty) {
                    return new VerifyMessage(owner, property.AsPropertyDescriptor,
                        VerifyMessageId.ExpressionMissingTypeConversion,
                        owner.AsAbstractObject.AbstractObjectKind.DisplayName,
                        owner.AsAbstractObject.DisplayName);
                }
                return null;
            }
            return getInvalidTypeMessage();
        }

        // returns why the stored conversion is outdated (no longer needed, types diverged or duplicate targets), or null
        private string GetStaleReason(TypeConversionInfo info) {
            // An invalid target is never reported as stale; the static Refresh also leaves such
            // conversions alone.
            if (!IsValidTargetElementType(OwnerESpace, info)) return null;
            // A conversion is stale when it is no longer needed and the value would not stay valid
            // without it either, for example when a list type has changed to a single value.
            if (!NeedsTypeConversion(info) && !ValueRemainsValidWithoutConversion(info)) return "ConversionNoLongerNeeded";
            // The reasons are tested in order and the first match is returned, so a conversion
            // that is both diverged and duplicated reports StoredTypesDiverged.
            if (info.TargetElementType != TargetElementType || info.SourceElementType != SourceElementType) return "StoredTypesDiverged";
            if (HasDuplicateMappingTargets()) return "DuplicateMappingTargets";
            return null;
        }

        private static bool ValueRemainsValidWithoutConversion(TypeConversionInfo info) {
            // True when the types would stand on their own: a source exists, list-ness matches,
            // and the element types share a UniqueId or allow an implicit record cast.
            return info.SourceElementType != null
                && info.SourceIsListType == info.TargetIsListType
                && (info.TargetElementType.UniqueId == info.SourceElementType.UniqueId || info.HasRecordImplicitConversion);
        }

        private bool HasDuplicateMappingTargets() {
            // Uses the same rule as the duplicate healing in Refresh: unreadable targets are
            // ignored and two equal target texts are enough.
            return AttributesMappings.Select(GetSafeTargetText)
                .Where(text => text != null)
                .GroupBy(text => text)
                .Any(g => g.Skip(1).Any());
        }

        /// <summary>
        /// A mandatory mapping makes this false even if it is empty, so required fields are not
        /// reported as a missing conversion.
        /// </summary>
        public bool AllMappingsAreEmpty {
            get {
                // Returns false when there are no mappings, so an empty collection is not reported
                // as a missing conversion.
                return !AttributesMappings.IsEmpty()
                    && AttributesMappings.All(m => !m.IsMandatory && m.IsEmptyMapping);
            }
        }

        public static string GetTypeDisplayName(AbstractType type) {
            // Returns null for a null type and for an anonymous structure that is not a record's
            // singleton; otherwise it returns the type's own display name, or the record's for a
            // singleton.
            if (type == null) return null;
            // A singleton anonymous structure is shown under the name of the record it belongs to.
            if (type is AnonymousStructure ast) {
                return ast.RecordForWhichThisIsTheSingletonAnonymousStructure == null ? null : ast.RecordForWhichThisIsTheSingletonAnonymousStructure.DisplayName;
            }
            return type.DisplayName;
        }

        public static bool HasRecordImplicitConversion(AbstractType sourceType, AbstractType targetType) {
            // Both types must be records; anything else, including null, has no implicit record
            // cast.
            if (!(sourceType is AbstractRecord sourceRecord)) return false;
            if (!(targetType is AbstractRecord targetRecord)) return false;

            return sourceRecord.HasImplicitCastTo(targetRecord);
        }

        public static bool HasSubtypingConversionTo(AbstractType sourceType, AbstractType targetType, TypeCompatibility compatibilityCriteria = TypeCompatibility.Strict) {
            // Lists are unwrapped only when both sides are lists, so a list paired with a single
            // record is compared as is.
            if (sourceType == null || targetType == null) return false;
            // List types are compared by their element types.
            if (sourceType is ListType && targetType is ListType) {
                sourceType = ((ListType)sourceType).ElementType;
                targetType = ((ListType)targetType).ElementType;
            }

            // When using subtyping conversions, implicit casts (including along the reference chain) are only applied to destination/target types,
            // and not to source types. To account for these casts, AllowImplicitCasts is removed, and AllowImplicitCastsInSubtypingConversions is added.
            // AllowImplicitCastsInSubtypingConversions gets ignored when determining the CheckForImplicitCast attribute for the Is() method call
            // (that attribute value gets solely determined by the AllowImplicitCasts flag). Also, AllowImplicitCastsInSubtypingConversions is not
            // propagated to CompatibilityType parameter anywhere in the chain.
            if (compatibilityCriteria.HasFlag(TypeCompatibility.AllowImplicitCasts)) {
                // The implicit-cast flag is replaced by the subtyping-specific flag, so that
                // source types are never implicitly cast.
                compatibilityCriteria &= ~TypeCompatibility.AllowImplicitCasts;
                // Example: criteria holding AllowImplicitCasts come out with that flag cleared and
                // AllowImplicitCastsInSubtypingConversions set; criteria without it are left as
                // they are.
                compatibilityCriteria |= TypeCompatibility.AllowImplicitCastsInSubtypingConversions;
            }

            // When checking if there is a subtyping conversion through IsSubtypeOf, we are not interested in allowing implicit casts between named and
            // anonymous records, since the subtyping should suffice. This also allows us to better know whether we prefer subtyping conversions or
            // wrapping conversions.
            // The same happens for BasicTypes with EntityIdentifierTypes or StructureIdentifierTypes.
            compatibilityCriteria &= ~TypeCompatibility.AllowAnonAndNamedRecordConversions;
            compatibilityCriteria &= ~TypeCompatibility.AllowBasicTypeToIdentifierConversion;

            // Reads as (source set and subtype of target) or an implicit record cast, so an
            // implicit cast alone is enough for a subtyping conversion.
            return sourceType != null && sourceType.IsSubtypeOf(targetType, compatibilityCriteria) || HasRecordImplicitConversion(sourceType, targetType);
        }


        public static bool HasWrappingConversionTo(AbstractType sourceType, AbstractType targetType) {
            // Lists are unwrapped only when both sides are lists, as in HasSubtypingConversionTo.
            if (sourceType is ListType && targetType is ListType) {
                sourceType = ((ListType)sourceType).ElementType;
                targetType = ((ListType)targetType).ElementType;
            }

            if (!(sourceType is AbstractRecord sourceRecord)) return false;
            if (!(targetType is AbstractRecord targetRecord)) return false;

            // True for the same record, or for a named record and a one-attribute anonymous
            // structure holding it, in either direction. Example: a named record Customer and an
            // anonymous structure whose only attribute is of type Customer.
            return sourceRecord == targetRecord
                   || HasRecordWrappingConversionTo(sourceRecord as AbstractNamedRecord, targetRecord as AnonymousStructure)
                   || HasRecordWrappingConversionTo(targetRecord as AbstractNamedRecord, sourceRecord as AnonymousStructure);
        }

        static bool HasRecordWrappingConversionTo(AbstractNamedRecord namedRec, AnonymousStructure anonRec) {
            // Requires exactly one attribute, whose type is the named record itself; a structure
            // with that attribute plus others does not wrap.
            if (namedRec != null && anonRec != null && anonRec.Attributes.IsSingle()) {
                return anonRec.Attributes.Single().Type == namedRec;
            }
            return false;
        }

        /// <summary>
        /// Hides the base GetParent with a typed version; the cast throws when the parent does not
        /// implement IObjectWithTypeConversions.
        /// </summary>
        public new IObjectWithTypeConversions GetParent() {
            return (IObjectWithTypeConversions)base.GetParent();
        }

        /// <summary>
        /// The forceShowHiddenProperties argument is ignored; a conversion contributes properties
        /// exactly when IsUserVisible is true.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) {
            return IsUserVisible;
        }

        /// <summary>
        /// Snapshot of the element types and list-ness on both sides, plus whether an implicit
        /// record cast applies. It is computed fresh by Refresh, Validate and GetStaleReason, and
        /// all of them compare it with the stored state.
        /// </summary>
        public class TypeConversionInfo {
            public AbstractType SourceElementType { get; private set; }
            public AbstractType TargetElementType { get; private set; }
            public bool SourceIsListType { get; private set; }
            public bool TargetIsListType { get; private set; }
            public bool HasRecordImplicitConversion { get; private set; }

            /// <summary>
            /// All fields keep their defaults (null and false) when the expression, its type, or a
            /// single required type is missing, which the validity checks then treat as an invalid
            /// target.
            /// </summary>
            public TypeConversionInfo(IParent<TypeConversion> obj, IExpressionPropertyDescriptor property) {
                AbstractExpression value = (AbstractExpression)property.AsPropertyDescriptor.GetValue(obj);
                // A null expression or a value with no type leaves the info empty.
                if (value == null || value.Type == null) {
                    return;
                }
                // A required type that is ambiguous (no SingleType) also leaves the info empty.
                RequiredTypes requiredTypes = ((IObject)obj).AsAbstractObject.GetRequiredExpressionTypes(property);
                if (requiredTypes == null || requiredTypes.SingleType == null) {
                    return;
                }
                // Example: an expression typed as a list of Customer, required to be a list of
                // Person, yields element types Customer and Person with both list flags true.
                InitializeSourceAndTargetTypes(value.Type.Type, requiredTypes.SingleType.Type);
            }

            /// <summary>
            /// Builds the info from explicit types, without an expression or a required type.
            /// </summary>
            public TypeConversionInfo(AbstractType sourceType, AbstractType targetType) {
                InitializeSourceAndTargetTypes(sourceType, targetType);
            }

            /// <summary>
            /// The list flags are set only when both types are non-null; if either is null, both
            /// stay false and no implicit cast is recorded.
            /// </summary>
            private void InitializeSourceAndTargetTypes(AbstractType sourceElementType, AbstractType targetElementType) {
                SourceElementType = sourceElementType;
                TargetElementType = targetElementType;
                // Returning early leaves HasRecordImplicitConversion false.
                if (SourceElementType == null || TargetElementType == null) {
                    return;
                }
                // Only IRecordListType is unwrapped; other list types stay as element types with
                // the list flag false.
                if (SourceElementType is IRecordListType sourceListType) {
                    SourceElementType = sourceListType.ElementType;
                    SourceIsListType = true;
                }
                if (TargetElementType is IRecordListType targetListType) {
                    TargetElementType = targetListType.ElementType;
                    TargetIsListType = true;
                }
                // Zombie element types are turned into null so that callers treat them like
                // missing types.
                if (TargetElementType != null && TargetElementType.IsZombie) {
                    TargetElementType = null;
                }
                if (SourceElementType != null && SourceElementType.IsZombie) {
                    SourceElementType = null;
                }
                // Computed after zombie types were turned into null, so a zombie side always gives
                // false.
                HasRecordImplicitConversion = TypeConversion.HasRecordImplicitConversion(SourceElementType, TargetElementType);
            }
        }
    }
}
