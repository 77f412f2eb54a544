/*
 * Implements the child-management side of Reference for scripts, resources, themes, the sentinel,
 * model folders and database views, one explicit IParent<T> implementation per child type. Adds
 * and removes change the typed collection inside OwnerESpace.DoModelChangeAffectingScopeCaches,
 * then call the after-child hook and raise a collection update tagged with that collection's
 * metadata. Child updates are forwarded as ChildUpdated on the same metadata, and the collection
 * lookups let callers find the owning list from a child. GetChildCollectionMetadataForKind maps an
 * object kind to its collection metadata, and the Defaults region supplies fallback values for
 * several reference properties.
 */
using BridaNia.ServiceStudio.Encryption;

#region Imports

#region .NET Framework Imports
using System.Collections.Concurrent;
using System.Collections.Generic;
using SkiaSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia;
#endregion

#region BridaNia Imports
using BridaNia.Communication;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using Enums = BridaNia.MetaModel.Enumerations;
#endregion

#region ServiceStudio Imports
using ServiceStudio;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Common;
using ServiceStudio.ProcessWatcher;
#endregion

#endregion

namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject, BridaNia.Model.IReference, ITopLevelReferenceElementParent, IParent<ReferenceDatabaseView>, IParent<ReferenceModelFolder>, IParent<ReferenceResource>, IParent<ReferenceScript>, IParent<ReferenceSentinel>, IParent<ReferenceTheme>, IParent<ServiceStudio.Model.NewRuntime.ReferenceTheme>
    {
        #region IParent : Themes

        // ******
        // * IParent - ReferenceTheme
        // ******

        void IParent<ReferenceTheme>.OnChildUpdate(ReferenceTheme child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside one theme is reported as a ChildUpdated event on the whole themes
            // collection, passing the original change metadata and owner through so listeners can
            // see which property changed and where.
            OnCollectionUpdate(ReferenceThemesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            // The after-child hook runs only once the collection-level notification has gone out.
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not used; every ReferenceTheme resolves to the same collection
        /// metadata.
        /// </summary>
        CollectionMetadata IParent<ReferenceTheme>.GetChildCollectionMetadata(ReferenceTheme child)
        {
            return ReferenceThemesCollectionMetadata;
        }

        ISSCollection<ReferenceTheme> IParent<ReferenceTheme>.GetChildCollection(ReferenceTheme child)
        {
            return ReferenceThemes;
        }

        /// <summary>
        /// New-runtime themes live in NRReferenceThemes, a separate list with its own metadata, so
        /// they never mix with the ReferenceThemes collection above.
        /// </summary>
        void IParent<ServiceStudio.Model.NewRuntime.ReferenceTheme>.AddChild(ServiceStudio.Model.NewRuntime.ReferenceTheme child, bool isLazyLoading)
        {
            // The null-forgiving operator assumes the reference already has an owning eSpace; the
            // isLazyLoading flag is passed through so the eSpace can treat loading differently
            // from an edit.
            OwnerESpace!.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The field is reassigned from Initialize before Add, so Add always runs on
                // whatever instance Initialize returns for this owner and metadata.
                NRReferenceThemes = NRReferenceThemes.Initialize(this, NRReferenceThemesCollectionMetadata);
                // The Add result goes through AndCheckResult instead of being dropped.
                NRReferenceThemes.Add(child).AndCheckResult();
            });
            // On add, the after-child hook runs before the ChildCreated notification; the remove
            // path below uses the opposite order.
            OnAfterChildAdded(child);
            // Null change metadata and owner, with change tracking on, mark this as a structural
            // change to the collection rather than a forwarded property edit.
            OnCollectionUpdate(NRReferenceThemesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ServiceStudio.Model.NewRuntime.ReferenceTheme>.RemoveChild(ServiceStudio.Model.NewRuntime.ReferenceTheme child)
        {
            // The index is never reassigned, so OnAfterChildRemoved always receives -1 rather than
            // the child's former position in the list.
            int index = -1;
            // Removal always passes false for lazy loading, because removing a child is never part
            // of loading.
            OwnerESpace!.DoModelChangeAffectingScopeCaches(false, () =>
            {
                NRReferenceThemes.Remove(child).AndCheckResult();
            });
            // On remove, the ChildDeleted notification is raised before the after-child hook.
            OnCollectionUpdate(NRReferenceThemesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, index);
        }

        void IParent<ServiceStudio.Model.NewRuntime.ReferenceTheme>.OnChildUpdate(ServiceStudio.Model.NewRuntime.ReferenceTheme child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards a new-runtime theme's change as ChildUpdated on
            // NRReferenceThemesCollectionMetadata, keeping the original metadata, owner and
            // tracking flag.
            OnCollectionUpdate(NRReferenceThemesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Both lookups ignore the child and return the fixed new-runtime theme metadata or
        /// collection.
        /// </summary>
        CollectionMetadata IParent<ServiceStudio.Model.NewRuntime.ReferenceTheme>.GetChildCollectionMetadata(ServiceStudio.Model.NewRuntime.ReferenceTheme child)
        {
            return NRReferenceThemesCollectionMetadata;
        }

        ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceTheme> IParent<ServiceStudio.Model.NewRuntime.ReferenceTheme>.GetChildCollection(ServiceStudio.Model.NewRuntime.ReferenceTheme child)
        {
            return NRReferenceThemes;
        }
        #endregion

        #region IParent : ReferenceScripts

        // ******
        // * IParent - ReferenceScript
        // ******

        void IParent<ReferenceScript>.AddChild(ReferenceScript child, bool isLazyLoading)
        {
            // Script adds follow the same pattern as themes: the collection is initialized and
            // added to inside the scope-cache change, then the hook and ChildCreated notification
            // follow.
            OwnerESpace!.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Reassigning from Initialize means the first added script works even if
                // ReferenceScripts was not yet set up.
                ReferenceScripts = ReferenceScripts.Initialize(this, ReferenceScriptsCollectionMetadata);
                ReferenceScripts.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceScriptsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceScript>.RemoveChild(ReferenceScript child)
        {
            // Stays -1; the removed script's position is not looked up.
            int index = -1;
            // The collection change runs inside the scope-cache wrapper so the eSpace sees the
            // script disappear as a model change.
            OwnerESpace!.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ReferenceScripts.Remove(child).AndCheckResult();
            });
            // Listeners get ChildDeleted before OnAfterChildRemoved runs.
            OnCollectionUpdate(ReferenceScriptsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, index);
        }

        void IParent<ReferenceScript>.OnChildUpdate(ReferenceScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A script's own edit surfaces as ChildUpdated on the scripts collection.
            OnCollectionUpdate(ReferenceScriptsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceScript>.GetChildCollectionMetadata(ReferenceScript child)
        {
            return ReferenceScriptsCollectionMetadata;
        }

        /// <summary>
        /// Returns the live ReferenceScripts collection regardless of which child asks.
        /// </summary>
        ISSCollection<ReferenceScript> IParent<ReferenceScript>.GetChildCollection(ReferenceScript child)
        {
            return ReferenceScripts;
        }
        #endregion

        #region IParent : ReferenceResources

        // ******
        // * IParent - ReferenceResource
        // ******

        void IParent<ReferenceResource>.AddChild(ReferenceResource child, bool isLazyLoading)
        {
            // Resource adds mirror the script path, targeting ReferenceResources and its metadata.
            OwnerESpace!.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize is stored back into the field before Add so the collection exists for
                // the first resource.
                ReferenceResources = ReferenceResources.Initialize(this, ReferenceResourcesCollectionMetadata);
                ReferenceResources.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceResourcesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceResource>.RemoveChild(ReferenceResource child)
        {
            // Never updated, so the hook sees -1 for every removed resource.
            int index = -1;
            OwnerESpace!.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // The removal result is checked through AndCheckResult.
                ReferenceResources.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(ReferenceResourcesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, index);
        }

        void IParent<ReferenceResource>.OnChildUpdate(ReferenceResource child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A resource's change is reported against the resources collection metadata with the
            // original change details.
            OnCollectionUpdate(ReferenceResourcesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceResource>.GetChildCollectionMetadata(ReferenceResource child)
        {
            return ReferenceResourcesCollectionMetadata;
        }

        /// <summary>
        /// The child parameter is ignored; all resources share one collection.
        /// </summary>
        ISSCollection<ReferenceResource> IParent<ReferenceResource>.GetChildCollection(ReferenceResource child)
        {
            return ReferenceResources;
        }
        #endregion

        #region IParent : ReferenceSentinel

        // ******
        // * IParent - Sentinel
        // ******

        void IParent<ReferenceSentinel>.AddChild(ReferenceSentinel child, bool isLazyLoading)
        {
            // The sentinel is a single slot, not a list, so adding replaces a reference instead of
            // appending.
            OwnerESpace!.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Adding requires that no sentinel is present yet; a second add for the same
                // reference goes to MustNotBeSet before the slot is overwritten.
                Sentinel.MustNotBeSet();
                // Assignment happens inside the scope-cache wrapper so the eSpace treats it as a
                // model change.
                Sentinel = child;
            });
            // Even though the sentinel is a single value, it raises the same hook and ChildCreated
            // notification as list children.
            OnAfterChildAdded(child);
            OnCollectionUpdate(SentinelCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceSentinel>.RemoveChild(ReferenceSentinel child)
        {
            // Unused except as the -1 index handed to OnAfterChildRemoved.
            int index = -1;
            OwnerESpace!.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Removing requires a sentinel to be present; the slot is then reset to default.
                Sentinel.MustBeSet();
                Sentinel = default;
            });
            // SentinelCollectionMetadata is used as if the slot were a collection, so listeners
            // handle it like any other child list.
            OnCollectionUpdate(SentinelCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, index);
        }

        void IParent<ReferenceSentinel>.OnChildUpdate(ReferenceSentinel child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Changes inside the sentinel are forwarded as ChildUpdated on the sentinel metadata.
            OnCollectionUpdate(SentinelCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceSentinel>.GetChildCollectionMetadata(ReferenceSentinel child)
        {
            return SentinelCollectionMetadata;
        }

        /// <summary>
        /// The single Sentinel value is wrapped with ToSSSequence so it can be returned through the
        /// collection-typed interface.
        /// </summary>
        ISSCollection<ReferenceSentinel> IParent<ReferenceSentinel>.GetChildCollection(ReferenceSentinel child)
        {
            return Sentinel.ToSSSequence();
        }

        #endregion

        #region IParent : ReferenceModelFolders

        // ******
        // * IParent - ReferenceModelFolder
        // ******

        void IParent<ReferenceModelFolder>.AddChild(ReferenceModelFolder child, bool isLazyLoading)
        {
            // Folder adds go to ReferenceFolders with ReferenceFoldersCollectionMetadata, in the
            // same initialize-then-add pattern.
            OwnerESpace!.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The Initialize result replaces the field so Add always targets the collection it
                // returns.
                ReferenceFolders = ReferenceFolders.Initialize(this, ReferenceFoldersCollectionMetadata);
                ReferenceFolders.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceFoldersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceModelFolder>.RemoveChild(ReferenceModelFolder child)
        {
            // Passed unchanged as -1 to the removal hook.
            int index = -1;
            OwnerESpace!.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Removes the folder inside the scope-cache change so cached scopes reflect the
                // removal.
                ReferenceFolders.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(ReferenceFoldersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, index);
        }

        void IParent<ReferenceModelFolder>.OnChildUpdate(ReferenceModelFolder child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Folder edits are reported as ChildUpdated on the folders collection, carrying the
            // original metadata and owner.
            OnCollectionUpdate(ReferenceFoldersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceModelFolder>.GetChildCollectionMetadata(ReferenceModelFolder child)
        {
            return ReferenceFoldersCollectionMetadata;
        }

        /// <summary>
        /// Returns the folders collection for any folder argument.
        /// </summary>
        ISSCollection<ReferenceModelFolder> IParent<ReferenceModelFolder>.GetChildCollection(ReferenceModelFolder child)
        {
            return ReferenceFolders;
        }
        #endregion

        #region IParent : ReferenceDatabaseViews

        // ******
        // * IParent - ReferenceDatabaseView
        // ******

        void IParent<ReferenceDatabaseView>.AddChild(ReferenceDatabaseView child, bool isLazyLoading)
        {
            // Database views follow the same add pattern, stored in ReferenceDatabaseViews.
            OwnerESpace!.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize is assigned back to the field before adding the first view.
                ReferenceDatabaseViews = ReferenceDatabaseViews.Initialize(this, ReferenceDatabaseViewsCollectionMetadata);
                ReferenceDatabaseViews.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceDatabaseViewsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceDatabaseView>.RemoveChild(ReferenceDatabaseView child)
        {
            // Remains -1; the view's old index is not computed.
            int index = -1;
            OwnerESpace!.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // The removal result is checked through AndCheckResult rather than ignored.
                ReferenceDatabaseViews.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(ReferenceDatabaseViewsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, index);
        }

        void IParent<ReferenceDatabaseView>.OnChildUpdate(ReferenceDatabaseView child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A view's change is forwarded as ChildUpdated on the database-views metadata.
            OnCollectionUpdate(ReferenceDatabaseViewsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceDatabaseView>.GetChildCollectionMetadata(ReferenceDatabaseView child)
        {
            return ReferenceDatabaseViewsCollectionMetadata;
        }

        /// <summary>
        /// The child is not used to choose the collection; all views share one list.
        /// </summary>
        ISSCollection<ReferenceDatabaseView> IParent<ReferenceDatabaseView>.GetChildCollection(ReferenceDatabaseView child)
        {
            return ReferenceDatabaseViews;
        }
        #endregion

        #region AbstractObject overrides

        /// <summary>
        /// Maps a child kind to the metadata of the collection that holds that kind, covering more
        /// kinds than the IParent implementations here, such as processes, web flows, actions,
        /// entities, structures, roles and images.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Each check compares against the singleton Instance of a kind type; the first match
            // returns, so the order only matters if two kinds could be equal.
            if (kind == AbstractObjectKind<ReferenceProcess.Kind>.Instance)
            {
                return ReferenceProcessesCollectionMetadata;
            }
            if (kind == AbstractObjectKind<ReferenceWebFlow.Kind>.Instance)
            {
                return ReferenceWebFlowsCollectionMetadata;
            }
            // New-runtime web flows get their own metadata, separate from the classic web flows
            // checked just before.
            if (kind == AbstractObjectKind<ServiceStudio.Model.NewRuntime.ReferenceWebFlow.Kind>.Instance)
            {
                return ReferenceNRWebFlowsCollectionMetadata;
            }
            // Server actions, service API methods and client actions are distinct kinds with three
            // separate collections.
            if (kind == AbstractReferenceServerActionKind<ReferenceAction.Kind>.Instance)
            {
                return ReferenceActionsCollectionMetadata;
            }
            if (kind == AbstractActionSignatureKind<ReferenceServiceAPIMethod.Kind>.Instance)
            {
                return ReferenceServiceAPIMethodsCollectionMetadata;
            }
            if (kind == AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance)
            {
                return ReferenceClientActionsCollectionMetadata;
            }
            if (kind == AbstractEntityKind<ReferenceEntity.Kind>.Instance)
            {
                return ReferenceEntitiesCollectionMetadata;
            }
            if (kind == AbstractStructureKind<ReferenceStructure.Kind>.Instance)
            {
                return ReferenceStructuresCollectionMetadata;
            }
            if (kind == AbstractRoleKind<ReferenceRole.Kind>.Instance)
            {
                return ReferenceRolesCollectionMetadata;
            }
            if (kind == AbstractImageKind<ReferenceImage.Kind>.Instance)
            {
                return ReferenceImagesCollectionMetadata;
            }
            if (kind == AbstractObjectKind<ReferenceExtensionContent.Kind>.Instance)
            {
                return ReferenceExtensionContentCollectionMetadata;
            }
            // Classic themes map to ReferenceThemesCollectionMetadata and new-runtime themes to
            // NRReferenceThemesCollectionMetadata, matching the two IParent theme implementations.
            if (kind == AbstractThemeKind<ReferenceTheme.Kind>.Instance)
            {
                return ReferenceThemesCollectionMetadata;
            }
            if (kind == ServiceStudio.Model.NewRuntime.AbstractThemeKind<ServiceStudio.Model.NewRuntime.ReferenceTheme.Kind>.Instance)
            {
                return NRReferenceThemesCollectionMetadata;
            }
            if (kind == AbstractScriptKind<ReferenceScript.Kind>.Instance)
            {
                return ReferenceScriptsCollectionMetadata;
            }
            if (kind == AbstractResourceKind<ReferenceResource.Kind>.Instance)
            {
                return ReferenceResourcesCollectionMetadata;
            }
            // The sentinel kind maps to SentinelCollectionMetadata even though the sentinel is
            // held as a single value.
            if (kind == AbstractObjectKind<ReferenceSentinel.Kind>.Instance)
            {
                return SentinelCollectionMetadata;
            }
            if (kind == AbstractModelFolderKind<ReferenceModelFolder.Kind>.Instance)
            {
                return ReferenceFoldersCollectionMetadata;
            }
            if (kind == AbstractDatabaseViewKind<ReferenceDatabaseView.Kind>.Instance)
            {
                return ReferenceDatabaseViewsCollectionMetadata;
            }
            // Any kind not listed falls back to the base implementation.
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Defaults

        /// <summary>
        /// Used when no reference kind is set; Dependent is the default.
        /// </summary>
        public Enums::ReferenceKind ReferenceKindDefaultValue
        {
            get { return Enums::ReferenceKind.Dependent; }
        }

        public JQueryVersion JQueryVersionDefaultValue
        {
            // The jQuery version defaults to version 1 (1.4.2) when not set.
            get { return JQueryVersion.JQuery142; }
        }

        /// <summary>
        /// Both segmentation defaults are None, so an unset eSpace type or reference type is
        /// treated as unsegmented.
        /// </summary>
        public Enums::SegmentationKind EspaceTypeDefaultValue
        {
            get { return Enums::SegmentationKind.None; }
        }

        public Enums::SegmentationKind ReferenceTypeDefaultValue
        {
            get { return Enums::SegmentationKind.None; }
        }

        /// <summary>
        /// When the creating tool is not recorded, Unknown is the fallback.
        /// </summary>
        public BridaNia.Model.Implementation.Enumerations.CreatedByTool CreatedByToolDefaultValue
        {
            get { return BridaNia.Model.Implementation.Enumerations.CreatedByTool.Unknown;}
        }
        #endregion
    }
}
