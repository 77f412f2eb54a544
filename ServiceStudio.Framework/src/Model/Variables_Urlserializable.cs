/*
 * Defines the model behaviour of two abstract parameter kinds: serializable output parameters, and
 * URL-serializable input parameters that carry a description, a data type and a sequence of
 * metadata children. For the output parameter, a shared property list is built once under a lock,
 * and the Name metadata is swapped when the parent is a service API method. Input parameter
 * setters work inside the object's write lock in a fixed order: compare, record an undo field
 * change, assign, update type referers or named references, then raise a property update. Loading,
 * XML saving, binary serialization, merging and reference replacement read and write the same four
 * backing fields through the static metadata and descriptors built in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class Variables {
        #region Predefined

        #region AbstractSerializableOutputParameter

        public abstract partial class AbstractSerializableOutputParameter: Variables.AbstractOutputParameter {
            // The Name metadata used under a service API method; built from the default Name
            // metadata in the static constructor.
            public static readonly PropertyMetadata NamePropertyMetadataOverrideForServiceAPIMethod;
            /// <summary>
            /// Static caches shared by every instance of every subclass; they are only read or
            /// written inside the lock taken in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// Builds the list once: the three inherited descriptors, then the subclass-specific
            /// ones, then reordered by CustomizePropertiesOrder. Because the cache is static, the
            /// list built on first access, including that instance's SpecificPropertyCollection, is
            /// returned to every later caller.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(AbstractSerializableOutputParameter)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor>() {
                                AbstractVariable.NamePropertyDescriptor,
                                Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                                Variables.AbstractOutputParameter.DescriptionPropertyDescriptor
                            };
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

            /// <summary>
            /// Picks the service-API override only when the direct parent implements
            /// IServiceAPIMethod; any other parent, including none, gets the base metadata.
            /// </summary>
            public override PropertyMetadata GetNamePropertyMetadata() {
                return ((GetParent() is Interfaces.IServiceAPIMethod) ?
                    NamePropertyMetadataOverrideForServiceAPIMethod : base.GetNamePropertyMetadata());
            }

        }  // class AbstractSerializableOutputParameter


        #endregion AbstractSerializableOutputParameter

        #region AbstractURLSerializableInputParameter

        public abstract partial class AbstractURLSerializableInputParameter: Variables.AbstractInputParameter, BridaNia.Model.IParameter, BridaNia.Model.IInputParameter, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata> {
            /// <summary>
            /// Per-instance cache for Properties, filled on first read and never cleared
            /// afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Privates

            /// <summary>
            /// The value is normalized before the comparison, so an input that the helper maps to
            /// the current description causes no undo entry and no notification.
            /// </summary>
            private void SetDescription(string /*?*/ value, SetReason reason) {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_description != value) {
                    EnterWriteLock();
                    try {
                        // Called while _description still holds the old value and is given the raw
                        // getter and setter, so the undo step is registered before the field
                        // changes.
                        ServiceStudio.Undo.Operations.CreateChangeField<Variables.AbstractURLSerializableInputParameter, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType); 
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata); 
                    } finally {
                        ExitWriteLock();
                    }
                }
            }  // SetDescription


            /// <summary>
            /// Ordering matters: type-change actions are computed from the old and new types before
            /// assignment, but run only after the field, referers and PreviousTypeValue are updated
            /// and the property update is raised.
            /// </summary>
            private void SetType(ServiceStudio.Model.AbstractURLSerializableType /*?*/ value, SetReason reason) {
                if (_type != value) {
                    EnterWriteLock();
                    try {
                        // Computed before _type is overwritten, because HandleTypeChange needs
                        // both the outgoing and the incoming type.
                        IEnumerable<Action> typeChangeActions = ServiceStudio.Model.AbstractType.HandleTypeChange(this, _type, value);
                        ServiceStudio.Model.AbstractURLSerializableType /*?*/ previousType = _type;
                        ServiceStudio.Undo.Operations.CreateChangeField<Variables.AbstractURLSerializableInputParameter, ServiceStudio.Model.AbstractURLSerializableType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType); 
                        _type = value;
                        // Keeps referer bookkeeping in step: the new type gains this parameter and
                        // the old one loses it. The outer inequality check guarantees these are
                        // two different objects.
                        if (_type != null) {
                            _type.AddReferer(this);
                        }
                        if (previousType != null) {
                            previousType.RemoveReferer(this);
                        }
                        // When the type is cleared because its reference was replaced, the old
                        // type is remembered by name. Example: type T replaced by nothing through
                        // ReplaceReferences gives PreviousTypeValue = PreviousValue(this, T).
                        // previousType cannot be null here, since value is null and differed from
                        // it.
                        if (value == null) {
                            if ((reason == SetReason.ReferenceReplaced) && !IsZombie) {
                                ServiceStudio.Model.Interfaces.IReferedByName referedByName = ((ServiceStudio.Model.Interfaces.IReferedByName)previousType);
                                PreviousTypeValue = new PreviousValue(this, referedByName);
                            }
                        }
                        else {
                            // Any non-null type makes a remembered previous name obsolete.
                            // Clearing the type through PropertyChanged leaves an existing
                            // PreviousTypeValue untouched.
                            PreviousTypeValue = null;
                        }
                        OnPropertyUpdate(TypePropertyMetadata); 
                        if (typeChangeActions != null) {
                            BridaNia.RuntimeCommon.CollectionsExtensions.Apply(typeChangeActions, delegate(Action a) {
                                a();
                            });
                        }
                    } finally {
                        ExitWriteLock();
                    }
                }
            }  // SetType


            /// <summary>
            /// Keeps the owner eSpace's named-reference registry matching the field: the old value
            /// is unregistered before the undo record and the new one is registered after
            /// assignment.
            /// </summary>
            private void SetPreviousTypeValue(ServiceStudio.Model.PreviousValue /*?*/ value, SetReason reason) {
                if (_previousTypeValue != value) {
                    EnterWriteLock();
                    try {
                        if (_previousTypeValue != null) {
                            OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                        }
                        ServiceStudio.Undo.Operations.CreateChangeField<Variables.AbstractURLSerializableInputParameter, ServiceStudio.Model.PreviousValue>(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType); 
                        _previousTypeValue = value;
                        if (_previousTypeValue != null) {
                            OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                        }
                        OnPropertyUpdate(PreviousTypeValuePropertyMetadata); 
                    } finally {
                        ExitWriteLock();
                    }
                }
            }  // SetPreviousTypeValue

                        
            /// <summary>
            /// The setter goes through SetDescription with PropertyChanged, so every public write
            /// is normalized, undoable and notified.
            /// </summary>
            public string /*?*/ Description {
                get { return _description; }
                set { SetDescription(value, SetReason.PropertyChanged); }
            }  // Description

            #endregion Privates
            #region Properties


            /// <summary>
            /// Reads expose Type as a type signature. Writes convert the incoming signature with
            /// TryCast, passing the property name "DataType", and then go through the Type setter.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType {
                get { return ((BridaNia.Model.Types.ITypeSignature)Type); }
                set { Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractURLSerializableType>(this, value, "DataType"); }
            }  // BridaNia.Model.IParameter.DataType


            /// <summary>
            /// Public writes use SetReason.PropertyChanged, so setting null here never records a
            /// previous type name; only ReplaceReferences does.
            /// </summary>
            public AbstractURLSerializableType /*?*/ Type {
                get { return _type; }
                set { SetType(value, SetReason.PropertyChanged); }
            }  // Type


            /// <summary>
            /// Maps the API parameter name onto the object's own Name and SetName.
            /// </summary>
            string BridaNia.Model.IParameter.Name {
                get { return Name; }
                set { SetName(value); }
            }  // BridaNia.Model.IParameter.Name


            /// <summary>
            /// Returns a new wrapper on every read whose delegate reads Metadata lazily, so the
            /// wrapper follows the current sequence even after AddChild replaces the empty one.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata {
                get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(delegate() { return Metadata; }, delegate(AbstractMetadata c) {return c;}); }
            }  // BridaNia.Model.IParameter.Metadata


            /// <summary>
            /// Delegates creation to the model factory with this parameter as parent and null as
            /// the second argument.
            /// </summary>
            Tp BridaNia.Model.IParameter.CreateMetadata<Tp>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<Tp>(this, null, name, managedBy);
            }  // BridaNia.Model.IParameter.CreateMetadata


            /// <summary>
            /// Read-only signature view of the same Type field used by IParameter.DataType.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameterSignature.DataType {
                get { return Type; }
            }  // BridaNia.Model.IParameterSignature.DataType

            #endregion Properties
            #region Predefined

            #region Overrides of Variables.AbstractInputParameter

            /// <summary>
            /// Subclasses supply only this narrower kind; the sealed override below forwards it as
            /// the base kind, so both always agree.
            /// </summary>
            public abstract AbstractURLSerializableInputParameterKind AbstractURLSerializableInputParameterKind { get; }

            public sealed override Variables.AbstractInputParameterKind AbstractInputParameterKind {
                get { return AbstractURLSerializableInputParameterKind; }
            }  // AbstractInputParameterKind

            
            
            /// <summary>
            /// The setter is protected and routes through SetPreviousTypeValue, so named-reference
            /// registration follows every assignment made through it, including the one inside
            /// SetType.
            /// </summary>
            public PreviousValue PreviousTypeValue {
                get { return _previousTypeValue; }
                protected set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
            }  // PreviousTypeValue

            #endregion Overrides

            #region Properties


            /// <summary>
            /// Appends Description, Type and PreviousTypeValue to the base list and snapshots it
            /// with ToArray, so later changes to base.Properties are not reflected for this
            /// instance. The Metadata collection is not among these descriptors.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] {DescriptionPropertyDescriptor, TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }  // Properties


            /// <summary>
            /// Matches exact descriptor names in order and falls back to the base class for any
            /// other name, returning whatever the base returns for unknown names.
            /// </summary>
            public override PropertyDescriptor /*?*/ GetPropertyByName(string name) {
                if (name == DescriptionPropertyDescriptor.Name) {
                    return DescriptionPropertyDescriptor;
                } else if (name == TypePropertyDescriptor.Name) {
                    return TypePropertyDescriptor;
                } else if (name == PreviousTypeValuePropertyDescriptor.Name) {
                    return PreviousTypeValuePropertyDescriptor;
                } else {
                    return base.GetPropertyByName(name);
                }
            }  // GetPropertyByName

            #endregion Properties

            /// <summary>
            /// Base validation runs first. Then the description is capped at 2000 characters and
            /// the type is checked as mandatory; the full type validation runs only for
            /// user-visible parameters.
            /// </summary>
            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                {
                    DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                }
                {
                    TypePropertyDescriptor.ValidateMandatory(this, addMessage);
                    if(IsUserVisible) {
                        TypePropertyDescriptor.Validate(this, addMessage, true);
                    }
                }
            }  // ValidateProperties

            #region HasSpecificProperties

            /// <summary>
            /// Explicit IObjectWithTypeProperty members let generic type-handling code reach this
            /// parameter's descriptor, metadata and Type field.
            /// </summary>
            ITypePropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyDescriptor {
                get { return TypePropertyDescriptor; }
            }  // ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyDescriptor


            PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyMetadata {
                get { return TypePropertyMetadata; }
            }  // ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyMetadata


            AbstractType ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.Type {
                get { return Type; }
                // A direct cast: passing an AbstractType that is not URL-serializable throws
                // InvalidCastException, unlike FilterValidType, which returns null for such types.
                set { Type = ((AbstractURLSerializableType)value); }
            }  // ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.Type


            /// <summary>
            /// Returns the type itself when it is URL-serializable and null otherwise.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) {
                return (type as AbstractURLSerializableType);
            }  // FilterValidType

            
            /// <summary>
            /// The private setter records an undo field change only when the sequence instance
            /// changes and raises no property update; AddChild uses it to install a real sequence.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata {
                get {
                    return _metadata;
                }
                private set {
                    if (_metadata != value) {
                        ServiceStudio.Undo.Operations.CreateChangeField<Variables.AbstractURLSerializableInputParameter, ServiceStudio.Model.ISSSequence<ServiceStudio.Model.AbstractMetadata>>(this, _metadataGetter, _metadataSetter); 
                        _metadata = value;
                    }
                }
            }  // Metadata

            #endregion HasSpecificProperties


            /// <summary>
            /// Aligns the order of metadata children with the matched foreign object during a
            /// merge. It skips when the match excludes this collection or Metadata is null, and
            /// raises ChildMoved only when MergeOrderWith reports that the order changed.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                {
                    // The cast assumes the match's foreign object is of this same class.
                    Variables.AbstractURLSerializableInputParameter foreignObject = ((Variables.AbstractURLSerializableInputParameter)Match.ForeignObject);
                    if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex)) {
                        if (Metadata != null) {
                            if (Metadata.MergeOrderWith(foreignObject.Metadata)) {
                                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                            }
                        }
                    }
                }
            }  // MergeSequencesOrder


            /// <summary>
            /// Metadata slots accept only metadata kinds that also allow this parent through
            /// IsAllowedIn; every other collection index is decided by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    return ((childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this));
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }  // AcceptsKindInCollection


            /// <summary>
            /// The Metadata collection is returned as is, whatever the value of
            /// skipUnloadedObjects.
            /// </summary>
            protected override ISSCollection? TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    return _metadata;
                }
                else {
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }  // TryGetChildCollection


            /// <summary>
            /// Before loading, the collection must still be read-only, like the shared empty
            /// sequence, unless the feature flag allows a writable collection for indexes that may
            /// hold system objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // An empty collection is replaced by a new sequence sized to the expected
                    // child count. Otherwise the existing items must all come from the system
                    // structure and are carried over: with 2 such items and capacity 5, the new
                    // sequence is sized 7 and starts with those 2 items.
                    if (_metadata.IsEmpty()) {
                        _metadata = Collections.CreateSSSequence<ServiceStudio.Model.AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else {
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<ServiceStudio.Model.AbstractMetadata> mergeList = _metadata;
                        _metadata = Collections.CreateSSSequence<ServiceStudio.Model.AbstractMetadata>(this, MetadataCollectionMetadata, capacity + mergeList.Count);
                        _metadata.AddAll(mergeList);
                    }
                }
                else {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }  // InitializeCollectionDuringLoad


            /// <summary>
            /// Metadata is never null after any constructor here, so this check does not need a
            /// null guard.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    return Metadata.IsEmpty();
                }
                else {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }  // ChildCollectionIsEmpty


            /// <summary>
            /// Collections.Initialize runs inside the scope-cache-affecting change, so the shared
            /// empty sequence is swapped for a real one before the add. AndCheckResult asserts that
            /// the add succeeded, and notifications are raised only after the change scope ends.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate() {
                    Metadata = Collections.Initialize<ServiceStudio.Model.AbstractMetadata>(Metadata, this, MetadataCollectionMetadata, null);
                    ((C5.IList<AbstractMetadata>)Metadata).Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }  // ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild


            /// <summary>
            /// The index is captured before removal because OnAfterChildRemoved needs the child's
            /// former position. AndCheckResult asserts that the child was found. The collection
            /// update is raised before the after-removed hook, the reverse of the order in
            /// AddChild.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
                int indexInParent = ((C5.IList<AbstractMetadata>)Metadata).IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate() {
                    ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
                });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }  // ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild


            /// <summary>
            /// A child's change is forwarded as a ChildUpdated collection update, carrying the
            /// original change metadata and owner, and then the after-updated hook runs.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }  // ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate


            /// <summary>
            /// This parameter has a single child collection, so every metadata child maps to it.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
                return MetadataCollectionMetadata;
            }  // ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata


            ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
                return Metadata;
            }  // ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection


            /// <summary>
            /// Metadata kinds resolve to the Metadata collection; other kinds are resolved by the
            /// base class.
            /// </summary>
            public override CollectionMetadata /*?*/ GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind is AbstractMetadataKind) {
                    return MetadataCollectionMetadata;
                }
                else {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }  // GetChildCollectionMetadataForKind


            /// <summary>
            /// The Text basic type of the owning eSpace. InitializeDefaultValues and the Type
            /// descriptor's default-value function both use it.
            /// </summary>
            public AbstractURLSerializableType TypeDefaultValue {
                get { return BasicTypes.GetTextType(OwnerESpace); }
            }  // TypeDefaultValue

                        
            
            /// <summary>
            /// Assigned in the static constructor, which runs after the static field initializers
            /// below; the descriptors therefore read it through lambdas.
            /// </summary>
            public static PropertyMetadata DescriptionPropertyMetadata;

            #endregion Predefined
            #region Generated

            #region Base

            /// <summary>
            /// Raw field accessors handed to undo field changes; they bypass the Set methods, so
            /// restoring a value through them does no normalization, referer update or
            /// notification.
            /// </summary>
            private static Func<Variables.AbstractURLSerializableInputParameter, string> _descriptionGetter = delegate(Variables.AbstractURLSerializableInputParameter obj) {
                return obj._description;
            };

            private static Action<Variables.AbstractURLSerializableInputParameter, string> _descriptionSetter = delegate(Variables.AbstractURLSerializableInputParameter obj, string val) {
                obj._description = val;
            };

            /// <summary>
            /// Assigned in the static constructor; see DescriptionPropertyMetadata for why the
            /// descriptors read it through a lambda.
            /// </summary>
            public static PropertyMetadata TypePropertyMetadata;

            private static Func<Variables.AbstractURLSerializableInputParameter, AbstractURLSerializableType> _typeGetter = delegate(Variables.AbstractURLSerializableInputParameter obj) {
                return obj._type;
            };

            private static Action<Variables.AbstractURLSerializableInputParameter, AbstractURLSerializableType> _typeSetter = delegate(Variables.AbstractURLSerializableInputParameter obj, AbstractURLSerializableType val) {
                obj._type = val;
            };

            /// <summary>
            /// Assigned in the static constructor together with the other property metadata.
            /// </summary>
            public static PropertyMetadata PreviousTypeValuePropertyMetadata;

            private static Func<Variables.AbstractURLSerializableInputParameter, PreviousValue> _previousTypeValueGetter = delegate(Variables.AbstractURLSerializableInputParameter obj) {
                return obj._previousTypeValue;
            };

            private static Action<Variables.AbstractURLSerializableInputParameter, PreviousValue> _previousTypeValueSetter = delegate(Variables.AbstractURLSerializableInputParameter obj, PreviousValue val) {
                obj._previousTypeValue = val;
            };

            /// <summary>
            /// Assigned in the static constructor; used for the Metadata collection in updates,
            /// loading, saving and merging.
            /// </summary>
            public static CollectionMetadata MetadataCollectionMetadata;

            private static Func<Variables.AbstractURLSerializableInputParameter, ISSSequence<ServiceStudio.Model.AbstractMetadata>> _metadataGetter = delegate(Variables.AbstractURLSerializableInputParameter obj) {
                return obj._metadata;
            };

            private static Action<Variables.AbstractURLSerializableInputParameter, ISSSequence<ServiceStudio.Model.AbstractMetadata>> _metadataSetter = delegate(Variables.AbstractURLSerializableInputParameter obj, ISSSequence<ServiceStudio.Model.AbstractMetadata> val) {
                obj._metadata = val;
            };

            #endregion Base
            #region PropertyDescriptor

            /// <summary>
            /// The descriptor's default-value function returns null. Its metadata is read through o
            /// =&gt; DescriptionPropertyMetadata because static field initializers run before the
            /// static constructor assigns that field.
            /// </summary>
            public static DescriptionPropertyDescriptor<Variables.AbstractURLSerializableInputParameter> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<Variables.AbstractURLSerializableInputParameter>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null),
                o => DescriptionPropertyMetadata,
                delegate(Variables.AbstractURLSerializableInputParameter obj) {
                    return obj.Description;
                }, delegate(Variables.AbstractURLSerializableInputParameter obj, string val) {
                    obj.Description = val;
                }
            );

            /// <summary>
            /// Besides the type getter and setter, the descriptor gets accessors for
            /// PreviousTypeValue so it can handle the remembered name. The default-value function
            /// returns TypeDefaultValue, the eSpace's Text type.
            /// </summary>
            public static TypePropertyDescriptor<Variables.AbstractURLSerializableInputParameter, AbstractURLSerializableType> TypePropertyDescriptor = new TypePropertyDescriptor<Variables.AbstractURLSerializableInputParameter, AbstractURLSerializableType>(
                new PropertyDescriptorInfo(PropertyType.Type, "Type", "Data Type", null, null, false, false, false, true, true, false, false, obj => ((Variables.AbstractURLSerializableInputParameter)obj).TypeDefaultValue),
                o => TypePropertyMetadata,
                delegate(Variables.AbstractURLSerializableInputParameter obj) {
                    return obj.Type;
                }, delegate(Variables.AbstractURLSerializableInputParameter obj, AbstractURLSerializableType val) {
                    obj.Type = val;
                }, delegate(Variables.AbstractURLSerializableInputParameter obj) {
                    return obj.PreviousTypeValue;
                }, delegate(Variables.AbstractURLSerializableInputParameter obj, PreviousValue val) {
                    obj.PreviousTypeValue = val;
                }
            );

            /// <summary>
            /// Takes TypePropertyDescriptor as its companion. Static initializers run in textual
            /// order, so that field is already set here; moving this declaration above it would
            /// pass null.
            /// </summary>
            public static PreviousValuePropertyDescriptor<Variables.AbstractURLSerializableInputParameter> PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Variables.AbstractURLSerializableInputParameter>(
                new PropertyDescriptorInfo(PropertyType.PreviousTypeValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null),
                o => PreviousTypeValuePropertyMetadata,
                delegate(Variables.AbstractURLSerializableInputParameter obj) {
                    return obj.PreviousTypeValue;
                }, TypePropertyDescriptor
            );

            #endregion PropertyDescriptor

            #region Generated

            #region Constructor

            /// <summary>
            /// Builds the metadata objects named by the descriptors; the descriptors only
            /// dereference them later through their lambdas.
            /// </summary>
            static AbstractURLSerializableInputParameter() {
                DescriptionPropertyMetadata = new PropertyMetadata(
                    "Description",
                    "Description",
                    true,
                    string.Empty,
                    true, // hasSetter
                    false, // isCodeArtifact
                    false, // isApiNode
                    false, // isDerived
                    true, // isSerializeValue
                    false, // isZombieRelevant
                    false, // isPreviousValueCapable
                    false, // defaultValueAffectsPreviousValue
                    false, // notInDataTypeInterface
                    false, // maintainTypeVersion
                    false, // fixedOrder
                    false, // internalProperty
                    false, // isDataTypeProperty
                    false //servicestudiopropertyattribute
                    , null /*xpathMethodCall*/);
                // The type is not serialized as a value and is marked zombie-relevant; its
                // declared default expression corresponds to TypeDefaultValue.
                TypePropertyMetadata = new PropertyMetadata(
                    "Type",
                    "DataType",
                    true,
                    "OwnerESpace.GetTextType()",
                    true, // hasSetter
                    true, // isCodeArtifact
                    true, // isApiNode
                    true, // isDerived
                    false, // isSerializeValue
                    true, // isZombieRelevant
                    false, // isPreviousValueCapable
                    false, // defaultValueAffectsPreviousValue
                    false, // notInDataTypeInterface
                    false, // maintainTypeVersion
                    false, // fixedOrder
                    false, // internalProperty
                    false, // isDataTypeProperty
                    false //servicestudiopropertyattribute
                    , null /*xpathMethodCall*/);
                // The only metadata here marked previous-value capable, which is what lets
                // SavePropertyAttributes store a remembered type name.
                PreviousTypeValuePropertyMetadata = new PropertyMetadata(
                    "PreviousTypeValue",
                    "",
                    false,
                    string.Empty,
                    true, // hasSetter
                    false, // isCodeArtifact
                    false, // isApiNode
                    false, // isDerived
                    true, // isSerializeValue
                    false, // isZombieRelevant
                    true, // isPreviousValueCapable
                    false, // defaultValueAffectsPreviousValue
                    false, // notInDataTypeInterface
                    false, // maintainTypeVersion
                    false, // fixedOrder
                    false, // internalProperty
                    false, // isDataTypeProperty
                    true //servicestudiopropertyattribute
                    , null /*xpathMethodCall*/);
                // The Metadata collection is excluded from the compilation hash, uses the "All"
                // default tab and AbstractMetadataKind for interface hashing.
                MetadataCollectionMetadata = new CollectionMetadata(
                    CollectionIndex.Metadata,
                    null,
                    false, // allowOnlyOne
                    false, // allowOnlySystemObject
                    true, // excludeFromCompilationHash
                    false, // dataTypeExclusive
                    false, // isZombieRelevant
                    false, // skipInteractivePasting
                    false, // cacheSensitive
                    null, // specificParentKind
                    "All", // defaultTab
                    false, // targetSpecificOrder
                    typeof(AbstractMetadataKind), // forCompilationInterfaceHash
                    false, // isMergeableInList
                    true, // supportsLayout
                    false, // isPublishedInTypeInterface
                    false, // handlesOwnActivityLogging
                    true, // isCodeArtifact
                    false, // markRelevantObjectsDirty
                    false, // isOrderBySortInMergeAllowed
                    false, // structureCanBeCached
                    false, // isDependencyTrackingContainer
                    false
                );
            }
            #endregion Constructor

            /// <summary>
            /// _metadata is set to the shared empty sequence before defaults are applied, so
            /// Metadata is never null. The default type is assigned through SetType under the write
            /// lock, so it is undoable and registers a referer.
            /// </summary>
            protected AbstractURLSerializableInputParameter(AbstractObject parent, string name): base(parent, name) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This key-only constructor applies no default type, leaving _type null until loading
            /// or deserialization fills it.
            /// </summary>
            protected AbstractURLSerializableInputParameter(BridaNia.ObjectKeys.ObjectKey key): base(key) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Same sequence as the parent-and-name constructor: an empty Metadata, then the
            /// default type under the write lock.
            /// </summary>
            protected internal AbstractURLSerializableInputParameter(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name): base(parent, key, name) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Assigns the default only when no type is set yet, so a type already present is kept.
            /// </summary>
            private void InitializeDefaultValues() {
                if (_type == null) {
                    Type = TypeDefaultValue;
                }
            }

            /// <summary>
            /// Fields are read in a fixed order: description, type, previous type value, metadata.
            /// A null metadata read is replaced by the empty sequence so Metadata stays non-null.
            /// </summary>
            protected AbstractURLSerializableInputParameter(ServiceStudio.Undo.IUndoDeserializer reader): base(reader) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _description);
                reader.Read<ServiceStudio.Model.AbstractURLSerializableType>(out _type);
                reader.Read(out _previousTypeValue);
                reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
                if (_metadata == null) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            /// <summary>
            /// Each field is written only when the writer asks for its metadata. When computing a
            /// compilation-interface hash, the type's interface hash is appended, or Guid.Empty
            /// when there is no type.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(TypePropertyMetadata)) {
                    writer.Write(_type);
                }
                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) {
                    writer.Write(_previousTypeValue);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    writer.Write<AbstractMetadata>(Metadata);
                }
                if (writer.ForCompilationInterfaceHash) {
                    writer.Write(((Type == null) ? Guid.Empty : Type.GetHash(ServiceStudio.Hashes.HashType.CompilationInterface).Value));
                }
            }

            /// <summary>
            /// Assigns the backing fields directly, so loading creates no undo entries,
            /// notifications, referer links or named-reference registrations.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _type = loader.LoadReference<AbstractURLSerializableType>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            }

            /// <summary>
            /// The type is saved as a reference together with PreviousTypeValue metadata. The
            /// previous value is written as its own attribute only when it exists and the type is
            /// null, which matches when SetType records it.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
                if (saver.ShouldSave(this, TypePropertyMetadata)) {
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, ((_type == null) ? null : _type));
                }
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && ((_previousTypeValue != null) && (_type == null))) {
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                }
            }

            /// <summary>
            /// Metadata children are loaded only when the loader asks for this collection, after
            /// the base class loads its own children.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            /// <summary>
            /// Saves the metadata children with their count, when the saver asks for this
            /// collection.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            /// <summary>
            /// The replacement is passed as SetReason.ReferenceReplaced. If the new object is not a
            /// URL-serializable type, the as-cast yields null and SetType remembers the old type's
            /// name in PreviousTypeValue.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                if ((_type != null) && (previousObject == _type)) {
                    ServiceStudio.Model.AbstractURLSerializableType typeNewValue = (newObject as ServiceStudio.Model.AbstractURLSerializableType);
                    SetType(typeNewValue, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Unlike ReplaceReferences, this clears the field directly rather than through
            /// SetType, so it produces no undo entry, referer bookkeeping or property update.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                if ((_type != null) && (previousObject == _type)) {
                    _type = null;
                }
            }

            /// <summary>
            /// Lazily yields the base class's referenced objects first, then the type when one is
            /// set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (AbstractObject rv in base.ReferedObjects) {
                        yield return rv;
                    }
                    if (_type != null) {
                        yield return _type;
                    }
                }
            }

            #endregion Generated

            #endregion Predefined
        }  //AbstractURLSerializableInputParameter

        #endregion AbstractURLSerializableInputParameter

        #endregion Predefined
    }  //Variables
}  //ServiceStudio.Model
