using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
    /// <summary>
    /// A Role
    /// </summary>
    public sealed partial class ReferenceRole : AbstractRole,
        BridaNia.Model.Logic.IRoleSignature,
        ITopLevelReferenceElement {
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        #region [IRoleSignature]

        string BridaNia.Model.Logic.IRoleSignature.CreatedBy {
            get { return CreatedBy; }
        }

        string BridaNia.Model.Logic.IRoleSignature.Description {
            get { return Description; }
        }

        BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IRoleSignature.Folder {
            get { return Folder; }
        }

        bool BridaNia.Model.Logic.IRoleSignature.IsPersistent {
            get { return IsPersistent; }
        }

        string BridaNia.Model.Logic.IRoleSignature.LastMergedBy {
            get { return LastMergedBy; }
        }

        DateTime BridaNia.Model.Logic.IRoleSignature.LastMergedDate {
            get { return LastMergedDate; }
        }

        string BridaNia.Model.Logic.IRoleSignature.LastModifiedBy {
            get { return LastModifiedBy; }
        }

        DateTime BridaNia.Model.Logic.IRoleSignature.LastModifiedDate {
            get { return LastModifiedDate; }
        }

        string BridaNia.Model.Logic.IRoleSignature.Name {
            get { return Name; }
            // Setting the name through the signature interface goes through SetName, not through a
            // direct field write.
            set { SetName(value); }
        }

        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.CheckRoleAction {
            // The first CheckRole action in RoleActions is returned, or null when there is none.
            // GrantRole and RevokeRole below follow the same rule.
            get { return RoleActions.OfType<ServiceStudio.Model.RoleActions.CheckRole>().FirstOrDefault(); }
        }

        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.GrantRoleAction {
            get { return RoleActions.OfType<ServiceStudio.Model.RoleActions.GrantRole>().FirstOrDefault(); }
        }

        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.RevokeRoleAction {
            get { return RoleActions.OfType<ServiceStudio.Model.RoleActions.RevokeRole>().FirstOrDefault(); }
        }

        #endregion [IRoleSignature]

        /// <summary>
        /// The kind of this role.
        /// </summary>
        public sealed override AbstractRoleKind AbstractRoleKind {
            // Every instance returns the same Kind singleton.
            get { return AbstractRoleKind<Kind>.Instance; }
        }

        #region [CreatedBy]

        private string _createdBy = default;
        private static Func<ReferenceRole, string> _createdByGetter = (ReferenceRole obj) => obj._createdBy;
        private static Action<ReferenceRole, string> _createdBySetter = (ReferenceRole obj, string val) => obj._createdBy = val;

        /// <summary>
        /// The CreatedBy property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// The CreatedBy property's descriptor.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceRole> CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceRole>(
            new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (IObject obj) => null, null),
            (ReferenceRole o) => CreatedByPropertyMetadata,
            (ReferenceRole obj) => obj.CreatedBy,
            (ReferenceRole obj, string val) => obj.CreatedBy = val,
            false);

        /// <summary>
        /// Change the CreatedBy value, recording the change for undo.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason) {
            // Null, empty and multi-line values are normalized before the comparison below. A
            // value that differs from the stored one only in ways the normalization removes
            // therefore records no undo step and raises no update.
            value = value.FixEmptyStringAndRemoveNewLines();

            // When the value has not changed, the method takes no lock, records no undo operation
            // and raises no property update.
            if (_createdBy != value) {
                EnterWriteLock();

                try {
                    // The undo record is made while the old value is still in the field, so that
                    // undoing restores the previous value rather than the new one.
                    Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    // The update is raised inside the write lock and after the field is assigned,
                    // so listeners see the new value.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                } finally {
                    // The lock is released in finally, so an exception from undo recording or from
                    // a listener does not leave it held.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The user who created the role.
        /// </summary>
        public string CreatedBy {
            get {
                return _createdBy;
            }
            set {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion [CreatedBy]

        #region [LastModifiedBy]

        private string _lastModifiedBy = default;
        private static Func<ReferenceRole, string> _lastModifiedByGetter = (ReferenceRole obj) => obj._lastModifiedBy;
        private static Action<ReferenceRole, string> _lastModifiedBySetter = (ReferenceRole obj, string val) => obj._lastModifiedBy = val;

        /// <summary>
        /// The LastModifiedBy property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// The LastModifiedBy property's descriptor.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceRole> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceRole>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (IObject obj) => null, null),
            (ReferenceRole o) => LastModifiedByPropertyMetadata,
            (ReferenceRole obj) => obj.LastModifiedBy,
            (ReferenceRole obj, string val) => obj.LastModifiedBy = val,
            false);

        /// <summary>
        /// Change the LastModifiedBy value, recording the change for undo.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason) {
            // The value is normalized in the same way as CreatedBy, so a change that only adds or
            // removes line breaks or emptiness may be absorbed here.
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastModifiedBy != value) {
                EnterWriteLock();

                try {
                    Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The user who last modified the role.
        /// </summary>
        public string LastModifiedBy {
            get {
                return _lastModifiedBy;
            }
            set {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion [LastModifiedBy]

        #region [LastModifiedDate]

        private DateTime _lastModifiedDate = default;
        private static Func<ReferenceRole, DateTime> _lastModifiedDateGetter = (ReferenceRole obj) => obj._lastModifiedDate;
        private static Action<ReferenceRole, DateTime> _lastModifiedDateSetter = (ReferenceRole obj, DateTime val) => obj._lastModifiedDate = val;

        /// <summary>
        /// The LastModifiedDate property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// The LastModifiedDate property's descriptor.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<ReferenceRole> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceRole>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (IObject obj) => default(DateTime), null),
            (ReferenceRole o) => LastModifiedDatePropertyMetadata,
            (ReferenceRole obj) => obj.LastModifiedDate,
            (ReferenceRole obj, DateTime val) => obj.LastModifiedDate = val);

        /// <summary>
        /// Change the LastModifiedDate value, recording the change for undo.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            // DateTime values are compared with !=, which checks ticks only. Two dates with equal
            // ticks but a different Kind count as unchanged.
            if (_lastModifiedDate != value) {
                EnterWriteLock();

                try {
                    Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The date of the role's last modification.
        /// </summary>
        public DateTime LastModifiedDate {
            get {
                return _lastModifiedDate;
            }
            set {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }

        #endregion [LastModifiedDate]

        #region [LastMergedBy]

        private string _lastMergedBy = default;
        private static Func<ReferenceRole, string> _lastMergedByGetter = (ReferenceRole obj) => obj._lastMergedBy;
        private static Action<ReferenceRole, string> _lastMergedBySetter = (ReferenceRole obj, string val) => obj._lastMergedBy = val;

        /// <summary>
        /// The LastMergedBy property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// The LastMergedBy property's descriptor.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceRole> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceRole>(
            new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (IObject obj) => null, null),
            (ReferenceRole o) => LastMergedByPropertyMetadata,
            (ReferenceRole obj) => obj.LastMergedBy,
            (ReferenceRole obj, string val) => obj.LastMergedBy = val,
            false);

        /// <summary>
        /// Change the LastMergedBy value, recording the change for undo.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastMergedBy != value) {
                EnterWriteLock();

                try {
                    Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The user who last merged the role.
        /// </summary>
        public string LastMergedBy {
            get {
                return _lastMergedBy;
            }
            set {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion [LastMergedBy]

        #region [LastMergedDate]

        private DateTime _lastMergedDate = default;
        private static Func<ReferenceRole, DateTime> _lastMergedDateGetter = (ReferenceRole obj) => obj._lastMergedDate;
        private static Action<ReferenceRole, DateTime> _lastMergedDateSetter = (ReferenceRole obj, DateTime val) => obj._lastMergedDate = val;

        /// <summary>
        /// The LastMergedDate property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// The LastMergedDate property's descriptor.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<ReferenceRole> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceRole>(
            new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (IObject obj) => default(DateTime), null),
            (ReferenceRole o) => LastMergedDatePropertyMetadata,
            (ReferenceRole obj) => obj.LastMergedDate,
            (ReferenceRole obj, DateTime val) => obj.LastMergedDate = val);

        /// <summary>
        /// Change the LastMergedDate value, recording the change for undo.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                EnterWriteLock();

                try {
                    Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The date of the role's last merge.
        /// </summary>
        public DateTime LastMergedDate {
            get {
                return _lastMergedDate;
            }
            set {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }

        #endregion [LastMergedDate]

        #region [OriginalKey]

        private BridaNia.ObjectKeys.ObjectKey _originalKey = default;
        private static Func<ReferenceRole, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = (ReferenceRole obj) => obj._originalKey;
        private static Action<ReferenceRole, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = (ReferenceRole obj, BridaNia.ObjectKeys.ObjectKey val) => obj._originalKey = val;

        /// <summary>
        /// The OriginalKey property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);

        /// <summary>
        /// The OriginalKey property's descriptor.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceRole, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceRole, BridaNia.ObjectKeys.ObjectKey>(
            new PropertyDescriptorInfo(PropertyType.ObjectKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, (IObject obj) => null, null),
            (ReferenceRole o) => OriginalKeyPropertyMetadata,
            (ReferenceRole obj) => obj.OriginalKey,
            (ReferenceRole obj, BridaNia.ObjectKeys.ObjectKey val) => obj.OriginalKey = val);

        /// <summary>
        /// Change the OriginalKey, recording the change for undo.
        /// </summary>
        private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason) {
            // The key is compared with !=, so whether an equal key held in a different instance
            // counts as a change depends on the equality operators that ObjectKey defines.
            if (_originalKey != value) {
                EnterWriteLock();

                try {
                    Undo.Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The key of the role in its original module.
        /// </summary>
        public BridaNia.ObjectKeys.ObjectKey OriginalKey {
            get {
                return _originalKey;
            }
            set {
                SetOriginalKey(value, SetReason.PropertyChanged);
            }
        }

        #endregion [OriginalKey]

        #region [OriginalName]

        private string _originalName = default;
        private static Func<ReferenceRole, string> _originalNameGetter = (ReferenceRole obj) => obj._originalName;
        private static Action<ReferenceRole, string> _originalNameSetter = (ReferenceRole obj, string val) => obj._originalName = val;

        /// <summary>
        /// The OriginalName property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);

        /// <summary>
        /// The OriginalName property's descriptor.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceRole> OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceRole>(
            new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, (IObject obj) => null, null),
            (ReferenceRole o) => OriginalNamePropertyMetadata,
            (ReferenceRole obj) => obj.OriginalName,
            (ReferenceRole obj, string val) => obj.OriginalName = val,
            false);

        /// <summary>
        /// Change the OriginalName, recording the change for undo.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason) {
            // The original name is normalized the same way as the other string properties before
            // it is compared.
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_originalName != value) {
                EnterWriteLock();

                try {
                    Undo.Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The name of the role in its original module.
        /// </summary>
        public string OriginalName {
            get {
                return _originalName;
            }
            set {
                SetOriginalName(value, SetReason.PropertyChanged);
            }
        }

        #endregion [OriginalName]

        #region [FullSignatureHash]

        private Guid _fullSignatureHash = default;
        private static Func<ReferenceRole, Guid> _fullSignatureHashGetter = (ReferenceRole obj) => obj._fullSignatureHash;
        private static Action<ReferenceRole, Guid> _fullSignatureHashSetter = (ReferenceRole obj, Guid val) => obj._fullSignatureHash = val;

        /// <summary>
        /// The FullSignatureHash property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// The FullSignatureHash property's descriptor.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceRole, Guid> FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceRole, Guid>(
            new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, (IObject obj) => default(Guid), null),
            (ReferenceRole o) => FullSignatureHashPropertyMetadata,
            (ReferenceRole obj) => obj.FullSignatureHash,
            (ReferenceRole obj, Guid val) => obj.FullSignatureHash = val);

        /// <summary>
        /// Change the FullSignatureHash, recording the change for undo.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason) {
            // A change of hash is recorded for undo like any user edit. Assigning default(Guid)
            // counts as a change only when the stored hash is not already default.
            if (_fullSignatureHash != value) {
                EnterWriteLock();

                try {
                    Undo.Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The hash of the role's full signature.
        /// </summary>
        public Guid FullSignatureHash {
            get {
                return _fullSignatureHash;
            }
            set {
                SetFullSignatureHash(value, SetReason.PropertyChanged);
            }
        }

        #endregion [FullSignatureHash]

        #region [CompatibilitySignatureHash]

        private Guid _compatibilitySignatureHash = default;
        private static Func<ReferenceRole, Guid> _compatibilitySignatureHashGetter = (ReferenceRole obj) => obj._compatibilitySignatureHash;
        private static Action<ReferenceRole, Guid> _compatibilitySignatureHashSetter = (ReferenceRole obj, Guid val) => obj._compatibilitySignatureHash = val;

        /// <summary>
        /// The CompatibilitySignatureHash property's persistence metadata.
        /// </summary>
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// The CompatibilitySignatureHash property's descriptor.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceRole, Guid> CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceRole, Guid>(
            new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, (IObject obj) => default(Guid), null),
            (ReferenceRole o) => CompatibilitySignatureHashPropertyMetadata,
            (ReferenceRole obj) => obj.CompatibilitySignatureHash,
            (ReferenceRole obj, Guid val) => obj.CompatibilitySignatureHash = val);

        /// <summary>
        /// Change the CompatibilitySignatureHash, recording the change for undo.
        /// </summary>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason) {
            if (_compatibilitySignatureHash != value) {
                EnterWriteLock();

                try {
                    Undo.Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The hash of the role's compatibility signature.
        /// </summary>
        public Guid CompatibilitySignatureHash {
            get {
                return _compatibilitySignatureHash;
            }
            set {
                SetCompatibilitySignatureHash(value, SetReason.PropertyChanged);
            }
        }

        #endregion [CompatibilitySignatureHash]

        /// <summary>
        /// A referenced role can be deleted by the user.
        /// </summary>
        public override bool CanBeUserDeleted {
            // A referenced role is read-only, yet it can still be deleted. Deleting it removes the
            // reference, not the original role.
            get { return true; }
        }

        /// <summary>
        /// A referenced role is read-only.
        /// </summary>
        public override bool IsReadOnly {
            get { return true; }
        }

        #region [ParentAggregatorScopeEntry]

        /// <summary>
        /// This property will override the ParentAggregatorScopeEntry. Default: nothing is overriden.
        /// </summary>
        public override string ParentAggregatorScopeEntry {
            // The entry is placed under the "Roles" aggregator in scope.
            get { return "Roles"; }
        }

        #endregion [ParentAggregatorScopeEntry]



        #region [Parent]

        /// <summary>
        /// Typed accessor for the object's parent.
        /// </summary>
        public Reference Parent {
            // The cast assumes the parent is a Reference. Kind.IsAllowedInKind accepts only
            // Reference as a parent kind.
            get { return (Reference)GetParent(); }
        }

        #endregion [Parent]

        #region [Constructors]

        /// <summary>
        /// Creates a referenced role under the given reference.
        /// </summary>
        public ReferenceRole(Reference parent, string name, ObjectKey originalKey)
            : this((IParent<ReferenceRole>)parent, name, originalKey) {
        }

        /// <summary>
        /// Creates a referenced role under the given parent.
        /// </summary>
        [ModelAPIConstructor]
        public ReferenceRole(IParent<ReferenceRole> parent, string name, ObjectKey originalKey)
            : base(((IObject)parent).AsAbstractObject, name) {
            // The original key is assigned and OnAfterInit runs under a single write lock, so no
            // reader can observe the role between the two steps.
            EnterWriteLock();
            try {
                // This goes through the public setter, so the initial key assignment is recorded
                // for undo and raises a property update like any later change.
                OriginalKey = originalKey;
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// This constructor is used only by the Kind factories, for loading and merging. It leaves
        /// every field at its default until a loader or a merge fills them in.
        /// </summary>
        private ReferenceRole(ObjectKey key) : base(key) {
        }

        #endregion [Constructors]

        #region [Action Executor]
        /// <summary>
        /// Executes the given action passing this object and all of its parent, according to the required object hierarchy.
        /// </summary>
        public override sealed void Execute(ParentDependentAction action) {
            // The parent is passed along with this object, which is what lets the action depend on
            // the owning Reference.
            action.Execute(Parent, this);
        }

        #endregion [Action Executor]

        #region [Visitor]

        /// <summary>
        /// Accept a visitor. Dispatches the Call to the appropriate OnEnter overloads.
        /// </summary>
        /// <param name="visitor">The visitor instance</param>
        /// 
        [DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor) {
            visitor.Visit(this);
        }


        /// <summary>
        /// Accept a visitor. Dispatches the Call to the appropriate OnEnter overloads.
        /// </summary>
        /// <param name="visitor">The visitor instance</param>
        ///
        [DebuggerNonUserCode]
        protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Accept a visitor. Dispatches the Call to the appropriate OnExit overloads.
        /// </summary>
        /// <param name="visitor">The visitor instance</param>
        /// 
        [DebuggerNonUserCode]
        protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }


        #endregion [Visitor]

        #region [Object Properties]

        /// <summary>
        /// Obtain the list of properties defined for this class. 
        /// All the list of properties defined by all the ascendants should be defined in this IEnumerable
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // The combined list is built once and then cached in the properties field, so
                // later changes to base.Properties are not picked up.
                if (properties == null) {
                    // The base properties come first and the nine properties of this class follow
                    // in a fixed order.
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    OriginalKeyPropertyDescriptor,
                    OriginalNamePropertyDescriptor,
                    FullSignatureHashPropertyDescriptor,
                    CompatibilitySignatureHashPropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Search the properties of the object and return the descriptor that matches the name passed.
        /// </summary>
        /// <param name="name">The property name</param>
        /// <returns>If the name matches a property, this method will return the property descriptor for it. If not, will return null</returns>
        public override PropertyDescriptor GetPropertyByName(string name) {
            // Names are compared exactly and are case-sensitive. Any name not matched here is
            // passed to the base class, which returns null when nothing matches.
            if (name == CreatedByPropertyDescriptor.Name) {
                return CreatedByPropertyDescriptor;
            } else if (name == LastModifiedByPropertyDescriptor.Name) {
                return LastModifiedByPropertyDescriptor;
            } else if (name == LastModifiedDatePropertyDescriptor.Name) {
                return LastModifiedDatePropertyDescriptor;
            } else if (name == LastMergedByPropertyDescriptor.Name) {
                return LastMergedByPropertyDescriptor;
            } else if (name == LastMergedDatePropertyDescriptor.Name) {
                return LastMergedDatePropertyDescriptor;
            } else if (name == OriginalKeyPropertyDescriptor.Name) {
                return OriginalKeyPropertyDescriptor;
            } else if (name == OriginalNamePropertyDescriptor.Name) {
                return OriginalNamePropertyDescriptor;
            } else if (name == FullSignatureHashPropertyDescriptor.Name) {
                return FullSignatureHashPropertyDescriptor;
            } else if (name == CompatibilitySignatureHashPropertyDescriptor.Name) {
                return CompatibilitySignatureHashPropertyDescriptor;
            } else {
                return base.GetPropertyByName(name);
            }

        }

        /// <summary>
        /// Validates the object
        /// </summary>
        /// <remarks>
        /// All subclasses of this class should override the properties defined in the model and call the method in the ascendant also
        /// </remarks>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            // Only the original key is mandatory among the properties added by this class. A role
            // without one produces a verification message.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }



        #endregion [Object Properties]

        #region [Children Collection Metadata]

        /// <summary>
        /// Returns all children collections possibly of TypeParam type. This will include collections of wrapper types for TypeParam.
        /// </summary>
        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Every listed type resolves to the single RoleActions collection. This method also
            // covers types that can only be reached inside an action, such as parameters and
            // variables. The Directly variant below lists only the types the collection holds
            // itself.
            if (typeof(Type) == typeof(AbstractActionSignature)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(AbstractElementActionSignature)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(AbstractVariable)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) { yield return RoleActionsCollectionMetadata; }
            else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Returns all children collections that directly contain TypeParam objects, not returning hierarchy wrapper collections
        /// </summary>
        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // This list is narrower than the one above. It leaves out AbstractVariable and the
            // parameter types, because those are not direct members of RoleActions.
            if (typeof(Type) == typeof(AbstractActionSignature)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(AbstractElementActionSignature)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return RoleActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return RoleActionsCollectionMetadata; }
            else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Returns all children collections 
        /// </summary>
        public override sealed IEnumerable<CollectionMetadata> ChildCollections {
            get {
                // RoleActions is the only child collection of this class.
                yield return RoleActionsCollectionMetadata;
            }
        }

        #endregion [Children Collection Metadata]




        #region [Serialization]

        /// <summary>
        /// Write the object to the binary writer
        /// </summary>
        /// <param name="writer">The binary writer instance</param>
        public override void Serialize(IBinarySerializer writer) {
            // The base data is written first because the deserializing constructor reads it first,
            // through base(reader), before reading the fields below. The nine fields keep a fixed
            // order that the constructor repeats.
            base.Serialize(writer);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) writer.Write(_originalKey);
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) writer.Write(_originalName);
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) writer.Write(_fullSignatureHash);
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) writer.Write(_compatibilitySignatureHash);
        }

        /// <summary>
        /// Constructs a new object instance and read its content from a given binary reader
        /// </summary>
        /// <param name="reader">The binary reader</param>
        public ReferenceRole(IUndoDeserializer reader) : base(reader) {
            // The fields are read in the same order that Serialize writes them: CreatedBy,
            // LastModifiedBy, LastModifiedDate, LastMergedBy, LastMergedDate, OriginalKey,
            // OriginalName, FullSignatureHash, CompatibilitySignatureHash. A field added to one
            // side must be added to the other at the same position, or every later field will be
            // read from the wrong offset.
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
        }

        /// <summary>
        /// Load the properties from the passed attribute reader
        /// </summary>
        /// <param name="loader">The attribute reader holding the properties</param>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            // OriginalKey is deliberately absent from this list. It is read in
            // LoadCriticalPropertyAttributes, so adding it here would read it a second time and
            // overwrite the value set there.
            base.LoadPropertyAttributes(loader);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }

        /// <summary>
        /// Load the critical properties needed during load from the passed attribute reader
        /// </summary>
        /// <remarks>
        /// All subclasses of this class should override the properties defined in the model and call the method in the ascendant also
        /// </remarks>
        /// <param name="loader">The attribute reader holding the properties</param>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            // The original key is loaded in the critical pass, ahead of the other attributes, so
            // it is already available when the rest of the load runs. Keep it out of
            // LoadPropertyAttributes.
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// Save the properties to the given attribute saver
        /// </summary>
        /// <param name="saver">The saver to store the attributes</param>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            // The extra true argument is passed only for the key attribute; none of the other
            // attributes pass it.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
        }

        #endregion [Serialization]


        #region [Import/Export]

        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        /// <summary>
        /// Object is unavailable if it doesn't have the information to export it to the webservice.
        /// </summary>
        public bool Unavailable {
            get {
                // A role is unavailable only when UnavailableReferences is non-null and non-empty.
                // A null list counts as available.
                return UnavailableReferences != null && !UnavailableReferences.IsEmpty();
            }
        }


        #endregion [Import/Export]

        #region [Reference Validation]
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced {
            get {
                // A referenced role stays visible even when it is reached only through an indirect
                // reference.
                return false;
            }
        }

        #endregion [Reference Validation]



        #region [Merge-ABLE]

        /// <summary>
        /// Calls the getter for all the properties that are merged to make sure upon save we always save the correct values
        /// </summary>
        /// <param name="wasSet">A function that returns true if the given property was set</param>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            // Only properties reported as set raise an update, so properties left untouched by the
            // merge stay quiet.
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(OriginalKeyPropertyMetadata)) OnPropertyUpdate(OriginalKeyPropertyMetadata);
            if (wasSet(OriginalNamePropertyMetadata)) OnPropertyUpdate(OriginalNamePropertyMetadata);
            if (wasSet(FullSignatureHashPropertyMetadata)) OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            if (wasSet(CompatibilitySignatureHashPropertyMetadata)) OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
        }

        /// <summary>
        /// Merge in the values of the object pointed in Match to this
        /// </summary>
        /// <param name="skippedProperties">Properties that should be skipped</param>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            // The cast assumes the merge matched this role with another ReferenceRole.
            ReferenceRole otherObject = (ReferenceRole)Match.ForeignObject;

            // Each skipped property is added to skippedProperties instead of being copied, so the
            // caller can see which values were kept from this side.
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            } else {
                // The merge uses the same setters as user edits, so every merged value is
                // normalized, recorded for undo and announced.
                SetCreatedBy(otherObject.CreatedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            } else {
                SetLastModifiedBy(otherObject.LastModifiedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            } else {
                SetLastModifiedDate(otherObject.LastModifiedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            } else {
                SetLastMergedBy(otherObject.LastMergedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            } else {
                SetLastMergedDate(otherObject.LastMergedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(OriginalKeyPropertyMetadata)) {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            } else {
                // Copying the foreign original key moves this reference to the key that the other
                // side holds.
                SetOriginalKey(otherObject.OriginalKey, SetReason.Merge);
            }

            if (Match.SkipProperty(OriginalNamePropertyMetadata)) {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            } else {
                SetOriginalName(otherObject.OriginalName, SetReason.Merge);
            }

            if (Match.SkipProperty(FullSignatureHashPropertyMetadata)) {
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            } else {
                SetFullSignatureHash(otherObject.FullSignatureHash, SetReason.Merge);
            }

            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata)) {
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            } else {
                SetCompatibilitySignatureHash(otherObject.CompatibilitySignatureHash, SetReason.Merge);
            }
        }


        #endregion [Merge-ABLE]

        #region [Scope/Reference/Conversion]

        /// <summary>
        /// Implements the logic of which objects should be excluded from scope entry calculations.
        /// <see cref="AbstractObject.ExcludeFromScope"/>
        /// </summary>
        /// <param name="context">The object for which an entry is being refered.</param>
        /// <param name="propertyInEdition">in case this is being refered for a expression/string property, the property that is being edited (necessary for variable scopes)</param>
        /// <returns></returns>
        protected override sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            // A referenced role is never excluded from scope, whatever the context.
            return false;
        }


        /// <summary>
        /// Return the scope entry that represents this object (and its children)
        /// </summary>
        /// <param name="parent">The scope entry of the parent</param>
        /// <param name="context">The context of where the scope entry is requested</param>
        /// <returns>The scope object instance</returns>
        /// <remarks>
        /// Only should be overriden by a element that can represent itself in a scope (Entity, Action, Role) OR
        /// represents something else on scope that is not the direct translation (Attribute = AttributeName vs. Attribute)
        /// </remarks>>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new ReferenceRoleScopeEntry(parent, context, this);
        }

        /// <summary>
        /// <see cref="AbstractObject.CreateTopLevelScopeEntriesCache"/>
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ReferenceRoleScopeCache(this);
        }

        #endregion [Scope/Reference/Conversion]

        #region [Refresh]

        /// <summary>
        /// This method should be overriden on each class that extends AbstractObject to refresh data based on specific types.
        /// </summary>
        /// <param name="reason">The reason the state is being refreshed</param>
        /// <param name="wasSet">A function that returns true if the given property was set</param>
        /// <param name="additionalDataGetter">Obtains IImportAdditionalData for a given key.</param>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            // Import-specific refresh runs before the base refresh, so the base step sees the
            // state already adjusted by the import.
            if (reason == RefreshReason.ImportedObject) {
                this.RefreshStateAfterImport(additionalDataGetter);
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }


        #endregion [Refresh]

        #region Variable Info Specializations

        /// <summary>
        /// Extend to add specific properties of this class to the list of specific properties.
        /// </summary>
        protected sealed override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // The list is built on first access and then reused. Its order fixes the order of
                // the specific properties in PropertyCollection.
                return specificProperties ??= new() {
                    CreatedByPropertyDescriptor,
                LastModifiedByPropertyDescriptor,
                LastModifiedDatePropertyDescriptor,
                LastMergedByPropertyDescriptor,
                LastMergedDatePropertyDescriptor,
                OriginalKeyPropertyDescriptor,
                OriginalNamePropertyDescriptor,
                FullSignatureHashPropertyDescriptor,
                CompatibilitySignatureHashPropertyDescriptor
                };
            }
        }

        /// <summary>
        /// The unmodifiable inherited properties of this kind.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // The lock on the type serializes the lazy construction of both lists, so
                // concurrent callers do not build them twice or see a partly filled list.
                lock (typeof(ReferenceRole)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new() {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    IsPersistentPropertyDescriptor
                };
                    }
                    // The collection is assembled once: the inherited Name, Description and
                    // IsPersistent first, then the specific properties, then the reordering.
                    if (propertyCollection == null) {
                        propertyCollection = new();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The reordering runs only once, while the cached list is being built, so
                        // later calls get the reordered list unchanged.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        //<summary>
        //Specialization of Hidden -- always returns false and is never writable.
        //</summary>
        public bool Hidden {
            get {
                return false;
            }
            set {
                // Hidden is fixed at false. Any attempt to set it throws.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Supports customizing the properties order.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) {
            base.CustomizePropertiesOrder(properties);

            // OriginalName is shown directly after Name. Base customizations run first, so this
            // move has the last word.
            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }


        #endregion Variable Info Specializations

        #region [Kind]

        #region [Kind]
        /// <summary>
        /// Each concrete class that can be instantiated should define a singleton that implements this interface and 
        /// provides some power to create new objects and to get metadata.
        /// </summary>
        public sealed class Kind : AbstractRoleKind<Kind> {


            #region [TagName]
            /// <summary>
            /// The tag name that should be stored in the persistence medium that represents this Kind
            /// </summary>
            public override string TagName {
                get {
                    // This tag identifies the element in persisted files. Changing it stops
                    // existing files from mapping back to this kind.
                    return "ReferenceRole";
                }
            }

            #endregion TagName

            #region [DisplayName]

            /// <summary>
            /// The display friendly name of the object
            /// </summary>
            public override string DisplayName {
                get {
                    return "Role";
                }
            }

            #endregion [DisplayName] 

            #region [CreateInstance]
            /// <summary>
            /// Factory method that creates an instance of a object and initializes it with default values
            /// </summary>
            /// <returns>The newly created object</returns>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                // Both the loader and the merge factory create a bare instance through the private
                // key constructor. Its fields are filled in later by loading or by merging.
                return new ReferenceRole(key);
            }


            /// <summary>
            /// Factory method that creates an instance of a object and initializes it with default values
            /// </summary>
            /// <returns>The newly created object</returns>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new ReferenceRole(key);
            }
            #endregion [CreateInstance]

            #region [Parental relation]
            /// <summary>
            /// Returns true if this element is or can be included in the a given kind
            /// </summary>
            /// <param name="parentKind">The kind that might be the parent of this object</param>
            /// <returns>True if this object has a direct parent of the given kind</returns>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // The base rules must allow the parent, and the parent must also be a Reference.
                // No other parent kind is accepted.
                return BaseIsAllowedInKind(parentKind)
                    && (parentKind == AbstractObjectKind<Reference.Kind>.Instance);
            }

            #endregion [Parental relation]

            #region [Model Options]

            /// <summary>
            /// Should the element store textual information used in multilingual apps (all strings that the user enters manually if option is set).
            /// <seealso cref="BridaNia.MetaModel.ModelFeatures.WritableStringFeature"/>
            /// </summary>
            public override bool StoresTextResources {
                get {
                    return false;
                }
            }

            #endregion
            #region [Docs]

            /// <summary>
            /// The name of the document that documents this object
            /// </summary>
            public override string DocName {
                get {
                    return "RoleReference";
                }
            }

            /// <summary>
            /// If true, we should generate a corresponding Summary topic for this object.
            /// </summary>
            public override bool DocSummary {
                get {
                    return true;
                }
            }
            #endregion [Docs]

            #region [Reference Validation]
            /// <summary>
            /// True for elements that always represent external eSpace objects and for which 
            /// the original name and original key should always be set (for external eSpace objects).
            /// </summary>
            public override bool IsTopLevelReferenceElement {
                get {
                    // Marking this kind as a top-level reference element means its original name
                    // and key are expected to be set.
                    return true;
                }
            }

            #endregion [Reference Validation]

            #region [Generation]



            /// <summary>
            /// Gets the software unit class of this element.
            /// </summary>
            /// <returns></returns>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                get {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.Role;
                }
            }
            #endregion

            #region [Properties]


            #region [Properties]

            /// <summary>
            /// Returns the properties that an implementation of this kind should respect.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    // The inherited properties come first, including Folder, which is not in
                    // PropertyCollection. The properties of this class follow in declaration
                    // order.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractRole.NamePropertyDescriptor, AbstractRole.NamePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractRole.DescriptionPropertyDescriptor, AbstractRole.DescriptionPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractRole.IsPersistentPropertyDescriptor, AbstractRole.IsPersistentPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractRole.FolderPropertyDescriptor, AbstractRole.FolderPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.CreatedByPropertyDescriptor, ReferenceRole.CreatedByPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.LastModifiedByPropertyDescriptor, ReferenceRole.LastModifiedByPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.LastModifiedDatePropertyDescriptor, ReferenceRole.LastModifiedDatePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.LastMergedByPropertyDescriptor, ReferenceRole.LastMergedByPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.LastMergedDatePropertyDescriptor, ReferenceRole.LastMergedDatePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.OriginalKeyPropertyDescriptor, ReferenceRole.OriginalKeyPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.OriginalNamePropertyDescriptor, ReferenceRole.OriginalNamePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.FullSignatureHashPropertyDescriptor, ReferenceRole.FullSignatureHashPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceRole.CompatibilitySignatureHashPropertyDescriptor, ReferenceRole.CompatibilitySignatureHashPropertyMetadata);
                }
            }

            /// <summary>
            /// Returns the runtime properties that an implementation of this kind should respect.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                // This kind declares no runtime properties.
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }
            #endregion [Properties]

            #region [Children]

            /// <summary>
            /// The list of direct children collections of this type of element.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return RoleActionsCollectionMetadata;
                }
            }
            #endregion [Children]
            #endregion [Properties]

            #region [Import/Export]

            /// <inheritdoc/>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
                // The base resolution is tried first. The referer's top-level lookup is used only
                // when the base returns null.
                return base.CreateReferenceOnImport(args)
                    ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <inheritdoc/>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                // The base data is set first, then the additional data of the top-level reference
                // element. The cast holds because ReferenceRole implements
                // ITopLevelReferenceElement.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            #endregion [Import/Export]

        }
        #endregion [Kind]
        #endregion [Kind]

        #region [Conversions]

        /// <summary>
        /// Conversion class from ReferenceRoles to References.
        /// <seealso cref="AbstractObject.ConvertControlSpecificReferences"/>
        /// </summary>
        public sealed class FromReferenceRoleToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceRoleToReferenceConversion> {
            /// <inheritdoc/>
            public override AbstractObjectKind SourceKind {
                get {
                    return AbstractRoleKind<Kind>.Instance;
                }
            }
            /// <inheritdoc/>
            public override AbstractObjectKind TargetKind {
                get {
                    return AbstractObjectKind<Reference.Kind>.Instance;
                }
            }
            /// <inheritdoc/>
            public override AbstractObjectKind PerceivedTargetKind {
                get {
                    // After conversion the target is a Reference, but it is still presented as a
                    // role.
                    return AbstractRoleKind<Kind>.Instance;
                }
            }
        }
        #endregion [Conversions]


        #region [Scope]

        /// <summary>
        /// Cache of top-level scope entries for the design properties of a ReferenceRole.
        /// </summary>
        private class ReferenceRoleScopeCache : AbstractRoleScopeCache {
            /// <summary>
            /// The owner.
            /// </summary>
            private new ReferenceRole Owner {
                get {
                    return (ReferenceRole)owner;
                }
            }

            /// <summary>
            /// Creates an instance of ReferenceRoleScopeCache.
            /// </summary>
            /// <param name="owner">The owner.</param>
            public ReferenceRoleScopeCache(ReferenceRole owner)
                : base(owner) {}



            /// <summary>
            /// Adds the entries of a ReferenceRole.
            /// </summary>
            protected override void AddEntries() {
                // No entries are added beyond those of the base role cache.
                base.AddEntries();
            }


        }

        /// <summary>
        /// It represents the ReferenceRole in its context.
        /// </summary>
        private class ReferenceRoleScopeEntry : AbstractRoleScopeEntry {

            /// <summary> 
            /// The object on which is owning the scope entry. 
            /// </summary>
            private new ReferenceRole Owner {
                get {
                    return (ReferenceRole)OwnerObject;
                }
            }
            /// <summary>
            /// default constructor for ReferenceRoleScopeEntry
            /// </summary>
            public ReferenceRoleScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceRole owner)
                : base(parent, context, owner) {}
        }
        #endregion [Scope]
    }
}
