/*
 * Models a folder in the module tree that groups sibling objects. It holds no list of its
 * contents: its entries are worked out on demand from the parent's direct children whose Folder
 * points back at it. Name, description and tree-folder kind each change through a Set method. That
 * method takes the write lock, records the change with Operations.CreateChangeField, assigns the
 * field and raises OnPropertyUpdate. Static property descriptors and metadata drive validation,
 * binary and XML serialization, loading and merging. Deleting a folder deletes its entries, but
 * during a merge it only detaches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GoldParser;


using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

using EnumsConstants = BridaNia.Model.Implementation.Enumerations;

using Model = ServiceStudio.Model;
using Interfaces = ServiceStudio.Model.Interfaces;
using APIEnums = BridaNia.Model.Enumerations;
using ModelFeatures = BridaNia.MetaModel.ModelFeatures;
using MetaModelEnums = BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model {
    public abstract partial class AbstractModelFolder : AbstractObject, IFolderSignature, Interfaces.IObjectWithDescription, Interfaces.IObjectWithWritableName {
        /// <summary>
        /// Written by SetName, by the constructors, by the undo reader, by LoadPropertyAttributes
        /// and by the static _nameSetter; only SetName normalizes the value and resolves name
        /// clashes.
        /// </summary>
        private string _name;
        private string _description;
        private EnumsConstants.ESpaceTreeFolder _eSpaceTreeFolder;
        /// <summary>
        /// Per-instance cache of the full descriptor list; it is built on the first read of
        /// Properties and kept for the object's lifetime.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three static lists are shared by every instance and are each built once, on first
        /// use, by the property-collection getters near the end of the class.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        #region IFolderSignature

        /// <summary>
        /// The kind is converted from the implementation enumeration to the API enumeration on
        /// every read.
        /// </summary>
        APIEnums.ESpaceTreeFolder IFolderSignature.ParentFolder { get { return ESpaceTreeFolder.ToModelAPI(); } }
        IEnumerable<IObjectSignature> IFolderSignature.Entries { get { return Entries; } }
        /// <summary>
        /// The audit members of the interface are not backed by this class; reading any of them
        /// through IFolderSignature throws NotSupportedException.
        /// </summary>
        string IFolderSignature.CreatedBy { get { throw new NotSupportedException(); } }
        string IFolderSignature.Description { get { return Description; } }
        string IFolderSignature.LastMergedBy { get { throw new NotSupportedException(); } }
        DateTime IFolderSignature.LastMergedDate { get { throw new NotSupportedException(); } }
        string IFolderSignature.LastModifiedBy { get { throw new NotSupportedException(); } }
        DateTime IFolderSignature.LastModifiedDate { get { throw new NotSupportedException(); } }
        /// <summary>
        /// Setting through the interface uses the PropertyChanged path, so the new name goes
        /// through normalization and NameClash like a user edit.
        /// </summary>
        string IFolderSignature.Name { get { return Name; } set { SetName(value); } }
        IEnumerable<string> IFolderSignature.TextResourcesIds { get { return GetTextResourcesIds(); } }
        /// <summary>
        /// Yields an empty sequence when TextResources is null or its Resources is null, so callers
        /// can enumerate without checks.
        /// </summary>
        IEnumerable<ITextResource> IFolderSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }

        /// <summary>
        /// The API culture is turned into a CultureInfo before the work is delegated to the shared
        /// translation method.
        /// </summary>
        void IFolderSignature.CreateOrUpdateTranslation(APIEnums.Culture culture, string id, string value) {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }
        void IFolderSignature.SetTranslationBehavior(string id, APIEnums.TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        #region Children

        /// <summary>
        /// Recomputed on every read by scanning all of the parent's direct children and keeping
        /// those that expose a Folder equal to this object. Moving an object between folders needs
        /// no bookkeeping here, but each read costs a pass over every sibling.
        /// </summary>
        public IEnumerable<Interfaces.IObjectWithModelFolder> Entries {
            get { return GetParent().DirectChildren.OfType<Interfaces.IObjectWithModelFolder>().Where(e => e.Folder == this); }
        }

        /// <summary>
        /// The tree view shows exactly the entries. groupByOwner, folderName and context are
        /// ignored.
        /// </summary>
        public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context = MergeContext.None) {
            return Entries.Cast<AbstractObject>();
        }

        #endregion

        #region Auxiliar events

        protected override void OnBeforeDelete() {
            base.OnBeforeDelete();
            // Snapshot taken before any change, because clearing Folder or deleting an entry
            // alters what the Entries query returns and would disturb the iteration.
            var entries = Entries.ToArray();
            if (IsMerging) {
                // During a merge the entries survive and only lose their folder link. That step is
                // deferred until just before the state refresh instead of running now.
                RegisterActionForBeforeRefreshState(() =>
                {
                    entries.Apply(e => e.Folder = null);
                });
            }
            else {
                // Outside a merge, deleting a folder cascades to every object it contains.
                entries.Apply(e => e.Delete());
            }
        }
        #endregion

        #region Events calls

        internal override void OnAfterRefererAdded(Interfaces.IReferer referer)
        {
            base.OnAfterRefererAdded(referer);
            OnRefererAddedOrRemoved();
        }

        internal override void OnAfterRefererRemoved(Interfaces.IReferer referer)
        {
            base.OnAfterRefererRemoved(referer);
            OnRefererAddedOrRemoved();
        }

        /// <summary>
        /// Adding and removing a referer trigger the same refresh, ordering and touch steps.
        /// </summary>
        private void OnRefererAddedOrRemoved()
        {
            //same as a resource! 
            ForceViewRefresh();
            IncreaseChildCollectionsViewGeneration(); // prevent the tree to sort folders by static or dynamic resource            
            OwnerESpace.IncreaseChildCollectionsViewGeneration(); // designExplorer order by folder type 
            // A change in referers counts as a modification of the folder for last-modified
            // tracking.
            TouchLastModifiedByCommand();
        }

        #endregion

        #region IAbstractObjectWithFolder

        /// <summary>
        /// Both checks compare only the tree-folder kind; a folder whose kind is Undefined answers
        /// false to both.
        /// </summary>
        public bool IsAServerActionsFolder { get { return ESpaceTreeFolder == EnumsConstants.ESpaceTreeFolder.ServerActions; } }

        public bool IsAClientActionsFolder { get { return ESpaceTreeFolder == EnumsConstants.ESpaceTreeFolder.ClientActions; } }

        #endregion

        #region Export / Import

        /// <summary>
        /// When the import target is a folder, the kind is recomputed from the target folder's
        /// name. Example: importing into a target named like the server-actions tree folder would
        /// yield that kind if the lookup maps that name. Targets that are not IFolder keep the
        /// current kind.
        /// </summary>
        internal override void FixOnImport(Importer importer, IImportTarget target)
        {
            base.FixOnImport(importer, target);

            if (target is IFolder)
            {
                ESpaceTreeFolder = ModelFrameworkConstants.ESpaceTreeFolders.GetESpaceTreeFolder(((IFolder)target).Name);
            }
        }

        #endregion

        #region Properties infrastructure

        public abstract AbstractModelFolderKind AbstractModelFolderKind { get; }

        /// <summary>
        /// Sealed, so subclasses identify themselves only through AbstractModelFolderKind.
        /// </summary>
        public sealed override ServiceStudio.Model.AbstractObjectKind AbstractObjectKind {
            get { return AbstractModelFolderKind; }
        }

        #region Properties

        /// <summary>
        /// The value is normalized first, and only a PropertyChanged set resolves clashes through
        /// NameClash; a Merge set keeps the incoming name. If the final value equals the current
        /// one, no lock, undo record or event happens. The before-name-change callback runs with
        /// the old Name still in place, and the change record is created while the field still
        /// holds the old value.
        /// </summary>
        private void SetName(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (reason == SetReason.PropertyChanged) {
                value = NameClash(this, value);
            }
            if (_name != value) {
                EnterWriteLock();
                try {
                    // The module can switch off the before-name-change notification through
                    // SkipOnBeforeNameChange; the undo record and update event still happen.
                    if (!OwnerESpace.SkipOnBeforeNameChange) {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    this._name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public sealed override string Name {
            get {return _name;}
        }

        public void SetName(string value) {
            SetName(value, SetReason.PropertyChanged);
        }


        /// <summary>
        /// Uses a different normalizing helper than SetName and has no clash resolution; otherwise
        /// it follows the same lock, record, assign and notify order.
        /// </summary>
        private void SetDescription(string value, SetReason reason) {
            value = value.FixEmptyStringAndNormalizeNewLines();
            if (_description != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    this._description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public string Description {
            get { return _description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }



        /// <summary>
        /// No normalization; an equal value is a no-op, so repeated sets of the same kind leave no
        /// undo entries.
        /// </summary>
        private void SetESpaceTreeFolder(EnumsConstants.ESpaceTreeFolder value, SetReason reason) {

            if (_eSpaceTreeFolder != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _eSpaceTreeFolderGetter, _eSpaceTreeFolderSetter, ESpaceTreeFolderPropertyDescriptor.PropertyCSharpType);
                    this._eSpaceTreeFolder = value;
                    OnPropertyUpdate(ESpaceTreeFolderPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public EnumsConstants.ESpaceTreeFolder ESpaceTreeFolder {
            get { return _eSpaceTreeFolder; }
            // The setter is protected and the descriptor below has no setter, so only this class
            // hierarchy can change the kind.
            protected set { SetESpaceTreeFolder(value, SetReason.PropertyChanged); }
        }

        #endregion

        /// <summary>
        /// Folders are excluded from find operations.
        /// </summary>
        public override bool SupportsFind {
            get { return false; }
        }

        #region Property Descriptors
        
        /// <summary>
        /// These delegates read and write the raw fields directly, bypassing the Set methods with
        /// their normalization, locking and events. They are what CreateChangeField receives for
        /// each property.
        /// </summary>
        private static readonly Func<AbstractModelFolder, string> _nameGetter = (AbstractModelFolder obj) => obj._name;
        private static readonly Action<AbstractModelFolder, string> _nameSetter = (AbstractModelFolder obj, string val) => obj._name = val;
        private static readonly Func<AbstractModelFolder, string> _descriptionGetter = (AbstractModelFolder obj) => obj._description;
        private static readonly Action<AbstractModelFolder, string> _descriptionSetter = (AbstractModelFolder obj, string val) => obj._description = val;
        private static readonly Func<AbstractModelFolder, EnumsConstants.ESpaceTreeFolder> _eSpaceTreeFolderGetter = (AbstractModelFolder obj) => obj._eSpaceTreeFolder;
        private static readonly Action<AbstractModelFolder, EnumsConstants.ESpaceTreeFolder> _eSpaceTreeFolderSetter = (AbstractModelFolder obj, EnumsConstants.ESpaceTreeFolder val) => obj._eSpaceTreeFolder = val;

        
        internal static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);

        public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractModelFolder> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractModelFolder>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(MetaModelEnums.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (Interfaces.IObject obj) => null, null), o => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName(val));
internal static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, "", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        public static readonly ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<AbstractModelFolder> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<AbstractModelFolder>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(MetaModelEnums.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => null, null), o => DescriptionPropertyMetadata, (obj) => obj.Description, (obj, val) => obj.Description = val);
/// <summary>
/// The metadata pairs the field name ESpaceTreeFolder with a second name, ParentFolder, the same
/// name IFolderSignature uses for this value.
/// </summary>
internal static readonly PropertyMetadata ESpaceTreeFolderPropertyMetadata = new PropertyMetadata("ESpaceTreeFolder", "ParentFolder", true, "", true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

        /// <summary>
        /// The setter slot is null, so the descriptor is read-only. Its default-value callback
        /// casts the object back to AbstractModelFolder to read ESpaceTreeFolderDefaultValue.
        /// </summary>
        public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractModelFolder, EnumsConstants.ESpaceTreeFolder> ESpaceTreeFolderPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractModelFolder, EnumsConstants.ESpaceTreeFolder>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(MetaModelEnums.PropertyType.Enum, "ESpaceTreeFolder", "ESpaceTreeFolder", null, null, true, false, false, false, false, false, false, (Interfaces.IObject obj) => ((AbstractModelFolder)obj).ESpaceTreeFolderDefaultValue, null), o => ESpaceTreeFolderPropertyMetadata, (obj) => obj.ESpaceTreeFolder, null);
        
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    // Base descriptors come first, followed by name, description and tree-folder
                    // kind; ToArray fixes the order and avoids re-running the concatenation on
                    // each read.
                    properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                        NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    ESpaceTreeFolderPropertyDescriptor}).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks this class's three descriptors by name before falling back to the base lookup. A
        /// name matching none of them is resolved by the base class.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;
            if (name == DescriptionPropertyDescriptor.Name)
                return DescriptionPropertyDescriptor;
            if (name == ESpaceTreeFolderPropertyDescriptor.Name)
                return ESpaceTreeFolderPropertyDescriptor;
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Allowed values rules

        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            
            // Descriptions longer than 2000 characters produce a verification message through
            // addMessage instead of being rejected at set time.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            
        }
        #endregion

        #region Default values

      
        /// <summary>
        /// The default is Undefined, so a folder with no known kind reports Undefined.
        /// </summary>
        public EnumsConstants.ESpaceTreeFolder ESpaceTreeFolderDefaultValue { get { return EnumsConstants.ESpaceTreeFolder.Undefined; } }

        #endregion

        #endregion

        #region Constructors

        private void InitializeDefaultValues()
        {
            // Because the default equals Undefined, this assignment writes the same value back,
            // and SetESpaceTreeFolder returns early without an undo record. Example: a folder
            // created with Undefined stays Undefined with no change recorded.
            if (ESpaceTreeFolder == EnumsConstants.ESpaceTreeFolder.Undefined) { ESpaceTreeFolder = ESpaceTreeFolderDefaultValue; }
        }

        /// <summary>
        /// All three steps run under one write lock. The name goes through SetName's
        /// PropertyChanged path, so the stored name is whatever NameClash returns, which can differ
        /// from the argument.
        /// </summary>
        protected AbstractModelFolder(AbstractObject parent, string name, EnumsConstants.ESpaceTreeFolder eSpaceTreeFolder)
            : base(parent) {
            EnterWriteLock();
            try {
                this.ESpaceTreeFolder = eSpaceTreeFolder;
                SetName(name);
                InitializeDefaultValues();
            }  finally {
                ExitWriteLock();
            }
        }
       
        /// <summary>
        /// Only the key is set; name, description and kind stay at their default field values until
        /// filled, for example by LoadPropertyAttributes.
        /// </summary>
        protected AbstractModelFolder(ObjectKey key) : base(key) { }

       /// <summary>
       /// Same sequence as the parent-only constructor but with a caller-supplied key.
       /// </summary>
       protected internal AbstractModelFolder(AbstractObject parent, ObjectKey key, string name, EnumsConstants.ESpaceTreeFolder eSpaceTreeFolder )
            : base(parent, key) {
            EnterWriteLock();
                try {
                this.ESpaceTreeFolder = eSpaceTreeFolder;
                SetName(name);
                InitializeDefaultValues();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads name, description and kind in the same order Serialize writes them, and reads each
        /// unconditionally. It therefore relies on the writer having included all three fields.
        /// </summary>
        protected AbstractModelFolder(IUndoDeserializer reader) : base(reader) {
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _eSpaceTreeFolder);
        }

        #endregion

        #region Serialization

        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            // Each field is written only if the writer asks for that metadata; the order must stay
            // aligned with the undo reader's constructor.
            if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) { writer.Write(_description); }
            if (writer.ShouldSerialize(ESpaceTreeFolderPropertyMetadata)) { writer.Write(_eSpaceTreeFolder); }
        }
        /// <summary>
        /// Fields are assigned directly, skipping the Set methods, so loading creates no undo
        /// records, takes no lock and raises no update events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _eSpaceTreeFolder = loader.GetEnum<EnumsConstants.ESpaceTreeFolder>(ESpaceTreeFolderPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? this.GetOriginalNameOrName() : _name);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) saver.AddAttribute(DescriptionPropertyMetadata, _description);
            if (saver.ShouldSave(this, ESpaceTreeFolderPropertyMetadata)) saver.AddAttribute(ESpaceTreeFolderPropertyMetadata, _eSpaceTreeFolder);
        }

        #endregion
        #region Undo & Merge

        /// <summary>
        /// Raises update notifications after a merge only for the properties the merge actually
        /// set; wasSet decides per metadata item.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
            if (wasSet(DescriptionPropertyMetadata)) { OnPropertyUpdate(DescriptionPropertyMetadata); }
            if (wasSet(ESpaceTreeFolderPropertyMetadata)) { OnPropertyUpdate(ESpaceTreeFolderPropertyMetadata); }
        }

        /// <summary>
        /// Copies each property from the matched foreign object unless the match says to skip it;
        /// skipped metadata is collected for the caller. Using SetReason.Merge means the merged
        /// name bypasses NameClash.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            AbstractModelFolder m = (AbstractModelFolder)Match.ForeignObject;
            if (Match.SkipProperty(NamePropertyMetadata)) { skippedProperties.Add(NamePropertyMetadata); }
            else { this.SetName(m.Name, SetReason.Merge); }

            if (Match.SkipProperty(DescriptionPropertyMetadata)) { skippedProperties.Add(DescriptionPropertyMetadata); }
            else { this.SetDescription(m.Description, SetReason.Merge); }

            if (Match.SkipProperty(ESpaceTreeFolderPropertyMetadata)) { skippedProperties.Add(ESpaceTreeFolderPropertyMetadata); }
            else { this.SetESpaceTreeFolder(m.ESpaceTreeFolder, SetReason.Merge); }
        }

        #endregion

        #region IObjectWithWritableName Members
        /// <summary>
        /// A folder always requires a name.
        /// </summary>
        bool Interfaces.IObjectWithWritableName.NameIsOptional {
            get {
                return false;
            }
        }

        ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor {
            get { return NamePropertyDescriptor; }
        }
        #endregion

        #region IObjectWithDescription Members
        PropertyMetadata Interfaces.IObjectWithDescription.DescriptionPropertyMetadata {
            get { return DescriptionPropertyMetadata; }
        }

        /// <summary>
        /// The complete description of a folder is just its own description, with nothing appended.
        /// </summary>
        string Interfaces.IObjectWithDescription.CompleteDescription {
            get { return Description; }
        }
        #endregion

        #region Scope

        /// <summary>
        /// Adds no scope entries beyond those of the base object.
        /// </summary>
        protected class AbstractModelFolderScopeCache : AbstractObjectScopeCache {
            new private AbstractModelFolder Owner { get { return (AbstractModelFolder)owner; } }

            public AbstractModelFolderScopeCache(AbstractModelFolder owner) : base(owner) { }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        protected class AbstractModelFolderScopeEntry : AbstractObjectScopeEntry {
            /// <summary>
            /// Gives typed access to the owning folder by casting the base owner object.
            /// </summary>
            new private AbstractModelFolder Owner { get { return (AbstractModelFolder)OwnerObject; } }

            public AbstractModelFolderScopeEntry(ScopeEntry parent, AbstractObject context, AbstractModelFolder owner)
                : base(parent, context, owner) { }
        }
        #endregion
        #region ObjectWithProperties

        /// <summary>
        /// Built lazily into a static list shared by all instances; it is normally reached from
        /// PropertyCollection, which holds the type lock while calling it.
        /// </summary>
        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
                        NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    ESpaceTreeFolderPropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
            get {
                // The lock on the type object serializes the one-time build across threads.
                // inheritedProperties is created empty and never filled here, so the collection is
                // the three specific descriptors after CustomizePropertiesOrder has reordered
                // them.
                lock (typeof(AbstractModelFolder)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
                        propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #endregion

        }
    }
