/*
 * Represents a process that belongs to a Reference parent as a model object, and exposes its
 * stored fields through the IProcessSignature, IFlowSignature and several other interfaces. Each
 * public property setter calls a private SetX(value, reason) method. That method normalizes
 * strings, skips the write when nothing changes, and otherwise takes the write lock. Inside the
 * lock it records the field change through Operations.CreateChangeField, assigns the field and
 * raises OnPropertyUpdate. A lazily built descriptor list and a name lookup let generic property
 * code reach the same fields. ValidateProperties enforces length and mandatory rules, and a type
 * switch maps child types to the child collections that may hold them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using IProcess = ServiceStudio.Model.Interfaces.IProcess;

namespace ServiceStudio.Model {
    public sealed partial class ReferenceProcess : AbstractObject, IProcessSignature, IFlowSignature, IObjectSignature, IInputParametersProvider, IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ITopLevelReferenceElement, IUserVisibleReferenceElement, IReferenceElement, ISignatureVisibleReferenceElement, IObjectWithWritableOriginalName, IObjectWithOriginalName, IReadOnlyObjectWithMutableName, IObjectWithWritableName, IObjectWithDescription, IObjectWithChangeTracking, ITopLevelReferenceElementParent, IProcess, IReferedInScope, IObjectWithCustomizableIcon, IObjectWithModelFolder, IReferer {
        /// <summary>
        /// Cached descriptor list built on the first read of Properties. It stays null until then
        /// and is never rebuilt afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        // Fields and the property accessors below come from ReferenceProcess.SerializationAssistants.cs (left out of the build).
        private string _name;
        private string _description;
        private string _label;
        private bool _exposeEntity;
        private byte[] _image;
        private string _createdBy;
        private string _lastModifiedBy;
        private System.DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private System.DateTime _lastMergedDate;
        private BridaNia.ObjectKeys.ObjectKey _originalKey;
        private string _originalName;
        private System.Guid _fullSignatureHash;
        private System.Guid _compatibilitySignatureHash;
        private AbstractModelFolder _folder;
        /// <summary>
        /// The child collections start as shared empty collections rather than null, so reads such
        /// as OfType and FirstOrDefault work on a fresh object that has no children.
        /// </summary>
        private ISSSequence<Variables.ReferenceProcessInput> _inputParameters = Collections.EmptySequence<Variables.ReferenceProcessInput>();
        private ISSSequence<Variables.ReferenceProcessOutput> _outputParameters = Collections.EmptySequence<Variables.ReferenceProcessOutput>();
        private ISSCollection<AbstractProcessAction> _processActions = Collections.EmptyCollection<AbstractProcessAction>();
        private ISSCollection<AbstractReferenceActivity> _referenceActivities = Collections.EmptyCollection<AbstractReferenceActivity>();
        #region IProcessSignature

        /// <summary>
        /// Each IProcessSignature member only forwards to the matching public property, so the
        /// signature view and the object always report the same stored value.
        /// </summary>
        string IProcessSignature.CreatedBy {
            get {
                return CreatedBy;
            }
        }

        string IProcessSignature.Description {
            get {
                return Description;
            }
        }

        bool IProcessSignature.ExposeProcessEntity {
            get {
                return ExposeEntity;
            }
        }

        IFolderSignature IProcessSignature.Folder {
            get {
                return Folder;
            }
        }

        byte[] IProcessSignature.Icon {
            get {
                return Image;
            }
        }

        string IProcessSignature.Label {
            get {
                return Label;
            }
        }

        string IProcessSignature.LastMergedBy {
            get {
                return LastMergedBy;
            }
        }

        DateTime IProcessSignature.LastMergedDate {
            get {
                return LastMergedDate;
            }
        }

        string IProcessSignature.LastModifiedBy {
            get {
                return LastModifiedBy;
            }
        }

        DateTime IProcessSignature.LastModifiedDate {
            get {
                return LastModifiedDate;
            }
        }

        /// <summary>
        /// OfType keeps only the items that implement IInputParameterSignature and drops nulls, so
        /// the count can be lower than that of InputParameters.
        /// </summary>
        IEnumerable<IInputParameterSignature> IProcessSignature.InputParameters {
            get {
                return InputParameters.OfType<IInputParameterSignature>();
            }
        }

        IEnumerable<IOutputParameterSignature> IProcessSignature.OutputParameters {
            get {
                return OutputParameters.OfType<IOutputParameterSignature>();
            }
        }

        /// <summary>
        /// Returns the first LaunchProcess found in ProcessActions. With no such action, or an
        /// empty collection, the result is null.
        /// </summary>
        IActionSignature IProcessSignature.LaunchProcessAction {
            get {
                return ProcessActions.OfType<global::ServiceStudio.Model.ProcessActions.LaunchProcess>().FirstOrDefault();
            }
        }

        #endregion

        #region IFlowSignature

        /// <summary>
        /// Writes through the interface go through SetName with SetReason.PropertyChanged, so they
        /// get the same normalization, lock and change record as a direct SetName call.
        /// </summary>
        string IFlowSignature.Name {
            get {
                return Name;
            }
            set {
                SetName(value);
            }
        }

        #endregion
        
        #region AbstractObject

        /// <summary>
        /// Returns the shared singleton kind for this class's Kind type rather than allocating one
        /// per call.
        /// </summary>
        sealed public override AbstractObjectKind AbstractObjectKind {
            get {
                return AbstractObjectKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// Only this setter and SetFolder act on the reason argument; every other SetX method
        /// accepts it but ignores it.
        /// </summary>
        void SetName(string value, SetReason reason) {
            // The value is normalized before the comparison, so two inputs that normalize to the
            // same string count as equal and cause no change.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.UndoRedo) {
                // Only undo and redo pass the value through NameClash. A name set through a
                // property change is stored as normalized, without that adjustment.
                value = NameClash(this, value);
            }
            // The equality test runs before the lock is taken. An unchanged value therefore
            // returns at once, with no change record and no update notification.
            if (_name != value) {
                EnterWriteLock();
                try {
                    // Listeners receive the old Name and the new value before any state changes.
                    // The owning eSpace can suppress this through SkipOnBeforeNameChange.
                    if (!OwnerESpace.SkipOnBeforeNameChange) {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Operations.CreateChangeField is called while _name still holds the old
                    // value, with the getter and setter pair for the field. Moving it after the
                    // assignment would hand it the new value instead.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // The notification is raised after the assignment, so handlers that read Name
                    // see the new value.
                    OnPropertyUpdate(NamePropertyMetadata);
                } finally {
                    // Releasing the lock in finally keeps it from staying held if the callback,
                    // the change record or the notification throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as SetName: normalize, compare, then lock, record, assign and
        /// notify.
        /// </summary>
        void SetDescription(string value, SetReason reason) {
            // Unlike the single-line fields, the description keeps its line breaks: the newlines
            // are normalized, not removed.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_description != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The label is single-line, so newlines are stripped before the comparison.
        /// </summary>
        void SetLabel(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_label != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                    _label = value;
                    OnPropertyUpdate(LabelPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// A bool has only two states, so this setter writes only when the flag actually flips.
        /// </summary>
        void SetExposeEntity(bool value, SetReason reason) {
            if (_exposeEntity != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _exposeEntityGetter, _exposeEntitySetter, ExposeEntityPropertyDescriptor.PropertyCSharpType);
                    _exposeEntity = value;
                    OnPropertyUpdate(ExposeEntityPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The arrays are compared by reference. A new array holding the same bytes still counts as
        /// a change and produces a change record, while changing bytes inside the stored array is
        /// never detected here.
        /// </summary>
        void SetImage(byte[] value, SetReason reason) {
            if (_image != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    OnPropertyUpdate(ImagePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// CreatedBy, LastModifiedBy, LastMergedBy and OriginalName all strip newlines in the same
        /// way as Name, but without the NameClash step or the before-change callback.
        /// </summary>
        void SetCreatedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        void SetLastModifiedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so values that differ only in Kind are treated as
        /// equal and are not written.
        /// </summary>
        void SetLastModifiedDate(DateTime value, SetReason reason) {
            if (_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        void SetLastMergedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same tick-based comparison as SetLastModifiedDate, applied to the merge timestamp.
        /// </summary>
        void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        void SetOriginalKey(ObjectKey value, SetReason reason) {
            if (_originalKey != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        void SetOriginalName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_originalName != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Guid is compared by value, so assigning an equal hash leaves the object untouched.
        /// </summary>
        void SetFullSignatureHash(Guid value, SetReason reason) {
            if (_fullSignatureHash != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Written independently of FullSignatureHash. Updating one hash does not change the other.
        /// </summary>
        void SetCompatibilitySignatureHash(Guid value, SetReason reason) {
            if (_compatibilitySignatureHash != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Besides storing the folder, this keeps each folder's referer list in step. The new
        /// folder gains this object as a referer and the old folder loses it.
        /// </summary>
        void SetFolder(AbstractModelFolder value, SetReason reason) {
            if (_folder != value) {
                EnterWriteLock();
                try {
                    if (reason == SetReason.UndoRedo) {
                        // During undo and redo the target folder is checked by
                        // ValidateFolderChange, which receives the value by ref and may replace it
                        // before it is stored. This happens after the inequality test on the
                        // original value.
                        ValidateFolderChange(ref value);
                    }

                    // The previous folder is captured before the field is overwritten, because it
                    // is still needed to remove this object as a referer.
                    var oldValue = _folder;
                    Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;

                    if (_folder != null) {
                        // A null folder is allowed. In that case no folder gains a referer, and
                        // only the old one, if any, is updated.
                        _folder.AddReferer(this);
                    }

                    if (oldValue != null) {
                        // The new referer is added before the old one is removed. When moving from
                        // folder A to folder B, B.AddReferer runs first and A.RemoveReferer
                        // second.
                        oldValue.RemoveReferer(this);
                    }

                    OnPropertyUpdate(FolderPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Name has no setter; writes must go through SetName so that the name-specific rules
        /// apply.
        /// </summary>
        public sealed override string Name {
            get {
                return _name;
            }
        }

        /// <summary>
        /// Public entry point that marks the change as a property change, so NameClash is not
        /// applied.
        /// </summary>
        public void SetName(string value) {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// The getters return the stored fields directly, while the setters route through the SetX
        /// methods and their change tracking.
        /// </summary>
        public string Label {
            get {
                return _label;
            }
            set {
                SetLabel(value, SetReason.PropertyChanged);
            }
        }

        public string Description {
            get {
                return _description;
            }
            set {
                SetDescription(value, SetReason.PropertyChanged);
            }
        }

        public bool ExposeEntity
        {
            get { return this._exposeEntity; }
            set { SetExposeEntity(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The getter returns the stored array itself, so a caller that edits it changes the
        /// object's image without a change record.
        /// </summary>
        public byte[] Image
        {
            get { return this._image; }
            set { SetImage(value, SetReason.PropertyChanged); }
        }

        public string CreatedBy
        {
            get { return this._createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        public string LastModifiedBy
        {
            get { return this._lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        public System.DateTime LastModifiedDate
        {
            get { return this._lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        public string LastMergedBy
        {
            get { return this._lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        public System.DateTime LastMergedDate
        {
            get { return this._lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        public BridaNia.ObjectKeys.ObjectKey OriginalKey
        {
            get { return this._originalKey; }
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        public string OriginalName
        {
            get { return this._originalName; }
            set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        public System.Guid FullSignatureHash
        {
            get { return this._fullSignatureHash; }
            set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
        }

        public System.Guid CompatibilitySignatureHash
        {
            get { return this._compatibilitySignatureHash; }
            set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Assigning this property updates the referer lists of both the old and the new folder.
        /// </summary>
        public AbstractModelFolder Folder
        {
            get { return this._folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Always true: user deletion is allowed even though IsReadOnly is also true.
        /// </summary>
        public override bool CanBeUserDeleted {
            get {
                return true;
            }
        }

        /// <summary>
        /// Always true for this type.
        /// </summary>
        public override bool IsReadOnly {
            get {
                return true;
            }
        }

        /// <summary>
        /// The parent is cast to Reference, so a parent of any other type throws
        /// InvalidCastException, while a null parent yields null.
        /// </summary>
        public Reference Parent {
            get {
                return (Reference)GetParent();
            }
        }

        /// <summary>
        /// Passes the typed Parent together with this object, so the action receives the owning
        /// Reference as well as the process.
        /// </summary>
        sealed public override void Execute(ParentDependentAction action) {
            action.Execute<ReferenceProcess>(Parent, this);
        }

        /// <summary>
        /// Double dispatch: the Visit overload for ReferenceProcess is chosen at compile time here.
        /// The enter and exit hooks below do the same for recursive visitors.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        sealed protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        sealed protected override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Built once and then reused. Later changes to base.Properties are not reflected after the
        /// first read.
        /// </summary>
        override public IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    // The base descriptors come first, followed by the fifteen fields of this
                    // class. ToArray materializes the concatenation, so later reads do not re-run
                    // the LINQ chain.
                    properties = (base.Properties.Concat(new PropertyDescriptor[] {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        LabelPropertyDescriptor,
                        ExposeEntityPropertyDescriptor,
                        ImagePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                        FolderPropertyDescriptor
                    })).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks the fifteen local descriptor names one by one in declaration order, using
        /// ordinal, case-sensitive string equality, and returns the first match.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == NamePropertyDescriptor.Name) {
                return NamePropertyDescriptor;
            }
            if (name == DescriptionPropertyDescriptor.Name) {
                return DescriptionPropertyDescriptor;
            }
            if (name == LabelPropertyDescriptor.Name) {
                return LabelPropertyDescriptor;
            }
            if (name == ExposeEntityPropertyDescriptor.Name) {
                return ExposeEntityPropertyDescriptor;
            }
            if (name == ImagePropertyDescriptor.Name) {
                return ImagePropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name) {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name) {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name) {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name) {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name) {
                return LastMergedDatePropertyDescriptor;
            }
            if (name == OriginalKeyPropertyDescriptor.Name) {
                return OriginalKeyPropertyDescriptor;
            }
            if (name == OriginalNamePropertyDescriptor.Name) {
                return OriginalNamePropertyDescriptor;
            }
            if (name == FullSignatureHashPropertyDescriptor.Name) {
                return FullSignatureHashPropertyDescriptor;
            }
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name) {
                return CompatibilitySignatureHashPropertyDescriptor;
            }
            if (name == FolderPropertyDescriptor.Name) {
                return FolderPropertyDescriptor;
            }
            // Any name not matched above, including a null name, is handed to the base class
            // lookup.
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Runs the base checks first and then adds this class's rules to the same message sink.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            // A description longer than 2000 characters, or a label longer than 100, is reported
            // through addMessage. The value is not truncated.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            LabelPropertyDescriptor.ValidateMaxLength(this, 100, addMessage);
            // A missing OriginalKey is reported as a validation message.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion

        #region IObjectWithCustomizableIcon

        /// <summary>
        /// Exposes the same Image descriptor to icon customization code, so icon edits go through
        /// SetImage.
        /// </summary>
        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor {
            get {
                return ImagePropertyDescriptor;
            }
        }
        #endregion

        #region Collections metadata

        /// <summary>
        /// Maps a requested child type to the collections whose items may be of that type. The
        /// types are compared with exact typeof equality, so a type derived from one listed here
        /// falls to the final branch.
        /// </summary>
        [DebuggerNonUserCode]
        sealed public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Because this is an iterator, none of the branches runs until the result is
            // enumerated. For example, asking for AbstractActionSignature yields the process
            // actions and then the reference activities.
            if (typeof(Type) == typeof(AbstractActionSignature)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractActivityElementAction)) {
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractElementActionSignature)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractProcessAction)) {
                yield return ProcessActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractVariable)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                // This branch yields the reference activities before the process actions, the
                // reverse of most branches, so callers that depend on order see a different
                // sequence here.
                yield return ReferenceActivitiesCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                // This branch and the two other reference element branches yield no process
                // actions, only the parameter collections and the reference activities.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElement)) {
                // Only the reference activities are listed for top-level reference elements.
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter)) {
                yield return OutputParametersCollectionMetadata;
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.SyntheticInputParameter)) {
                yield return ProcessActionsCollectionMetadata;
                yield return ReferenceActivitiesCollectionMetadata;
            } else {
                // For an unlisted type the sequence is empty. The type is first passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector, which runs only when the sequence
                // is enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
        }
        #endregion
    }
}
