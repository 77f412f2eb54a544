/*
 * Holds the metadata of a referenced module (key, hash, kind, module types, icon, authorship and
 * merge stamps, folder) and exposes it through public properties, an explicit IReference view and
 * property descriptors. Every public setter passes SetReason.PropertyChanged to a private Set*
 * method. Each Set* method ignores a value equal to the current one; otherwise, under the object's
 * write lock, it calls Operations.CreateChangeField, writes the field and then calls
 * OnPropertyUpdate. The IReference members cast enums to the plugin API's types and filter the
 * child collections by signature interface. Descriptor lookup, validation, parent access and
 * visitor dispatch complete the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject, IReference, ITopLevelReferenceElementParent, IObjectWithDescription, IObjectWithCustomizableIcon
    {
        /// <summary>
        /// A reference is unavailable when one of its elements is, that is, when the producer no
        /// longer provides something it uses.
        /// </summary>
        public bool Unavailable => DirectChildren.OfType<Interfaces.ITopLevelReferenceElement>().Any(element => element.Unavailable);

        /// <summary>
        /// Folder this object is filed under; SetFolder keeps the folder's referer registration in
        /// step with this field, so changing it any other way would leave a stale or missing
        /// referer.
        /// </summary>
        private AbstractModelFolder _folder;
        private string _name;
        private string _description;
        private ReferenceKind _referenceKind;
        private Guid _referenceHash;
        private JQueryVersion _jQueryVersion;
        private SegmentationKind _espaceType;
        private SegmentationKind _referenceType;
        private bool _isMobilePlugin;
        private BridaNia.Model.Implementation.Enumerations.CreatedByTool _createdByTool;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private ObjectKey _referenceKey;
        /// <summary>
        /// Icon bytes, shared with IReference.Icon and the customizable-icon descriptor; SetImage
        /// compares arrays by reference, not content.
        /// </summary>
        private byte[] _image;
        /// <summary>
        /// Cache for the Properties list; it is null until Properties is first read and then holds
        /// the base descriptors followed by this class's 17 descriptors as an array.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region IReference members

        
        /// <summary>
        /// The explicit IReference members only forward to the public properties, so writes through
        /// the interface get the same normalization, change recording and update notification as
        /// direct writes.
        /// </summary>
        string IReference.CreatedBy { get => CreatedBy; set => CreatedBy = value; }

        
        /// <summary>
        /// This cast and the other enum casts in this region convert by underlying numeric value,
        /// not by member name, so the two enum types must keep matching numbers for the mapping to
        /// hold.
        /// </summary>
        BridaNia.Model.Enumerations.CreatedByTool IReference.CreatedByTool { get => (BridaNia.Model.Enumerations.CreatedByTool)CreatedByTool; set => CreatedByTool = (BridaNia.Model.Implementation.Enumerations.CreatedByTool)value; }

        
        string IReference.Description { get => Description; set => Description = value; }

        
        BridaNia.Model.Enumerations.SegmentationKind IReference.ESpaceType { get => (BridaNia.Model.Enumerations.SegmentationKind)EspaceType; set => EspaceType = (BridaNia.MetaModel.Enumerations.SegmentationKind)value; }

        
        Guid IReference.Hash { get => ReferenceHash; set => ReferenceHash = value; }

        
        byte[] IReference.Icon { get => Image; set => Image = value; }

        
        bool IReference.IsMobilePlugin { get => IsMobilePlugin; set => IsMobilePlugin = value; }

        
        BridaNia.Model.Enumerations.JQueryVersion IReference.JQueryVersion { get => (BridaNia.Model.Enumerations.JQueryVersion)JQueryVersion; set => JQueryVersion = (BridaNia.RuntimeCommon.JQueryVersion)value; }

        
        BridaNia.Model.Enumerations.ReferenceKind IReference.Kind { get => (BridaNia.Model.Enumerations.ReferenceKind)ReferenceKind; set => ReferenceKind = (BridaNia.MetaModel.Enumerations.ReferenceKind)value; }

        
        string IReference.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
        
        DateTime IReference.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }

        
        string IReference.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }

        
        DateTime IReference.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }

        
        BridaNia.Model.Enumerations.SegmentationKind IReference.ModuleType { get => (BridaNia.Model.Enumerations.SegmentationKind)ReferenceType; set => ReferenceType = (BridaNia.MetaModel.Enumerations.SegmentationKind)value; }

        
        /// <summary>
        /// Setting the name through the interface calls SetName(string), which uses
        /// SetReason.PropertyChanged, so the name-clash step in SetName applies here too.
        /// </summary>
        string IReference.Name { get => Name; set => SetName(value); }

        
        /// <summary>
        /// OfType drops any element of the source collection that does not implement the signature
        /// interface, so these sequences can be shorter than their source collections and are
        /// re-evaluated on each enumeration.
        /// </summary>
        IEnumerable<IClientActionSignature> IReference.ClientActions => ReferenceClientActions.OfType<IClientActionSignature>();

        
        IEnumerable<IEntitySignature> IReference.Entities => ReferenceEntities.OfType<IEntitySignature>();

        
        IEnumerable<IFolderSignature> IReference.Folders => ReferenceFolders.OfType<IFolderSignature>();

        
        IEnumerable<IImageSignature> IReference.Images => ReferenceImages.OfType<IImageSignature>();

        
        /// <summary>
        /// Mobile flows come from ReferenceNRWebFlows, while WebFlows below comes from
        /// ReferenceWebFlows; the two interface members read separate collections.
        /// </summary>
        IEnumerable<IMobileFlowSignature> IReference.MobileFlows => ReferenceNRWebFlows.OfType<IMobileFlowSignature>();

        
        IEnumerable<IMobileThemeSignature> IReference.MobileThemes => this.NRReferenceThemes.OfType<IMobileThemeSignature>();


        
        IEnumerable<IProcessSignature> IReference.Processes => ReferenceProcesses.OfType<IProcessSignature>();

        
        IEnumerable<IResourceSignature> IReference.Resources => ReferenceResources.OfType<IResourceSignature>();

        
        IEnumerable<IRoleSignature> IReference.Roles => ReferenceRoles.OfType<IRoleSignature>();

        
        IEnumerable<IScriptSignature> IReference.Scripts => ReferenceScripts.OfType<IScriptSignature>();

        
        IEnumerable<IServerActionSignature> IReference.ServerActions => ReferenceActions.OfType<IServerActionSignature>();

        
        IEnumerable<IServiceActionSignature> IReference.ServiceActions => ReferenceServiceAPIMethods.OfType<IServiceActionSignature>();

        
        IEnumerable<IStructureSignature> IReference.Structures => ReferenceStructures.OfType<IStructureSignature>();

        
        IEnumerable<IWebFlowSignature> IReference.WebFlows => ReferenceWebFlows.OfType<IWebFlowSignature>();

        
        IEnumerable<IWebThemeSignature> IReference.WebThemes => ReferenceThemes.OfType<IWebThemeSignature>();

        /// <summary>
        /// The key is converted from ReferenceKey on every read, so a later change to ReferenceKey
        /// shows up the next time ModuleKey is read.
        /// </summary>
        BridaNia.Model.IKey IReference.ModuleKey => BridaNia.Model.Implementation.Keys.ModelAPI.V1.KeyExtensions.Convert(ReferenceKey);

        #endregion

        #region Factories

        /// <summary>
        /// Every Reference reports the same shared kind instance from
        /// AbstractObjectKind&lt;Reference.Kind&gt;.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind => AbstractObjectKind<Reference.Kind>.Instance;

        

        /// <summary>
        /// Central setter for the name; SetName(string) and IReference.Name reach it with
        /// PropertyChanged, and any other reason skips the name-clash step below.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // remove new lines and empty strings (not null)
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Only a property change resolves clashes through NameClash; other reasons store the
            // normalized value as given.
            if (reason == SetReason.PropertyChanged)
            {
                // ensures unique names
                value = NameClash(this, value);
            }

            // The comparison runs after normalization and clash handling, so an input that ends up
            // equal to the current name takes no lock, fires no callback and raises no update.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The owning module can turn off the before-change callback; the name is still
                    // assigned and the update still raised when it does.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // Name still returns the old value here because _name has not been
                        // assigned yet, so the callback sees both the old and the new name.
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Called before the field is written, so the getter it receives still returns
                    // the old value at this point; moving it after the assignment would hand it
                    // the new value instead.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Raised inside the lock and after the assignment, so handlers that read Name
                    // see the new value.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // Runs even if the callback or the change recording throws, so a failed rename
                    // never leaves the write lock held.
                    ExitWriteLock();
                }
            }
        }

        

        /// <summary>
        /// Unlike the name, the description keeps its line breaks: they are normalized rather than
        /// removed, so multi-line text survives.
        /// </summary>
        private void SetDescription(string value, SetReason reason)
        {
            // description can be null
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            if (_description != value)
            {
                EnterWriteLock();
                try
                {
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

        

        private void SetReferenceKey(ObjectKey value, SetReason reason) 
        {
            // The != here uses whatever equality ObjectKey defines; an assignment it treats as
            // equal records nothing and raises no update.
            if (_referenceKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _referenceKeyGetter, _referenceKeySetter, ReferenceKeyPropertyDescriptor.PropertyCSharpType);
                    _referenceKey = value;
                    OnPropertyUpdate(ReferenceKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        private void SetReferenceKind(BridaNia.MetaModel.Enumerations.ReferenceKind value, SetReason reason) 
        {
            if (_referenceKind != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _referenceKindGetter, _referenceKindSetter, ReferenceKindPropertyDescriptor.PropertyCSharpType);
                    _referenceKind = value;
                    OnPropertyUpdate(ReferenceKindPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        private void SetReferenceHash(Guid value, SetReason reason) 
        {
            // Guid compares by value, so assigning a new Guid with the same bits is a no-op.
            if (_referenceHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _referenceHashGetter, _referenceHashSetter, ReferenceHashPropertyDescriptor.PropertyCSharpType);
                    _referenceHash = value;
                    OnPropertyUpdate(ReferenceHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        private void SetImage(byte[] value, SetReason reason) 
        {
            // Arrays compare by reference, so assigning a new array with identical bytes still
            // records a change and raises an update, while changing bytes inside the current array
            // bypasses this setter.
            if (_image != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    OnPropertyUpdate(ImagePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        private void SetJQueryVersion(BridaNia.RuntimeCommon.JQueryVersion value, SetReason reason) 
        {
            if (_jQueryVersion != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _jQueryVersionGetter, _jQueryVersionSetter, JQueryVersionPropertyDescriptor.PropertyCSharpType);
                    _jQueryVersion = value;
                    OnPropertyUpdate(JQueryVersionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        private void SetEspaceType(BridaNia.MetaModel.Enumerations.SegmentationKind value, SetReason reason) 
        {
            if (_espaceType != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _espaceTypeGetter, _espaceTypeSetter, EspaceTypePropertyDescriptor.PropertyCSharpType);
                    _espaceType = value;
                    OnPropertyUpdate(EspaceTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        private void SetReferenceType(BridaNia.MetaModel.Enumerations.SegmentationKind value, SetReason reason) 
        {
            if (_referenceType != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _referenceTypeGetter, _referenceTypeSetter, ReferenceTypePropertyDescriptor.PropertyCSharpType);
                    _referenceType = value;
                    OnPropertyUpdate(ReferenceTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        private void SetIsMobilePlugin(bool value, SetReason reason) 
        {
            if (_isMobilePlugin != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _isMobilePluginGetter, _isMobilePluginSetter, IsMobilePluginPropertyDescriptor.PropertyCSharpType);
                    _isMobilePlugin = value;
                    OnPropertyUpdate(IsMobilePluginPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        private void SetCreatedByTool(BridaNia.Model.Implementation.Enumerations.CreatedByTool value, SetReason reason) 
        {
            if (_createdByTool != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByToolGetter, _createdByToolSetter, CreatedByToolPropertyDescriptor.PropertyCSharpType);
                    _createdByTool = value;
                    OnPropertyUpdate(CreatedByToolPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        

        /// <summary>
        /// Same normalization as the name, but there is no clash check and no before-change
        /// callback for CreatedBy; LastModifiedBy and LastMergedBy below follow this same pattern.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason) 
        {
            // remove new lines and empty strings (not null)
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

        

        private void SetLastModifiedBy(string value, SetReason reason) 
        {
            // remove new lines and empty strings (not null)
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
            // DateTime equality compares ticks only, so a value that differs just in DateTimeKind
            // counts as unchanged and is not stored.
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

        

        private void SetLastMergedBy(string value, SetReason reason) 
        {
            // remove new lines and empty strings (not null)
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

        

        /// <summary>
        /// Besides storing the field, this moves the referer registration from the old folder to
        /// the new one inside the same lock.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            // Casting to object forces a reference comparison, bypassing any equality operator
            // defined on the folder types.
            if ((object)_folder != value)
            {
                EnterWriteLock();
                try
                {
                    if (reason == SetReason.PropertyChanged)
                    {
                        // For user property changes the validation may replace the requested
                        // folder through ref, so the folder stored below can differ from the one
                        // passed in.
                        ValidateFolderChange(ref value);
                    }

                    // The old folder is captured before the field is overwritten so its
                    // registration can be removed afterwards.
                    AbstractModelFolder oldFolder = _folder;

                    Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;

                    // update itself, folders
                    if(_folder != null)
                    {
                        // The new folder gets this object added as a referer before the old one
                        // loses it; assigning null skips this step and only unregisters.
                        _folder.AddReferer(this);
                    }

                    // update itself, folders
                    if(oldFolder != null)
                    {
                        // When the object had no folder before, there is nothing to unregister.
                        oldFolder.RemoveReferer(this);
                    }
                    
                    // Raised after both folder registrations are updated, so handlers see a
                    // consistent folder and referer state.
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name is read-only as a property; renames go through SetName so the clash and callback
        /// logic cannot be bypassed.
        /// </summary>
        public sealed override string Name => _name;
        public void SetName(string value) => SetName(value, SetReason.PropertyChanged);
        public string Description { get => _description; set => SetDescription(value, SetReason.PropertyChanged); }
        public ObjectKey ReferenceKey { get => _referenceKey; set => SetReferenceKey(value, SetReason.PropertyChanged); }
        public BridaNia.MetaModel.Enumerations.ReferenceKind ReferenceKind { get => _referenceKind; set => SetReferenceKind(value, SetReason.PropertyChanged); }
        public Guid ReferenceHash { get => _referenceHash; set => SetReferenceHash(value, SetReason.PropertyChanged); }
        public byte[] Image { get => _image; set => SetImage(value, SetReason.PropertyChanged); }
        public BridaNia.RuntimeCommon.JQueryVersion JQueryVersion { get => _jQueryVersion; set => SetJQueryVersion(value, SetReason.PropertyChanged); }
        public BridaNia.MetaModel.Enumerations.SegmentationKind EspaceType { get => _espaceType; set => SetEspaceType(value, SetReason.PropertyChanged); }
        public BridaNia.MetaModel.Enumerations.SegmentationKind ReferenceType { get => _referenceType; set => SetReferenceType(value, SetReason.PropertyChanged); }
        public bool IsMobilePlugin { get => _isMobilePlugin; set => SetIsMobilePlugin(value, SetReason.PropertyChanged); }
        public BridaNia.Model.Implementation.Enumerations.CreatedByTool CreatedByTool { get => _createdByTool; set => SetCreatedByTool(value, SetReason.PropertyChanged); }
        public string CreatedBy { get => _createdBy; set => SetCreatedBy(value, SetReason.PropertyChanged); }
        public string LastModifiedBy { get => _lastModifiedBy; set => SetLastModifiedBy(value, SetReason.PropertyChanged); }
        public DateTime LastModifiedDate { get => _lastModifiedDate; set => SetLastModifiedDate(value, SetReason.PropertyChanged); }
        public string LastMergedBy { get => _lastMergedBy; set => SetLastMergedBy(value, SetReason.PropertyChanged); }
        public DateTime LastMergedDate { get => _lastMergedDate; set => SetLastMergedDate(value, SetReason.PropertyChanged); }
        public AbstractModelFolder Folder { get => _folder; set => SetFolder(value, SetReason.PropertyChanged); }
        /// <summary>
        /// These flags are constants, identical for every Reference, and override the base class's
        /// answers.
        /// </summary>
        public override bool CanBeUserDeleted => true;
        public override bool IsReadOnly => true;
        public override bool IsMergeUnit => true;
        public override bool SkipNameClashing => true;
        public override bool Requires1CP => true;

        

        /// <summary>
        /// Replace is reported as unsupported for every Reference.
        /// </summary>
        public override bool SupportsReplace => false;

        /// <summary>
        /// The cast assumes the parent is an ESpace; a parent of any other type throws
        /// InvalidCastException here.
        /// </summary>
        public ESpace Parent => (ESpace)GetParent();
        /// <summary>
        /// Dispatches the action with the typed parent and this object, so the action runs against
        /// the ESpace that owns the reference.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) => action.Execute<Reference>(Parent, this);

        #endregion

        #region Visits

        /// <summary>
        /// Double dispatch: calls the visitor's Reference-specific overload; the attribute makes
        /// the debugger step over these one-line forwards.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

        /// <summary>
        /// Recursive visitors get their Reference-specific enter hook; the returned VisitorResult
        /// is handed back to the base traversal.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

        /// <summary>
        /// Matching exit hook, called by the base traversal once it is done with this object.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

        #endregion

        #region Property Descriptors

        // Properties
        public override IEnumerable<PropertyDescriptor> Properties => this.properties ?? (this.properties = 
            base.Properties.Concat(
                NamePropertyDescriptor,
                DescriptionPropertyDescriptor,
                ReferenceKeyPropertyDescriptor,
                ReferenceKindPropertyDescriptor,
                ReferenceHashPropertyDescriptor,
                ImagePropertyDescriptor,
                JQueryVersionPropertyDescriptor,
                EspaceTypePropertyDescriptor,
                ReferenceTypePropertyDescriptor,
                IsMobilePluginPropertyDescriptor,
                CreatedByToolPropertyDescriptor,
                CreatedByPropertyDescriptor,
                LastModifiedByPropertyDescriptor,
                LastModifiedDatePropertyDescriptor,
                LastMergedByPropertyDescriptor,
                LastMergedDatePropertyDescriptor,
                FolderPropertyDescriptor
            ).ToArray());

        // Get Properties
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Checked in the same order as the Properties list, by exact, case-sensitive string
            // equality; the first match wins, so these 17 names take precedence over base
            // descriptors with the same name.
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
            if (name == ReferenceKeyPropertyDescriptor.Name) return ReferenceKeyPropertyDescriptor;
            if (name == ReferenceKindPropertyDescriptor.Name) return ReferenceKindPropertyDescriptor;
            if (name == ReferenceHashPropertyDescriptor.Name) return ReferenceHashPropertyDescriptor;
            if (name == ImagePropertyDescriptor.Name) return ImagePropertyDescriptor;
            if (name == JQueryVersionPropertyDescriptor.Name) return JQueryVersionPropertyDescriptor;
            if (name == EspaceTypePropertyDescriptor.Name) return EspaceTypePropertyDescriptor;
            if (name == ReferenceTypePropertyDescriptor.Name) return ReferenceTypePropertyDescriptor;
            if (name == IsMobilePluginPropertyDescriptor.Name) return IsMobilePluginPropertyDescriptor;
            if (name == CreatedByToolPropertyDescriptor.Name) return CreatedByToolPropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name) return FolderPropertyDescriptor;

            // Names not handled here, including null, fall through to the base class lookup.
            return base.GetPropertyByName(name);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Adds this class's checks after the base property checks, reporting every problem through
        /// addMessage rather than stopping at the first.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // The Description descriptor checks its value against a maximum length of 2000.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            // ReferenceKey is checked as mandatory, so a reference without a key yields a
            // verification message.
            ReferenceKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region IObjectWithCustomizableIcon

        /// <summary>
        /// Exposes the Image descriptor so icon customization reads and writes the same _image
        /// field as Image and IReference.Icon.
        /// </summary>
        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;

        #endregion
    }
}
