/*
 * Models a plugin-defined service integration inside an eSpace. It holds the name, description,
 * image, plugin implementation key, audit fields and folder, and exposes them through the
 * IIntegration, IService and plugin ICustomService interfaces, whose explicit members forward to
 * the public properties. Each property setter funnels into a private Set* method that follows the
 * same order: normalize the value, compare it, take the write lock, record the change through the
 * undo operations, assign, and raise OnPropertyUpdate. The plugin descriptor, looked up by
 * CustomObjectImplKey on every call, drives the read-only state, deletion rights, icon,
 * validation, child creation and name-change hooks; when it is null, those hooks are skipped.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using BridaNia.Internal.Db;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using FrameworkOperations = ServiceStudio.Undo.Operations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Telemetry;
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;
using IModelObject = ServiceStudio.PluginAPI.Model.IModelObject;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Model.API;
using BridaNia.FrameworkExtensions;
using IModelObjectWithName = ServiceStudio.PluginAPI.Model.IModelObjectWithName;
using IModelObjectWithDescription = ServiceStudio.PluginAPI.Model.IModelObjectWithDescription;
using ServiceStudio.PluginAPI.Commands;
using ICustomCommandTarget = ServiceStudio.PluginAPI.Commands.ICustomCommandTarget;
using System;
using System.Linq;
using BridaNia.Model.Concurrency;
using ServiceStudio.Model.Interfaces;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    public partial class CustomService : AbstractObject,
        ICustomObject,
        IIntegration,
        BridaNia.Model.Logic.Integrations.IService,
        ServiceStudio.PluginAPI.Model.Integration.ICustomService
    {
        /// <summary>
        /// Cached effective icon, passed by ref to GetEffectiveIcon by the Icon getter.
        /// InnerOnPropertyUpdate resets it to Icon.Empty whenever the image changes.
        /// </summary>
        private Icon icon;
        /// <summary>
        /// Raw image bytes. SetImage compares them by reference, so assigning a new array with
        /// identical bytes still counts as a change.
        /// </summary>
        private byte[] _image;
        /// <summary>
        /// Containing folder. SetFolder keeps the folder's referer registration in step with this
        /// field.
        /// </summary>
        private AbstractModelFolder _folder;
        private string _name;
        private string _description;
        private Guid _customObjectImplKey;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Property descriptor list, built once on the first read of Properties and then reused.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region IIntegration

        /// <summary>
        /// These explicit IIntegration members route through the public properties, so plugin
        /// writes get the same normalization, locking and change recording as editor writes.
        /// </summary>
        string IIntegration.CreatedBy
        {
            get
            {
                return CreatedBy;
            }
            set
            {
                CreatedBy = value;
            }
        }

        string IIntegration.Description
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// The integration icon maps to the raw Image bytes, not to the Icon property computed from
        /// the descriptor.
        /// </summary>
        byte[] IIntegration.Icon
        {
            get
            {
                return Image;
            }
            set
            {
                Image = value;
            }
        }

        string IIntegration.LastMergedBy
        {
            get
            {
                return LastMergedBy;
            }
            set
            {
                LastMergedBy = value;
            }
        }

        DateTime IIntegration.LastMergedDate
        {
            get
            {
                return LastMergedDate;
            }
            set
            {
                LastMergedDate = value;
            }
        }

        string IIntegration.LastModifiedBy
        {
            get
            {
                return LastModifiedBy;
            }
            set
            {
                LastModifiedBy = value;
            }
        }

        DateTime IIntegration.LastModifiedDate
        {
            get
            {
                return LastModifiedDate;
            }
            set
            {
                LastModifiedDate = value;
            }
        }

        string IIntegration.Name
        {
            get
            {
                return Name;
            }
            set
            {
                // Goes through SetName(string), so a plugin-supplied name is also passed through
                // NameClash before it is stored.
                this.SetName(value);
            }
        }

        IEnumerable<string> IIntegration.TextResourcesIds
        {
            get
            {
                return GetTextResourcesIds();
            }
        }

        IEnumerable<IPluginCallback> IIntegration.Callbacks
        {
            get
            {
                // OfType silently drops callback flows that do not implement IPluginCallback,
                // instead of throwing as Cast would.
                return CustomCallbackFlows.OfType<IPluginCallback>();
            }
        }

        ISequence<IExtendedProperty> IIntegration.ExtendedProperties
        {
            get
            {
                // The collection is handed over as a delegate, together with an identity mapping c
                // => c from ExtendedProperty to IExtendedProperty.
                return new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => ExtendedProperties,
                                                                                       c => c);
            }
        }

        ISequence<IMetadata> IIntegration.Metadata
        {
            get
            {
                return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        IEnumerable<BridaNia.Model.Data.IStructure> IIntegration.Structures
        {
            get
            {
                return this.CustomStructures.OfType<BridaNia.Model.Data.IStructure>();
            }
        }
        
        IEnumerable<ITextResource> IIntegration.TextResources
        {
            get
            {
                // TextResources may be null. The null-conditional read and the ?? fallback turn
                // that case into an empty sequence rather than null.
                var resources = TextResources?.Resources;

                return resources ?? Enumerable.Empty<ITextResource>();
            }
        }

        IExtendedProperty IIntegration.CreateExtendedProperty()
        {
            // The new property is constructed with this service as its owner.
            return new ExtendedProperty(this);
        }

        T IIntegration.CreateMetadata<T>(string name, string managedBy)
        {
            // Delegates to ModelFactory with this service as the parent and null as the second
            // argument.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        void IIntegration.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id,
                                                    string value)
        {
            // Converts the model Culture enum to a CultureInfo, through the statically imported
            // CultureExtensions, before storing the translation.
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IIntegration.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }
        #endregion

        #region IService

        IEnumerable<IExposedAction> global::BridaNia.Model.Logic.Integrations.IService.Actions
        {
            get
            {
                // Only action flows that implement IExposedAction are exposed as service actions;
                // other flows are filtered out.
                return this.CustomActionFlows.OfType<IExposedAction>();
            }
        }

        #endregion

        #region CustomProperties

        public override Icon Icon
        {
            get
            {
                // Resolves the icon from the base icon and the cached field. The cache is cleared
                // whenever Image changes.
                return this.GetEffectiveIcon(base.Icon, ref icon);
            }
        }

        /// <summary>
        /// Changes to custom properties need no reaction at the service level.
        /// </summary>
        void ICustomObject.CustomPropertyChanged(ICustomProperty customProperty)
        {
        }

        IEnumerable<Action> ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType)
        {
            // Returns null, not an empty sequence, so callers get no follow-up actions when an
            // expression type changes.
            return null;
        }

        string IModelObjectWithName.Name
        {
            get
            {
                return Name;
            }
            set
            {
                this.SetName(value);
            }
        }

        /// <summary>
        /// A service must always have a name.
        /// </summary>
        public bool NameIsOptional()
        {
            return false;
        }
        #endregion

        #region Verification

        /// <summary>
        /// Runs the base checks first, then lets the plugin descriptor add its own messages through
        /// a ValidationMessageCreator that wraps addMessage. If the plugin implementation cannot be
        /// found, only the base checks run.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            ICustomObject customSelf = this;
            if (customSelf.GetCustomObjectDescriptor() != null)
            {
                var messageCreator = new ValidationMessageCreator(this, addMessage);
                customSelf.GetCustomObjectDescriptor().Validate(this, messageCreator);
            }
        }

        #endregion

        IEnumerable<ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow> ServiceStudio.PluginAPI.Model.Integration.ICustomService.ActionFlows
        {
            get
            {
                // Cast is lazy: an action flow that does not implement the plugin interface throws
                // InvalidCastException only when the sequence is enumerated.
                return CustomActionFlows.Cast<ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow>();
            }
        }

        IEnumerable<ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow> ServiceStudio.PluginAPI.Model.Integration.ICustomService.CallbackFlows
        {
            get
            {
                return CustomCallbackFlows.Cast<ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow>();
            }
        }

        IEnumerable<ServiceStudio.PluginAPI.Model.Integration.ICustomStructure> ServiceStudio.PluginAPI.Model.Integration.ICustomService.Structures
        {
            get
            {
                return CustomStructures.Cast<ServiceStudio.PluginAPI.Model.Integration.ICustomStructure>();
            }
        }

        ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow ServiceStudio.PluginAPI.Model.Integration.ICustomService.CreateActionFlow(string name, CustomObjectDescriptor actionFlowDescriptor)
        {
            // Accepts only a non-null descriptor of type CustomActionFlow whose parent descriptor
            // is this service's own descriptor. For example, an action-flow descriptor that
            // belongs to another plugin's service fails the third test and throws
            // ArgumentException.
            if (actionFlowDescriptor == null || (actionFlowDescriptor.GetObjectType() != CustomObjectType.CustomActionFlow) || (actionFlowDescriptor.GetParent() != this.GetCustomObjectDescriptor()))
            {
                throw new ArgumentException("Invalid action flow descriptor.");
            }

            // The flow is created with this service as its parent, under the given name.
            return (ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow)Flows.CustomActionFlow.Kind.Instance.CreateInstanceInParent(this, name, actionFlowDescriptor);
        }

        ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow ServiceStudio.PluginAPI.Model.Integration.ICustomService.CreateCallbackFlow(string name, CustomObjectDescriptor callbackFlowDescriptor)
        {
            // Same three checks as CreateActionFlow, but the descriptor must be of type
            // CustomCallbackFlow. The result is still returned as an ICustomActionFlow.
            if (callbackFlowDescriptor == null || (callbackFlowDescriptor.GetObjectType() != CustomObjectType.CustomCallbackFlow) || (callbackFlowDescriptor.GetParent() != this.GetCustomObjectDescriptor()))
            {
                throw new ArgumentException("Invalid callback flow descriptor.");
            }

            return (ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow)Flows.CustomCallbackFlow.Kind.Instance.CreateInstanceInParent(this, name, callbackFlowDescriptor);
        }

        ServiceStudio.PluginAPI.Model.Integration.ICustomStructure ServiceStudio.PluginAPI.Model.Integration.ICustomService.CreateStructure(string name, CustomObjectDescriptor structureDescriptor)
        {
            // Same three checks, with the descriptor required to be of type CustomStructure.
            if (structureDescriptor == null || (structureDescriptor.GetObjectType() != CustomObjectType.CustomStructure) || (structureDescriptor.GetParent() != this.GetCustomObjectDescriptor()))
            {
                throw new ArgumentException("Invalid structure descriptor.");
            }

            return (ServiceStudio.PluginAPI.Model.Integration.ICustomStructure)CustomStructure.Kind.Instance.CreateInstanceInParent(this, name, structureDescriptor);
        }

        /// <summary>
        /// Only descriptors that implement ITopLevelIntegrationDescriptor are notified of an eSpace
        /// rename; other descriptors, and a missing descriptor, are ignored.
        /// </summary>
        public void OnBeforeEspaceNamePropertyChange(string oldName, string newName)
        {
            var topLevelIntegrationDescriptor = this.GetCustomObjectDescriptor() as PluginAPI.Descriptors.ITopLevelIntegrationDescriptor;

            if (topLevelIntegrationDescriptor != null)
                topLevelIntegrationDescriptor.OnBeforeEspaceNameChanged(this, oldName, newName);
        }

        #region ICustomObject
        ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ICustomObject.PropertyForCustomEditor
        {
            // No property is edited through a custom editor.
            get { return null; }
        }

        bool ICustomObject.ShouldAutoOpenOnDrop
        {
            // Dropping a service does not open it automatically.
            get { return false; }
        }

        /// <summary>
        /// Calls the base handler first, then clears the icon cache when the image changes, so the
        /// next Icon read rebuilds it.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);

            if (metadata == ImagePropertyMetadata)
                icon = Icon.Empty;
        }

        public override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return ConcreteKind;
            }
        }

        /// <summary>
        /// Virtual, so a derived class can report its own kind through AbstractObjectKind.
        /// </summary>
        protected virtual AbstractObjectKind ConcreteKind
        {
            get
            {
                return AbstractObjectKind<Kind>.Instance;
            }
        }
        #endregion

        #region SETTERS

        /// <summary>
        /// The value is normalized before it is compared, so a value equal to the current name
        /// after normalization does nothing: no lock, no hook and no change record.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // NameClash runs only for PropertyChanged, so values set for any other reason are
            // stored as given after normalization.
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }

            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // While the owning eSpace sets SkipOnBeforeNameChange, the before-name-change
                    // hooks are not called. Name still returns the old value here because _name
                    // has not yet been assigned.
                    if (!(this.OwnerESpace.SkipOnBeforeNameChange))
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // Called before the assignment, while the getter still reads the old value.
                    FrameworkOperations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Raised after the assignment and still inside the lock, so listeners see the
                    // new value.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The lock is released even if a hook throws. A throw from the hook leaves
                    // _name unchanged.
                    ExitWriteLock();
                }
            }
        }

        private void SetDescription(string value, SetReason reason)
        {
            // Unlike the name, the description keeps its line breaks and only normalizes them.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    FrameworkOperations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetImage(byte[] value, SetReason reason)
        {
            // Reference comparison: reassigning the same array instance is a no-op.
            if (_image != value)
            {
                EnterWriteLock();
                try
                {
                    FrameworkOperations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    OnPropertyUpdate(ImagePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Changing this key changes which descriptor GetCustomObjectDescriptor returns, and with
        /// it the read-only state, icon and validation.
        /// </summary>
        private void SetCustomObjectImplKey(Guid value, SetReason reason)
        {
            if (_customObjectImplKey != value)
            {
                EnterWriteLock();
                try
                {
                    FrameworkOperations.CreateChangeField(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
                    _customObjectImplKey = value;
                    OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCreatedBy(string value, SetReason reason)
        {
            // Normalized the same way as the name, with newlines removed, but with no clash check.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    FrameworkOperations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    FrameworkOperations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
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
            // DateTime equality compares ticks, so a value that differs only in sub-second
            // precision still counts as a change.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    FrameworkOperations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    FrameworkOperations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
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
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    FrameworkOperations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (_folder != value)
            {
                EnterWriteLock();
                try
                {
                    // For editor changes, ValidateFolderChange may replace the requested folder
                    // through the ref parameter before it is stored.
                    if (reason == SetReason.PropertyChanged)
                        ValidateFolderChange(ref value);
                    // The old folder is kept so it can be unregistered after the new one is
                    // registered.
                    AbstractModelFolder oldFolder = _folder;
                    FrameworkOperations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    // The new folder is registered before the old one is removed. A null folder on
                    // either side skips its call.
                    if (_folder != null) _folder.AddReferer(this);
                    if (oldFolder != null) oldFolder.RemoveReferer(this);
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region GETTERS

        /// <summary>
        /// Read-only here: writes go through SetName, so every rename takes the clash and hook
        /// path.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                return _name;
            }
        }

        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetDescription(value, SetReason.PropertyChanged);
            }
        }

        public byte[] Image
        {
            get
            {
                return _image;
            }
            set
            {
                SetImage(value, SetReason.PropertyChanged);
            }
        }

        public Guid CustomObjectImplKey
        {
            get
            {
                return _customObjectImplKey;
            }
            // Private setter: only this class can change which plugin implementation the service
            // is bound to.
            private set
            {
                SetCustomObjectImplKey(value, SetReason.PropertyChanged);
            }
        }

        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }

        public string LastModifiedBy
        {
            get
            {
                return _lastModifiedBy;
            }
            set
            {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }

        public DateTime LastModifiedDate
        {
            get
            {
                return _lastModifiedDate;
            }
            set
            {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }

        public string LastMergedBy
        {
            get
            {
                return _lastMergedBy;
            }
            set
            {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }

        public DateTime LastMergedDate
        {
            get
            {
                return _lastMergedDate;
            }
            set
            {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }

        public AbstractModelFolder Folder
        {
            get
            {
                return _folder;
            }
            set
            {
                SetFolder(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Services are stack elements and are not offered in Find.
        /// </summary>
        public override bool IsStackElement { get { return true; } }

        public override bool SupportsFind { get { return false; } }
        
        public override bool IsReadOnly
        {
            // Read-only when the plugin descriptor is not found, when the descriptor reports it as
            // read-only, or when the base says so.
            get { return this.GetCustomObjectDescriptor() == null || this.GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly; }
        }

        public override bool CanBeUserDeleted
        {
            // Deletion is always allowed when the descriptor is missing, whatever the base rule
            // says. With a descriptor present, the base rule decides.
            get { return this.GetCustomObjectDescriptor() == null || base.CanBeUserDeleted; }
        }
       
        #endregion

        #region Hierarchy

        /// <summary>
        /// The cast throws InvalidCastException if the parent is not an ESpace. A null parent gives
        /// null.
        /// </summary>
        public ESpace Parent { get { return (ESpace)GetParent(); } }

        #endregion
        
        #region Execute
        public sealed override void Execute(ParentDependentAction action)
        { action.Execute(Parent, this); }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the Visit overload for CustomService is chosen at compile time.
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
        #endregion

        #region Properties

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The base properties are followed by ten descriptors. ToArray freezes the result
                // into the cache, so the concatenation runs only on the first read.
                if (properties == null)
                    properties = base.Properties.Concat(
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        ImagePropertyDescriptor,
                        CustomObjectImplKeyPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        FolderPropertyDescriptor).ToArray();
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Exact, case-sensitive string match against this class's ten descriptors, in order.
            // An unmatched name falls through to the base lookup.
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;

            if (name == DescriptionPropertyDescriptor.Name)
                return DescriptionPropertyDescriptor;

            if (name == ImagePropertyDescriptor.Name)
                return ImagePropertyDescriptor;

            if (name == CustomObjectImplKeyPropertyDescriptor.Name)
                return CustomObjectImplKeyPropertyDescriptor;

            if (name == CreatedByPropertyDescriptor.Name)
                return CreatedByPropertyDescriptor;

            if (name == LastModifiedByPropertyDescriptor.Name)
                return LastModifiedByPropertyDescriptor;

            if (name == LastModifiedDatePropertyDescriptor.Name)
                return LastModifiedDatePropertyDescriptor;

            if (name == LastMergedByPropertyDescriptor.Name)
                return LastMergedByPropertyDescriptor;

            if (name == LastMergedDatePropertyDescriptor.Name)
                return LastMergedDatePropertyDescriptor;

            if (name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;

            return base.GetPropertyByName(name);
        }
        #endregion

        #region Validation

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // Descriptions are capped at 2000 characters. For example, a 2001-character
            // description reports a message through addMessage.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }

        public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
        {
            // Returns the extended-property suggestions computed for this service.
            return this.GetExtendedPropertySuggestions();
        }
        #endregion

        #region IObjectWithExtendedProperties
        IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
        {
            get
            {
                // Cast is lazy, so a non-matching element throws only during enumeration.
                return this.ExtendedProperties.Cast<AbstractExtendedProperty>();
            }
        }

        CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
        {
            get
            {
                // Forwards to the collection metadata of this service's own ExtendedProperties
                // collection.
                return ExtendedPropertiesCollectionMetadata;
            }
        }

        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor
        {
            get { return ImagePropertyDescriptor; }
        }
        #endregion

        /// <summary>
        /// Chains to the key-based constructor with the descriptor's Guid, which becomes
        /// CustomObjectImplKey. A null descriptor throws NullReferenceException, and a parent that
        /// is not an IParent&lt;CustomService&gt; throws InvalidCastException.
        /// </summary>
        protected CustomService(AbstractObject parent, ObjectKey key,
           string name, CustomObjectDescriptor customObjectDescriptor)
           : this((IParent<CustomService>)parent, key, name, customObjectDescriptor.GetGuid())
        {

        }

        PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata
        {
            get { return CustomObjectImplKeyPropertyMetadata; }
        }

        public ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor GetCustomObjectDescriptor()
        {
            // Looked up through PluginProvider on every call rather than cached. The result can be
            // null, which is why callers check it before use.
            return PluginProvider.GetImplementation(CustomObjectImplKey);
        }

        public IEnumerable<ICustomProperty> GetCustomProperties()
        {
            return this.CustomProperties.Cast<ICustomProperty>();
        }

        public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList)
        {
            // The incoming items are cast to CustomProperty. Any ICustomProperty of another type
            // throws InvalidCastException when SetOrderTo enumerates it.
            this.CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
        }

        IModelObject ServiceStudio.PluginAPI.Model.IModelObject.GetParent()
        {
            // Exposes the model parent through the plugin IModelObject interface.
            return GetParent();
        }

        protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.OnBeforeNameChange(oldName, newName, reason);

            // The descriptor's hook is skipped for merge-driven renames, so plugins react only to
            // renames made in the model itself.
            if (this.GetCustomObjectDescriptor() != null && reason != SetReason.Merge)
            {
                this.GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
            }
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // Objects created in the current command skip this step. Otherwise, when the
            // descriptor declares dependencies, a collection change invalidates cached
            // verification results so they are recomputed.
            if (!CreatedDuringCurrentCommand && this.GetCustomObjectDescriptor() != null)
            {
                if (this.GetCustomObjectDescriptor().GetHasDependentChilds())
                {
                    // Each child custom object and each of its custom properties drops its cached
                    // self-verification result.
                    this.DirectChildren.OfType<ICustomObject>().Apply(child =>
                    {
                        child.AsAbstractObject.InvalidateSelfVerifyCache();
                        child.GetCustomProperties().Apply(property => { property.AsAbstractObject.InvalidateSelfVerifyCache(); });
                    });
                }

                if (this.GetCustomObjectDescriptor().GetHasDependentProperties())
                {
                    // The service's own custom properties are re-verified on their next check.
                    this.CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                }
            }
        }

        protected override Icon InnerGetIcon()
        {
            // A missing descriptor or icon yields null, and the base icon is used instead.
            string icon = this.GetCustomObjectDescriptor()?.GetIcon();
            if(icon != null)
            {
                return icon.ToIcon();
            }

            return base.InnerGetIcon();
        }
    }
}
