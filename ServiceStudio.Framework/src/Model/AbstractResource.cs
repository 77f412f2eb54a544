/*
 * Holds a resource's content bytes, description, deploy action, target directory, model folder and
 * a cached runtime URL path, and keeps them in step with undo, XML and binary persistence, merge
 * and stylesheet refresh. Each public setter calls a private Set method. That method normalizes
 * the value and returns early if it is unchanged; otherwise it takes the write lock, records an
 * undo step through the static field getter/setter delegates, assigns the field and raises
 * OnPropertyUpdate. RuntimePath is a cache: clearing its validity flag makes the next read or
 * RefreshCacheProperties recompute it from GetReferenceableUrl. Stylesheet refreshes do nothing
 * until isInitialized is set by OnAfterInit, the deserializing constructor or OnAfterLoad.
 * Descriptors and metadata built in the static constructor expose the six properties to property
 * lookup, serialization and merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using WeakReferences = ServiceStudio.WeakReferences;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using ServiceStudio.Verify;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using BridaNia.Model.Implementation.Enumerations;
using DeployAction = BridaNia.Model.Implementation.Enumerations.DeployAction;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using ObjectKeys = BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{

    public abstract partial class AbstractResource : AbstractObject, IResourceSignature, IObjectReferredInLightweightExpressions, IObjectWithURL, IObjectWithDescription, IObjectWithModelFolder, IReferer
    {
        public static readonly BinaryPropertyDescriptor<AbstractResource> BinaryPropertyDescriptor;
        public static readonly DescriptionPropertyDescriptor<AbstractResource> DescriptionPropertyDescriptor;
        /// <summary>
        /// Backing holder for the content bytes. It is created on the first write through _binary
        /// and disposed in OnAfterDelete; until it exists, reading _binary yields null.
        /// </summary>
        private ByteArrayValueHolder __binary;
        /// <summary>
        /// Stays false during construction, so RefreshStyleSheets returns early until OnAfterInit,
        /// the deserializing constructor or OnAfterLoad sets it to true.
        /// </summary>
        protected bool isInitialized;
        public abstract global::ServiceStudio.Model.AbstractResourceKind AbstractResourceKind { get; }
        private string _description;
        private DeployAction _deployAction;
        private string _path;
        private string _runtimePath;
        private AbstractModelFolder _folder;
        /// <summary>
        /// False means _runtimePath is stale and RefreshCacheProperties will recompute it. XML
        /// stores it inverted as the RuntimePathWasSkipped attribute, and the binary stream writes
        /// it only for undo.
        /// </summary>
        private bool _runtimePathValueIsValid;
        /// <summary>
        /// Field accessors handed to Undo.Operations.CreateChangeField, so an undo step can read
        /// and restore a field directly without going back through the Set methods' normalization,
        /// locking and notifications.
        /// </summary>
        private static readonly Func<AbstractResource, string> _descriptionGetter;
        private static readonly Func<AbstractResource, DeployAction> _deployActionGetter;
        private static readonly Func<AbstractResource, string> _pathGetter;
        private static readonly Func<AbstractResource, byte[]> _binaryGetter;
        private static readonly Func<AbstractResource, string> _runtimePathGetter;
        private static readonly Func<AbstractResource, AbstractModelFolder> _folderGetter;
        private static readonly Func<AbstractResource, bool> _runtimePathValueIsValidGetter;
        private static readonly Action<AbstractResource, string> _descriptionSetter;
        private static readonly Action<AbstractResource, DeployAction> _deployActionSetter;
        private static readonly Action<AbstractResource, string> _pathSetter;
        private static readonly Action<AbstractResource, byte[]> _binarySetter;
        private static readonly Action<AbstractResource, string> _runtimePathSetter;
        private static readonly Action<AbstractResource, AbstractModelFolder> _folderSetter;
        private static readonly Action<AbstractResource, bool> _runtimePathValueIsValidSetter;
        /// <summary>
        /// Metadata keys name each property to serialization, merge skip lists, wasSet checks and
        /// OnPropertyUpdate. RuntimePathWasSkipped has no descriptor and appears only as an XML
        /// flag written in place of a skipped runtime path.
        /// </summary>
        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly PropertyMetadata DeployActionPropertyMetadata;
        public static readonly PropertyMetadata PathPropertyMetadata;
        public static readonly PropertyMetadata BinaryPropertyMetadata;
        public static readonly PropertyMetadata RuntimePathPropertyMetadata;
        public static readonly PropertyMetadata RuntimePathWasSkippedPropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        public static readonly EnumPropertyDescriptor<AbstractResource, DeployAction> DeployActionPropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractResource> PathPropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractResource> RuntimePathPropertyDescriptor;
        public static readonly ModelObjectPropertyDescriptor<AbstractResource, AbstractModelFolder> FolderPropertyDescriptor;
        /// <summary>
        /// Per-instance cache of the full descriptor list, filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so they are built once and shared by every instance of
        /// every subclass.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Signature

        string IResourceSignature.CreatedBy
        {
            get { throw new NotImplementedException(); }
        }

        BridaNia.Model.Enumerations.DeployAction IResourceSignature.DeployAction
        {
            // The cast maps between the two DeployAction enum types by underlying numeric value,
            // so their members must keep matching values.
            get { return (BridaNia.Model.Enumerations.DeployAction)DeployAction; }
        }

        string IResourceSignature.Description
        {
            get { return Description; }
        }

        BridaNia.Model.IFolderSignature IResourceSignature.Folder
        {
            get { return Folder; }
        }

        string IResourceSignature.LastMergedBy
        {
            get { throw new NotImplementedException(); }
        }

        DateTime IResourceSignature.LastMergedDate
        {
            get { throw new NotImplementedException(); }
        }

        string IResourceSignature.LastModifiedBy
        {
            get { throw new NotImplementedException(); }
        }

        DateTime IResourceSignature.LastModifiedDate
        {
            get { throw new NotImplementedException(); }
        }

        string IResourceSignature.Name
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        byte[] IResourceSignature.ResourceContent
        {
            get { return Binary; }
        }

        string IResourceSignature.RuntimePath
        {
            get { return RuntimePath; }
        }

        /// <summary>
        /// The signature's target directory is the raw Path, not NormalizedPath, so leading or
        /// trailing slashes and spaces are passed through as stored.
        /// </summary>
        string IResourceSignature.TargetDirectory
        {
            get { return Path; }
        }

        #endregion Signature

        /// <summary>
        /// After the base refresh, a change to Binary triggers a stylesheet refresh and a
        /// re-resolution of CSS expressions that point at this resource. An import or merge also
        /// drops the ESpace CSS object cache when that cache is available.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(BinaryPropertyMetadata))
            {
                RefreshStyleSheets();
                
                // Each stylesheet's CSS expression that is in use and lists this resource among
                // its referred objects has this resource replaced with itself. Stylesheets with no
                // expression in use are skipped.
                OwnerESpace.GetAllChildrenOfType<WebStyleSheet>().Apply(stylesheet =>
                    {
                        var lightweightExpression = stylesheet.GetCssExpressionInUse();

                        if (lightweightExpression is not null && lightweightExpression.ReferedObjects.Contains(this))
                        {
                            lightweightExpression.ReplaceReferences(this, this);
                        }
                    });
            }
            
            // This runs whether or not Binary was set, so an imported or merged resource always
            // invalidates the CSS object cache, provided the cache is available.
            if (OwnerESpace.IsCssObjectCacheAvailable && reason.IsOneOf(RefreshReason.ImportedObject, RefreshReason.MergedObject))
            {
                OwnerESpace.InvalidateCssObjectsDictionaryCache();
            }
        }

        #region Binary/On/Update

        /// <summary>
        /// Returns early before initialization, while the ESpace is loading, or when the ESpace is
        /// no longer registered, so construction and bulk loads do not refresh stylesheets once per
        /// resource.
        /// </summary>
        protected void RefreshStyleSheets()
        {
            if (!isInitialized || OwnerESpace.IsLoading || ESpaceInstances.IsUnregisteredESpace(OwnerESpace)) return;
             
            InnerRefreshStyleSheets();
        }

        /// <summary>
        /// Refresh all StyleSheet's in this ESpace that refer to this resource
        /// </summary>
        protected virtual void InnerRefreshStyleSheets()
        {
            // If the ESpace has no CSS object cache available, nothing is refreshed. Otherwise the
            // cache is invalidated before the views of stylesheets using this resource are
            // refreshed.
            if (OwnerESpace.IsCssObjectCacheAvailable)
            {
                OwnerESpace.InvalidateCssObjectsDictionaryCache();
                
                OwnerESpace.GetAllChildrenOfType<WebStyleSheet>()
                        .Where(styleSheet => styleSheet.GetUsedObjects().Contains(this))
                        .Apply(styleSheet => styleSheet.ForceViewRefresh());
            }
        }

        /// <summary>
        /// The resource is hidden from a scope only when both its URL and its content are excluded.
        /// For example, inside a screen with a deployed resource, the URL stays and the content is
        /// excluded, so the result is false. Outside a screen, the URL is excluded and the content
        /// stays, so the result is also false. Inside a screen with DoNotDeploy, both are excluded,
        /// so the result is true.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor prop)
        {
            return ExcludeURLFromScope(context) && ExcludeContentFromScope(context);
        }

        private bool ExcludeContentFromScope(AbstractObject context)
        {
            return context.IsInsideScreenOrClientSideContext();
        }

        private bool ExcludeURLFromScope(AbstractObject context)
        {
            // Because && binds tighter than ||, this reads (context is non-null and outside any
            // screen or client-side context) or DeployAction is DoNotDeploy. A null context
            // therefore excludes the URL only for DoNotDeploy resources.
            return context != null && !context.IsInsideScreenOrClientSideContext() || DeployAction == DeployAction.DoNotDeploy;
        }

        protected class AbstractResourceScopeCache : AbstractObjectScopeCache
        {
            private AbstractResource Owner => (AbstractResource) owner;

            public AbstractResourceScopeCache(AbstractResource owner) : base(owner) {}

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractResourceScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractResource Owner => (AbstractResource) OwnerObject;

            public AbstractResourceScopeEntry(ScopeEntry parent, AbstractObject context, AbstractResource owner) :
                base(parent, context, owner) { }

            /// <summary>
            /// Appends the runtime properties URL (Text) and Content (BinaryData) to the base
            /// children. Each one is added only when the owner's matching exclusion check for this
            /// context is false.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return base.GetChildren().Concat(GetRuntimeProperties());
            }

            private IEnumerable<ScopeEntry> GetRuntimeProperties()
            {
                if (!Owner.ExcludeURLFromScope(context))
                {
                    yield return new RuntimeProperty(this, context, "URL", true, TypeKind.Text);
                }

                if (!Owner.ExcludeContentFromScope(context))
                {
                    yield return new RuntimeProperty(this, context, "Content", true, TypeKind.BinaryData);
                }
            }
        }

        /// <summary>
        /// Invalidates the top-level scope entry caches of the whole owning ESpace rather than only
        /// those of actual referers.
        /// </summary>
        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
        }
        
        internal ByteArrayValueHolder BinaryValueHolder
        {
            get { return __binary; }
        }

        public string NormalizedPath
        {
            // The path is trimmed of slashes, backslashes and spaces at both ends, and then every
            // slash and backslash becomes FileSystemUtils.PathSeparator. For example, "/img\icons/
            // " turns into img, the separator, then icons. A null Path yields the empty string.
            get { return (this.Path ?? string.Empty).Trim(new char[] { '/', '\\', ' ' }).Replace("/", FileSystemUtils.PathSeparator).Replace("\\", FileSystemUtils.PathSeparator); }
        }

        protected string RelativeURLPath
        {
            get
            {
                // Turns the separators back into forward slashes and adds a trailing slash. For
                // example, Path "img\icons" gives "img/icons/", and an empty or null Path gives
                // "".
                string normalizedPath = this.NormalizedPath?.Replace(FileSystemUtils.PathSeparator, "/");

                return StringUtils.IsEmpty(normalizedPath) ? string.Empty : $"{normalizedPath}/";
            }
        }

        /// <summary>
        /// The value comes from GetReferenceableUrl. It is only called from RefreshCacheProperties
        /// while the cached path is marked invalid.
        /// </summary>
        private string CalculateRuntimePath()
        {
            return this.GetReferenceableUrl();
        }

        /// <summary>
        /// Expressions refer to a resource by its relative URL path and name, for example "img/icons/logo.png".
        /// </summary>
        public virtual string NameForExpression => RelativeURLPath + Name;

        /// <summary>
        /// Always equal to NameForExpression, including any subclass override of it.
        /// </summary>
        public string NameForResourceURL
        {
            get { return NameForExpression; }
        }

        /// <summary>
        /// Sealed so the object kind always comes from the subclass's AbstractResourceKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return this.AbstractResourceKind; }
        }

        /// <remarks>Do not update, serialize, or rollback via this field, only via the respective property</remarks>
        private byte[] _binary
        {
            get
            {
                // A resource whose holder was never created reports null content.
                if ( __binary is not null)
                {
                    return __binary.GetValue();
                }
                return null;
            }
            set
            {
                // The holder is created on the first assignment, even when the assigned value is
                // null.
                if (__binary is null)
                {
                    __binary = new ByteArrayValueHolder(this);
                }
                __binary.SetValue(value);
            }
        }

        /// <summary>
        /// Releases the content holder when the resource is deleted. The null-conditional call
        /// covers resources that never had content assigned.
        /// </summary>
        protected override void OnAfterDelete()
        {
            __binary?.Dispose();
        }

        /// <summary>
        /// Builds the field accessors, the metadata and the descriptors once for all resources. The
        /// descriptors wrap the public properties, so an edit through a descriptor still goes
        /// through the Set methods. Binary and RuntimePath get null setters and are therefore
        /// read-only through their descriptors.
        /// </summary>
        static AbstractResource()
        {
            _descriptionGetter = obj => obj._description;
            _descriptionSetter = (obj, val) => obj._description = val;
            _deployActionGetter = obj => obj._deployAction;
            _deployActionSetter = (obj, val) => obj._deployAction = val;
            _pathGetter = obj => obj._path;
            _pathSetter = (obj, val) => obj._path = val;
            _binaryGetter = obj => obj._binary;
            _binarySetter = (obj, val) => obj._binary = val;
            _runtimePathGetter = obj => obj._runtimePath;
            _runtimePathSetter = (obj, val) => obj._runtimePath = val;
            _folderGetter = obj => obj._folder;
            _folderSetter = (obj, val) => obj._folder = val;

            DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            DeployActionPropertyMetadata = new PropertyMetadata("DeployAction", "DeployAction", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
            PathPropertyMetadata = new PropertyMetadata("Path", "TargetDirectory", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
            BinaryPropertyMetadata = new PropertyMetadata("Binary", "Binary", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            RuntimePathPropertyMetadata = new PropertyMetadata("RuntimePath", "RuntimePath", true, string.Empty, false, false, false, false, true, false, true, false, false, false, false, false, false, false, null);
            RuntimePathWasSkippedPropertyMetadata = new PropertyMetadata("RuntimePathWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
            FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

            _runtimePathValueIsValidGetter = obj => obj._runtimePathValueIsValid;
            _runtimePathValueIsValidSetter = (obj, val) => obj._runtimePathValueIsValid = val;

            DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractResource>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata,
                obj => obj.Description,
                (obj, val) => obj.Description = val);

            // The descriptor's default value is read from the instance's DeployActionDefaultValue,
            // which is DoNotDeploy.
            DeployActionPropertyDescriptor = new EnumPropertyDescriptor<AbstractResource, DeployAction>(
                new PropertyDescriptorInfo(PropertyType.DeployAction, "DeployAction", "Deploy Action", null, null, false, false, false, true, true, false, false, obj => ((AbstractResource)obj).DeployActionDefaultValue, null),
                o => DeployActionPropertyMetadata,
                obj => obj.DeployAction,
                (obj, val) => obj.DeployAction = val);

            PathPropertyDescriptor = new StringPropertyDescriptor<AbstractResource>(
                new PropertyDescriptorInfo(PropertyType.Text, "Path", "Target Directory", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => PathPropertyMetadata,
                obj => obj.Path,
                (obj, val) => obj.Path = val,
                false);

            // With no setter here, content can only change through the protected Binary setter,
            // construction, deserialization, XML load or merge.
            BinaryPropertyDescriptor = new BinaryPropertyDescriptor<AbstractResource>(
                new PropertyDescriptorInfo(PropertyType.Binary, "Binary", "Resource Content", null, null, true, false, false, true, true, false, false, obj => null, null),
                o => BinaryPropertyMetadata,
                obj => obj.Binary,
                null);

            // RuntimePath is computed, not edited, so its descriptor also has no setter, and
            // reading it through the descriptor can trigger a cache refresh in the getter.
            RuntimePathPropertyDescriptor = new StringPropertyDescriptor<AbstractResource>(
                new PropertyDescriptorInfo(PropertyType.Text, "RuntimePath", "Runtime Path", null, null, true, false, true, true, true, false, false, obj => null, null),
                o => RuntimePathPropertyMetadata,
                obj => obj.RuntimePath,
                null,
                false);

            FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractResource, AbstractModelFolder>(
                new PropertyDescriptorInfo(PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => FolderPropertyMetadata,
                obj => obj.Folder,
                (obj, val) => obj.Folder = val);
        }

        /// <summary>
        /// The value is normalized before comparison, so text that differs only in line endings, or
        /// that normalizes to the same empty form, is treated as unchanged and records no undo
        /// step.
        /// </summary>
        private void SetDescription(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo step is recorded before the field is overwritten so that it can
                    // capture the previous value through the getter delegate.
                    Undo.Operations.CreateChangeField<AbstractResource, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Plain enum comparison; assigning the current value does nothing, not even a
        /// notification.
        /// </summary>
        private void SetDeployAction(DeployAction value, SetReason reason)
        {
            if (_deployAction != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<AbstractResource, DeployAction>(this, _deployActionGetter, _deployActionSetter, DeployActionPropertyDescriptor.PropertyCSharpType);
                    _deployAction = value;
                    OnPropertyUpdate(DeployActionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// New lines are removed rather than normalized, so a pasted multi-line path collapses to a
        /// single line before it is compared with the stored one.
        /// </summary>
        private void SetPath(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_path != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<AbstractResource, string>(this, _pathGetter, _pathSetter, PathPropertyDescriptor.PropertyCSharpType);
                    _path = value;
                    OnPropertyUpdate(PathPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The update condition works out as follows. Both null: no change. Exactly one null: a
        /// change. Both non-null: a change only if the byte sequences differ. When _binary is null
        /// and value is not, the first clause short-circuits, so SequenceEqual is never called on
        /// null.
        /// </summary>
        private void SetBinary(byte[] value, SetReason reason)
        {
            if ((_binary is null != value is null) || !(value is null || _binary.SequenceEqual(value)))
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<AbstractResource, byte[]>(this, _binaryGetter, _binarySetter, BinaryPropertyDescriptor.PropertyCSharpType);
                    // Assigning through the _binary wrapper stores the bytes in the value holder
                    // and creates the holder if needed.
                    _binary = value;
                    OnPropertyUpdate(BinaryPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetRuntimePath(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_runtimePath != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<AbstractResource, string>(this, _runtimePathGetter, _runtimePathSetter, RuntimePathPropertyDescriptor.PropertyCSharpType);
                    _runtimePath = value;
                    OnPropertyUpdate(RuntimePathPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Compares by reference, then swaps the folder's referer registration. The new folder
        /// registers this resource before the old one unregisters it.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (!ReferenceEquals(_folder, value))
            {
                EnterWriteLock();
                try
                {
                    // Only user edits are validated. ValidateFolderChange may replace the value
                    // through ref, while merge and reference replacement assign their folder as
                    // given.
                    if (reason == SetReason.PropertyChanged)
                    {
                        this.ValidateFolderChange(ref value);
                    }

                    // The old folder is captured before the assignment so that it can drop this
                    // resource from its referers afterwards.
                    AbstractModelFolder previousFolder = _folder;

                    Undo.Operations.CreateChangeField<AbstractResource, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    _folder?.AddReferer(this);
                    previousFolder?.RemoveReferer(this);
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }

        public DeployAction DeployAction
        {
            get { return _deployAction; }
            set { SetDeployAction(value, SetReason.PropertyChanged); }
        }

        public string Path
        {
            get { return _path; }
            set { SetPath(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The setter is protected, so outside code cannot replace content directly; subclasses and
        /// the constructors go through SetBinary.
        /// </summary>
        public byte[] Binary
        {
            get { return _binary; }
            protected set
            {
                SetBinary(value, SetReason.PropertyChanged);
            }
        }

        public string RuntimePath
        {
            get
            {
                //Line added to avoid concurrent updates in Runtime Path (a lock is never obtained when the cache does not need to be refreshed):
                //This scenario happned when the tree was initially loading and a Model thread simultaneously asked for the Runtime Path of this resource.
                if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                {
                    try
                    {
                        // Recomputes the runtime path if it is marked invalid. Monitor is
                        // reentrant, so a thread that already holds the Command type lock can also
                        // refresh here.
                        RefreshCacheProperties();
                    }
                    finally
                    {
                        Monitor.Exit(typeof(Command));
                    }
                }

                // When the ESpace cannot refresh now, or another thread holds the lock, the stored
                // value is returned as is, even if it is marked invalid.
                return _runtimePath;
            }
            protected set { SetRuntimePath(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The setter runs folder validation and updates the referer registration on both the old
        /// and the new folder.
        /// </summary>
        public AbstractModelFolder Folder
        {
            get { return _folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

        public override bool SkipValidation
        {
            get { return false; }
        }

        public override string ParentAggregatorScopeEntry
        {
            get { return "Resources"; }
        }

        /// <summary>
        /// With Path "img/icons" and Name "logo.png", the result is the normalized path, then a
        /// backslash, then "logo.png". With an empty Path, it is just "logo.png".
        /// </summary>
        public sealed override string DisplayName
        {
            get
            {
                if (!StringUtils.IsEmpty(NormalizedPath))
                {
                    return NormalizedPath + "\\" + Name;
                }
                else
                {
                    return Name;
                }
            }

        }

        /// <summary>
        /// Base descriptors come first, then the six resource descriptors; the array is built once
        /// per instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties is null)
                {
                    properties = base.Properties
                        .Concat(new PropertyDescriptor[]
                        {
                            DescriptionPropertyDescriptor,
                            DeployActionPropertyDescriptor,
                            PathPropertyDescriptor,
                            BinaryPropertyDescriptor,
                            RuntimePathPropertyDescriptor,
                            FolderPropertyDescriptor
                        })
                        .ToArray();
                }

                return properties;
            }
        }

        /// <summary>
        /// Matches the six resource descriptor names by exact, case-sensitive comparison. Any other
        /// name is handed to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            else if (name == DeployActionPropertyDescriptor.Name)
            {
                return DeployActionPropertyDescriptor;
            }
            else if (name == PathPropertyDescriptor.Name)
            {
                return PathPropertyDescriptor;
            }
            else if (name == BinaryPropertyDescriptor.Name)
            {
                return BinaryPropertyDescriptor;
            }
            else if (name == RuntimePathPropertyDescriptor.Name)
            {
                return RuntimePathPropertyDescriptor;
            }
            else if (name == FolderPropertyDescriptor.Name)
            {
                return FolderPropertyDescriptor;
            }
            else
            {
                return base.GetPropertyByName(name);
            }
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// The fallback deploy action, also used as the DeployAction descriptor's default.
        /// </summary>
        public DeployAction DeployActionDefaultValue
        {
            get { return DeployAction.DoNotDeploy; }
        }

        #endregion

        #region Constructor

        private void InitializeDefaultValues()
        {
            if (DeployAction == DeployAction.DoNotDeploy)
            {
                DeployAction = DeployActionDefaultValue;
            }
        }

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="parent">Parent object</param>
        /// <param name="binary">Resource content</param>
        protected AbstractResource(AbstractObject parent, byte[] binary)
            : base(parent)
        {
            // Content is assigned through SetBinary under the write lock, so it records an undo
            // step and raises OnPropertyUpdate. isInitialized is still false, so
            // RefreshStyleSheets would return early at this point.
            EnterWriteLock();
            try
            {
                Binary = binary;
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The flag must be set before RefreshStyleSheets, because that method returns immediately
        /// while isInitialized is false.
        /// </summary>
        private void ExtraOnAfterInit()
        {
            isInitialized = true;
            RefreshStyleSheets();
        }

        public override void OnAfterInit()
        {
            base.OnAfterInit();

            // All caches are marked invalid so that the first RuntimePath read computes the path
            // from the now-attached object, before stylesheets are refreshed.
            InvalidateAllCacheProperties();
            ExtraOnAfterInit();
        }

        /// <summary>
        /// Sets none of this class's fields and takes no lock; content and the other fields keep
        /// their type defaults until something assigns them.
        /// </summary>
        protected AbstractResource(ObjectKeys.ObjectKey key)
            : base(key)
        {
        }  

        protected internal AbstractResource(AbstractObject parent, ObjectKeys.ObjectKey key, byte[] binary)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                Binary = binary;
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        private void ExtraDeserialize(IUndoDeserializer reader)
        {
            isInitialized = true;
            RefreshStyleSheets();
        }

        /// <summary>
        /// Reads every field in the order Serialize writes them: description, deploy action, path,
        /// binary, runtime path, validity flag and folder. Serialize writes the validity flag only
        /// when ForUndo is set, so both methods must change together. The fields are filled
        /// directly, without undo steps or notifications.
        /// </summary>
        protected AbstractResource(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _description);
            reader.Read<DeployAction>(out _deployAction);
            reader.Read(out _path);
            // _binary is a property and cannot be passed as an out argument, so the bytes are read
            // into a local first and then stored through the holder.
            reader.Read(out byte[] temp);
            this._binary = temp;
            reader.Read(out _runtimePath);
            reader.Read(out _runtimePathValueIsValid);
            reader.Read(out _folder);

            ExtraDeserialize(reader);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Each field is written only if the writer asks for its metadata, so the stream layout
        /// depends on the writer's choices.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                writer.Write(_description);
            if (writer.ShouldSerialize(DeployActionPropertyMetadata))
                writer.Write(_deployAction);
            if (writer.ShouldSerialize(PathPropertyMetadata))
                writer.Write(_path);
            if (writer.ShouldSerialize(BinaryPropertyMetadata))
                writer.Write(_binary);
            if (writer.ShouldSerialize(RuntimePathPropertyMetadata))
            {
                writer.Write(_runtimePath);
                // The runtime path validity flag is written only into undo streams.
                if (writer.ForUndo)
                    writer.Write(_runtimePathValueIsValid);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata))
                writer.Write(_folder);
        }
        #endregion

        #region Load/Save XML 

        /// <summary>
        /// Fields are assigned directly, bypassing the Set methods, so loading records no undo
        /// step, applies no normalization and raises no OnPropertyUpdate. Binary is loaded
        /// separately, as an element.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _deployAction = loader.GetEnum<DeployAction>(DeployActionPropertyMetadata);
            _path = loader.GetString(PathPropertyMetadata);
            _runtimePath = loader.GetString(RuntimePathPropertyMetadata);
            // A runtime path that was skipped on save loads as invalid and is recomputed by the
            // next refresh, unless OnAfterLoad marks it valid first.
            this._runtimePathValueIsValid = !loader.GetBoolean(RuntimePathWasSkippedPropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            if (saver.ShouldSave(this, DeployActionPropertyMetadata))
                saver.AddAttribute(DeployActionPropertyMetadata, _deployAction);
            if (saver.ShouldSave(this, PathPropertyMetadata))
                saver.AddAttribute(PathPropertyMetadata, _path);
            // When the runtime path is not saved, the RuntimePathWasSkipped marker is written
            // instead. LoadPropertyAttributes reads that marker and clears the validity flag.
            if (saver.ShouldSave(this, RuntimePathPropertyMetadata))
                saver.AddAttribute(RuntimePathPropertyMetadata, _runtimePath);
            else
                saver.AddAttribute(RuntimePathWasSkippedPropertyMetadata, true);
            if (saver.ShouldSave(this, FolderPropertyMetadata))
                saver.SaveReference(this, FolderPropertyMetadata, null, (_folder is null) ? null : _folder);

        }

        /// <summary>
        /// Content is stored as an XML element rather than an attribute, and it is loaded straight
        /// into the holder.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            _binary = loader.GetElementBinary(BinaryPropertyMetadata);
        }

        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            if (saver.ShouldSave(this, BinaryPropertyMetadata))
                saver.AddElement(BinaryPropertyMetadata, _binary);
        }

        #endregion

        #region Replace Delete

        /// <summary>
        /// If the replaced object is the current folder, the folder is swapped through SetFolder
        /// without validation. A replacement that is not a folder leaves the resource with no
        /// folder.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_folder is { } one && previousObject == one)
            {
                AbstractModelFolder folder = newObject as AbstractModelFolder;
                SetFolder(folder, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears the folder field directly, with no undo step, no referer removal and no
        /// notification.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Asserts that change tracking is off, because this direct write records no undo step.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_folder is { } one && previousObject == one)
            {
                _folder = null;
            }
        }

        #endregion

        #region Search

        /// <summary>
        /// Gets the objects referenced by this object.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            // Yields the base referred objects first, then the folder when one is set.
            get
            {
                foreach (var base_obj in base.ReferedObjects)
                {
                    yield return base_obj;
                }
                if (_folder != null)
                {
                    yield return _folder;
                }
            }
        }
        #endregion

        #region Display

        /// <summary>
        /// After a merge, each property the merge set raises its update event, in the same order
        /// the properties are declared.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(DescriptionPropertyMetadata))
                OnPropertyUpdate(DescriptionPropertyMetadata);
            if (wasSet(DeployActionPropertyMetadata))
                OnPropertyUpdate(DeployActionPropertyMetadata);
            if (wasSet(PathPropertyMetadata))
                OnPropertyUpdate(PathPropertyMetadata);
            if (wasSet(BinaryPropertyMetadata))
                OnPropertyUpdate(BinaryPropertyMetadata);
            if (wasSet(RuntimePathPropertyMetadata))
                OnPropertyUpdate(RuntimePathPropertyMetadata);
            if (wasSet(FolderPropertyMetadata))
                OnPropertyUpdate(FolderPropertyMetadata);
        }




        #endregion

        #region Merge

        /// <summary>
        /// Each property either goes into skippedProperties or is copied from the foreign resource
        /// through its Set method with SetReason.Merge. Copying through the Set methods records
        /// undo steps, and the folder copy skips validation.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            var foreignObject = (AbstractResource)Match.ForeignObject;

            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(foreignObject.Description, SetReason.Merge);
            }

            if (Match.SkipProperty(DeployActionPropertyMetadata))
            {
                skippedProperties.Add(DeployActionPropertyMetadata);
            }
            else
            {
                SetDeployAction(foreignObject.DeployAction, SetReason.Merge);
            }

            if (Match.SkipProperty(PathPropertyMetadata))
            {
                skippedProperties.Add(PathPropertyMetadata);
            }
            else
            {
                SetPath(foreignObject.Path, SetReason.Merge);
            }

            if (Match.SkipProperty(BinaryPropertyMetadata))
            {
                skippedProperties.Add(BinaryPropertyMetadata);
            }
            else
            {
                SetBinary(foreignObject.Binary, SetReason.Merge);
            }

            if (Match.SkipProperty(RuntimePathPropertyMetadata))
            {
                skippedProperties.Add(RuntimePathPropertyMetadata);
            }
            else
            {
                // Reading the foreign RuntimePath can first recompute that resource's cached path
                // through its getter.
                SetRuntimePath(foreignObject.RuntimePath, SetReason.Merge);
            }

            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                // The foreign folder is mapped to its local counterpart in the match tree, and a
                // null foreign folder stays null.
                var foreignFolder = foreignObject.Folder;
                var localFolder = (foreignFolder is null)
                    ? null
                    : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
                // A local folder marked as a zombie is not used, so the resource ends up with no
                // folder.
                if (localFolder != null && localFolder.IsZombie)
                    localFolder = null;
                SetFolder(localFolder, SetReason.Merge);
            }
        }

        #endregion

        #region Resource cache properties

        //The Runtime path of a resource is never set in its constructor because it can't account for refactors,
        //high level imports of resources (in particular folders), and for the actual copy of object values that occurs
        //during high level import/merge.
        //Instead, the Runtime path is initially calculated on the fly when its value needs to be serialized/deserialized.

        private bool RuntimePathValueIsValid
        {
            get { return _runtimePathValueIsValid; }
            // Setting false notifies the ESpace of a cache invalidation every time, even when the
            // flag was already false, while an undo step is recorded only when the value actually
            // changes.
            set
            {
                if (!value)
                    OwnerESpace.OnCachePropertyInvalidation(this);

                if (value != _runtimePathValueIsValid)
                {
                    Operations.CreateChangeField<AbstractResource, bool>(this, _runtimePathValueIsValidGetter, _runtimePathValueIsValidSetter, typeof(bool));
                    _runtimePathValueIsValid = value;
                }
            }
        }

        /// <summary>
        /// Marks the runtime path stale and notifies the ESpace; the path itself is recomputed
        /// later, not here.
        /// </summary>
        internal void InvalidateRuntimePath()
        {
            RuntimePathValueIsValid = false;
        }

        internal override void InvalidateAllCacheProperties()
        {
            base.InvalidateAllCacheProperties();

            InvalidateRuntimePath();
        }

        /// <summary>
        /// True while the base reports invalid caches or the runtime path is marked stale.
        /// </summary>
        internal override bool HasInvalidCacheProperties
        {
            get { return base.HasInvalidCacheProperties || !RuntimePathValueIsValid; }
        }

        /// <summary>
        /// Refreshes the base caches and then, if the runtime path is stale, recomputes it and
        /// stores it through SetRuntimePath, which records undo and raises an update.
        /// </summary>
        internal override void RefreshCacheProperties()
        {
            base.RefreshCacheProperties();

            if (!RuntimePathValueIsValid)
            {
                // The flag is set before the calculation, so if the calculation reads RuntimePath
                // on this thread, the nested refresh finds the path valid and does not recompute
                // it again.
                RuntimePathValueIsValid = true;
                RuntimePath = CalculateRuntimePath();
            }
        }
        #endregion Resource cache properties

        #region Validation

        private void ExtraOnAfterLoad()
        {
            this.isInitialized = true;
        }

        /// <summary>
        /// Marks the runtime path valid directly on the field, with no undo step and no ESpace
        /// notification, which overrides the flag that LoadPropertyAttributes derived from
        /// RuntimePathWasSkipped. It then sets isInitialized without refreshing stylesheets.
        /// </summary>
        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();

            this._runtimePathValueIsValid = true; //Prevent Runtime Path recalculation in this phase

            ExtraOnAfterLoad();
        }

        #endregion Validation

        #region Repositories

        /// <summary>
        /// For imports and merges, caches are invalidated before the base refresh runs. Afterwards
        /// the folder value is coerced, with the previous value kept, so that a folder no longer
        /// acceptable after the import is handled by its descriptor.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                InvalidateAllCacheProperties();
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
        {
            get { return FolderPropertyMetadata; }
        }

        /// <summary>
        /// The resource appears under its folder in custom views; without a folder, this is null.
        /// </summary>
        public override AbstractObject CustomViewParent
        {
            get
            {
                return Folder;
            }
        }

        /// <summary>
        /// A resource in a folder is referred to as the folder's display name, a backslash, then
        /// the base display name.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            if (Folder != null)
            {
                return Folder.DisplayName + '\\' + base.GetDisplayNameUsedInReference(referer);
            }
            return base.GetDisplayNameUsedInReference(referer);
        }

        #endregion

        #region IObjectsWithDescription

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get { return DescriptionPropertyMetadata; }
        }

        /// <summary>
        /// The complete description is just Description, with nothing added.
        /// </summary>
        string IObjectWithDescription.CompleteDescription
        {
            get { return Description; }
        }

        #endregion

        #region Extensibility
        /// <summary>
        /// Filled without a lock on its first read. Because it is static, the first caller's list
        /// serves every subclass.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>()
                    {
                        DescriptionPropertyDescriptor,
                        DeployActionPropertyDescriptor,
                        PathPropertyDescriptor,
                        BinaryPropertyDescriptor,
                        RuntimePathPropertyDescriptor,
                        FolderPropertyDescriptor,
                    };
                }

                return specificProperties;
            }
        }

        /// <summary>
        /// Builds the combined list once under a lock on the AbstractResource type and shares it
        /// across all instances. inheritedProperties is always empty here, so the list holds the
        /// specific properties in the order set by CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractResource))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();

                        propertyCollection.AddRange(inheritedProperties);

                        var specificProperties = SpecificPropertyCollection;

                        propertyCollection.AddRange(specificProperties);

                        CustomizePropertiesOrder(propertyCollection);

                    }

                    return propertyCollection;
                }
            }
        }
        #endregion Extensibility

        #region Dependencies

        /// <summary>
        /// A referer being added or removed also invalidates this resource's own verification
        /// cache, on top of the base invalidation.
        /// </summary>
        protected override void InvalidateDependentsOnRefererAddedOrRemoved()
        {
            base.InvalidateDependentsOnRefererAddedOrRemoved();
            this.InvalidateSelfVerifyCache();
        }

        #endregion Dependencies

    }

}
