/*
 * Models SMS content as a node that holds its scalar settings (description, encoding, phone slot,
 * billing text, maximum length and audit names and dates) and two child collections, input
 * parameters and top-level widgets. Each setter normalizes its value where needed and skips
 * unchanged values. Otherwise it takes the write lock, records an undo step, stores the field and
 * raises a property update. Child adds and removes go through the explicit parent interfaces,
 * which wrap the change in the owner's scope-cache call and then raise collection notifications. A
 * derived queue variant builds one lock-guarded, cached property list from inherited descriptors
 * plus its own specific ones.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.SMSWidgets;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
    
    public static partial class Nodes {
        
        public abstract partial class AbstractSMSContentNode : AbstractContentNode, ITopLevelSMSWidgetParent, IInputParametersProvider, IReferedByName, IBreakpointable, IObjectWithChangeTracking, IObjectWithDescription, ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>, ServiceStudio.Model.Interfaces.IParent<Variables.SerializableInputParameter> {
        /// <summary>
        /// Each concrete subclass supplies this kind. The sealed base-kind override below returns
        /// the same value, so both kinds always agree for a given instance.
        /// </summary>
        public abstract global::ServiceStudio.Model.Nodes.AbstractSMSContentNodeKind AbstractSMSContentNodeKind { get; }
            private string _description;
            private SMSEncodingWithInheritance _encoding;
            private SMSSlotWithInheritance _phoneSlot;
            private string _billingDescription;
            private string _billingCode;
            private SMSMaxLength _maxLength;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            /// <summary>
            /// Starts as an empty sequence rather than null, so reads before loading see no
            /// children. InitializeCollectionDuringLoad and AddChild replace it with a real
            /// sequence owned by this node.
            /// </summary>
            private ISSSequence<Variables.SerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
            /// <summary>
            /// Same empty placeholder as the input parameters. This collection is cacheable, so
            /// reads through Widgets may trigger a load that fills it.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _widgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            /// <summary>
            /// Passed by ref to EnsureCacheableCollectionIsLoaded, which can update it. AddChild
            /// also sets it directly when the SetModelFieldIsLoadedOnAdd feature is on.
            /// </summary>
            private bool _widgetsIsLoaded;
            /// <summary>
            /// Per-instance cache of the descriptor list built on the first read of Properties.
            /// Once built it is never rebuilt for this instance.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            
            /// <summary>
            /// Sealed, so no subclass can report a content kind that differs from its SMS content
            /// kind.
            /// </summary>
            public sealed override AbstractContentNodeKind AbstractContentNodeKind {
                get {
                    return this.AbstractSMSContentNodeKind;
                }
            }
            
            /// <summary>
            /// Normalizes the value before comparing, so the comparison runs against the stored
            /// normal form. A value that normalizes to the current one records no undo step and
            /// raises no notification. The reason argument does not change what this method does.
            /// </summary>
            private void SetDescription(string value, SetReason reason) {
                value = value.FixEmptyStringAndNormalizeNewLines();
                if ((_description != value)) {
                    EnterWriteLock();
                    try {
                        // The undo entry is created before assignment, while the getter still
                        // returns the old value. The finally block releases the write lock even if
                        // this call or the notification throws.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// No normalization here. The enum-like value is compared with != and nothing is
            /// recorded when the value is unchanged.
            /// </summary>
            private void SetEncoding(SMSEncodingWithInheritance value, SetReason reason) {
                if ((_encoding != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _encodingGetter, _encodingSetter, EncodingPropertyDescriptor.PropertyCSharpType);
                        _encoding = value;
                        OnPropertyUpdate(EncodingPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Same pattern as SetEncoding, for the phone slot value.
            /// </summary>
            private void SetPhoneSlot(SMSSlotWithInheritance value, SetReason reason) {
                if ((_phoneSlot != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _phoneSlotGetter, _phoneSlotSetter, PhoneSlotPropertyDescriptor.PropertyCSharpType);
                        _phoneSlot = value;
                        OnPropertyUpdate(PhoneSlotPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Uses the remove-new-lines variant, unlike Description, which normalizes new lines.
            /// The billing description is therefore stored as a single line.
            /// </summary>
            private void SetBillingDescription(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if ((_billingDescription != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _billingDescriptionGetter, _billingDescriptionSetter, BillingDescriptionPropertyDescriptor.PropertyCSharpType);
                        _billingDescription = value;
                        OnPropertyUpdate(BillingDescriptionPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Billing code is normalized the same way as the billing description before the change
            /// check.
            /// </summary>
            private void SetBillingCode(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if ((_billingCode != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _billingCodeGetter, _billingCodeSetter, BillingCodePropertyDescriptor.PropertyCSharpType);
                        _billingCode = value;
                        OnPropertyUpdate(BillingCodePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Stores the max-length setting under the lock and records an undo step only when the
            /// value actually changes.
            /// </summary>
            private void SetMaxLength(SMSMaxLength value, SetReason reason) {
                if ((_maxLength != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _maxLengthGetter, _maxLengthSetter, MaxLengthPropertyDescriptor.PropertyCSharpType);
                        _maxLength = value;
                        OnPropertyUpdate(MaxLengthPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// The audit name fields (created by, last modified by, last merged by) all use the
            /// single-line normalization before comparing.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if ((_createdBy != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Same lock, undo and notify sequence as SetCreatedBy, for the last-modified name.
            /// </summary>
            private void SetLastModifiedBy(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if ((_lastModifiedBy != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// DateTime inequality compares ticks only. A value that differs from the stored one
            /// only in its Kind counts as unchanged and is not stored.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason) {
                if ((_lastModifiedDate != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Same lock, undo and notify sequence as SetCreatedBy, for the last-merged name.
            /// </summary>
            private void SetLastMergedBy(string value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if ((_lastMergedBy != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Same tick-only comparison as SetLastModifiedDate, for the merge timestamp.
            /// </summary>
            private void SetLastMergedDate(DateTime value, SetReason reason) {
                if ((_lastMergedDate != value)) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Every public setter below delegates with SetReason.PropertyChanged, so a user edit
            /// and a programmatic assignment take the same path through normalization, undo and
            /// notification.
            /// </summary>
            public string Description {
                get {
                    return _description;
                }
                set {
                    SetDescription(value, SetReason.PropertyChanged);
                }
            }
            
            public SMSEncodingWithInheritance Encoding {
                get {
                    return _encoding;
                }
                set {
                    SetEncoding(value, SetReason.PropertyChanged);
                }
            }
            
            public SMSSlotWithInheritance PhoneSlot {
                get {
                    return _phoneSlot;
                }
                set {
                    SetPhoneSlot(value, SetReason.PropertyChanged);
                }
            }
            
            public string BillingDescription {
                get {
                    return _billingDescription;
                }
                set {
                    SetBillingDescription(value, SetReason.PropertyChanged);
                }
            }
            
            public string BillingCode {
                get {
                    return _billingCode;
                }
                set {
                    SetBillingCode(value, SetReason.PropertyChanged);
                }
            }
            
            public SMSMaxLength MaxLength {
                get {
                    return _maxLength;
                }
                set {
                    SetMaxLength(value, SetReason.PropertyChanged);
                }
            }
            
            public string CreatedBy {
                get {
                    return _createdBy;
                }
                set {
                    SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }
            
            public string LastModifiedBy {
                get {
                    return _lastModifiedBy;
                }
                set {
                    SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }
            
            public DateTime LastModifiedDate {
                get {
                    return _lastModifiedDate;
                }
                set {
                    SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }
            
            public string LastMergedBy {
                get {
                    return _lastMergedBy;
                }
                set {
                    SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }
            
            public DateTime LastMergedDate {
                get {
                    return _lastMergedDate;
                }
                set {
                    SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }
            
            /// <summary>
            /// Built lazily: the base descriptors come first, followed by these eleven in fixed
            /// order. ToArray materializes the result so later enumerations do not rerun the
            /// concatenation. The build is not locked, so concurrent first reads may each build an
            /// equal array.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties {
                get {
                    if ((properties == null)) {
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                                        DescriptionPropertyDescriptor,
                                        EncodingPropertyDescriptor,
                                        PhoneSlotPropertyDescriptor,
                                        BillingDescriptionPropertyDescriptor,
                                        BillingCodePropertyDescriptor,
                                        MaxLengthPropertyDescriptor,
                                        CreatedByPropertyDescriptor,
                                        LastModifiedByPropertyDescriptor,
                                        LastModifiedDatePropertyDescriptor,
                                        LastMergedByPropertyDescriptor,
                                        LastMergedDatePropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }
            
            /// <summary>
            /// Names are matched with ordinal, case-sensitive string equality in the listed order.
            /// Any name that matches none of the eleven falls through to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                if ((name == DescriptionPropertyDescriptor.Name)) {
                    return DescriptionPropertyDescriptor;
                }
                if ((name == EncodingPropertyDescriptor.Name)) {
                    return EncodingPropertyDescriptor;
                }
                if ((name == PhoneSlotPropertyDescriptor.Name)) {
                    return PhoneSlotPropertyDescriptor;
                }
                if ((name == BillingDescriptionPropertyDescriptor.Name)) {
                    return BillingDescriptionPropertyDescriptor;
                }
                if ((name == BillingCodePropertyDescriptor.Name)) {
                    return BillingCodePropertyDescriptor;
                }
                if ((name == MaxLengthPropertyDescriptor.Name)) {
                    return MaxLengthPropertyDescriptor;
                }
                if ((name == CreatedByPropertyDescriptor.Name)) {
                    return CreatedByPropertyDescriptor;
                }
                if ((name == LastModifiedByPropertyDescriptor.Name)) {
                    return LastModifiedByPropertyDescriptor;
                }
                if ((name == LastModifiedDatePropertyDescriptor.Name)) {
                    return LastModifiedDatePropertyDescriptor;
                }
                if ((name == LastMergedByPropertyDescriptor.Name)) {
                    return LastMergedByPropertyDescriptor;
                }
                if ((name == LastMergedDatePropertyDescriptor.Name)) {
                    return LastMergedDatePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }
            
            /// <summary>
            /// Runs the base checks first, then reports through addMessage if Description exceeds
            /// the 2000 limit.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }
            
            /// <summary>
            /// The private setter records an undo step when the sequence instance changes. Unlike
            /// the scalar setters, it takes no lock and raises no property update; callers such as
            /// AddChild raise the collection notification themselves.
            /// </summary>
            public ISSSequence<Variables.SerializableInputParameter> InputParameters {
                get {
                    return _inputParameters;
                }
                private set {
                    if ((_inputParameters != value)) {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }
            
            /// <summary>
            /// Reading this property makes sure the cacheable collection is loaded first. The
            /// lambda returns the field at the moment it is called, so it sees whatever the loader
            /// has stored.
            /// </summary>
            public ISSSequence<AbstractTopLevelWidget> Widgets {
                get {
                    EnsureCacheableCollectionIsLoaded((() => {
                                return _widgets;
                            }), CollectionIndex.Widgets, ref _widgetsIsLoaded);
                    return _widgets;
                }
                private set {
                    if ((_widgets != value)) {
                        // Uses the cacheable-collection form of the undo record, keyed by
                        // CollectionIndex.Widgets, instead of the plain field form used for input
                        // parameters.
                        ServiceStudio.Undo.Operations.CreateChangeCacheableCollectionField(this, _widgetsGetter, _widgetsSetter, CollectionIndex.Widgets);
                        _widgets = value;
                    }
                }
            }
            
            /// <summary>
            /// Aligns the order of both child collections with the matched foreign node. The cast
            /// throws if the match's foreign object is not an SMS content node.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                Nodes.AbstractSMSContentNode foreignObject = ((Nodes.AbstractSMSContentNode)(Match.ForeignObject));
                // Skipped when the match excludes this collection. A ChildMoved notification is
                // raised only when MergeOrderWith reports that it changed the order.
                if (((!Match.SkipProperty(CollectionIndex.InputParameters)) 
                            && ((InputParameters != null) 
                            && InputParameters.MergeOrderWith(foreignObject.InputParameters)))) {
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
                }
                // Reading Widgets here loads the collection if it has not been loaded yet, so the
                // merge sees every child.
                if (((!Match.SkipProperty(CollectionIndex.Widgets)) 
                            && ((Widgets != null) 
                            && Widgets.MergeOrderWith(foreignObject.Widgets)))) {
                    OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            
            /// <summary>
            /// Input parameters accept only the single serializable input parameter kind instance,
            /// compared by reference. Widgets accept any top-level widget kind. In both cases the
            /// kind must also allow itself in this node.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    case CollectionIndex.InputParameters:
                        return ((childKind == Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance) 
                                    && childKind.IsAllowedIn(this));
                    case CollectionIndex.Widgets:
                        return ((childKind is AbstractTopLevelWidgetKind) 
                                    && childKind.IsAllowedIn(this));
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            
            /// <summary>
            /// With skipUnloadedObjects true, the widgets field is returned without loading, so it
            /// may still be the empty placeholder. Input parameters are never lazily loaded and are
            /// returned as they are.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case CollectionIndex.InputParameters:
                        return _inputParameters;
                    case CollectionIndex.Widgets:
                        if ((skipUnloadedObjects == false)) {
                            EnsureCacheableCollectionIsLoaded((() => {
                                        return _widgets;
                                    }), CollectionIndex.Widgets, ref _widgetsIsLoaded);
                        }
                        return _widgets;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            
            /// <summary>
            /// Called while loading, before children are added. It asserts the current collection
            /// is read-only, or, when the feature allows it, that this index may contain system
            /// objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case CollectionIndex.InputParameters:
                        if ((ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false)) {
                            _inputParameters.IsReadOnly.MustBeTrue();
                        }
                        else {
                            (_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // If no children are present, a fresh sequence sized to the announced
                        // capacity replaces the placeholder.
                        if (_inputParameters.IsEmpty()) {
                            _inputParameters = Collections.CreateSSSequence<Variables.SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        }
                        else {
                            // Any children already present must all come from the system
                            // structure. For example, with 2 such parameters and capacity 5, a
                            // sequence of capacity 7 is created and the 2 are copied in first, so
                            // they precede any children added later.
                            _inputParameters.All((x) => x.FromSystemStructure).MustBeTrue();
                            ISSSequence<Variables.SerializableInputParameter> savedChildren = _inputParameters;
                            _inputParameters = Collections.CreateSSSequence<Variables.SerializableInputParameter>(this, InputParametersCollectionMetadata, (capacity + _inputParameters.Count));
                            _inputParameters.AddAll(savedChildren);
                        }
                        break;
                    case CollectionIndex.Widgets:
                        if ((ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false)) {
                            _widgets.IsReadOnly.MustBeTrue();
                        }
                        else {
                            (_widgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // Same replacement logic as for input parameters: an empty collection is
                        // swapped for a new sequence of the given capacity.
                        if (_widgets.IsEmpty()) {
                            _widgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, WidgetsCollectionMetadata, capacity);
                        }
                        else {
                            // Existing widgets must all be system-structure objects and are
                            // carried over ahead of loaded ones, with the capacity enlarged by
                            // their count.
                            _widgets.All((x) => x.FromSystemStructure).MustBeTrue();
                            ISSSequence<AbstractTopLevelWidget> savedChildren = _widgets;
                            _widgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, WidgetsCollectionMetadata, (capacity + _widgets.Count));
                            _widgets.AddAll(savedChildren);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            
            /// <summary>
            /// Emptiness for input parameters is checked on the collection directly.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case CollectionIndex.InputParameters:
                        return InputParameters.IsEmpty();
                    case CollectionIndex.Widgets:
                        // Widgets are checked through CacheableCollectionHasChildren instead of
                        // the Widgets getter, whose read would first load the collection.
                        return (CacheableCollectionHasChildren((() => {
                                        return _widgets;
                                    }), CollectionIndex.Widgets) == false);
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            
            /// <summary>
            /// The collection is initialized and the child added inside the owner's scope-cache
            /// wrapper. The result of Initialize is assigned through the private setter, which
            /// records undo when the instance changes. AndCheckResult asserts that Add succeeded.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.SerializableInputParameter>.AddChild(Variables.SerializableInputParameter child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (() => {
                    InputParameters = Collections.Initialize<Variables.SerializableInputParameter>(InputParameters, this, InputParametersCollectionMetadata);
                    InputParameters.Add(child).AndCheckResult();
                }));
                // The after-added hook runs first and the ChildCreated collection update second,
                // both outside the wrapper.
                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            /// <summary>
            /// The index is taken before removal, because OnAfterChildRemoved needs the child's
            /// former position. AndCheckResult asserts the child was found.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.SerializableInputParameter>.RemoveChild(Variables.SerializableInputParameter child) {
                int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, (() => {
                            InputParameters.RemoveAt(indexInParent);
                        }));
                // On removal the collection update comes before the after-removed hook, the
                // reverse of the order used when adding.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Forwards a child's change as a ChildUpdated collection update. The original metadata
            /// and owner are passed on so the change stays tied to the object that made it.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.SerializableInputParameter>.OnChildUpdate(Variables.SerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// The child argument is not inspected; every input parameter belongs to the same
            /// single collection.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Variables.SerializableInputParameter>.GetChildCollectionMetadata(Variables.SerializableInputParameter child) {
                return InputParametersCollectionMetadata;
            }
            
            ISSCollection<Variables.SerializableInputParameter> ServiceStudio.Model.Interfaces.IParent<Variables.SerializableInputParameter>.GetChildCollection(Variables.SerializableInputParameter child) {
                return InputParameters;
            }
            
            /// <summary>
            /// Mirrors the input parameter add, but for the cacheable widgets collection.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (() => {
                    Widgets = Collections.Initialize<AbstractTopLevelWidget>(Widgets, this, WidgetsCollectionMetadata);
                    // When the feature is on, the collection is marked loaded before the add. This
                    // is the same flag the Widgets getter passes to
                    // EnsureCacheableCollectionIsLoaded.
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd) {
                        _widgetsIsLoaded = true;
                    }
                    Widgets.Add(child).AndCheckResult();
                }));
                OnAfterChildAdded(child);
                OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            /// <summary>
            /// Same removal order as for input parameters: find the index, remove inside the
            /// wrapper, notify ChildDeleted, then call the hook with the old index.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child) {
                int indexInParent = Widgets.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, (() => {
                            Widgets.RemoveAt(indexInParent);
                        }));
                OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Widget changes are forwarded as ChildUpdated updates of the widgets collection.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Always the widgets metadata, whatever widget is passed.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child) {
                return WidgetsCollectionMetadata;
            }
            
            /// <summary>
            /// Returns through the getter, so asking for the collection can trigger its load.
            /// </summary>
            ISSCollection<AbstractTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child) {
                return Widgets;
            }
            
            /// <summary>
            /// Returns the child collection metadata for the specified node kind.
            /// </summary>
            /// <param name="kind">
            /// Node kind for which to return the child collection metadata for.
            /// </param>
            /// <returns>
            /// A child collection metadata whose child node kind matches the <paramref name="kind"/>
            /// parameter or <b>null</b> if no match was found.
            /// </returns>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                // The input parameter kind is matched by reference identity. Any top-level widget
                // kind maps to the widgets collection, and all other kinds are passed to the base.
                if ((kind == Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance)) {
                    return InputParametersCollectionMetadata;
                }
                if ((kind is AbstractTopLevelWidgetKind)) {
                    return WidgetsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            
            /// <summary>
            /// These defaults are returned as constants. Nothing in this class assigns them to the
            /// backing fields.
            /// </summary>
            public SMSEncodingWithInheritance EncodingDefaultValue {
                get {
                    return SMSEncodingWithInheritance.Inherit;
                }
            }
            
            /// <summary>
            /// Phone slot defaults to Secondary, while encoding and max length default to Inherit.
            /// </summary>
            public SMSSlotWithInheritance PhoneSlotDefaultValue {
                get {
                    return SMSSlotWithInheritance.Secondary;
                }
            }
            
            public SMSMaxLength MaxLengthDefaultValue {
                get {
                    return SMSMaxLength.Inherit;
                }
            }
        }
        
        public abstract partial class AbstractQueueSMSContentNode : AbstractSMSContentNode, IObjectWithPropertiesReferedByName, IReferer, IObjectWithPreparation {
            /// <summary>
            /// Static, so one pair of lists is shared by every instance and every derived type.
            /// Both are built once under the lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            
            /// <summary>
            /// Locks on the type object so concurrent first reads build the shared lists only once.
            /// Later reads return the same list instance.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(AbstractQueueSMSContentNode)) {
                        if ((inheritedProperties == null)) {
                            // The inherited part is the name plus six SMS descriptors. The audit
                            // name and date descriptors are not part of this list.
                            inheritedProperties = new List<IPropertyDescriptor>{AbstractContentNode.NamePropertyDescriptor, AbstractSMSContentNode.DescriptionPropertyDescriptor, AbstractSMSContentNode.EncodingPropertyDescriptor, AbstractSMSContentNode.PhoneSlotPropertyDescriptor, AbstractSMSContentNode.BillingDescriptionPropertyDescriptor, AbstractSMSContentNode.BillingCodePropertyDescriptor, AbstractSMSContentNode.MaxLengthPropertyDescriptor};
                        }
                        if ((propertyCollection == null)) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Specific descriptors are appended after the inherited ones.
                            // CustomizePropertiesOrder may then rearrange the combined list in
                            // place before it is cached.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            
            /// <summary>
            /// Left empty, so a request to invalidate this node's extra top-level scope caches does
            /// nothing.
            /// </summary>
            protected override void InvalidateExtraTopLevelScopeEntriesCaches() {
            }
            
            /// <summary>
            /// Exposes the Preparation property through the preparation interface without changing
            /// it.
            /// </summary>
            IPreparationFlow IObjectWithPreparation.Preparation {
                get {
                    return Preparation;
                }
            }
            
            /// <summary>
            /// Creating a preparation through the interface has no effect on this node.
            /// </summary>
            void IObjectWithPreparation.CreatePreparation() {
            }
            
            /// <summary>
            /// Asserts that a preparation is present before clearing it, so calling this with no
            /// preparation set fails the assertion.
            /// </summary>
            private void voa() {
                Preparation.MustBeSet();
                Preparation = null;
            }
            
            /// <summary>
            /// Returns the base class's referred objects unchanged. DebuggerHidden keeps the
            /// debugger from stopping inside this method.
            /// </summary>
            [DebuggerHidden()]
            private IEnumerable<AbstractObject> vob() {
                return base.ReferedObjects;
            }
        }
    }
}
