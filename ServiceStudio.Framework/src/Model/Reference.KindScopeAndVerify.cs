/*
 * Models a module's dependency on another module or extension: its kind metadata, lazily built
 * property lists, tree placement and icon, and the verification run on it. A Reference sits only
 * under an ESpace and holds one child collection per element kind. ReferenceKey and ReferenceKind
 * identify the producer and drive the Service Center, extension, library and segmentation checks.
 * Changes reach it through RefreshState, InnerOnPropertyUpdate and collection updates, which
 * invalidate hashes, verify caches and views on children, referers and sibling references.
 * InnerVerify checks duplicate names, tenant-identifier changes in record-typed action parameters,
 * jQuery versions, and which references Service Center and library modules may hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Presenter;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.Components;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.NewRuntime;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Reference Node.
    /// </summary>
    public sealed partial class Reference : AbstractObject, ITopLevelReferenceElementParent
    {
        /// <summary>
        /// Cached effective icon of this instance. It is passed by ref to GetEffectiveIcon in Icon
        /// and reset to Icon.Empty when Image changes.
        /// </summary>
        private Icon icon;
        /// <summary>
        /// Shared by every Reference. It is built on the first read of SpecificPropertyCollection
        /// and reused afterwards, so it must not be changed per instance.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared merged list returned by PropertyCollection. It is built once under the lock on
        /// typeof(Reference) from inheritedProperties and then the specific properties, and
        /// reordered by CustomizePropertiesOrder.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region Kind

        public new sealed partial class Kind : AbstractObjectKind<Kind>
        {
            /// <summary>
            /// Kind-level icon, loaded once by Kind's static constructor.
            /// </summary>
            private static readonly Icon _icon;
            #region Properties

            public override string TagName { get { return "Reference"; } }
            public override string DisplayName { get { return "Reference"; } }

            public override Icon Icon { get { return _icon; } }

            /// <summary>
            /// Loading and merging both create a bare Reference from the given key, in the same
            /// way.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Reference(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Reference(key);
            }

            #endregion

            #region ESpaceTree

            protected override string ESpaceTreeFolder { get { return "Dependencies"; } }

            /// <summary>
            /// Every reference lives in the Logic tab under the Dependencies folder.
            /// GetESpaceTreeTabForObject ignores its argument and returns this same tab.
            /// </summary>
            public override string ESpaceTreeTab { get { return ModelFrameworkConstants.ESpaceTreeTabsConstants.Logic; } }
            public override string GetESpaceTreeTabForObject(AbstractObject obj) { return ESpaceTreeTab; }

            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lists the plain properties in the same order as Kind.Properties, then one
        /// ChildrenWrapperPropertyDescriptor per child collection in the same order as
        /// Kind.Children. Adding a property or collection means updating both lists so the two
        /// views of the kind stay aligned.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Lazy and unlocked here. When reached through PropertyCollection, it runs under
                // that getter's lock.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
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
                        FolderPropertyDescriptor,

                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceProcesses, "ReferenceProcesses"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceWebFlows, "ReferenceWebFlows"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceNRWebFlows, "ReferenceNRWebFlows"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceActions, "ReferenceActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceServiceAPIMethods, "ReferenceServiceAPIMethods"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceClientActions, "ReferenceClientActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceEntities, "ReferenceEntities"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceStructures, "ReferenceStructures"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceRoles, "ReferenceRoles"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceImages, "ReferenceImages"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceExtensionContent, "ReferenceExtensionContent"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceThemes, "ReferenceThemes"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.NRReferenceThemes, "NRReferenceThemes"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceScripts, "ReferenceScripts"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceResources, "ReferenceResources"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Sentinel, "Sentinel"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceFolders, "ReferenceFolders"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceDatabaseViews, "ReferenceDatabaseViews")
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the Reference type means concurrent first reads build
                // propertyCollection only once. Every later read returns the same list object.
                lock (typeof(Reference))
                {
                    // inheritedProperties is only ever set to an empty list, so the merged list
                    // holds just the specific properties, reordered by CustomizePropertiesOrder.
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>();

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

        #region Invalidations

        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // A renamed reference changes the compilation interface of the action signatures
            // directly under it, so their CompilationInterface hashes are dropped. Other property
            // changes get only the base handling.
            if (metadata == NamePropertyMetadata)
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => {
                    o.InvalidateHashes(Hashes.HashType.CompilationInterface);
                });
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // The ReferenceCreatedByTool feature is reported only when the CreatedByTool value
            // would be written to the OML.
            if (BaseXmlSerializer.ValueIsSavedInOml(_createdByTool))
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ReferenceCreatedByTool, CreatedByToolPropertyDescriptor);
        }

        #endregion

        #region JQueryVersion

        /// <summary>
        /// True only when all three hold: the reference carries an applicable jQuery version, that
        /// version differs from the owner module's, and the reference holds at least one
        /// ReferenceWebBlock descendant. Example: the versions differ but there are no web blocks,
        /// so this is false and InnerVerify adds no jQuery message.
        /// </summary>
        internal bool HaveJQueryVersionMismatch
        {
            get { return JQueryVersion != JQueryVersion.NotApplicable && JQueryVersion != OwnerESpace.JQueryVersion && !this.GetAllChildrenOfType<ReferenceWebBlock>().IsEmpty(); }
        }

        /// <summary>
        /// Whether the reference's signature failed to deserialize when the module's references
        /// were last loaded (set by the signature loader).
        /// </summary>
        public bool HasDeserializationErrors { get; set; }

        #endregion

        #region Themes

        public IEnumerable<IReferenceTheme> EffectiveReferenceThemes
        {
            get
            {
                // Chooses by the owner module's runtime, not by this reference's ReferenceType. A
                // new-runtime module sees NRReferenceThemes; any other module sees
                // ReferenceThemes.
                return OwnerESpace.IsNewRuntime ? NRReferenceThemes.Cast<IReferenceTheme>() : ReferenceThemes.Cast<IReferenceTheme>();
            }
            set
            {
                // Replaces the whole collection that matches the owner module's runtime. Every
                // element must be of that collection's theme type, or Cast throws
                // InvalidCastException while ToArray enumerates.
                if (!OwnerESpace.IsNewRuntime)
                {
                    ReferenceThemes = Collections.CreateSSCollection<ReferenceTheme>(value.Cast<ReferenceTheme>().ToArray());
                }
                else
                {
                    NRReferenceThemes = Collections.CreateSSCollection<NewRuntime.ReferenceTheme>(value.Cast<NewRuntime.ReferenceTheme>().ToArray());
                }
            }
        }

        #endregion

        #region Segmentation
        /// <summary>
        /// These flags describe the referenced module and are derived from ReferenceType through
        /// SegmentationUtil. The OwnerESpace flags describe the module that holds this reference.
        /// </summary>
        public bool IsNewRuntime
        {
            get { return SegmentationUtil.IsNewRuntime(ReferenceType); }
        }

        public bool IsMobileEspace { 
            get => SegmentationUtil.IsMobile(ReferenceType); 
        }

        public bool IsWebEspace { 
            get => SegmentationUtil.IsWeb(ReferenceType); 
        }

        public bool IsReactiveEspace  { 
            get => SegmentationUtil.IsReactive(ReferenceType); 
        }

        public bool IsServiceEspace { 
            get => SegmentationUtil.IsService(ReferenceType); 
        }

        public bool IsLibraryEspace { 
            get => SegmentationUtil.IsLibrary(ReferenceType); 
        }

        #endregion

        #region Verify

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            // Checks run in this order: base checks, duplicate name, tenant identifiers over
            // actions, jQuery version, then the Service Center and library rules. Each check adds
            // its messages independently.
            base.InnerVerify(addMessage);
            ValidateName(addMessage);

            // Actions are visited in key order, so tenant messages come out in a stable order from
            // run to run. Actions with null InputParameters are skipped.
            foreach (var action in this.GetAllChildrenOfType<AbstractReferenceAction>().OrderBy(a => a.Key))
            {
                if (action.InputParameters != null)
                {
                    foreach (var param in action.InputParameters)
                    {
                        var paramType = param.Type;
                        // Only parameters typed as a client record or client record list are
                        // checked. For a list the element type is visited, and a null element type
                        // is skipped.
                        if (paramType != null && (paramType.UnderlyingType == TypeKind.ClientRecord || paramType.UnderlyingType == TypeKind.ClientRecordList))
                        {
                            AbstractObject paramTypeReference = paramType;
                            if (paramType.UnderlyingType == TypeKind.ClientRecordList)
                            {
                                paramTypeReference = ((IRecordListType)paramType).ElementType;
                            }

                            if (paramTypeReference != null)
                            {
                                // Each such parameter gets its own TenantIdChecker, which reports
                                // on this reference rather than on the action.
                                TenantIdChecker visitor = new TenantIdChecker(action, this, addMessage); paramTypeReference.Accept(visitor);
                            }
                        }
                    }
                }
            }

            var espaceJQueryVersion = OwnerESpace.JQueryVersion;
            // HaveJQueryVersionMismatch already requires the versions to differ. If the module has
            // no applicable version, the message is ProducerNotApplicable. Otherwise a message is
            // added only when the reference's version is older than the module's, so a newer
            // producer version passes without one.
            if (HaveJQueryVersionMismatch)
            {
                if (espaceJQueryVersion == JQueryVersion.NotApplicable)
                {
                    // Producer
                    VerifyMessage verify = new VerifyMessage(this, JQueryVersionPropertyDescriptor, VerifyMessageId.JQueryVersion_ProducerNotApplicable, DisplayName);
                    addMessage(verify);
                }
                else if (JQueryVersion.IsOlder(espaceJQueryVersion))
                {
                    addMessage(new VerifyMessage(this, JQueryVersionPropertyDescriptor, VerifyMessageId.JQueryVersion_ProducerUsingOlder, DisplayName, espaceJQueryVersion.DisplayName()));
                }
            }

            // A Service Center module may hold only the four extensions listed in
            // IsReferenceAllowedInServiceCenter. Any other reference gets an error naming this
            // reference and the module.
            if (OwnerESpace.IsServiceCenter && !IsReferenceAllowedInServiceCenter)
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidRefecenceInSystemESpace, DisplayName, OwnerESpace.DisplayName));
            }

            // A library module may hold only references that IsIncompatibleLibraryReference
            // accepts: libraries, extensions, Service Center, the users services case, or
            // references with no visible content.
            if (OwnerESpace.IsLibraryEspace && IsIncompatibleLibraryReference)
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.LibraryCanOnlyReferencesLibrariesAndExtensions));
            }
        }
        #endregion

        #region Misc

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // Only deletions trigger this. The reference deletes itself when its last child goes,
            // or when the child FirstIfSingleOrDefault yields is the Sentinel.
            if (reason == UpdateReason.ChildDeleted)
            {
                AbstractObject possibleSentinelDeleted = DirectChildren.FirstIfSingleOrDefault();
                if (!DirectChildren.Any() || (possibleSentinelDeleted != null && possibleSentinelDeleted == Sentinel))
                    Delete();
            }
        }

        public override void Delete()
        {
            // After deletion, every sibling reference has its verify cache invalidated, because
            // ValidateName counts siblings by name and a removed duplicate can clear their error.
            base.Delete();
            Parent.References.Apply(r => {
                r.InvalidateSelfVerifyCache();
            });
        }

        protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.OnBeforeNameChange(oldName, newName, reason);

            // Skipped for the Service Center reference and for the first naming, when oldName is
            // null. Otherwise the module's CSS object cache is dropped and every style sheet view
            // is refreshed.
            if (!IsServiceCenterReference && oldName != null)
            {
                OwnerESpace.InvalidateCssObjectsDictionaryCache();

                OwnerESpace.GetAllChildrenOfType<WebStyleSheet>().Apply(styleSheet =>
                    styleSheet.ForceViewRefresh());
            }
        }

        #endregion

        #region AbstractObject Versions
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);

            if (metadata == ImagePropertyMetadata)
            {
                icon = Icon.Empty; // will be calculated when asked for again as it might have changed to show/hide the extension icon
            }

        }

        public override Icon Icon
        {
            get
            {
                // Extension references use the Extension.ico image as their fallback; all others
                // use the base icon. GetEffectiveIcon takes the icon field by ref, so it can read
                // and write the cached value.
                return this.GetEffectiveIcon(IsExtensionReference ? "ServiceStudio.Framework/Images/Extension.ico".ToIcon() : base.Icon, ref icon);
            }
        }

        public bool IsExtensionReference
        {
            get
            {
                return ReferenceKind == ReferenceKind.Extension;
            }
        }

        public override bool IsUserVisible
        {
            get
            {
                // An extension reference is always visible. Any other reference is visible only
                // while at least one direct child is visible, so one with no children is hidden.
                return IsExtensionReference ? true : DirectChildren.Any(c => c.IsUserVisible);
            }
        }

        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            // jQueryVersion is hidden for new-runtime owner modules, for references whose kind is
            // not RegularModule, and for the Service Center reference. Example: an extension
            // reference in a traditional module has it hidden.
            if (prop == JQueryVersionPropertyDescriptor)
            {
                if (OwnerESpace.IsNewRuntime)
                {
                    return false;
                }

                if (ReferenceKind != ReferenceKind.RegularModule)
                    return false;

                if (ReferenceKey == Constants.ServiceCenterESpaceKey)
                    return false;
            }

            // IsMobilePlugin is shown only when the referenced module's type is mobile. Every
            // other property is visible.
            if (prop == IsMobilePluginPropertyDescriptor)
                return BridaNia.MetaModel.Enumerations.SegmentationUtil.IsMobile(ReferenceType);

            return true;
        }

        #endregion

        #region MergeId

        protected override MergeId InnerGetMergeId()
        {
            // The merge identity is built from ReferenceKey, not from Name.
            return new MergeId(this, ReferenceKey, false);
        }

        #endregion
        #region ServiceCenter Properties

        /// <summary>
        /// Each of these three flags compares ReferenceKey with a fixed module key, independently
        /// of ReferenceKind.
        /// </summary>
        public bool IsServiceCenterReference { get { return ReferenceKey == Constants.ServiceCenterESpaceKey; } }

        public bool IsSystemComponentReference { get { return SystemComponentKeyCollection.IsSystemComponent(ReferenceKey); } }

        public bool IsUnknownReference { get { return ReferenceKey == Constants.UnknownESpaceKey; } }

        #endregion

        /// <summary>
        /// The only references a Service Center module may hold, checked by key in InnerVerify.
        /// </summary>
        private bool IsReferenceAllowedInServiceCenter => ReferenceKey == Constants.OMLProcessorExtensionKey ||
                                                        ReferenceKey == Constants.IntegrationStudioExtensionKey ||
                                                        ReferenceKey == Constants.PlatformLogExtensionKey ||
                                                        ReferenceKey == Constants.UDPLogsExtensionKey;
                                                        
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // wasSet tells which properties this refresh set. Each branch below reacts to one of
            // them, and several branches can run in the same call.
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // A new name changes the compilation interface of the web blocks inside the reference.
            // It can also make or clear a duplicate-name error on any sibling, so both are
            // invalidated.
            if (wasSet(NamePropertyMetadata))
            {
                this.GetAllChildrenOfType<ReferenceWebBlock>().Apply(block => {
                    block.InvalidateHashes(HashType.CompilationInterface);
                });

                Parent.References.Apply(r => {
                    r.InvalidateSelfVerifyCache();
                });
            }

            if (wasSet(JQueryVersionPropertyMetadata))
            {
                // The jQuery version feeds the parent's checks, so the parent's cached verify
                // result is dropped.
                Parent.InvalidateSelfVerifyCache();
            }

            if (wasSet(ImagePropertyMetadata))
            {
                //Update pencils when icon changes
                this.GetAllChildrenOfType<AbstractReferenceAction>().Apply(action =>
                {
                    action.ForceViewRefresh();
                    action.Referers.Apply(actionReferer => actionReferer.ForceViewRefresh());
                });

                //Update widget icon
                this.GetAllChildrenOfType<ReferenceWebBlock>().Apply(webblock =>
                {
                    webblock.ForceViewRefresh();
                    webblock.Referers.OfType<IWebBlockInstanceWidget>().Apply(webblockInstances => webblockInstances.AsAbstractObject.ForceViewRefresh());
                });
            }

            if (wasSet(ReferenceKeyPropertyMetadata))
            {
                // Single throws unless exactly one sibling reference has this key and kind, so a
                // key change that duplicates or loses a reference throws here. The result itself
                // is not used.
                Parent.References.Single(r => r.ReferenceKey == ReferenceKey && r.ReferenceKind == ReferenceKind);
            }
        }

        #region ICustomViewOrder Members

        public override IComparer<AbstractObject> CustomViewCollectionOrder
        {
            // Views order references with Comparer.Instance, which places the Service Center
            // reference first.
            get { return Comparer.Instance; }
        }

        #endregion ICustomViewOrder Members

        #region Method - ValidateName

        /// <summary>
        /// Validate if there is a Reference with the the same name already inside the same ExtensionESpace.
        /// </summary>
        /// <param name="addMessage">Message that want to be added about the validations in export phase.</param>
        internal void ValidateName(Action<VerifyMessage> addMessage)
        {
            // The count includes this reference, so more than one means a duplicate. Example: two
            // regular-module references named Utils count 2 and each gets an error. An extension
            // Utils beside a module Utils counts 1 each and passes.
            if (Parent.References.Count(r => r.Name == Name && r.IsExtensionReference == IsExtensionReference) > 1)
                addMessage(new VerifyMessage(this, VerifyMessageId.CustomObjectError, "Invalid Reference", "Another reference has the name " + Name + ". Please refresh references."));
        }

        #endregion

        void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() { } //Nothing to to

        public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context)
        {
            // Reference folders whose tree folder display name equals the requested folder are
            // appended after the regular children of that folder.
            IEnumerable<ReferenceModelFolder> refMF = ReferenceFolders.Where(f => f.ESpaceTreeFolder.DisplayName() == folderName);

            return InnerCustomViewChildren(groupByOwner, folderName,context).Concat(refMF);
        }

        private IEnumerable<AbstractObject> InnerCustomViewChildren(bool groupByOwner, string folderName, MergeContext context)
        {
            // "Database" lists server entities and "Local Storage" lists client entities, both
            // from ReferenceEntities. Any other folder name goes to the base listing.
            return folderName.IsOneOf("Database", "Local Storage")
                ? ReferenceEntities.Where(e => e.IsClientEntity == (folderName == "Local Storage"))
                : base.CustomViewChildren(groupByOwner, folderName,context);
        }

        #region HasCustomIcon

        public bool HasCustomIcon { get { return !Image.IsEmpty(); } }
        // The help page of the enhanced web references extension; zero is the help home page.
        // chosen: the tree holds no value for this
        private const int EnhancedWebReferencesExtensionHelpId = 0;
        public override int HelpId
        {
            get
            {
                // Only the enhanced web references extension gets its own help id; every other
                // reference uses the base value.
                if (ReferenceKey.Equals(Constants.EnhancedWebReferencesExtensionKey))
                    return EnhancedWebReferencesExtensionHelpId;
                return base.HelpId;
            }

        }

        #endregion HasCustomIcon

        /// <summary>
        /// Is the espace being referenced by this reference incompatible with the library usage rules?
        /// </summary>
        public bool IsIncompatibleLibraryReference
        {
            get
            {
                // Each condition exempts a case: hidden references, libraries, extensions and the
                // Service Center reference never count. Example: a visible reference to a
                // non-library module that is neither an extension nor Service Center gives true,
                // and InnerVerify then reports it for a library owner.
                return IsUserVisible
                       && !IsLibraryEspace
                       && !IsExtensionReference
                       && !IsServiceCenterReference
                       && !(OwnerESpace.Key == Constants.UsersLibraryEspaceKey && ReferenceKey == Constants.UsersServicesEspaceKey);
                //scenario is reference to users services then referer is users library then skip.
            }
        }

        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);

            // Referencing the users security extension counts as use of that model feature,
            // recorded without a property descriptor.
            if (ReferenceKey == Constants.UsersSecurityExtensionKey)
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.UsersSecurityExtension, null);
            }
        }

        public bool IsContentOnlyExtension
        {
            get
            {
                // An extension counts as content-only when it has no actions, structures or
                // entities. Its other collections, such as extension content, may still be filled.
                return ReferenceKind == ReferenceKind.Extension
                       && !ReferenceActions.Any()
                       && !ReferenceStructures.Any()
                       && !ReferenceEntities.Any();
            }
        }

        public override bool ExcludeFromReference(CollectionMetadata collection)
        {
            // When the extension has logic, the logic is the container for the installables and configurations
            // so they should not be exported in the reference.
            if (collection == ReferenceExtensionContentCollectionMetadata)
                return !IsContentOnlyExtension;


            return base.ExcludeFromReference(collection);
        }
    }
}

// The members of Reference.ScopeCache.cs that build here (that file is left out: the rest of it belongs to another generator design).
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Verify;
    using ServiceStudio.Serialization;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using System.Linq.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Undo;
    using BridaNia.ObjectKeys;
    using ServiceStudio.DragDrop;
    using BridaNia.MetaModel.Enumerations;
    using ServiceStudio.CopyPaste;

    public sealed partial class Reference : AbstractObject, ITopLevelReferenceElementParent, IReferer
    {
        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            /// <summary>
            /// Loads the kind icon once, before the first use of Kind.
            /// </summary>
            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/BridaNia.ico");
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // On top of the base rule, a reference may only sit directly under an ESpace.
                return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
            }

            public override bool IsShownInESpaceTree { get { return true; } }

            public override bool IsCompilationUnit { get { return true; } }

            /// <summary>
            /// Kind-level help id. The instance HelpId override returns base.HelpId for every
            /// reference except the enhanced web references extension.
            /// </summary>
            public override int HelpId { get { return 1017; } }

            public override bool StoresTextResources { get { return false; } }

            public override string DocName { get { return "Reference"; } }

            public override bool DocSummary { get { return true; } }

            public override bool IsESpaceTreeGroupOwner { get { return true; } }

            public override bool MergeNotRequiredToBringAllChildren => true;

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ReferenceModel; } }

            /// <summary>
            /// Same order as the plain entries of SpecificPropertyCollection; the two lists must
            /// change together.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceKeyPropertyDescriptor, ReferenceKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceKindPropertyDescriptor, ReferenceKindPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceHashPropertyDescriptor, ReferenceHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(JQueryVersionPropertyDescriptor, JQueryVersionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EspaceTypePropertyDescriptor, EspaceTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTypePropertyDescriptor, ReferenceTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsMobilePluginPropertyDescriptor, IsMobilePluginPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByToolPropertyDescriptor, CreatedByToolPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }

            /// <summary>
            /// References declare no runtime properties, so this is always empty.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Same order as the wrapper entries of SpecificPropertyCollection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ReferenceProcessesCollectionMetadata;
                    yield return ReferenceWebFlowsCollectionMetadata;
                    yield return ReferenceNRWebFlowsCollectionMetadata;
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceServiceAPIMethodsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield return ReferenceRolesCollectionMetadata;
                    yield return ReferenceImagesCollectionMetadata;
                    yield return ReferenceExtensionContentCollectionMetadata;
                    yield return ReferenceThemesCollectionMetadata;
                    yield return NRReferenceThemesCollectionMetadata;
                    yield return ReferenceScriptsCollectionMetadata;
                    yield return ReferenceResourcesCollectionMetadata;
                    yield return SentinelCollectionMetadata;
                    yield return ReferenceFoldersCollectionMetadata;
                    yield return ReferenceDatabaseViewsCollectionMetadata;
                }
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // The base sets the kind-level data first. The instance then adds its own through
                // Reference.SetAdditionalData, with the same setter and flag.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((Reference)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                // A child kind that is a top-level reference element is imported only if this
                // reference, as ITopLevelReferenceElementParent, also allows it. Other kinds need
                // only the base rule.
                return base.AllowImportOf(self, childKind, childAdditionalDataGetter) && (!childKind.IsTopLevelReferenceElement || ((ITopLevelReferenceElementParent)self).AllowImportOf(childKind, childAdditionalDataGetter));
            }
        }

        /// <summary>
        /// Static keys, created once when the type initialises and shared by all references. NewKey
        /// is called once per field.
        /// </summary>
        public static readonly ObjectKey ReferenceWebFlowsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceNRWebFlowsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceActionsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceServiceAPIMethodsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceClientActionsPath = ObjectKey.NewKey();
        public static readonly ObjectKey ReferenceEntitiesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceStructuresPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceRolesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceImagesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceExtensionContentPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceThemesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceScriptsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceResourcesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceFoldersPath = ObjectKey.NewKey();

        /// <summary>
        /// True for references of the System kind. The ...WithSystemStructure properties below
        /// instead filter children by each child's own FromSystemStructure flag.
        /// </summary>
        public bool FromSystemStructure
        {
            get { return ReferenceKind == ReferenceKind.System; }
        }

        /// <summary>
        /// Each of these properties lazily filters one child collection to the children marked
        /// FromSystemStructure. Go by the collection each one reads:
        /// ClientActionsWithSystemStructure reads ReferenceActions, and
        /// WebBlocksWithSystemStructure reads ReferenceClientActions.
        /// </summary>
        public IEnumerable<ReferenceProcess> ExtensionsWithSystemStructure
        {
            get { return ReferenceProcesses.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceWebFlow> ObsoleteExtensionsWithSystemStructure
        {
            get { return ReferenceWebFlows.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<NewRuntime.ReferenceWebFlow> ExtensionsNRWithSystemStructure
        {
            get { return ReferenceNRWebFlows.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceAction> ClientActionsWithSystemStructure
        {
            get { return ReferenceActions.Where(x => x.FromSystemStructure); }
        }
        public IEnumerable<ReferenceServiceAPIMethod> ServerActionsWithSystemStructure
        {
            get { return ReferenceServiceAPIMethods.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceClientAction> WebBlocksWithSystemStructure
        {
            get { return ReferenceClientActions.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceEntity> EntitiesWithSystemStructure
        {
            get { return ReferenceEntities.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceStructure> StructuresWithSystemStructure
        {
            get { return ReferenceStructures.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceRole> RolesWithSystemStructure
        {
            get { return ReferenceRoles.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceImage> ResourcesWithSystemStructure
        {
            get { return ReferenceImages.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceTheme> StylesWithSystemStructure
        {
            get { return ReferenceThemes.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ServiceStudio.Model.NewRuntime.ReferenceTheme> NewStylesWithSystemStructure
        {
            get { return NRReferenceThemes.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceScript> ScriptsWithSystemStructure
        {
            get { return ReferenceScripts.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceResource> ResourceFilesWithSystemStructure
        {
            get { return ReferenceResources.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceModelFolder> ReferenceFoldersWithSystemStructure
        {
            get { return ReferenceFolders.Where(x => x.FromSystemStructure); }
        }
        public IEnumerable<ReferenceDatabaseView> ReferenceDbViewsWithSystemStructure => ReferenceDatabaseViews.Where(x => x.FromSystemStructure);

        #region Scope
        #endregion

        /// <summary>
        /// Adds only a typed Owner over the base scope cache.
        /// </summary>
        private class ReferenceScopeCache : AbstractObjectScopeCache
        {
            private Reference Owner { get { return (Reference)owner; } }

            public ReferenceScopeCache(Reference owner) : base(owner) { }
        }

        private class ReferenceScopeEntry : AbstractObjectScopeEntry
        {
            private Reference Owner { get { return (Reference)OwnerObject; } }

            public ReferenceScopeEntry(ScopeEntry parent, AbstractObject context, Reference owner)
                : base(parent, context, owner)
            { }

            /// <summary>
            /// Base children come first, then the ReferenceRoles entries visible from this entry's
            /// context.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                // in the microflow diagram we need see also all Roles in reference microflows
                return base.GetChildren().Concat(Owner.ReferenceRoles.VisibleScopeEntries(this, context));
            }
        }

        #region Processes

        /// <summary>
        /// True only when none of ReferenceProcesses, ReferenceWebFlows and ReferenceNRWebFlows has
        /// a FromSystemStructure child. Empty collections also give true.
        /// </summary>
        public bool HasProcesses
        {
            get
            {
                return !this.ExtensionsWithSystemStructure.Any() && !this.ObsoleteExtensionsWithSystemStructure.Any() && !this.ExtensionsNRWithSystemStructure.Any();
            }
        }

        #endregion

        #region P&B

        public bool HasPresentationAndBehavior
        {
            get
            {
                // Same rule over ReferenceActions, ReferenceServiceAPIMethods and
                // ReferenceClientActions.
                return !this.ClientActionsWithSystemStructure.Any() && !this.ServerActionsWithSystemStructure.Any() && !this.WebBlocksWithSystemStructure.Any();
            }
        }

        #endregion

        #region Server Data

        public bool HasServerData
        {
            get
            {
                // Same rule over ReferenceEntities, ReferenceStructures and ReferenceRoles.
                return !this.EntitiesWithSystemStructure.Any() && !this.StructuresWithSystemStructure.Any() && !this.RolesWithSystemStructure.Any();
            }
        }

        #endregion

        #region Resources

        public bool HasResources
        {
            get
            {
                // Same rule over ReferenceImages, both theme collections, ReferenceScripts and
                // ReferenceResources.
                return !this.ResourcesWithSystemStructure.Any() && !this.StylesWithSystemStructure.Any() && !NewStylesWithSystemStructure.Any() && !this.ScriptsWithSystemStructure.Any() && !this.ResourceFilesWithSystemStructure.Any();
            }
        }

        #endregion


        #region Comparer

        private sealed class Comparer : IComparer<AbstractObject>
        {
            internal static readonly Comparer Instance = new Comparer();

            private Comparer() { }

            /// <summary>
            /// Any pair whose x is the Service Center reference gives -1; otherwise a Service
            /// Center y gives 1. All other pairs compare equal, so their relative order is left to
            /// the sort.
            /// </summary>
            public int Compare(AbstractObject x, AbstractObject y)
            {
                if (x is Reference xReference && y is Reference yReference)
                {
                    if (xReference.IsServiceCenterReference)
                    {
                        return -1;
                    }
                    else if (yReference.IsServiceCenterReference)
                    {
                        return 1;
                    }
                }
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Walks the type of one record-typed action parameter. It reports reference entities of
        /// this reference whose ShowTenantIdentifier differs from OriginalShowTenantIdentifier.
        /// </summary>
        private sealed class TenantIdChecker : RecursiveVisitor
        {
            private readonly AbstractReferenceAction referenceAction;
            private readonly Reference reference;
            private readonly Action<VerifyMessage> addMessage;

            public override bool NeedsChildrenInOrder => true;

            /// <summary>
            /// Plain attributes end the walk. Anonymous structure attributes are handled by the
            /// overload below, which visits their type.
            /// </summary>
            public override VisitorResult OnEnter(AbstractAttribute attribute) => VisitorResult.SkipChildren;

            public override VisitorResult OnEnter(AnonymousStructureAttribute anonAttribute)
            {
                // The anonymous structure's type is visited with this same checker, and its result
                // becomes this node's result.
                if (anonAttribute.Type != null)
                    return anonAttribute.Type.Accept(this);

                return base.OnEnter(anonAttribute);
            }

            public override VisitorResult OnEnter(AbstractNamedRecord recordObject)
            {
                // Entities belonging to other references are skipped, since the message is about
                // this reference.
                if (recordObject is ReferenceEntity refEntity && !refEntity.Parent.Equals(reference)) return VisitorResult.SkipChildren;
                // An entity whose two tenant-identifier values differ yields one message naming
                // the action, this reference and the entity. Either way, the entity's children are
                // not visited.
                if (recordObject is ReferenceEntity refRec && refRec.OriginalShowTenantIdentifier != refRec.ShowTenantIdentifier)
                {
                    addMessage(new VerifyMessage(reference, VerifyMessageId.ErrorExtensionActionParameterRecordType, referenceAction.Name, reference.Name, refRec.Name));
                }
                return VisitorResult.SkipChildren;
            }

            /// <summary>
            /// One checker is built per checked parameter. It holds the action, the reference and
            /// the message sink.
            /// </summary>
            public TenantIdChecker(AbstractReferenceAction referenceAction, Reference reference, Action<VerifyMessage> addMessage)
            {
                this.referenceAction = referenceAction;
                this.reference = reference;
                this.addMessage = addMessage;
            }
        }
    }
}
