/*
 * Builds a tree of model objects and of the folders that group them, choosing per tab and per
 * merge context which child collections, folders and objects appear. GetFolderChildren and
 * GetChildren both go through AddChildren. Given a folder dictionary, AddChildren collects folder
 * entries keyed by folder name and owning object. Given a list, it collects child objects,
 * filtered by MayContainObjectsShownInTree, HasChildrenShownInTree and IsShownInTree. In merge
 * contexts, children of the matched counterpart are mixed in, and checkbox state is read from
 * matches and written through the selection service, which AttachMatchElementsSelectionService
 * must supply first. The nested State records expanded nodes, selected folders and an adhoc
 * selection path so that RestoreState can rebuild them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using JetBrains.Annotations;
using Newtonsoft.Json;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using ServiceStudio.Presenter.SelectionOrdering;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using ServiceStudio.Properties;
using DisplayNames = BridaNia.Model.Implementation.Enumerations.DisplayNames;

namespace ServiceStudio.Presenter {
    [PublicAPI]
    public abstract partial class AbstractObjectTreeEditorPresenter
        : AbstractTreeEditorPresenter<AbstractObject>,
          IAbstractObjectTreeEditorPresenter,
          IPresenterWithAnimation,
          IPresenterWithTreeEditorPresenter<AbstractObject>
    {
        /// <summary>
        /// Static-records folder names of the two entity kinds. KeepEmptyFolder keeps such a folder
        /// visible when empty in a module not on the new runtime only if that module is Service
        /// Center.
        /// </summary>
        private static readonly string[] ignoredCollections = { ReferenceEntity.StaticRecordsCollectionMetadata.ESpaceTreeFolder, CustomEntity.StaticRecordsCollectionMetadata.ESpaceTreeFolder };
        /// <summary>
        /// Root object of the current selection, kept by UpdateObjectInEdition, which raises
        /// OnObjectInEditionChanged only when this value actually changes.
        /// </summary>
        private AbstractObject objectInEdition;
        /// <summary>
        /// Attached once through AttachMatchElementsSelectionService; ExecuteSetIsChecked requires
        /// it to be set before any checkbox change is applied.
        /// </summary>
        private IMatchElementsSelectionService matchElementsSelectionService;

        /// <summary>
        /// Tab is the tab name that the visibility filters compare against the tabs of objects,
        /// kinds, collections and plugin descriptors, so it decides what this tree shows.
        /// </summary>
        public AbstractObjectTreeEditorPresenter(
            string id,
            IPresenter parentPresenter,
            MergeContext mergeContext,
            ITreeView view,
            TreeType treeType,
            bool allowMultipleSelection,
            bool canRootsCollapse,
            bool rootsAlwaysVisible,
            string filterPlaceholder,
            string telemetryArea,
            string telemetryLabel,
            string tab,
            string elementsName = null) : base(id, parentPresenter, mergeContext, view, treeType, allowMultipleSelection, canRootsCollapse, rootsAlwaysVisible, filterPlaceholder, true, telemetryArea, telemetryLabel, elementsName) {
            Tab = tab;
        }

        public void AttachMatchElementsSelectionService(IMatchElementsSelectionService matchElementsSelectionService) {
            // The two checks state that the service is attached only once and never with null;
            // call this before the first checkbox change.
            this.matchElementsSelectionService.MustNotBeSet();
            matchElementsSelectionService.MustBeSet();
            this.matchElementsSelectionService = matchElementsSelectionService;
        }

        public string Tab { get; private set; }

        ITreeEditorPresenter IPresenterWithTreeEditorPresenter.TreePresenter => this;

        ITreeEditorPresenter<AbstractObject> IPresenterWithTreeEditorPresenter<AbstractObject>.TreePresenter => this;

        public sealed override AbstractObject ObjectInEdition => objectInEdition;

        /// <summary>
        /// Grouping is on for every tab except the web tab. When on, IsShownInTree and
        /// MayContainObjectsShownInTree apply tab and group-owner rules, and GetFolder anchors
        /// folders of group-owner children at the root instead of at the direct parent.
        /// </summary>
        protected virtual bool GroupByOwner => Tab != Constants.WebTab;

        public override bool AddRoots([NotNull] IEnumerable<AbstractObject> roots) {
            // The finally block recomputes the object in edition even when base.AddRoots throws;
            // with nothing selected the new value falls back to the only root, if there is exactly
            // one.
            try {
                return base.AddRoots(roots);
            }
            finally {
                UpdateObjectInEdition();
            }
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public sealed override ISelectionOrdering SelectionOrdering => new AbstractObjectSelectionOrdering();

        public sealed override void StartInPlaceTextEditingOnSelectedObject() {
            // With several nodes selected, only the first one enters in-place editing.
            StartNodeEdition(SelectedNodes.First());
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public sealed override bool SupportsInPlaceTextEditing => !ReadOnlyMode;

        protected sealed override bool IsReadOnly(AbstractObject obj) {
            return obj.ShowAsReadOnlyInTree;
        }

        protected override void OnAfterSelectionChangedProgramatically() {
            base.OnAfterSelectionChangedProgramatically();
            // Runs after the base handler so the object in edition is derived from the selection
            // that was just applied.
            UpdateObjectInEdition();
        }

        /// <summary>
        /// Subclasses return false to leave a node without an error state; Decorate consults this
        /// for each node.
        /// </summary>
        protected virtual bool ShowErrorsAndWarnings(AbstractObject obj) {
            return true;
        }

        protected override void Decorate(TreeViewNode<AbstractObject> node) {
            node.Decorate(this);

            // The loop body runs at most once and works as an if with early exits: the error state
            // is computed only outside merge, only for nodes that carry an object, and only when
            // ShowErrorsAndWarnings allows it.
            while (MergeContext.IsNone()) {
                if (node.Object is null) {
                    break;
                }

                if (!ShowErrorsAndWarnings(node.Object)) {
                    break;
                }

                node.ErrorState = node.Object.GetErrorState(Aggregator);
                break;
            }
        }

        protected override void OnSelectionChangedByUser(string[] objs) {
            base.OnSelectionChangedByUser(objs);
            UpdateObjectInEdition();
        }

        /// <summary>
        /// Works in two modes: GetChildren passes a list and null folders to collect child objects,
        /// GetFolderChildren passes null children and a dictionary to collect folders. For each
        /// requested collection that the parent also owns, skipping collections shown under a
        /// custom view parent, one of four paths runs: custom folder nodes go to
        /// AddCustomFolderChildren; a collection whose folder equals folderName (outside the four
        /// integration folders) adds its objects inline; custom clients or services add objects not
        /// claimed by a plugin folder; anything else becomes a folder entry. Example: expanding an
        /// object node passes folderName null, so a folderless collection (mergedFolder null) lists
        /// its objects inline.
        /// </summary>
        protected virtual void AddChildren(TreeViewNode<AbstractObject> parentNode, IList<AbstractObject> childrenNodes,
                                           IDictionary<Pair<string, AbstractObject>, IList<CollectionMetadata>> folders,
                                           IEnumerable<CollectionMetadata> collections, AbstractObject parent,
                                           string folderName, bool parentIsOutsideNormalFolder) {
            var parentESpaceTreeFolder = GetParentESpaceTreeFolder(parentNode);
            foreach (var collection in collections.Intersect(parent.ChildCollections)) {
                if (collection.HasCustomViewParent) {
                    continue;
                }

                var folder = parent.AbstractObjectKind.GetESpaceTreeFolderForObject(parent);
                // GetFolder returns null for every collection except static records when the
                // parent sits outside its normal folder, so such a parent lists those collections
                // inline instead of in sub-folders.
                var mergedFolder = GetFolder(collection, parent, parentIsOutsideNormalFolder);
                if (parentNode.IsCustomFolder) {
                    AddCustomFolderChildren(parentNode, childrenNodes, collection, parent, folderName, parentESpaceTreeFolder, parentIsOutsideNormalFolder);
                    continue;
                }
                else if (mergedFolder == folderName && !folderName.IsOneOf(ESpace.CustomClientsCollectionMetadata.ESpaceTreeFolder, ESpace.CustomServicesCollectionMetadata.ESpaceTreeFolder,
                                                                           ESpace.WebReferencesCollectionMetadata.ESpaceTreeFolder, ESpace.WebServicesCollectionMetadata.ESpaceTreeFolder)) {
                    // In dictionary mode childrenNodes is null, so this inline branch adds nothing
                    // there; in list mode, collections with nothing to show are skipped.
                    if (childrenNodes == null || !HasChildrenShownInTree(parent, collection, parentIsOutsideNormalFolder, parentESpaceTreeFolder)) {
                        continue;
                    }
                    // A parent outside its normal folder contributes only collections with no
                    // folder or whose folder matches the name of the nearest enclosing folder
                    // node.
                    if (parentIsOutsideNormalFolder) {
                        folder = collection.ESpaceTreeFolder;
                        if (!StringUtils.IsEmpty(folder) && folder != parentESpaceTreeFolder) continue;
                    }
                    IEnumerable<AbstractObject> children = GetChildrenObjects(parent, collection, parentIsOutsideNormalFolder);
                    if (MergeContext.IsMerge()) {
                        //don't show folder objects since we can't currently know id they belong to this or to the other table
                        children = children.Where(c => !(c is ServiceStudio.Model.ReferenceModelFolder));
                    }
                    else if (collection.Index == CollectionIndex.ReferencesReferenceFolders && !StringUtils.IsEmpty(parentESpaceTreeFolder)) {
                        //if we're grouping, we only want to show the folder objects that actually have children defined
                        children = children.Where(c => {
                            var referenceModelFolder = c as ReferenceModelFolder;
                            // A reference model folder is kept only when its display name equals
                            // the enclosing folder name; every other child passes through
                            // unfiltered.
                            return referenceModelFolder == null || DisplayNames.DisplayName(referenceModelFolder.ESpaceTreeFolder) == parentESpaceTreeFolder;
                        });
                    }

                    // Under the screen types folder, entities are split by the nearest ancestor
                    // folder node: below the client entities category only client entities appear,
                    // elsewhere only the others. The walk starts at parentNode.Parent and stops at
                    // the first folder node, which MustBeSet states exists; the Cast expects every
                    // child of this collection to be an entity.
                    if (collection.Index == CollectionIndex.WebScreenTypesChildrenActions
                        && parentESpaceTreeFolder == ESpaceTreeFoldersOrder.ScreenTypes) {
                        var parentNodeFolder = parentNode.Parent;
                        while (parentNodeFolder?.IsFolder == false) {
                            parentNodeFolder = parentNodeFolder.Parent;
                        }
                        parentNodeFolder.MustBeSet();

                        var parentIsClientEntity = parentNodeFolder.Folder.Name == ModelConstants.CLIENT_ENTITIES_CATEGORY_NAME;
                        children = children.Cast<AbstractEntity>().Where(entity => entity.IsClientEntity == parentIsClientEntity);
                    }
                    childrenNodes.AddRange(children);
                    continue;
                }
                else if (mergedFolder == folderName && collection.IsOneOf(ESpace.CustomClientsCollectionMetadata, ESpace.CustomServicesCollectionMetadata)) {
                    // Descriptors for module-level custom objects that belong here: any such
                    // descriptor in merge or in an integration tree, otherwise those for this tab,
                    // plus tabless ones on the backend tab. IsIntegrationShownInTab applies the
                    // same rule.
                    IEnumerable<ITopLevelIntegrationDescriptor> customObjectProviders =
                        PluginProvider.Implementations
                                   .Where(provider => provider.GetObjectType().IsOneOf(CustomObjectType.ESpace, CustomObjectType.ESpaceService))
                                   .Where(provider => !MergeContext.IsNone() || IsIntegrationTreePresenter() ||
                                                      provider.GetESpaceTab() == Tab || (Tab == Constants.BackendTab && provider.GetESpaceTab() == null))
                                   .Cast<ITopLevelIntegrationDescriptor>();
                    var children = GetChildrenObjects(parent, collection, parentIsOutsideNormalFolder);
                    // Children whose folder equals a descriptor's parent folder are left out here,
                    // because CreateCustomIntegrationTreeFolder gives each descriptor its own
                    // folder node, which AddCustomFolderChildren fills.
                    childrenNodes.AddRange(children.Where(c => customObjectProviders.All(provider => provider.GetParentFolder() != c.AbstractObjectKind.GetESpaceTreeFolderForObject(c))));
                    continue;
                }

                // Don't check if the parentNode contains the folderName, because the parentNode may have been promoted if it had nothing else to show
                if (folders == null || (!HasChildrenShownInTree(parent, collection, parentIsOutsideNormalFolder, parentESpaceTreeFolder) &&
                                        !HasMatchChildrenShownInTree(parent, mergedFolder, parentIsOutsideNormalFolder) &&
                                        (!MergeContext.IsNone() || !KeepEmptyFolder(parent, mergedFolder) ||
                                         !MayContainObjectsShownInTree(parent, collection, parentIsOutsideNormalFolder, parentESpaceTreeFolder)))) continue;
                // Reaching this point in dictionary mode means the folder is worth a node: the
                // collection has shown children, or the counterpart has shown custom-view children
                // in that folder, or, outside merge only, KeepEmptyFolder keeps it and the
                // collection may hold shown objects. In list mode folders is null and the loop
                // moved on earlier.
                IList<CollectionMetadata> subFolder;
                // Entries are keyed by folder name plus parent, so collections sharing a folder
                // merge into one entry while equal names under different parents stay separate.
                if (!folders.TryGetValue(Pair.Create(mergedFolder, parent), out subFolder)) {
                    subFolder = new List<CollectionMetadata>();
                    folders[Pair.Create(mergedFolder, parent)] = subFolder;
                }
                // The screen types folder gets an entry without this collection attached;
                // GetFolderChildren later appends the custom view collections for it.
                if (mergedFolder == ESpaceTreeFoldersOrder.ScreenTypes) {
                    continue;
                }
                subFolder.Add(collection);
            }
        }

        /// <summary>
        /// Outside merge, decides whether a folder stays visible with nothing in it. Example: the
        /// SQL queries folder under a non-static entity is dropped. A multilingual folder that
        /// DoesESpaceNeedTranslationsFolder flags, or a static-records folder in a module not on
        /// the new runtime, is kept only for Service Center modules. Every other case keeps the
        /// folder, including a null parent.
        /// </summary>
        protected virtual bool KeepEmptyFolder(AbstractObject parent, string folderName) {
            var parentEntity = parent as AbstractEntity;
            if (parentEntity != null && folderName == ESpaceTreeFoldersOrder.SqlQueries && !parentEntity.IsStaticEntity) {
                return false;
            }
            if (parent is null) {
                return true;
            }
            if (DoesESpaceNeedTranslationsFolder(parent, folderName) ||
                (!parent.OwnerESpace.IsNewRuntime && ignoredCollections.Any(f => f == folderName))) {
                return parent.OwnerESpace.IsServiceCenter;
            }
            return true;
        }

        /// <summary>
        /// True only for the multilingual folder of a new-runtime module when that module has
        /// locales or the multilingual client-side feature cannot be used here; KeepEmptyFolder
        /// then keeps the folder only for Service Center modules.
        /// </summary>
        bool DoesESpaceNeedTranslationsFolder(AbstractObject parent, string folderName) {
            var isNewRuntime = parent.OwnerESpace.IsNewRuntime;
            if (isNewRuntime) {
                var needsMultilingualFolder = folderName == ESpaceTreeFoldersOrder.Multilingual;
                if (needsMultilingualFolder) {
                    return !parent.OwnerESpace.Locales.IsEmpty() || !ModelFeatures.ModelFeatures.MultilingualClientSide.CanBeUsedInServiceStudio(Aggregator);
                }
            }
            return false;
        }

        /// <summary>
        /// Default rule for subclasses to extend: outside merge the collection's tree flag decides,
        /// in merge its diff-tree flag does.
        /// </summary>
        protected virtual bool InnerMayContainObjectsShownInTree(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder,
                                                                 string parentFolderName) {
            return MergeContext.IsNone() ? collection.IsShownInESpaceTree : collection.MayContainObjectsShownInESpaceDiffTree;
        }

        /// <summary>
        /// Outside merge, a non-empty collection counts without checking the visibility of each
        /// child. In merge, each child of the parent and then of its matched counterpart is run
        /// through IsShownInTree for the collection's folder.
        /// </summary>
        protected virtual bool HasChildrenShownInTree(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder,
                                                      string parentFolderName) {
            if (!MayContainObjectsShownInTree(parent, collection, parentIsOutsideNormalFolder, parentFolderName)) return false;
            if (MergeContext.IsNone()) {
                return !collection.CollectionIsEmpty(parent);
            }
            if (collection.GetCollection(parent).AsAbstractObjectEnumerable.Any(child => IsShownInTree(child, GetFolder(collection, parent, parentIsOutsideNormalFolder), parentIsOutsideNormalFolder)))
                return true;
            return parent.MatchedWith != null && collection.GetCollection(parent.MatchedWith).AsAbstractObjectEnumerable.Any(child =>
                IsShownInTree(child, GetFolder(collection, parent, parentIsOutsideNormalFolder), parentIsOutsideNormalFolder));
        }

        /// <summary>
        /// Answers whether a parent given as an object, or as a folder's parent with that folder's
        /// name, has anything to expand. Besides shown children, outside merge a collection that
        /// maps to another non-empty folder which KeepEmptyFolder keeps makes the parent
        /// expandable, since that folder node will appear. For a module, any model folder whose
        /// display name equals folderName also counts.
        /// </summary>
        protected virtual bool HasChildren(AbstractObject parent, IEnumerable<CollectionMetadata> collections, string folderName,
                                           bool parentIsOutsideNormalFolder, string parentFolderName) {
            foreach (var collection in collections.Intersect(parent.ChildCollections)) {
                if (collection.HasCustomViewParent) continue;

                if (HasChildrenShownInTree(parent, collection, parentIsOutsideNormalFolder, parentFolderName)) return true;
                // Merge never keeps empty folders (AddChildren allows them only outside merge), so
                // the empty-folder check below is skipped.
                if (MergeContext.IsMerge()) continue;
                var mergedFolder = GetFolder(collection, parent, parentIsOutsideNormalFolder);
                if (!mergedFolder.IsEmpty() &&
                    mergedFolder != folderName &&
                    !BlockCustomChildren(parent, mergedFolder)) {
                    if (KeepEmptyFolder(parent, mergedFolder) &&
                        MayContainObjectsShownInTree(parent, collection, parentIsOutsideNormalFolder, parentFolderName)) return true;
                }
            }
            var esp = parent as ESpace;
            if (esp != null) return esp.Folders.Any(f => DisplayNames.DisplayName(((AbstractModelFolder) f).ESpaceTreeFolder) == folderName);
            return false;
        }

        /// <summary>
        /// Blocks custom children from being displayed in the tree.
        /// 
        /// Preferably, you should block the custom children from belonging to the other collection in the tree descriptor.
        /// However, there are cases where that's not possible or recommended, and this method comes in to help.
        /// </summary>
        /// <param name="parent">The parent of the object that is being rendered.</param>
        /// <param name="collectionFolder">The folder of the collection being checked.</param>
        /// <returns>Whether to block custom children of a given collection or not from being rendered. Always returns false by default.</returns>
        protected virtual bool BlockCustomChildren(AbstractObject parent, string collectionFolder) {
            return false;
        }

        /// <summary>
        /// Default ignores the folder arguments and applies only the kind-level check; subclasses
        /// use the extra arguments.
        /// </summary>
        protected virtual bool InnerIsShownInTree(AbstractObject obj, string folderName, bool parentIsOutsideNormalFolder) {
            return IsShownInTree(obj, obj.AbstractObjectKind);
        }

        /// <summary>
        /// Checks run in order: group-owner and tab rules when grouping, tenant id attributes in
        /// merge, InnerIsShownInTree, user visibility, then the merge difference filter. Example: a
        /// group-owner object asked about a folder other than its own is shown only when one of its
        /// direct children in that folder is shown, checked recursively.
        /// </summary>
        protected bool IsShownInTree(AbstractObject obj, string folderName, bool parentIsOutsideNormalFolder) {
            if (GroupByOwner) {
                if (!folderName.IsEmpty() && folderName != obj.AbstractObjectKind.GetESpaceTreeFolderForObject(obj) &&
                    obj.AbstractObjectKind.IsESpaceTreeGroupOwner) {
                    return obj.DirectChildren.Any(child =>
                                                      child.AbstractObjectKind.GetESpaceTreeFolderForObject(child) == folderName &&
                                                      IsShownInTree(child, folderName, parentIsOutsideNormalFolder));
                }
                if (Tab != Constants.Screens) {
                    // For most objects we use the ESpaceTreeTab defined in AbstractObjectKind, but in case of WebBlocks we have the default being Ui, and the override being Web
                    var objTab = obj.GetESpaceTreeTab();
                    // Objects tabbed as Screens are re-resolved through the kind's per-object tab;
                    // the object is hidden only when the resolved tab is neither Screens nor the
                    // current tab.
                    if (objTab == Constants.Screens) objTab = obj.AbstractObjectKind.GetESpaceTreeTabForObject(obj);
                    if (objTab != Constants.Screens && objTab != Tab) return false;
                }
            }

            // Tenant id attributes never appear in the merge tree.
            if (MergeContext.IsMerge() && obj is AbstractEntityAttribute attribute && attribute.IsTenantIdAttribute) {
                    return false;
            }

            if (!InnerIsShownInTree(obj, folderName, parentIsOutsideNormalFolder)) return false;

            if (MergeContext.IsNone())
            {
                // If the object is not visible and we are not in debug mode
                if (!obj.IsUserVisible && !Runtime.Instance.DebugMode &&
                    // And we don't have the setting to show hidden features in tree enabled
                    !Settings.Instance.ShowHiddenElementsInTree)
                {
                    // We hide the element
                    return false;
                }
            }
            else
            {
                if (!obj.IsUserVisibleInMerge)
                    return false;
            }

            // In a merge whose first root is a module, objects without a shown difference are
            // dropped unless a custom-view child below them differs.
            if (MergeContext.IsMerge() && RootObjects.First() is ESpace) {
                if (IsMatchShown(obj.ForcedMatchOrMatch)) return true;
                if (HasChildrenWithDifferences(obj)) return true;
                return false;
            }
            return true;
        }

        public sealed override bool CanDisplayKind(AbstractObjectKind kind) {
            // Kind-only check with no object; widget kinds are excluded. IsIndividuallyCheckable
            // passes this method to MergeUtils.
            return IsShownInTree(null, kind) && !(kind is AbstractWidgetKind);
        }

        protected virtual bool IsShownInTree(AbstractObject obj, AbstractObjectKind kind) {
            // On any tab but the backend tab, a kind must belong to the backend tab or to the
            // current one; the backend tab accepts every kind. References are excluded from the
            // connect tab. Outside merge the kind's tree flag decides; in merge the object's diff
            // flag decides, or the kind's flag when no object is given.
            if (Tab != Constants.BackendTab) {
                var objTab = kind.ESpaceTreeTab;
                if (objTab != Constants.BackendTab && objTab != Tab) return false;
            }
            if (Tab == Constants.ConnectTab && kind is Reference.Kind) {
                return false;
            }
            if (MergeContext.IsNone()) return kind.IsShownInESpaceTree;
            return obj != null ? obj.IsShownInESpaceDiffTree : kind.IsShownInESpaceDiffTree;
        }

        /// <summary>
        /// Dictionary version used for folder nodes: under the database category folder it
        /// registers empty Tables and, for mobile modules, Table Functions entries on the module;
        /// GetFolderChildren then fills them with custom view collections.
        /// </summary>
        protected virtual void AddCustomFolderChildren(TreeViewNode<AbstractObject> parentNode, IDictionary<Pair<string, AbstractObject>, IList<CollectionMetadata>> folders) {
            if (parentNode.IsFolder) {
                if (parentNode.Folder.Name == ModelConstants.DATABASE_CATEGORY_NAME) {
                    // Create a table folder for custom views parented by the ESpace (can only be TabularReports)
                    var espace = GetNodeObject(parentNode);
                    folders[Pair.Create(ESpaceTreeFoldersOrder.Tables, espace)] = new List<CollectionMetadata>();
                    // Create a table functions folder for items parented by the ESpace
                    if (espace.OwnerESpace.IsMobileEspace) {
                        folders[Pair.Create(ESpaceTreeFoldersOrder.TableFunctions, espace)] = new List<CollectionMetadata>();
                    }
                }
            }
        }

        /// <summary>
        /// Collects the children of a node; the local list holds objects despite its name. A folder
        /// node uses its own collections under the folder's parent; an object node uses its own
        /// collections, then those of its flow, then each placeholder's. Because obj is reassigned,
        /// the placeholder step inspects the flow when the node has one. Each step also adds
        /// custom-view children, counterpart ones included in merge. Adhoc nodes get nothing here.
        /// </summary>
        protected override IEnumerable<AbstractObject> GetChildren(TreeViewNode<AbstractObject> parentNode, bool sort) {
            if (!parentNode.IsAdhocNode) {
                var folders = new List<AbstractObject>();
                var parentIsOutsideNormalFolder = IsOutsideNormalFolder(parentNode);
                if (parentNode.IsFolder) {
                    var abstractObjectFolder = (AbstractObjectFolder) parentNode.Folder;
                    AddChildren(parentNode, folders, null, abstractObjectFolder.Collections, abstractObjectFolder.Parent, abstractObjectFolder.Name, parentIsOutsideNormalFolder);
                    AddChildrenFromMergeCounterpart(parentNode, folders, abstractObjectFolder.Parent, abstractObjectFolder.Name, parentIsOutsideNormalFolder);
                }
                else {
                    var obj = parentNode.Object;
                    AddChildren(parentNode, folders, null, obj.ChildCollections, obj, null, parentIsOutsideNormalFolder);
                    AddChildrenFromMergeCounterpart(parentNode, folders, obj, null, parentIsOutsideNormalFolder);
                    if (obj is INodeWithFlow nodeWithFlow) {
                        obj = nodeWithFlow.Flow;
                        AddChildren(parentNode, folders, null, obj.ChildCollections, obj, null, parentIsOutsideNormalFolder);
                        AddChildrenFromMergeCounterpart(parentNode, folders, obj, null, parentIsOutsideNormalFolder);
                    }
                    if (obj is IWebBlock webBlock) {
                        foreach (IPlaceholderWidget placeholder in webBlock.Placeholders) {
                            obj = placeholder.AsAbstractObject;
                            AddChildren(parentNode, folders, null, obj.ChildCollections, obj, null, parentIsOutsideNormalFolder);
                            AddChildrenFromMergeCounterpart(parentNode, folders, obj, null, parentIsOutsideNormalFolder);
                        }
                    }
                }
                if (sort)
                    return folders.OrderBy(c => c, MergeContext.IsNone() ? AbstractObjectComparer.Default : AbstractObjectComparer.ForMerge);
                return folders;
            }

            return Enumerable.Empty<AbstractObject>();
        }

        protected sealed override bool RootNodeIsValid(TreeViewNode<AbstractObject> rootNode) {
            // A root stays valid while its object is loaded, or for a folder root while the
            // folder's parent is loaded.
            if (!rootNode.IsFolder) return rootNode.Object.IsLoaded;
            return rootNode.Folder.Parent.IsLoaded;
        }

        /// <summary>
        /// In merge, a moved-object placeholder or a side that lacks the object shows the None
        /// text. Example: in the local presenter, a match marked Added with no local object shows
        /// None. A non-conflicting match is upgraded to NonConflictingChildren when it is checkable
        /// here and conflicts remain in itself or below. Outside merge, missing objects also show
        /// None; otherwise the name gains the server-side suffix when the object is not
        /// user-visible.
        /// </summary>
        protected sealed override string GetDisplayName(AbstractObject obj) {
            bool isUserVisible;
            if (MergeContext.IsMerge()) {
                var match = obj.ForcedMatchOrMatch;
                if (match != null) {
                    if (IsPlaceholderForMovedObject(obj)) {
                        return Constants.NoneText;
                    }
                    if ((MergeContext.IsLocalPresenter() && match.LocalObject == null && DifferenceType.Added.IsSetIn(match.Difference)) ||
                        (MergeContext.IsForeignPresenter() && match.ForeignObject == null && DifferenceType.Deleted.IsSetIn(match.Difference))) {
                        return Constants.NoneText;
                    }
                    var matchMergeState = match.GetSelfMergeState();
                    if (matchMergeState == MergeState.NonConflicting && MergeContext.IsLocalPresenter()
                                                                     && CanChangeForeignOrLocalStateDuringMerge(obj) && ObjOrChildMayBeChecked(obj)
                                                                     && match.CalculateNumberOfConflictsToResolveInSelfAndChildren() > 0) {
                        matchMergeState = MergeState.NonConflictingChildren;
                    }
                    return MergeStateHelper.GetDisplayName(matchMergeState, obj.DisplayNameForESpaceTree, MergeContext, match);
                }
            }
            if (obj.TreatAsMissing(MergeContext)) {
                return Constants.NoneText;
            }
            if (MergeContext.IsNone())
                isUserVisible = obj.IsUserVisible;
            else
                isUserVisible = obj.IsUserVisibleInMerge;

            return obj.DisplayNameForESpaceTree + (isUserVisible ? string.Empty : Constants.OnlyInServerSideText);
        }

        protected sealed override string GetToolTip(TreeViewNode<AbstractObject> node) {
            if (node.IsFolder || node.IsAdhocNode) return null;
            // Folder and adhoc nodes get no tooltip; the second argument is true only outside
            // merge.
            return node.Object.GetToolTipForEditor(this, MergeContext.IsNone(), false);
        }

        protected sealed override long GetChildCollectionsGeneration(AbstractObject obj) {
            return obj.ChildCollectionsViewGeneration;
        }

        protected sealed override long GetGeneration(AbstractObject obj) {
            return obj.ViewGeneration;
        }

        /// <summary>
        /// Must agree with GetChildren and GetFolderChildren so that expand arrows match real
        /// content. Folder nodes count their collections, counterpart custom-view children, adhoc
        /// children, and the External Libraries folder counts even when empty. Object nodes also
        /// check every distinct named folder of their collections for counterpart children. For a
        /// node with a flow the answer then comes from the flow alone; placeholders are checked
        /// only for web blocks.
        /// </summary>
        protected sealed override bool HasChildren(TreeViewNode<AbstractObject> parentNode) {
            var parentIsOutsideNormalFolder = IsOutsideNormalFolder(parentNode);
            
            var parentESpaceTreeFolder = GetParentESpaceTreeFolder(parentNode);
            
            var parent = GetNodeObject(parentNode);     // We need to get the parent that was used to fill the children, else some could appear as if they didn't have children and not expand
            if (parentNode.IsFolder) {
                var abstractObjectFolder = (AbstractObjectFolder) parentNode.Folder;
                if (HasChildren(parent, abstractObjectFolder.Collections, abstractObjectFolder.Name, parentIsOutsideNormalFolder, parentESpaceTreeFolder)) return true;
                if (HasMatchChildrenShownInTree(parent, abstractObjectFolder.Name, parentIsOutsideNormalFolder)) return true;
                if (GetAdhocChildren(parentNode).Any()) return true;
                return abstractObjectFolder.Name == ESpaceTreeFoldersOrder.ExternalLibraries;
            }
            if (parentNode.IsAdhocNode) {
                return GetAdhocChildren(parentNode).Any();
            }

            if (HasChildren(parent, parent.ChildCollections, null, parentIsOutsideNormalFolder, parentESpaceTreeFolder)) return true;
            if (HasMatchChildrenShownInTree(parent, null, parentIsOutsideNormalFolder)) return true;
            if (GetAdhocChildren(parentNode).Any()) return true;
            // ToArray fixes the distinct folder names first; a folder that holds only counterpart
            // children still gives the node an expander.
            foreach (var folderName in parent.ChildCollections.Select(c => c.ESpaceTreeFolder).Where(f => f != null).Distinct().ToArray())
                if (HasMatchChildrenShownInTree(parent, folderName, parentIsOutsideNormalFolder)) return true;

            if (parent is INodeWithFlow) {
                parent = ((INodeWithFlow)parent).Flow;
                return HasChildren(parent, parent.ChildCollections, null, parentIsOutsideNormalFolder, parentESpaceTreeFolder) ||
                       HasMatchChildrenShownInTree(parent, null, parentIsOutsideNormalFolder);
            }
            var webBlock = parent as IWebBlock;
            if (webBlock != null) {
                foreach (IPlaceholderWidget placeholder in webBlock.Placeholders) {
                    parent = placeholder.AsAbstractObject;
                    if (HasChildren(parent, parent.ChildCollections, null, parentIsOutsideNormalFolder, parentESpaceTreeFolder) ||
                        HasMatchChildrenShownInTree(parent, null, parentIsOutsideNormalFolder)) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the object can be shown on the tree.
        /// </summary>
        /// <param name="obj">The object to evaluate</param>
        /// <param name="folderName">The name of the folder the object is in.</param>
        /// <returns>True if it can, False otherwise.</returns>
        protected sealed override bool IsShownInTree(AbstractObject obj, string folderName) {
            // The base entry point treats the object as being inside its normal folder.
            return IsShownInTree(obj, folderName, false);
        }

        /// <summary>
        /// Web references and web services folders get the Import folder; custom clients and
        /// services folders get one folder per visible integration descriptor.
        /// </summary>
        protected override void CreateCustomFolders(TreeViewNode<AbstractObject> node, object child) {
            if (node.IsFolder) {
                if (node.Folder.Name.IsOneOf(ESpace.WebReferencesCollectionMetadata.ESpaceTreeFolder, ESpace.WebServicesCollectionMetadata.ESpaceTreeFolder)) {
                    CreateImportFolder(child, node);
                }
                if (node.Folder.Name.IsOneOf(ESpace.CustomClientsCollectionMetadata.ESpaceTreeFolder, ESpace.CustomServicesCollectionMetadata.ESpaceTreeFolder)) {
                    CreateCustomIntegrationTreeFolder(child, node);
                }
            }
        }
        
        protected override bool ShowFoldersLast(TreeViewNode<AbstractObject> parentNode) {
            // Don't allow mixing of custom folders and normal (static collections) ones
            return null != parentNode.Object && parentNode.Object is ESpace;
        }

        /// <summary>
        /// Dictionary mode of AddChildren: folder nodes only get the database folders from
        /// AddCustomFolderChildren, while object nodes scan their own collections and their flow's,
        /// without placeholders. Each entry then gains the parent's custom view collections for
        /// that folder name before becoming an AbstractObjectFolder of name, collections and
        /// parent. Sorting uses the folder order from ESpaceTreeFoldersOrder.
        /// </summary>
        protected override IEnumerable<TreeFolder<AbstractObject>> GetFolderChildren(TreeViewNode<AbstractObject> parentNode, bool sort) {
            if (!parentNode.IsAdhocNode) {
                var folders = new Dictionary<Pair<string, AbstractObject>, IList<CollectionMetadata>>();

                if (parentNode.IsFolder) {
                    AddCustomFolderChildren(parentNode, folders);
                }
                else {
                    var parentIsOutsideNormalFolder = IsOutsideNormalFolder(parentNode);
                    var obj = parentNode.Object;
                    AddChildren(parentNode, null, folders, obj.ChildCollections, obj, null, parentIsOutsideNormalFolder);
                    if (obj is INodeWithFlow node) {
                        obj = node.Flow;
                        AddChildren(parentNode, null, folders, obj.ChildCollections, obj, null, parentIsOutsideNormalFolder);
                    }
                }
                foreach (var folder in folders) {
                    folder.Value.AddRange(folder.Key.Second.CustomViewCollections(GroupByOwner, folder.Key.First));
                }
                if (sort)
                    return folders.OrderBy(GetESpaceTreeFolderParentOrder).Select(p => new AbstractObjectFolder(p.Key.First, p.Value, p.Key.Second));
                return folders.Select(p => new AbstractObjectFolder(p.Key.First, p.Value, p.Key.Second));
            }

            return Enumerable.Empty<TreeFolder<AbstractObject>>();
        }

        protected override TreeFolder<AbstractObject> GetFolder(AbstractObject obj) {
            // An empty folder name means the object is not placed in a folder, so null is
            // returned.
            var folder = obj.AbstractObjectKind.GetESpaceTreeFolderForObject(obj);
            if (!folder.IsEmpty()) {
                // When grouping and the object's parent is a group owner, the folder hangs from
                // the root, so objects of different owners share one root folder; otherwise it
                // hangs from the object's own parent.
                return new TreeFolder<AbstractObject>(folder, GroupByOwner && obj.GetParent().AbstractObjectKind.IsESpaceTreeGroupOwner ? GetRoot(obj) : GetParent(obj));
            }
            return null;
        }

        protected sealed override AbstractObject GetParent(AbstractObject obj) {
            // A custom view parent takes precedence over the model parent. In merge, an object
            // from the other side's tree is reparented under the match of its parent so it lands
            // in this tree, falling back to the parent itself when there is no match.
            var folderParentAbstractObject = obj.CustomViewParent ?? obj.GetParent();

            if (MergeContext.IsMerge()) {
                //In merge is only safe to use the true parent but it doesnt work well with presenterMerge, so we must check the numbers
                return IsFromThisTree(obj) ? folderParentAbstractObject : folderParentAbstractObject.MatchedWith ?? folderParentAbstractObject;
            }

            return folderParentAbstractObject;
        }

        public sealed override bool IsShown(AbstractObject obj) {
            // A null folder name applies the checks without any folder context.
            return IsShownInTree(obj, (string) null);
        }

        /// <summary>
        /// Dragging and dropping follow read-only mode, like in-place editing.
        /// </summary>
        protected override bool AllowDrag => !ReadOnlyMode;

        protected override bool AllowMultipleDrag => !ReadOnlyMode;

        protected override bool AllowDrop => !ReadOnlyMode;

        public override int HelpId {
            get {
                if (MergeContext.IsNone()) {
                    // Outside merge, the selected nodes' help ids are reduced to their distinct
                    // values; a non-zero result wins, and zero falls back to the base value.
                    var helpId = SelectedNodes.Select(node => GetHelpId(node)).Distinct().FirstIfSingleOrDefault();
                    if (helpId != 0) {
                        return helpId;
                    }
                }
                return base.HelpId;
            }
        }

        public sealed override string HelpUrl {
            get {
                if (MergeContext.IsNone()) {
                    // Same reduction as HelpId; folders yield no URL, and a null result falls back
                    // to the base value.
                    var helpUrl = SelectedNodes.Select(node => GetHelpUrl(node)).Distinct().FirstIfSingleOrDefault();
                    if (helpUrl != null) {
                        return helpUrl;
                    }
                }
                return base.HelpUrl;
            }
        }

        bool IPresenterWithAnimation.StartStarsAnimation(AbstractObject obj) {
            // Forwards the interface call to the base animation.
            return StartStarsAnimation(obj);
        }

        protected sealed override bool ObjectSupportsInPlaceTextEditing(AbstractObject obj) {
            return SupportsInPlaceTextEditing && obj.SupportsInPlaceTextEditing();
        }

        protected sealed override bool HasCheckboxWithIndeterminateState(AbstractObject obj) {
            // Only merge nodes whose visible difference includes a mergeable one can show the
            // indeterminate state.
            return MergeContext.IsMerge() && obj.ForcedMatchOrMatch.VisibleDifference.HasMergeableDifference();
        }

        protected sealed override bool AdhocDataSupportsInPlaceTextEditing(IAdhocTreeViewNodeData obj) {
            // Adhoc nodes are editable in place only when they wrap an anonymous structure
            // attribute.
            return SupportsInPlaceTextEditing && obj is IObjectInAdhocTreeNode
                                              && ((IObjectInAdhocTreeNode) obj).Object is AnonymousStructureAttribute;
        }

        protected sealed override bool IsCheckBoxVisible(TreeViewNode<AbstractObject> node) {
            // Checkboxes are hidden when the enclosing merge editor is read-only, and on folder
            // and adhoc nodes.
            var mergeEditorPresenter = GetAncestor<IMergeEditorPresenter>();
            if (mergeEditorPresenter != null && mergeEditorPresenter.ReadOnlyMode) return false;
            if (node.IsFolder || node.IsAdhocNode) return false;
            return CanChangeForeignOrLocalStateDuringMerge(node.Object);
        }

        /// <summary>
        /// A checkbox needs a merge unit that is not a moved-object placeholder, in merge, with a
        /// local or foreign visible difference; outside merge it is false.
        /// </summary>
        bool CanChangeForeignOrLocalStateDuringMerge(AbstractObject obj) {
            if (!obj.IsMergeUnit) return false;
            if (IsPlaceholderForMovedObject(obj)) return false;
            if (MergeContext.IsMerge()) {
                var visibleDifference = obj.ForcedMatchOrMatch.VisibleDifference;
                return visibleDifference.HasLocalDifferences() || visibleDifference.HasForeignDifferences();
            }
            return false;
        }

        /// <summary>
        /// Valid only in merge (asserted). The loop returns on its first pass: a folder is enabled
        /// when any child node, even a collapsed one, is enabled; object nodes defer to
        /// ObjOrChildMayBeChecked.
        /// </summary>
        protected sealed override bool IsCheckBoxEnabled(TreeViewNode<AbstractObject> node) {
            var mergeContext = MergeContext;
            BridaNia.RuntimeCommon.DebugExtensions.MustNotBeEqualTo(mergeContext, MergeContext.None);
            while (node.IsFolder) {
                BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(node.HasChildren);
                return SafeGetChildrenEvenWhenCollapsed(node).Any(childNode => childNode.IsCheckBoxEnabled);
            }
            return ObjOrChildMayBeChecked(node.Object);
        }

        /// <summary>
        /// A merge unit may be checked when it has its own visible difference, or has none but a
        /// custom-view descendant differs.
        /// </summary>
        bool ObjOrChildMayBeChecked(AbstractObject obj) {
            if (!obj.IsMergeUnit) return false;
            if (obj.ForcedMatchOrMatch.VisibleDifference == DifferenceType.None) {
                return HasChildrenWithDifferences(obj);
            }
            return true;
        }

        protected sealed override bool IsIndividuallyCheckable(AbstractObject obj) {
            var match = obj.ForcedMatchOrMatch;
            // A match whose only visible difference is changed children is checkable on its own
            // only when some of those differences lie in children of kinds this tree cannot
            // display.
            if (match.VisibleDifference == DifferenceType.ChildrenChanged) {
                return MergeUtils.HasDifferencesInNonDisplayableChildren(match, CanDisplayKind);
            }
            return true;
        }

        protected sealed override bool? IsObjectNodeChecked(TreeViewNode<AbstractObject> node) {
            // Only object nodes reach here (asserted); the state is whether the match's merge unit
            // is allowed for this context.
            BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(node.IsFolder);
            return MergeUnitCheckExtensions.IsMergeUnitAllowed(node.Object.ForcedMatchOrMatch, MergeContext);
        }

        public IEnumerable<Match> GetSelectableMatches() {
            // Scans every node, collapsed ones included, keeping those with a visible,
            // individually checkable checkbox; the sequence is lazy and rebuilds the tree walk on
            // each enumeration.
            return GetRecursiveChildrenEvenWhenCollapsed().Where(node => IsCheckBoxVisible(node) && IsIndividuallyCheckable(node.Object)).Select(node => node.Object.ForcedMatchOrMatch);
        }

        IEnumerable<TreeViewNode<AbstractObject>> GetRecursiveChildrenEvenWhenCollapsed() {
            return RootNodes.Concat(RootNodes.SelectMany(GetRecursiveChildrenOfNode));
        }

        /// <summary>
        /// Depth-first recursion that fetches children even when collapsed; recursion depth equals
        /// tree depth.
        /// </summary>
        IEnumerable<TreeViewNode<AbstractObject>> GetRecursiveChildrenOfNode(TreeViewNode<AbstractObject> node) {
            var nodeChildren = SafeGetChildrenEvenWhenCollapsed(node);
            return nodeChildren.Concat(nodeChildren.SelectMany(GetRecursiveChildrenOfNode));
        }

        /// <summary>
        /// Builds an undo description from the ancestor chain. Example: object C under B under root
        /// A gives the check text followed by "A &gt; B &gt; C"; a null value uses the
        /// cannot-execute text instead. The change runs as a read-only command inside a slow
        /// operation, wrapped so errors are reported as user errors.
        /// </summary>
        protected sealed override void SetIsChecked(AbstractObject obj, bool? value) {
            // This is added so that the commands are associated with a better entry on the undo stack. Instead of None. 
            string commandDescription = obj.DisplayName;
            var ancestor = obj.GetParent();
            while (ancestor != null) {
                commandDescription = $"{ancestor.DisplayName} > {commandDescription}";
                ancestor = ancestor.GetParent();
            }
            var commandPrefix = value == null
                ? Resources.ResourceProvider.Instance.CannotExecuteCommand
                : value.Value ? Resources.ResourceProvider.Instance.CheckObjectCommandDescription : Resources.ResourceProvider.Instance.UncheckObjectCommandDescription;
            commandDescription = $"{commandPrefix} {commandDescription}";
            Runtime.SafeExecute(ExceptionType.UIUserError, () => {
                Command.ExecuteReadOnly(GetPresenterContext(), commandDescription, () => Runtime.Instance.DoSlowOperation((IBaseTopLevelPresenter) Aggregator, () => ExecuteSetIsChecked(obj.ForcedMatchOrMatch, value, false, false)), false, false);
            }, GetPresenterContext());
        }

        /// <summary>
        /// Checkbox clicks are applied as non-automatic and validated; the value is mapped to the
        /// merge unit check for this context.
        /// </summary>
        void ExecuteSetIsChecked(Match match, bool? value, bool automatic, bool skipValidation) {
            matchElementsSelectionService.MustBeSet();
            var mergeUnitCheck = MergeUnitCheckExtensions.ToMergeUnitCheckForContext(MergeContext, value);
            matchElementsSelectionService.SetSelection(new[] { match }, mergeUnitCheck, automatic, skipValidation);
        }

        protected sealed override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor) {
            return new State(this, activeEditor);
        }

        protected sealed override AbstractPresenter RestoreState(IPresenterState state) {
            // States of another type are ignored and null is returned.
            if (!(state is State treeEditorState)) {
                return null;
            }
            // Base restoration runs first, then saved nodes are expanded, then the selection is
            // set; a saved adhoc path replaces that selection only when its parent object still
            // resolves.
            var presenter = base.RestoreState(state);
            treeEditorState.ExpandNodes(this);
            Selection = treeEditorState.Selection;
            if (!treeEditorState.PathFromParentNodeToSelection.IsNullOrEmpty()) {
                var objectFromParentNode = treeEditorState.ParentNodeIdForPathSelection.TryGetAbstractObject();
                if (objectFromParentNode != null) {
                    SetSelectionFromNodePath(objectFromParentNode, treeEditorState.PathFromParentNodeToSelection);
                }
            }
            return presenter;
        }

        protected sealed override bool IsDropBeforeOrAfterPossible(DragInfo objectBeingDragged, AllowedDropTypes allowedDropTypes, TreeViewNode<AbstractObject> node) {
            // Only orderable object nodes accept drops before or after them; sibling drops always
            // do, others refuse a node dropped next to itself.
            if (!node.IsFolder && !node.IsAdhocNode && node.Object.IsOrderable) {
                if (allowedDropTypes == AllowedDropTypes.Siblings) {
                    return true;
                }
                return objectBeingDragged.SourceObject != node.Object;
            }
            return false;
        }

        /// <summary>
        /// A reference folder that sits in the integrations folder, which stands for the root of
        /// the custom client and service folders.
        /// </summary>
        static bool IsRootReferenceFolder(ReferenceModelFolder folder) {
            return folder.ESpaceTreeFolder == global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Integrations;
        }

        protected static AbstractObject GetNodeObject(TreeViewNode<AbstractObject> node) {
            // Folder nodes resolve to the folder's parent object, the object used to fill their
            // children; null input yields null.
            if (node is null) {
                return null;
            }

            return node.IsFolder ? ((AbstractObjectFolder) node.Folder).Parent : node.Object;
        }

        /// <summary>
        /// Gets the name of the closest folder above the specified node. The custom integration folders
        /// are reported as the root folder.
        /// </summary>
        /// <param name="in">The node to get the ESpace Tree folder from.</param>
        /// <returns>The ESpace Tree folder name.</returns>
        static string GetParentESpaceTreeFolder(TreeViewNode<AbstractObject> @in)
        {
            // The search starts at the parent, so a folder node does not report itself.
            var res = @in.Parent;
            while (res != null && !res.IsFolder) {
                res = res.Parent;
            }
            var folderName = res?.Folder.Name;
            // Example: a node inside the custom clients folder reports Root, the name
            // MayContainObjectsShownInTree checks for integration reference folders.
            if (folderName != null && folderName.IsOneOf(ESpace.CustomClientsCollectionMetadata.ESpaceTreeFolder, ESpace.CustomServicesCollectionMetadata.ESpaceTreeFolder)) {
                folderName = ESpaceTreeFoldersOrder.Root;
            }
            return folderName;
        }

        IEnumerable<AbstractObject> GetCustomViewChildren(AbstractObject parent, string folderName, MergeContext mergeContext) {
            return parent.CustomViewChildren(GroupByOwner, folderName, mergeContext);
        }

        /// <summary>
        /// In merge with a normal match, adds the counterpart's custom-view children, fetched
        /// outside merge context, that are not the match of a child already present. Example: this
        /// side {A}, counterpart {A', B'}, A matched with A': result {A, B'}.
        /// </summary>
        IEnumerable<AbstractObject> GetCustomViewChildren(AbstractObject parent, string folderName) {
            var children = GetCustomViewChildren(parent, folderName, MergeContext);
            if (MergeContext.IsMerge() && parent.ForcedMatchOrMatch.MatchType == MatchType.Normal) {
                children = children.Concat(GetCustomViewChildren(parent.MatchedWith, folderName, MergeContext.None).Except(children.Select(child => child.MatchedWith)));
            }
            return children;
        }

        /// <summary>
        /// Parents outside their normal folder show every collection inline except static records;
        /// site properties get a folder of their own instead of the collection's.
        /// </summary>
        protected string GetFolder(CollectionMetadata collection, AbstractObject parent, bool parentIsOutsideNormalFolder) {
            if (parentIsOutsideNormalFolder &&
                collection != ReferenceEntity.StaticRecordsCollectionMetadata &&
                collection != CustomEntity.StaticRecordsCollectionMetadata) {
                return null;
            }
            if (collection == ESpace.SitePropertiesCollectionMetadata) {
                return ESpaceTreeFoldersOrder.SitePropertiesFolder;
            }
            return collection.ESpaceTreeFolder;
        }

        /// <summary>
        /// Children placed under a custom view parent are excluded; they come through the
        /// custom-view paths instead.
        /// </summary>
        IEnumerable<AbstractObject> GetCollectionChildren(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder) {
            if (collection.CollectionIsEmpty(parent)) {
                return Enumerable.Empty<AbstractObject>();
            }
            return collection.GetCollection(parent).AsAbstractObjectEnumerable.Where(child =>
                child.CustomViewParent == null && IsShownInTree(child, GetFolder(collection, parent, parentIsOutsideNormalFolder), parentIsOutsideNormalFolder));
        }

        IEnumerable<AbstractObject> GetChildrenObjects(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder) {
            var children = GetCollectionChildren(parent, collection, parentIsOutsideNormalFolder);
            if (MergeContext.IsMerge() && parent.ForcedMatchOrMatch.MatchType == MatchType.Normal) {
                // Same counterpart rule as GetCustomViewChildren, applied to collection children.
                children = children.Concat(GetCollectionChildren(parent.MatchedWith, collection, parentIsOutsideNormalFolder).Except(children.Select(child => child.MatchedWith)));
            }
            return children;
        }

        bool IPresenter.IsRoot(AbstractObject obj) {
            return IsRoot(obj);
        }

        /// <summary>
        /// List version used for custom folder nodes. The Import folder lists every shown child of
        /// the collection; other custom folders fill only when a plugin descriptor claims this
        /// folder name, and then only with children whose own folder equals it. In merge,
        /// counterpart children are added only when their match is not Normal, so a matched pair is
        /// listed once.
        /// </summary>
        void AddCustomFolderChildren(TreeViewNode<AbstractObject> parentNode, IList<AbstractObject> childrenNodes, CollectionMetadata collection,
                                     AbstractObject parent, string folderName, string parentESpaceTreeFolder, bool parentIsOutsideNormalFolder) {
            if (!HasChildrenShownInTree(parent, collection, parentIsOutsideNormalFolder, parentESpaceTreeFolder)) {
                return;
            }
            if (parentNode.Folder.Name == ESpaceTreeFoldersOrder.Import) {
                childrenNodes.AddRange(collection.GetCollection(parent).AsAbstractObjectEnumerable.Where(child =>
                    child.CustomViewParent == null && IsShownInTree(child, folderName, parentIsOutsideNormalFolder)));
                if (MergeContext.IsMerge() && parent.ForcedMatchOrMatch.MatchType == MatchType.Normal) {
                    childrenNodes.AddRange(collection.GetCollection(parent.MatchedWith).AsAbstractObjectEnumerable.Where(child =>
                        child.CustomViewParent == null && IsShownInTree(child, folderName, parentIsOutsideNormalFolder) &&
                        child.ForcedMatchOrMatch.MatchType != MatchType.Normal));
                }
                return;
            }
            if (!PluginProvider.Implementations.OfType<ITopLevelIntegrationDescriptor>().Any(descriptor => descriptor.GetParentFolder() == folderName)) {
                return;
            }
            childrenNodes.AddRange(collection.GetCollection(parent).AsAbstractObjectEnumerable.Where(child =>
                child.CustomViewParent == null && child.AbstractObjectKind.GetESpaceTreeFolderForObject(child) == folderName &&
                IsShownInTree(child, folderName, parentIsOutsideNormalFolder)));
            if (MergeContext.IsMerge() && parent.ForcedMatchOrMatch.MatchType == MatchType.Normal) {
                childrenNodes.AddRange(collection.GetCollection(parent.MatchedWith).AsAbstractObjectEnumerable.Where(child =>
                    child.CustomViewParent == null && IsShownInTree(child, folderName, parentIsOutsideNormalFolder) &&
                    child.AbstractObjectKind.GetESpaceTreeFolderForObject(child) == folderName &&
                    child.ForcedMatchOrMatch.MatchType != MatchType.Normal));
            }
        }

        void AddChildrenFromMergeCounterpart(TreeViewNode<AbstractObject> parentNode, IList<AbstractObject> childrenNodes, AbstractObject parent,
                                             string folderName, bool parentIsOutsideNormalFolder) {
            // Adds the parent's custom-view children for this folder that pass IsShownInTree,
            // including unmatched counterpart ones in merge.
            childrenNodes.AddRange(GetCustomViewChildren(parent, folderName).Where(child => IsShownInTree(child, folderName, parentIsOutsideNormalFolder)));
        }

        bool HasMatchChildrenShownInTree(AbstractObject parent, string folderName, bool parentIsOutsideNormalFolder) {
            Func<string, bool> hasShownChildren = folder =>
                GetCustomViewChildren(parent, folder).Any(child => IsShownInTree(child, folder, parentIsOutsideNormalFolder));
            // The Import folder groups web references and web services, so both names are checked.
            if (folderName == ESpaceTreeFoldersOrder.Import) {
                return hasShownChildren(ESpaceTreeFoldersOrder.WebReferences) || hasShownChildren(ESpaceTreeFoldersOrder.WebServices);
            }
            return hasShownChildren(folderName);
        }

        /// <summary>
        /// Rules in order: tests-tab collections need a module that allows tests; the connect tab
        /// drops the references collection; with grouping, collections of another tab are dropped
        /// unless one of the tabs is the backend tab. A group owner inside its normal folder shows
        /// only folderless collections. Outside it, a reference's folders collection shows only
        /// folders matching the enclosing folder (Root means integrations), and on a non-backend
        /// tab a parent of this tab shows only collections of the enclosing folder.
        /// </summary>
        bool MayContainObjectsShownInTree(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder, string parentFolderName) {
            var collectionTab = collection.ESpaceTreeTab;
            if (collectionTab == Constants.TestsTab && !parent.OwnerESpace.AllowTests) {
                return false;
            }
            if (Tab == Constants.ConnectTab && collection == ESpace.ReferencesCollectionMetadata) {
                return false;
            }
            if (GroupByOwner) {
                if (Tab != Constants.BackendTab && collectionTab != Constants.BackendTab && collectionTab != Tab) {
                    return false;
                }
                if (parent.AbstractObjectKind.IsESpaceTreeGroupOwner) {
                    if (!parentIsOutsideNormalFolder) {
                        if (collection.ESpaceTreeFolder != null) {
                            return false;
                        }
                    }
                    else {
                        var reference = parent as Reference;
                        if (reference != null && collection.Index == CollectionIndex.ReferencesReferenceFolders) {
                            if (parentFolderName == ESpaceTreeFoldersOrder.Root) {
                                return reference.ReferenceFolders.Any(IsRootReferenceFolder);
                            }
                            return reference.ReferenceFolders.Any(folder => DisplayNames.DisplayName(((AbstractModelFolder) folder).ESpaceTreeFolder) == parentFolderName);
                        }
                        if (Tab != Constants.BackendTab && parent.GetESpaceTreeTab() == Tab && parentFolderName != collection.ESpaceTreeFolder) {
                            return false;
                        }
                    }
                }
            }
            return InnerMayContainObjectsShownInTree(parent, collection, parentIsOutsideNormalFolder, parentFolderName);
        }

        /// <summary>
        /// True when an object node's kind places it in a folder but the nearest non-model-folder
        /// ancestor is not a folder node of that name. Example: an object of folder X directly
        /// under its owner gives true, under folder X false, under folder Y true. Folder and adhoc
        /// nodes, folderless objects and roots give false.
        /// </summary>
        bool IsOutsideNormalFolder(TreeViewNode<AbstractObject> node) {
            if (node.IsFolder || node.IsAdhocNode) {
                return false;
            }
            var folderName = node.Object.AbstractObjectKind.GetESpaceTreeFolderForObject(node.Object);
            var parentNode = node.Parent;
            if (parentNode?.Object is ModelFolder) {
                parentNode = parentNode.Parent;
            }
            if (StringUtils.IsEmpty(folderName) || parentNode == null) {
                return false;
            }
            if (parentNode.IsFolder) {
                return parentNode.Folder.Name != folderName;
            }
            return true;
        }

        void CreateImportFolder(object child, TreeViewNode<AbstractObject> node) {
            // The Import folder appears only in the connect tab, in merge, or in an integration
            // tree.
            if (Tab != Constants.ConnectTab && MergeContext.IsNone() && !IsIntegrationTreePresenter()) {
                return;
            }
            var collections = new List<CollectionMetadata> {
                ESpace.WebReferencesCollectionMetadata,
                ESpace.WebServicesCollectionMetadata,
                ESpace.CustomClientsCollectionMetadata
            };
            var showFolder = true;
            if (!MergeContext.IsNone()) {
                // In merge the folder appears only when the parent or its counterpart has a shown
                // object of these collections in the Import folder.
                var parent = GetParent(node);
                showFolder = HasFolderObjectsShown(parent, collections, ESpaceTreeFoldersOrder.Import);
            }
            if (!showFolder) {
                return;
            }
            var folderNode = CreateCustomNode(node, new AbstractObjectFolder(ESpaceTreeFoldersOrder.Import, collections, ((AbstractObjectFolder) child).Parent), ModelExtensions.ToIcon(Constants.ImportFolderIcon));
            // The node is flagged expandable and expanded, and the folder node is added only if
            // not already present.
            node.HasChildren = true;
            node.IsExpanded = true;
            if (!node.Children.Contains(folderNode)) {
                node.Children.Add(folderNode);
            }
        }

        void CreateCustomIntegrationTreeFolder(object child, TreeViewNode<AbstractObject> node) {
            // One folder per integration descriptor shown in this tab, ordered by the descriptor's
            // commands group order; an icon is built only when the descriptor names one.
            var integrations = PluginProvider.Implementations
                                             .Where(IsIntegrationShownInTab)
                                             .OrderBy(descriptor => descriptor.GetCommandsGroupOrder())
                                             .Cast<ITopLevelIntegrationDescriptor>();
            var collections = new List<CollectionMetadata> {
                ESpace.CustomClientsCollectionMetadata,
                ESpace.CustomServicesCollectionMetadata
            };
            foreach (var integration in integrations) {
                var showFolder = true;
                if (!MergeContext.IsNone()) {
                    var parent = GetParent(node);
                    showFolder = HasFolderObjectsShown(parent, collections, integration.GetParentFolder());
                }
                if (!showFolder) {
                    continue;
                }
                var icon = Icon.Empty;
                var iconName = integration.GetParentFolderIcon();
                if (!StringUtils.IsEmpty(iconName)) {
                    icon = new Icon(iconName, integration.IconSupportsHighContrast());
                }
                var folderNode = CreateCustomNode(node, new AbstractObjectFolder(integration.GetParentFolder(), collections, ((AbstractObjectFolder) child).Parent), icon);
                node.HasChildren = true;
                node.IsExpanded = true;
                if (!node.Children.Contains(folderNode)) {
                    node.Children.Add(folderNode);
                }
            }
        }

        /// <summary>
        /// Checks the given parent and its matched counterpart for an object of the folder that has
        /// no custom view parent and passes IsShownInTree.
        /// </summary>
        bool HasFolderObjectsShown(AbstractObject parent, List<CollectionMetadata> collections, string folderName) {
            Func<AbstractObject, bool> isShown = obj =>
                obj.AbstractObjectKind.GetESpaceTreeFolderForObject(obj) == folderName && obj.CustomViewParent == null && IsShownInTree(obj, folderName, false);
            foreach (var collection in collections) {
                if (collection.GetCollection(parent).AsAbstractObjectEnumerable.Any(isShown) ||
                    collection.GetCollection(parent.MatchedWith).AsAbstractObjectEnumerable.Any(isShown)) {
                    return true;
                }
            }
            return false;
        }

        protected sealed override Icon GetIcon(AbstractObject obj) {
            // Moved-object placeholders show no icon, matching their None display name.
            if (IsPlaceholderForMovedObject(obj)) {
                return Icon.Empty;
            }
            return obj.IconForTree;
        }

        protected override Icon GetExpandedIcon(AbstractObject obj) {
            // Test case folders and model folders switch to the open-folder icon when expanded.
            if (obj is TestCaseFolder || obj is AbstractModelFolder) {
                return ModelExtensions.ToIcon(Constants.FolderExpandedIcon);
            }
            return base.GetExpandedIcon(obj);
        }

        protected override void ExtraRefresh(TreeViewNode<AbstractObject> node) {
            base.ExtraRefresh(node);
            // Moved-object placeholders are made read-only after each refresh.
            if (node.Object != null && IsPlaceholderForMovedObject(node.Object)) {
                node.IsReadOnly = true;
            }
        }

        /// <summary>
        /// In merge, an object with a Normal match that does not belong to this tree's roots stands
        /// in for an object moved on the other side; it gets the None name, no icon, no checkbox
        /// and a read-only node.
        /// </summary>
        public bool IsPlaceholderForMovedObject(AbstractObject obj) {
            if (!MergeContext.IsMerge()) {
                return false;
            }
            var match = obj.ForcedMatchOrMatch;
            return match != null && match.MatchType == MatchType.Normal && !IsFromThisTree(obj);
        }

        /// <summary>
        /// Recurses through custom-view children; in merge the matched counterpart's custom-view
        /// children are searched as well.
        /// </summary>
        bool HasChildrenWithDifferences(AbstractObject obj) {
            if (HasCustomChildrenWithDifferences(obj)) {
                return true;
            }
            return MergeContext.IsMerge() && HasCustomChildrenWithDifferences(obj.MatchedWith);
        }

        bool HasCustomChildrenWithDifferences(AbstractObject obj) {
            return obj != null && obj.CustomViewChildren(false, null, MergeContext).Any(child =>
                child.ForcedMatchOrMatch.Difference != DifferenceType.None || HasChildrenWithDifferences(child));
        }

        /// <summary>
        /// In a three-way merge with the conflicts-only setting, a match is shown when it or any
        /// descendant has conflicts; otherwise any visible difference shows it.
        /// </summary>
        static bool IsMatchShown(Match match) {
            if (match.Tree.Is3Way && Settings.Instance.ShowConflictsOnly) {
                if (match.HasConflicts) {
                    return true;
                }
                return match.HasDifferencesInChildren && match.Children.Any(IsMatchShown);
            }
            return match.VisibleDifference != DifferenceType.None;
        }

        InteractionItemOrder GetFolderOrder(string folderName) {
            return ESpaceTreeFoldersOrder.GetOrder(folderName);
        }

        /// <summary>
        /// Sort key for folder entries, taken from the folder name alone.
        /// </summary>
        InteractionItemOrder GetESpaceTreeFolderParentOrder(KeyValuePair<Pair<string, AbstractObject>, IList<CollectionMetadata>> folder) {
            return GetFolderOrder(folder.Key.First);
        }

        /// <summary>
        /// Valid only in merge (asserted); modules count as part of both trees, other objects
        /// belong here when they are a root or a descendant of one.
        /// </summary>
        protected bool IsFromThisTree(AbstractObject obj) {
            BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(MergeContext.IsMerge());
            if (obj is ESpace) {
                return true;
            }
            return RootObjects.Any(root => root == obj || ModelExtensions.IsAncestorOf(root, obj));
        }

        void UpdateObjectInEdition() {
            // If the selected nodes share one root, that root is used; otherwise the only root
            // when there is exactly one, else null. Change notification fires only on an actual
            // change.
            var newObjectInEdition = SelectedNodes.Select(node => GetRoot(node)).Distinct().FirstIfSingleOrDefault() ?? RootObjects.FirstIfSingleOrDefault();
            if (objectInEdition != newObjectInEdition) {
                objectInEdition = newObjectInEdition;
                OnObjectInEditionChanged();
            }
        }

        int GetHelpId(TreeViewNode<AbstractObject> node) {
            if (node.IsFolder) {
                // A folder takes the help id of the first element kind of its first collection, or
                // 0 when either is missing.
                return ((AbstractObjectFolder) node.Folder).Collections.FirstOrDefault()?.ElementKinds.FirstOrDefault()?.HelpId ?? 0;
            }
            return ModelExtensions.GetHelpId(node.Object);
        }

        string GetHelpUrl(TreeViewNode<AbstractObject> node) {
            if (node.IsFolder) {
                // Folders have no help URL.
                return null;
            }
            return ModelExtensions.GetHelpUrl(node.Object);
        }

        /// <summary>
        /// Same filter as the provider query in AddChildren: module-level custom objects, all of
        /// them in merge or an integration tree, otherwise those of this tab plus tabless ones on
        /// the backend tab.
        /// </summary>
        bool IsIntegrationShownInTab(CustomObjectDescriptor descriptor) {
            if (!descriptor.GetObjectType().IsOneOf(CustomObjectType.ESpace, CustomObjectType.ESpaceService)) {
                return false;
            }
            if (!MergeContext.IsNone() || IsIntegrationTreePresenter() || descriptor.GetESpaceTab() == Tab) {
                return true;
            }
            return Tab == Constants.BackendTab && descriptor.GetESpaceTab() == null;
        }

        /// <summary>
        /// Serializable snapshot: selected folders as parent id plus folder name, a tree of
        /// expanded nodes, and for an adhoc selection the editable ancestor's id and the path from
        /// it.
        /// </summary>
        [Serializable]
        public class State : AbstractEditorWithSelectionPresenter.State {
            [JsonProperty]
            private readonly IList<Pair<AbstractObjectIdentifier, string>> selectedFolders;

            [JsonProperty]
            private readonly IList<ExpandedNode> expandedNodes = new List<ExpandedNode>();

            [JsonProperty]
            public AbstractObjectIdentifier ParentNodeIdForPathSelection { get; private set; }

            [JsonProperty]
            public string[] PathFromParentNodeToSelection { get; private set; }

            /// <summary>
            /// Folder selections are rebuilt from ids; folders whose parent no longer resolves are
            /// dropped.
            /// </summary>
            [JsonIgnore]
            public override IEnumerable<ICommandTarget> Selection =>
                base.Selection.Concat(selectedFolders
                                          .Select(folder => new { Folder = folder, Parent = folder.First.TryGetAbstractObject() })
                                          .Where(folder => folder.Parent != null)
                                          .Select(folder => (ICommandTarget) new TreeFolder<AbstractObject>(folder.Folder.Second, folder.Parent)));

            /// <summary>
            /// Used by Json deserialization.
            /// </summary>
            [JsonConstructor]
            internal State() {
            }

            public State(AbstractObjectTreeEditorPresenter presenter, AbstractPresenter activeEditor)
                : base(presenter, activeEditor, presenter.Selection.OfType<AbstractObject>()) {
                // Folders are saved by parent id and name because folder nodes have no model
                // object of their own.
                selectedFolders = presenter.Selection.OfType<TreeFolder<AbstractObject>>().Select(folder => Pair.Create(folder.Parent.Id, folder.Name)).ToList();
                AddExpandedNodes(expandedNodes, presenter.RootNodes);
                var selectedNode = presenter.SelectedNodes.FirstIfSingleOrDefault();
                // The adhoc path is saved only when exactly one adhoc node is selected and an
                // editable ancestor exists.
                if (selectedNode != null && selectedNode.IsAdhocNode) {
                    var editableNode = CompoundDataTypeHelper.GetEditableNode(selectedNode);
                    if (editableNode != null) {
                        ParentNodeIdForPathSelection = editableNode.Object.Id;
                        PathFromParentNodeToSelection = editableNode.GetPathToChild(selectedNode);
                    }
                }
            }

            /// <summary>
            /// Retargets every saved id, folders and the whole expanded tree recursively, to a new
            /// module instance id.
            /// </summary>
            public override void OverrideESpaceInstanceId(Guid newESpaceInstanceId) {
                base.OverrideESpaceInstanceId(newESpaceInstanceId);
                selectedFolders.Apply(folder => folder.First.OverrideESpaceInstanceId(newESpaceInstanceId));
                expandedNodes.Apply(node => node.OverrideInstanceId(newESpaceInstanceId));
            }

            void AddExpandedNodes(IList<ExpandedNode> targetNodes, IEnumerable<TreeViewNode<AbstractObject>> nodes) {
                foreach (var node in nodes) {
                    // Collapsed and adhoc nodes are not saved, and neither is anything below a
                    // collapsed node.
                    if (!node.IsExpanded || node.IsAdhocNode) {
                        continue;
                    }
                    var expandedNode = new ExpandedNode {
                        ObjectId = node.IsFolder ? node.Folder.Parent.Id : node.Object.Id,
                        FolderName = node.IsFolder ? node.Folder.Name : null
                    };
                    targetNodes.Add(expandedNode);
                    AddExpandedNodes(expandedNode.ChildExpandedNodes, node.Children);
                }
            }

            public void ExpandNodes(AbstractObjectTreeEditorPresenter presenter) {
                ExpandNodes(expandedNodes, presenter.RootNodes);
            }

            /// <summary>
            /// Walks the saved tree and the live tree in step, expanding matches level by level.
            /// </summary>
            static void ExpandNodes(IList<ExpandedNode> nodesToExpand, IEnumerable<TreeViewNode<AbstractObject>> nodes) {
                foreach (var expandedNode in nodesToExpand) {
                    // Each saved node resolves to at most one node among the current children; a
                    // removed object or folder is skipped, and SingleOrDefault throws when one
                    // appears twice. The saved id is resolved once.
                    var savedObject = expandedNode.ObjectId.TryGetAbstractObject();
                    if (savedObject == null) {
                        continue;
                    }
                    var node = StringUtils.IsEmpty(expandedNode.FolderName)
                        ? nodes.SingleOrDefault(n => !n.IsFolder && n.Object == savedObject)
                        : nodes.SingleOrDefault(n => n.IsFolder && n.Folder.Name == expandedNode.FolderName && n.Folder.Parent == savedObject);
                    if (node == null) {
                        continue;
                    }
                    node.IsExpanded = true;
                    ExpandNodes(expandedNode.ChildExpandedNodes, node.Children);
                }
            }

            /// <summary>
            /// One saved expanded node: the object id, or the parent id plus the folder name for
            /// folder nodes, with its expanded children.
            /// </summary>
            [Serializable]
            private sealed class ExpandedNode {
                public AbstractObjectIdentifier ObjectId;
                public string FolderName;
                public IList<ExpandedNode> ChildExpandedNodes = new List<ExpandedNode>();

                public void OverrideInstanceId(Guid instanceId) {
                    ObjectId.OverrideESpaceInstanceId(instanceId);
                    ChildExpandedNodes.Apply(node => node.OverrideInstanceId(instanceId));
                }
            }
        }
    }
}
