/*
 * Model object for a script in an eSpace, holding its description, a cached runtime path and an
 * optional model folder. Property writes take the object's write lock and register a field change
 * with Operations before writing, so undo can replay them through the static getter and setter
 * delegates. The runtime path is computed from the eSpace and script names rather than edited, and
 * RuntimePathValueIsValid marks when it must be recomputed. The path is refreshed lazily by the
 * RuntimePath getter or by RefreshCacheProperties. The same fields are also handled by binary undo
 * serialization, XML save and load, reference replacement and merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a script object.
    /// </summary>
    public abstract partial class AbstractScript :
        AbstractObject,
        BridaNia.Model.UI.IScriptSignature,
        IObjectWithScriptDependencies,
        IObjectWithURL,
        IObjectWithDescription,
        IObjectWithModelFolder, IReferedInScope, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Metadata of the collection that holds this script's dependency objects;
        /// OnAfterCollectionUpdate compares against it to tell dependency edits from other
        /// collection changes.
        /// </summary>
        protected abstract global::ServiceStudio.Model.CollectionMetadata GetScriptDependenciesCollectionMetadata();
        /// <summary>
        /// Creates a dependency object of the concrete script kind's own dependency type.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractScriptDependency AddNewDependency();
        private string _description;
        /// <summary>
        /// Cached value derived by CalculateRuntimePath; it is only meaningful while
        /// _runtimePathValueIsValid is true.
        /// </summary>
        private string _runtimePath;
        private AbstractModelFolder _folder;
        private bool _runtimePathValueIsValid;
        /// <summary>
        /// Per-instance cache of the Properties array, built on first access.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so they are built once and shared by every AbstractScript
        /// instance.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Of the IScriptSignature members, only Description, Folder and RuntimePath are backed by
        /// this object; the others throw NotSupportedException.
        /// </summary>
        IEnumerable<BridaNia.Model.UI.IScriptSignature> BridaNia.Model.UI.IScriptSignature.RequiredScripts
        {
            get { throw new NotSupportedException(); }
        }

        string BridaNia.Model.UI.IScriptSignature.CreatedBy
        {
            get { throw new NotSupportedException(); }
        }

        string BridaNia.Model.UI.IScriptSignature.Description
        {
            get { return Description; }
        }

        BridaNia.Model.IFolderSignature BridaNia.Model.UI.IScriptSignature.Folder
        {
            get { return Folder; }
        }

        string BridaNia.Model.UI.IScriptSignature.LastMergedBy
        {
            get { throw new NotSupportedException(); }
        }

        DateTime BridaNia.Model.UI.IScriptSignature.LastMergedDate
        {
            get { throw new NotSupportedException(); }
        }

        string BridaNia.Model.UI.IScriptSignature.LastModifiedBy
        {
            get { throw new NotSupportedException(); }
        }

        DateTime BridaNia.Model.UI.IScriptSignature.LastModifiedDate
        {
            get { throw new NotSupportedException(); }
        }

        string BridaNia.Model.UI.IScriptSignature.Name
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        string BridaNia.Model.UI.IScriptSignature.RuntimePath
        {
            get { return RuntimePath; }
        }

        /// <summary>
        /// The whole owner eSpace's top-level scope caches are invalidated, because any object in
        /// it may refer to this script by name or location.
        /// </summary>
        void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            // Script was moved/removed/renamed
            OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
        }

        /// <summary>
        /// The script's dependencies on other scripts, as each script kind stores them.
        /// </summary>
        protected abstract IEnumerable<AbstractScriptDependency> GetDependencies();

        IEnumerable<AbstractScriptDependency> IObjectWithScriptDependencies.ScriptDependencies
        {
            get { return GetDependencies(); }
        }

        /// <summary>
        /// Scripts accept new dependencies unconditionally.
        /// </summary>
        bool IObjectWithScriptDependencies.CanHaveNewDependencies
        {
            get { return true; }
        }

        /// <summary>
        /// When the dependency collection changes, every script that transitively depends on this
        /// one must be re-verified. The loop grows a set starting from this script and adds the
        /// parent script of each AbstractScriptDependency that refers to a script already in the
        /// set, repeating until a pass adds nothing. Example: if C requires B and B requires A,
        /// then editing A's dependencies adds B in the first pass and C in the second, and the
        /// third pass stops. Because a HashSet is used, dependency cycles still end.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            // Invalidate the verification of the dependants
            if (collection == this.GetScriptDependenciesCollectionMetadata())
            {
                var all = new HashSet<AbstractScript>();
                all.Add(this);
                int originalCount;
                do
                {
                    originalCount = all.Count;
                    // The set is copied with ToList because it is extended inside the loop and
                    // cannot be enumerated while it changes.
                    foreach (var script in all.ToList())
                    {
                        all.AddRange(script.ReferersOfType<AbstractScriptDependency>().Select(d => d.GetParent()).OfType<AbstractScript>());
                    }
                } while (all.Count != originalCount);
                // Invalidates the verification cache of each collected script and of each of its
                // dependency objects, so messages on the dependency rows are recomputed as well.
                all.SelectMany(s => ((AbstractObject) s).ToEnumerable().Concat(s.GetDependencies())).Apply(s => s.InvalidateSelfVerifyCache());
            }
        }

        public string ScriptDependenciesGroupName
        {
            get { return "Required Scripts"; }
        }

		#region RuntimePath

        /// <summary>
        /// Script runtime path.
        /// </summary>
        private string CalculateRuntimePath()
        {
            // A ReferenceScript takes the name of its parent, and other scripts take the eSpace
            // name. Example: in eSpace "Shop", script "Cart" gives "/Shop/scripts/Shop.Cart.js",
            // and a reference script "Cart" whose parent is "Lib" gives
            // "/Shop/scripts/Lib.Cart.js".
            var refScript = this as ReferenceScript;
            var runtimeScriptName = refScript != null ? refScript.Parent.Name : OwnerESpace.Name;
            return $"/{OwnerESpace.Name}/scripts/{runtimeScriptName}.{Name}.js";
        }

        #endregion

        /// <summary>
        /// Scripts only makes sense when used by a web screen.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // Scripts are offered in scope only when the context is inside a screen or a
            // client-side context.
            return !context.IsInsideScreenOrClientSideContext();
        }

        public abstract AbstractScriptKind AbstractScriptKind { get; }

        /// <summary>
        /// Sealed so that the object kind of every script is its script kind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractScriptKind; }
        }

		#region Properties

        void SetDescription(string value, SetReason reason)
        {
            // Empty input and line endings are normalized first, so values that differ only in
            // those respects count as equal and cause no change.
            value = value.FixEmptyStringAndNormalizeNewLines();
            if (this._description != value)
            {
                EnterWriteLock();
                try
                {
                    // The change is registered while the field still holds the old value, and only
                    // then is the field written and the update event raised.
                    Operations.CreateChangeField<AbstractScript, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    this._description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        void SetRuntimePath(string value, SetReason reason)
        {
            // Unlike the description, the runtime path has its new lines removed, keeping it a
            // single line.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (this._runtimePath != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractScript, string>(this, _runtimePathGetter, _runtimePathSetter, RuntimePathPropertyDescriptor.PropertyCSharpType);
                    this._runtimePath = value;
                    OnPropertyUpdate(RuntimePathPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Only a direct edit (SetReason.PropertyChanged) passes through ValidateFolderChange,
        /// which may replace the value through ref; merges and reference replacement apply the
        /// value as given.
        /// </summary>
        void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (this._folder != value)
            {
                EnterWriteLock();
                try
                {
                    if (reason == SetReason.PropertyChanged)
                        ValidateFolderChange(ref value);

                    var oldValue = this._folder;
                    Operations.CreateChangeField<AbstractScript, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    this._folder = value;
                    // Keeps the folders' referer lists in step: the new folder gains this script
                    // as a referer before the old one drops it.
                    if (this._folder != null)
                        this._folder.AddReferer(this);
                    if (oldValue != null)
                        oldValue.RemoveReferer(this);
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Description of the Script
        /// </summary>
        public String Description
        {
            get { return this._description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// The runtime path of the Script.
        /// </summary>
        public String RuntimePath
        {
            // The cached path is refreshed only when the eSpace allows it and the lock on the
            // Command type can be taken at once. Monitor.TryEnter does not wait, so when another
            // thread holds that lock the current cached value is returned unchanged, even if it is
            // out of date.
            get
            {
                // We want to refresh cache properties, but only in situations where we control exactly when this is happening:
                // When the espace is loaded OR the topmost command executed finished

                if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(ServiceStudio.Commands.Command)))
                {
                    try
                    {
                        RefreshCacheProperties();
                    }
                    finally
                    {
                        Monitor.Exit(typeof(ServiceStudio.Commands.Command));
                    }
                }

                return _runtimePath;
            }
            // The setter is protected; it is reached from RefreshCacheProperties with the computed
            // path, and from merge through SetRuntimePath.
            protected set { SetRuntimePath(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// The Folder where the script is located.
        /// </summary>
        public AbstractModelFolder Folder
        {
            get { return this._folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

        #endregion

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The array is built from the base properties plus this class's three, and it is
                // kept for the life of the instance.
                if (properties == null)
                    properties = base.Properties.Concat(new PropertyDescriptor[]{
                            DescriptionPropertyDescriptor, RuntimePathPropertyDescriptor, FolderPropertyDescriptor
                        })
                        .ToArray();
                return properties;
            }        }

        /// <summary>
        /// Matches this class's three property names first, then falls back to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == DescriptionPropertyDescriptor.Name)
                return AbstractScript.DescriptionPropertyDescriptor;
            if (name == RuntimePathPropertyDescriptor.Name)
                return AbstractScript.RuntimePathPropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name)
                return AbstractScript.FolderPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // The description is limited to 2000 characters, and a runtime path is required.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            RuntimePathPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        
        #region Descriptors

        /// <summary>
        /// These delegates read and write the backing fields directly. Operations can therefore
        /// restore a value without passing through the property setters, their normalization or
        /// their update events.
        /// </summary>
        static readonly Func<AbstractScript, String> _descriptionGetter = (obj => obj._description);
        static readonly Action<AbstractScript, String> _descriptionSetter = ((obj, val) => obj._description = val);
        static readonly Func<AbstractScript, String> _runtimePathGetter = (obj => obj._runtimePath);
        static readonly Action<AbstractScript, String> _runtimePathSetter = ((obj, val) => obj._runtimePath = val);
        static readonly Func<AbstractScript, AbstractModelFolder> _folderGetter = (obj => obj._folder);
        static readonly Action<AbstractScript, AbstractModelFolder> _folderSetter = ((obj, val) => obj._folder = val);

        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata RuntimePathPropertyMetadata = new PropertyMetadata("RuntimePath", "RuntimePath", true, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Internal marker attribute, written to XML only when the runtime path itself is not
        /// saved.
        /// </summary>
        internal static readonly PropertyMetadata RuntimePathWasSkippedPropertyMetadata = new PropertyMetadata("RuntimePathWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);

        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

        /// <summary>
        /// The descriptor's setter goes through the Description property, so edits made through the
        /// descriptor are normalized, locked and recorded for undo.
        /// </summary>
        public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<AbstractScript> DescriptionPropertyDescriptor =
            new PropertyDescriptors.DescriptionPropertyDescriptor<AbstractScript>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata,
                obj => obj.Description,
                (obj, val) => obj.Description = val);

        /// <summary>
        /// The descriptor gets a null setter, so the runtime path cannot be written through it; its
        /// value comes from CalculateRuntimePath.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractScript> RuntimePathPropertyDescriptor =
            new StringPropertyDescriptor<AbstractScript>(
                new PropertyDescriptorInfo(PropertyType.Text, "RuntimePath", "Runtime Path", null, null, true, false, true, true, true, false, false, obj => null, null),
                o => RuntimePathPropertyMetadata,
                obj => obj.RuntimePath,
                null,
                false);

        /// <summary>
        /// Folder edits made through this descriptor go through the Folder property, and therefore
        /// through validation and referer bookkeeping.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<AbstractScript, AbstractModelFolder> FolderPropertyDescriptor =
            new ModelObjectPropertyDescriptor<AbstractScript, AbstractModelFolder>(
                new PropertyDescriptorInfo(PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => FolderPropertyMetadata,
                obj => obj.Folder,
                (obj, val) => obj.Folder = val);
        
        #endregion

        protected AbstractScript(AbstractObject parent) : base(parent)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public override void OnAfterInit()
        {
            base.OnAfterInit();
            // After initialization the runtime path is marked invalid, so it is computed at the
            // next refresh instead of staying empty.
            InvalidateAllCacheProperties();
        }

        protected AbstractScript(ObjectKey key) : base(key) { }

        protected internal AbstractScript(AbstractObject parent, ObjectKey key) : base(parent, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #region Undo

        /// <summary>
        /// Reads the fields in the order Serialize writes them for undo: description, runtime path,
        /// validity flag, folder. The reads are unconditional, so the two methods must stay in
        /// step.
        /// </summary>
        protected AbstractScript(IUndoDeserializer reader)
            : base(reader)
        {
            // ReSharper disable RedundantNameQualifier
            ((IBinaryDeserializer)reader).Read(out this._description);
            ((IBinaryDeserializer)reader).Read(out this._runtimePath);
            ((IBinaryDeserializer)reader).Read(out this._runtimePathValueIsValid);
            ((IBinaryDeserializer)reader).Read(out this._folder);
            // ReSharper restore RedundantNameQualifier
            
        }

        #endregion

        #region Serialization

        /// <summary>
        /// The validity flag is written only for undo and only together with the runtime path, so
        /// saved binary data carries the path but not its cache state.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                writer.Write(this._description);
            if (writer.ShouldSerialize(RuntimePathPropertyMetadata))
            {
                writer.Write(this._runtimePath);
                if (writer.ForUndo)
                    writer.Write(_runtimePathValueIsValid);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata))
                writer.Write((ISSSerializable)this._folder);

        }
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            this._description = loader.GetString(DescriptionPropertyMetadata);
            this._runtimePath = loader.GetString(RuntimePathPropertyMetadata);
            // The flag is the inverse of the skip marker, so a marker saved as true loads the
            // runtime path as invalid.
            this._runtimePathValueIsValid = !loader.GetBoolean(RuntimePathWasSkippedPropertyMetadata);

            // The folder is loaded as a reference through FolderPropertyMetadata rather than as a
            // plain value.
            this._folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                saver.AddAttribute(DescriptionPropertyMetadata, this._description);
            // When the saver declines the runtime path, the skip marker is written in its place,
            // so a later load can tell that the path was left out.
            if (saver.ShouldSave(this, RuntimePathPropertyMetadata))
                saver.AddAttribute(RuntimePathPropertyMetadata, this._runtimePath);
            else
                saver.AddAttribute(RuntimePathWasSkippedPropertyMetadata, true);

            if (saver.ShouldSave(this, FolderPropertyMetadata))
                saver.SaveReference(this, FolderPropertyMetadata, null, this._folder == null ? null : this._folder);

        }

        #endregion

        /// <summary>
        /// If the folder is the object being replaced, the new object becomes the folder through
        /// SetFolder with ReferenceReplaced. This updates referers and records the change but skips
        /// validation. A replacement that is not an AbstractModelFolder leaves the folder null.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (this._folder != null && previousObject == this._folder)
            {
                var newFolder = newObject as AbstractModelFolder;
                SetFolder(newFolder, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Asserts that the eSpace is not tracking changes, since the field below is cleared
            // directly, with no undo record and no referer update.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if(this._folder != null && previousObject == this._folder){
                this._folder = null;
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Yields the base references first, then the folder when one is set.
                foreach (var o in base.ReferedObjects)
                    yield return o;

                if (this._folder != null)
                    yield return this._folder;
            }
        }

        #region Merge

        /// <summary>
        /// After a merge, raises update events only for the properties the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(DescriptionPropertyMetadata))
                OnPropertyUpdate(DescriptionPropertyMetadata);
            if (wasSet(RuntimePathPropertyMetadata))
                OnPropertyUpdate(RuntimePathPropertyMetadata);

            if (wasSet(FolderPropertyMetadata))
                OnPropertyUpdate(FolderPropertyMetadata);
        }

        /// <summary>
        /// Copies each property from the matched foreign script unless Match says to skip it, and
        /// records each skipped property in skippedProperties for the caller. Reading the foreign
        /// RuntimePath goes through its getter, which may refresh that object's cached path first.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            var foreignAbstractScript = (AbstractScript)Match.ForeignObject;

            if (Match.SkipProperty(DescriptionPropertyMetadata))
                skippedProperties.Add(DescriptionPropertyMetadata);
            else
                SetDescription(foreignAbstractScript.Description, SetReason.Merge);

            if (Match.SkipProperty(RuntimePathPropertyMetadata))
                skippedProperties.Add(RuntimePathPropertyMetadata);
            else
                SetRuntimePath(foreignAbstractScript.RuntimePath, SetReason.Merge);

            if (Match.SkipProperty(FolderPropertyMetadata))
                skippedProperties.Add(FolderPropertyMetadata);
            else
            {
                AbstractModelFolder foreignFolder = foreignAbstractScript.Folder;
                // A foreign folder is mapped to its local counterpart through MatchTree. A missing
                // match gives null, and a match that is a zombie is also dropped to null, so the
                // script is left without a folder instead of pointing at a removed one.
                AbstractModelFolder localFolder = foreignFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
                if (localFolder != null && localFolder.IsZombie)
                    localFolder = null;

                SetFolder(localFolder, SetReason.Merge);
            }
        }

        #endregion

        /// <summary>
        /// Undo access to the validity flag, used by RuntimePathValueIsValid.
        /// </summary>
        static readonly Func<AbstractScript, Boolean> _runtimePathValueIsValidGetter = (obj => obj._runtimePathValueIsValid);
        static readonly Action<AbstractScript, Boolean> _runtimePathValueIsValidSetter = ((obj, val) => obj._runtimePathValueIsValid = val);

        /// <summary>
        /// true if the cache property is up to date, this value will always be up to date
        /// </summary>
        private bool RuntimePathValueIsValid
        {
            get { return _runtimePathValueIsValid; }
            // Setting false notifies the eSpace each time, even when the flag is already false. An
            // undo change is recorded only when the value actually differs.
            set
            {
                if (!value)
                    OwnerESpace.OnCachePropertyInvalidation(this);

                if (value != _runtimePathValueIsValid)
                {
                    Operations.CreateChangeField<AbstractScript, Boolean>(this, _runtimePathValueIsValidGetter, _runtimePathValueIsValidSetter, typeof(Boolean));
                    _runtimePathValueIsValid = value;
                }
            }
        }

        internal void InvalidateRuntimePath()
        {
            RuntimePathValueIsValid = false;
        }

        /// <summary>
        /// Extends the base invalidation with the runtime path flag, and is used after init and on
        /// import or merge.
        /// </summary>
        internal override void InvalidateAllCacheProperties()
        {
            base.InvalidateAllCacheProperties();
            InvalidateRuntimePath();
        }

        internal override bool HasInvalidCacheProperties
        {
            get
            {
                // True when the base has stale caches or the runtime path is marked invalid.
                return base.HasInvalidCacheProperties ||
                       (!RuntimePathValueIsValid);
            }
        }

        /// <summary>
        /// Does nothing for the path while the flag is true. Otherwise it marks the path valid and
        /// assigns the computed path through the protected setter, which records a change and
        /// raises an event only if the path differs.
        /// </summary>
        internal override void RefreshCacheProperties()
        {
            base.RefreshCacheProperties();
            if (!RuntimePathValueIsValid)
            {
                RuntimePathValueIsValid = true;
                RuntimePath = CalculateRuntimePath();
            }
        }

        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            // After loading, the path is taken as valid by writing the field directly, with no
            // undo record and no eSpace notification.
            _runtimePathValueIsValid = true;
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
            Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            // Imported and merged objects have their caches invalidated before the base refresh,
            // and their folder value coerced after it, keeping the previous folder where coercion
            // allows.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                InvalidateAllCacheProperties();
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }

		#region IObjectWithModelFolder members

        IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;

        #endregion IObjectWithModelFolder members

        #region Tree

        /// <summary>
        /// In the tree the script is shown under its folder, or under the default parent when the
        /// folder is null.
        /// </summary>
        public override AbstractObject CustomViewParent { get { return this.Folder; } }

        /// <summary>
        /// Prefixes the folder name with a backslash. Example: folder "Libs" and base name "Cart"
        /// give "Libs\Cart".
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            if (Folder != null)
                return Folder.DisplayName + '\\' + base.GetDisplayNameUsedInReference(referer);
            return base.GetDisplayNameUsedInReference(referer);
        }

        #endregion Tree

        #region IObjectWithDescription Members

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

        /// <summary>
        /// Returns the stored description field unchanged.
        /// </summary>
        string IObjectWithDescription.CompleteDescription => _description;
        #endregion

        #region Validation
        /// <summary>
        /// Built lazily on first access and shared statically; it lists this class's three
        /// descriptors in a fixed order.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>(){
                        DescriptionPropertyDescriptor
                            ,RuntimePathPropertyDescriptor
                            ,FolderPropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Built once under a lock on the AbstractScript type and then shared. It joins
        /// inheritedProperties (created empty here) with the specific descriptors, then lets
        /// CustomizePropertiesOrder reorder the list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractScript))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        #endregion

        /// <summary>
        /// Scope cache for scripts; it currently adds only the base entries.
        /// </summary>
        protected class AbstractScriptScopeCache : AbstractObjectScopeCache
        {
            private AbstractScript Owner
            {
                get { return (AbstractScript)this.owner; }
            }

            public AbstractScriptScopeCache(AbstractScript owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractScriptScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractScript Owner
            {
                get { return (AbstractScript) OwnerObject; }
            }

            public AbstractScriptScopeEntry(ScopeEntry parent, AbstractObject context, AbstractScript owner)
                : base(parent, context, owner)
            {
            }

            /// <summary>
            /// A script's scope children are the base children plus one runtime "URL" property of
            /// text type.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return base.GetChildren().Concat(GetRuntimeProperties());
            }

            IEnumerable<ScopeEntry> GetRuntimeProperties()
            {
                yield return new RuntimeProperty(this, context, "URL", true, TypeKind.Text);
            }
        }
    }
}
