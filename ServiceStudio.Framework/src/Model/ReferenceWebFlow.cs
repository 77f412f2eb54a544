/*
 * Keeps a read-only model object for a web flow reached through a reference. It holds the flow's
 * name, description, security flags, authorship and merge data, original key and name, two
 * signature hashes and a folder. Each public setter calls a private Set method with
 * SetReason.PropertyChanged. That method normalizes strings where needed and returns early when
 * nothing changes; otherwise, under the write lock, it calls Operations.CreateChangeField, writes
 * the field and raises OnPropertyUpdate. Explicit interface members expose the same values to
 * signature consumers, while the descriptor members let callers enumerate, look up and validate
 * the properties by name.
 */
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Metadata;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Commands;
using JetBrains.Annotations;
using ServiceStudio.Verify;
using System.Diagnostics;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebFlow
    : AbstractObject, IUIFlowSignature, IFlowSignature, IObjectSignature, IWebFlowSignature, IPassiveTopLevelReferenceElement, IScreenFlow, IReferenceWebFlow
    {
        private string _name;
        private string _description;
        private HTTPSecurityWithCertificates _httpSecurity;
        private bool _integratedAuthentication;
        private bool _internalAccess;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Checked as mandatory in ValidateProperties, so a flow whose key was never set produces a
        /// verify message rather than an exception.
        /// </summary>
        private ObjectKey _originalKey;
        private string _originalName;
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;
        /// <summary>
        /// Compared by reference in SetFolder, which also registers this flow as a referer of
        /// whichever folder it holds.
        /// </summary>
        private AbstractModelFolder _folder;
        /// <summary>
        /// Cache for the Properties getter; it stays null until the first read builds the
        /// descriptor array.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region IUIFlowSignature

        string IUIFlowSignature.CreatedBy
        {
            // The explicit IUIFlowSignature members return the public properties unchanged, so the
            // signature view always matches the model's current fields.
            get { return CreatedBy; }
        }
        
        string IUIFlowSignature.Description
        {
            get { return Description; }
        }
        
        string IUIFlowSignature.LastMergedBy
        {
            get { return LastMergedBy; }
        }
        
        DateTime IUIFlowSignature.LastMergedDate
        {
            get { return LastMergedDate; }
        }
        
        string IUIFlowSignature.LastModifiedBy
        {
            get { return LastModifiedBy; }
        }
        
        DateTime IUIFlowSignature.LastModifiedDate
        {
            get { return LastModifiedDate; }
        }
        
        IOnExceptionActionSignature IUIFlowSignature.OnExceptionHandler
        {
            // FlowExceptionHandler is declared outside this listing; this member only exposes it
            // under the signature interface type.
            get { return FlowExceptionHandler; }
        }
        
        /// <summary>
        /// The interface exposes BridaNia.Model.Enumerations.HTTPSecurityWithCertificates while the
        /// property is declared with the Implementation.Enumerations type.
        /// </summary>
        BridaNia.Model.Enumerations.HTTPSecurityWithCertificates IWebFlowSignature.HTTPSecurity
        {
            // An enum-to-enum cast keeps the underlying numeric value, so each value maps to the
            // interface enum member with the same number rather than the same name.
            get { return (BridaNia.Model.Enumerations.HTTPSecurityWithCertificates)HTTPSecurity; }
        }
        
        bool IWebFlowSignature.IntegratedAuthentication
        {
            get { return IntegratedAuthentication; }
        }
        
        bool IWebFlowSignature.InternalAccessOnly
        {
            get { return InternalAccess; }
        }

        #endregion
        
        #region IFlowSignature

        string IFlowSignature.Name
        {
            get { return Name; }
            // Goes through the public SetName, so a name set through the interface also runs clash
            // resolution, and the stored name can differ from the value assigned.
            set { SetName(value); }
        }

        IEnumerable<IUIFlowNodeSignature> IUIFlowSignature.Nodes
        {
            // ReferenceWebFlow doesn't have access to the element in its child web screens, only the reference.
            get
            {
                // Blocks come before screens. Concat is lazy, so each enumeration reads both
                // collections as they are at that moment, not when the property was fetched.
                return ReferenceWebBlocks.Cast<IUIFlowNodeSignature>()
                    .Concat(ReferenceWebScreens.Cast<IUIFlowNodeSignature>());
            }
        }

        IEnumerable<IWebFlowNodeSignature> IWebFlowSignature.Nodes
        {
            // ReferenceWebFlow doesn't have access to the element in its child web screens, only the reference.
            get
            {
                // Same order and laziness as the IUIFlowSignature view, typed as web flow nodes
                // instead.
                return ReferenceWebBlocks.Cast<IWebFlowNodeSignature>()
                    .Concat(ReferenceWebScreens.Cast<IWebFlowNodeSignature>());
            }
        }

        #endregion
        
        #region AbstractObjectKindSpecificProperties

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            // Returns the shared AbstractObjectKind<Kind>.Instance, so every instance of this
            // class reports the same kind object.
            get { return AbstractObjectKind<Kind>.Instance; }
        }

        #endregion

        #region GeneratedCode

        #region Setters

        private void SetName(String value, SetReason reason)
        {
            // Normalizing before the comparison means two inputs that normalize to the same string
            // count as no change, so no lock is taken and no notification is raised.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Only user-driven changes go through NameClash; other reasons, such as undo/redo,
            // store the name exactly as given so a restored name is not renamed again.
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }

            // String != compares by value, so assigning an equal name skips the lock, the change
            // record and the update event.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The hook runs before _name is overwritten, so this.Name still holds the old
                    // name and the hook receives both old and new. OwnerESpace can switch it off
                    // with SkipOnBeforeNameChange.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        this.CallOnBeforeNameChange(this.Name, value, reason);
                    }

                    // Called while the field still holds the previous value, so anything it reads
                    // through the getter sees the old name; moving it after the assignment would
                    // hand it the new one.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                    _name = value;
                    // Raised after the write and still inside the lock, so listeners reading Name
                    // see the new value.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The finally releases the lock even if the hook, the change record or the
                    // notification throws; if the throw happens before the assignment, the field
                    // keeps its old value.
                    ExitWriteLock();
                }
            }
        }

        private void SetDescription(String value, SetReason reason)
        {
            // Description uses FixEmptyStringAndNormalizeNewLines, whereas the single-line text
            // fields use FixEmptyStringAndRemoveNewLines, so its line handling differs from Name
            // and the author fields.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    // The same pattern as SetName but without a name-change hook: record the
                    // change, write the field, then notify.
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetHTTPSecurity(BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates value, SetReason reason)
        {   
            // Enum values compare by number, so reassigning the current setting is a no-op with no
            // change record.
            if (_httpSecurity != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _httpSecurityGetter, _httpSecuritySetter, HTTPSecurityPropertyDescriptor.PropertyCSharpType);

                    _httpSecurity = value;
                    OnPropertyUpdate(HTTPSecurityPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetIntegratedAuthentication(Boolean value, SetReason reason)
        {   
            // Boolean flags follow the same pattern; only an actual flip of the value takes the
            // lock and raises the update.
            if (_integratedAuthentication != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _integratedAuthenticationGetter, _integratedAuthenticationSetter, IntegratedAuthenticationPropertyDescriptor.PropertyCSharpType);

                    _integratedAuthentication = value;
                    OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetInternalAccess(Boolean value, SetReason reason)
        {   
            if (_internalAccess != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _internalAccessGetter, _internalAccessSetter, InternalAccessPropertyDescriptor.PropertyCSharpType);

                    _internalAccess = value;
                    OnPropertyUpdate(InternalAccessPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetCreatedBy(String value, SetReason reason)
        {
            // The author name fields get the same single-line normalization as Name but no clash
            // check, so duplicates across objects are kept as given.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetLastModifiedBy(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {   
            // DateTime inequality compares ticks only and ignores Kind, so a value that differs
            // only in Kind counts as unchanged and is not stored.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetLastMergedBy(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {   
            // The merge date follows the same tick-based comparison as the modified date, so the
            // same Kind rule applies.
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {   
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);

                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetOriginalName(String value, SetReason reason)
        {
            // OriginalName gets the same single-line normalization as Name but never runs
            // NameClash, whatever the reason.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);

                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {   
            // Guid != compares all sixteen bytes by value, so only a different hash causes a
            // change record.
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);

                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {   
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);

                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {               
            // ReferenceEquals compares identity, so assigning a different folder instance triggers
            // the update even if that instance's Equals would call it equal.
            if (!ReferenceEquals(_folder, value))
            {
                EnterWriteLock();
                try
                {
                    // On undo/redo the stored folder is taken as is (reviving the root folder of a
                    // referenced workspace belongs to another folder design, see
                    // ReferenceWebFlow.ExceptionHandlerAndHTTPSecurity.OtherDesign.cs); any other reason runs ValidateFolderChange,
                    // which may replace the value.
                    if (reason != SetReason.UndoRedo)
                    {
                        ValidateFolderChange(ref value);
                    }

                    // The old folder is captured before the field is overwritten, because it is
                    // still needed to drop this flow as one of its referers.
                    var oldValue = _folder;

                    // Recorded before the write, as in the other setters, and after validation, so
                    // the value stored is the one ValidateFolderChange settled on.
                    Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                    _folder = value;
                    // The new folder gains the referer before the old one loses it. The
                    // null-conditional calls cover moving into or out of no folder: going from
                    // folder A to null calls only A.RemoveReferer.
                    _folder?.AddReferer(this);
                    oldValue?.RemoveReferer(this);
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region PublicInterface

        /// <summary>
        /// Name has no property setter; writes go through SetName so the clash check and the
        /// name-change hook always apply.
        /// </summary>
        public sealed override String Name
        {
            get { return _name; }
        }

        public void SetName(String value)
        {
            // Public entry point for renaming; it always uses SetReason.PropertyChanged.
            SetName(value, SetReason.PropertyChanged);
        }
        
        public String Description
        {
            get { return _description; }
            // Each public setter passes SetReason.PropertyChanged; only the private Set methods
            // accept other reasons.
            set { SetDescription(value, SetReason.PropertyChanged); }
        }

        public BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates HTTPSecurity
        {
            get { return _httpSecurity; }
            set { SetHTTPSecurity(value, SetReason.PropertyChanged); }
        }

        public Boolean IntegratedAuthentication
        {
            get { return _integratedAuthentication; }
            set { SetIntegratedAuthentication(value, SetReason.PropertyChanged); }
        }

        public Boolean InternalAccess
        {
            get { return _internalAccess; }
            set { SetInternalAccess(value, SetReason.PropertyChanged); }
        }

        public String CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        public String LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        public String LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        public ObjectKey OriginalKey
        {
            get { return _originalKey; }
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        public String OriginalName
        {
            get { return _originalName; }
            set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        public Guid FullSignatureHash
        {
            get { return _fullSignatureHash; }
            set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
        }

        public Guid CompatibilitySignatureHash
        {
            get { return _compatibilitySignatureHash; }
            set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
        }

        public AbstractModelFolder Folder
        {
            get { return _folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

        public override Boolean IsReadOnly
        {
            // Always true for this class; the setters above do not consult it.
            get { return true; }
        }

        public override Boolean SupportsFind
        {
            // Always false, so any caller that checks SupportsFind will leave this object out of
            // find operations.
            get { return false; }
        }
        
        public Reference Parent
        {
            // The explicit cast throws InvalidCastException if GetParent returns an object that is
            // not a Reference, and yields null if it returns null.
            get { return (Reference)GetParent(); }
        }

        #endregion
        
        #region VisitorSupport

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the visitor's overload for ReferenceWebFlow is chosen from this
            // object's static type.
            visitor.Visit(this);
        }
        
        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the typed Parent with this object, so the action receives the owning
            // Reference without casting it itself.
            action.Execute<ReferenceWebFlow>(Parent, this);
        }
        
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Paired with CallOnEnterOfVisitor so recursive visitors receive typed enter and exit
            // callbacks for this class.
            visitor.OnExit(this);
        }
        
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        #endregion
        
        #region PropertyDescriptorsAndMetadata

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built on first read and reused. ToArray fixes the list, so base.Properties is
                // evaluated only once. The result holds the base descriptors followed by this
                // class's fifteen, in declaration order.
                if (properties == null)
                {
                    properties = base.Properties
                        .Concat(new PropertyDescriptor[]
                            {
                                NamePropertyDescriptor, 
                                DescriptionPropertyDescriptor, 
                                HTTPSecurityPropertyDescriptor, 
                                IntegratedAuthenticationPropertyDescriptor, 
                                InternalAccessPropertyDescriptor, 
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
                            })
                        .ToArray();
                }

                // Later reads return the same cached array instance.
                return properties;
            }
        }
        
        public override PropertyDescriptor GetPropertyByName(String name)
        {
            // Checks run in a fixed order with ordinal string equality, and this class's
            // descriptors are tested before the base. For example, "Folder" returns
            // FolderPropertyDescriptor without consulting the base.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            if (name == HTTPSecurityPropertyDescriptor.Name)
            {
                return HTTPSecurityPropertyDescriptor;
            }
            if (name == IntegratedAuthenticationPropertyDescriptor.Name)
            {
                return IntegratedAuthenticationPropertyDescriptor;
            }
            if (name == InternalAccessPropertyDescriptor.Name)
            {
                return InternalAccessPropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            if (name == OriginalKeyPropertyDescriptor.Name)
            {
                return OriginalKeyPropertyDescriptor;
            }
            if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            if (name == FullSignatureHashPropertyDescriptor.Name)
            {
                return FullSignatureHashPropertyDescriptor;
            }
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name)
            {
                return CompatibilitySignatureHashPropertyDescriptor;
            }
            if (name == FolderPropertyDescriptor.Name)
            {
                return FolderPropertyDescriptor;
            }
            // Names not matched here, including those of base-class properties, are resolved by
            // the base implementation.
            return base.GetPropertyByName(name);
        }
        
        #endregion
        
        #region PropertyValidation
        
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // Base checks run first, so their messages come before this class's in the callback
            // sequence.
            base.ValidateProperties(addMessage);

            // Reports through addMessage instead of throwing, so a description over the 2000 limit
            // can still be stored and is only flagged during verification.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);

            // The key is mandatory even though the setter accepts any value; the problem shows up
            // only when validation runs.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        
        #endregion
        #endregion
    }
}
