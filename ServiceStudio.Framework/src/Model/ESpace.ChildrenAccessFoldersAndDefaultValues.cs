/*
 * Implements, for the module object, the explicit parent interface for eight child kinds, maps a
 * child kind to the collection metadata it belongs under, and supplies fixed default values for
 * module settings. Three kinds (previous screen, sentinel and configurations) live in single-value
 * slots; the other five live in lists that are created on first add. Every add and remove makes
 * its field change inside a lambda passed to OwnerESpace.DoModelChangeAffectingScopeCaches. It
 * then calls OnCollectionUpdate with the matching collection metadata and the matching
 * OnAfterChild hook. Adds run hook then notification, while removes run notification then hook.
 * Child updates are forwarded to OnCollectionUpdate as ChildUpdated under the metadata of the
 * collection that holds the child.
 */
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
    public sealed partial class ESpace :
        AbstractObject,
        BridaNia.Model.Applications.IModule,
        System.IDisposable,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
        ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
        ServiceStudio.Model.Interfaces.IReferer,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
        ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
        ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
        ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithEntities,
        ServiceStudio.Model.Interfaces.IParent<PreviousScreen>,
        ServiceStudio.Model.Interfaces.IParent<ESpaceSentinel>,
        ServiceStudio.Model.Interfaces.IParent<ScriptDependency>,
        ServiceStudio.Model.Interfaces.IParent<EspaceConfigurations>,
        ServiceStudio.Model.Interfaces.IParent<ModelFolder>,
        ServiceStudio.Model.Interfaces.IParent<AbstractReferenceableDatabaseView>,
        ServiceStudio.Model.Interfaces.IParent<InitialMetadata>,
        ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
    {
        // Places a previous screen into the single PreviousScreen slot. The assignment runs inside
        // OwnerESpace.DoModelChangeAffectingScopeCaches with the caller's isLazyLoading flag, so
        // loading and editing share this path. Only once the slot is filled are OnAfterChildAdded
        // and then OnCollectionUpdate with ChildCreated called, so both see the child already
        // attached.
        void ServiceStudio.Model.Interfaces.IParent<PreviousScreen>.AddChild(PreviousScreen child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // The slot holds at most one child. MustNotBeSet is called on the current
                    // value before it is overwritten, so adding a second previous screen without
                    // first removing the existing one is checked here instead of silently
                    // replacing it.
                    this.PreviousScreen.MustNotBeSet();
                    this.PreviousScreen = child;
                }
            );
            // Hook first, notification second; RemoveChild below uses the opposite order.
            OnAfterChildAdded(child);
            OnCollectionUpdate(PreviousScreenCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Clears the single PreviousScreen slot. Unlike AddChild, the change always passes false
        // as the lazy-loading flag to DoModelChangeAffectingScopeCaches.
        void ServiceStudio.Model.Interfaces.IParent<PreviousScreen>.RemoveChild(PreviousScreen child)
        {
            // A single slot has no position in a list, so -1 is what OnAfterChildRemoved receives
            // as the index.
            const int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // Mirror of the add check: MustBeSet is called before clearing, so removing
                    // when the slot is already null is checked instead of passing unnoticed.
                    this.PreviousScreen.MustBeSet();
                    this.PreviousScreen = null;
                }
            );
            // On removal the ChildDeleted notification comes before OnAfterChildRemoved, which is
            // the reverse of the add path.
            OnCollectionUpdate(PreviousScreenCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Reports a change inside the previous screen as a ChildUpdated event on its collection
        // metadata. The original change metadata, its owner and the ignoreChangeTracking flag are
        // passed through unchanged, and OnAfterChildUpdated runs after the notification.
        void ServiceStudio.Model.Interfaces.IParent<PreviousScreen>.OnChildUpdate(PreviousScreen child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(PreviousScreenCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        // All previous screens belong under the same collection metadata, so the result does not
        // depend on which child is passed.
        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<PreviousScreen>.GetChildCollectionMetadata(PreviousScreen child)
        {
            return PreviousScreenCollectionMetadata;
        }

        // Wraps the single slot with ToSSSequence so callers get a collection for this
        // single-value kind, as they do for the list-backed kinds.
        ServiceStudio.Model.ISSCollection<PreviousScreen> ServiceStudio.Model.Interfaces.IParent<PreviousScreen>.GetChildCollection(PreviousScreen child)
        {
            return this.PreviousScreen.ToSSSequence();
        }

        // Same single-slot pattern as the previous screen, applied to the Sentinel property and
        // SentinelCollectionMetadata, with the same hook-then-notify order.
        void ServiceStudio.Model.Interfaces.IParent<ESpaceSentinel>.AddChild(ESpaceSentinel child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // A second sentinel is caught by MustNotBeSet before the assignment can
                    // overwrite the first.
                    this.Sentinel.MustNotBeSet();
                    this.Sentinel = child;
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(SentinelCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Clears Sentinel with the lazy-loading flag fixed to false. The index reported to
        // OnAfterChildRemoved is -1 because a single slot has no position.
        void ServiceStudio.Model.Interfaces.IParent<ESpaceSentinel>.RemoveChild(ESpaceSentinel child)
        {
            const int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // Removing a sentinel that was never set is checked by MustBeSet before the
                    // null assignment.
                    this.Sentinel.MustBeSet();
                    this.Sentinel = null;
                }
            );
            OnCollectionUpdate(SentinelCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Forwards a change inside the sentinel as ChildUpdated under SentinelCollectionMetadata,
        // keeping the original change metadata and owner so listeners can see where the change
        // began.
        void ServiceStudio.Model.Interfaces.IParent<ESpaceSentinel>.OnChildUpdate(ESpaceSentinel child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SentinelCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ESpaceSentinel>.GetChildCollectionMetadata(ESpaceSentinel child)
        {
            return SentinelCollectionMetadata;
        }

        // Same ToSSSequence wrapping as the previous screen slot, giving a collection view over
        // the single Sentinel value.
        ServiceStudio.Model.ISSCollection<ESpaceSentinel> ServiceStudio.Model.Interfaces.IParent<ESpaceSentinel>.GetChildCollection(ESpaceSentinel child)
        {
            return this.Sentinel.ToSSSequence();
        }

        // Appends a script dependency to the ScriptDependencies list. Collections.Initialize is
        // called on every add and its result is written back to the field, binding the list to
        // this parent and to ScriptDependenciesCollectionMetadata. This lets the first dependency
        // added to a module whose field is not yet set up still succeed.
        void ServiceStudio.Model.Interfaces.IParent<ScriptDependency>.AddChild(ScriptDependency child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.ScriptDependencies = Collections.Initialize(this.ScriptDependencies, this, ScriptDependenciesCollectionMetadata);
                    // AndCheckResult is applied to the result of Add, so an add the list rejects
                    // is checked here instead of being ignored.
                    this.ScriptDependencies.Add(child).AndCheckResult();
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removal is by position. The index is taken with IndexOf before the lambda runs because
        // after RemoveAt the child is no longer in the list. For example, removing the second of
        // three dependencies yields 1, which RemoveAt uses and OnAfterChildRemoved receives.
        // AndCheckResult checks the lookup, so a child not in the list is meant to stop here
        // before anything changes.
        void ServiceStudio.Model.Interfaces.IParent<ScriptDependency>.RemoveChild(ScriptDependency child)
        {
            var indexInParent = this.ScriptDependencies.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.ScriptDependencies.RemoveAt(indexInParent);
                }
            );
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Forwards the dependency's change as ChildUpdated under
        // ScriptDependenciesCollectionMetadata, then runs OnAfterChildUpdated.
        void ServiceStudio.Model.Interfaces.IParent<ScriptDependency>.OnChildUpdate(ScriptDependency child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ScriptDependency>.GetChildCollectionMetadata(ScriptDependency child)
        {
            return ScriptDependenciesCollectionMetadata;
        }

        // Returns the list field itself, not a ToSSSequence wrapper as the single-slot kinds do.
        ServiceStudio.Model.ISSCollection<ScriptDependency> ServiceStudio.Model.Interfaces.IParent<ScriptDependency>.GetChildCollection(ScriptDependency child)
        {
            return this.ScriptDependencies;
        }

        // Single-slot pattern again, for the module's EspaceConfigurations object. MustNotBeSet is
        // called before assigning, so at most one configurations child is expected.
        void ServiceStudio.Model.Interfaces.IParent<EspaceConfigurations>.AddChild(EspaceConfigurations child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.EspaceConfigurations.MustNotBeSet();
                    this.EspaceConfigurations = child;
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(EspaceConfigurationsCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Clears the configurations slot with MustBeSet as the precondition. -1 is the reported
        // index, and the ChildDeleted notification precedes OnAfterChildRemoved.
        void ServiceStudio.Model.Interfaces.IParent<EspaceConfigurations>.RemoveChild(EspaceConfigurations child)
        {
            const int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.EspaceConfigurations.MustBeSet();
                    this.EspaceConfigurations = null;
                }
            );
            OnCollectionUpdate(EspaceConfigurationsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Forwards a configurations change as ChildUpdated under
        // EspaceConfigurationsCollectionMetadata with the original change details passed through.
        void ServiceStudio.Model.Interfaces.IParent<EspaceConfigurations>.OnChildUpdate(EspaceConfigurations child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(EspaceConfigurationsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<EspaceConfigurations>.GetChildCollectionMetadata(EspaceConfigurations child)
        {
            return EspaceConfigurationsCollectionMetadata;
        }

        // Wraps the single configurations value with ToSSSequence, as for the other single-slot
        // kinds.
        ServiceStudio.Model.ISSCollection<EspaceConfigurations> ServiceStudio.Model.Interfaces.IParent<EspaceConfigurations>.GetChildCollection(EspaceConfigurations child)
        {
            return this.EspaceConfigurations.ToSSSequence();
        }

        // Adds a folder to Folders. As with script dependencies, the list is set up through
        // Collections.Initialize on each add and bound to FoldersCollectionMetadata.
        void ServiceStudio.Model.Interfaces.IParent<ModelFolder>.AddChild(ModelFolder child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.Folders = Collections.Initialize(this.Folders, this, FoldersCollectionMetadata);
                    // The add result goes through AndCheckResult so a rejected folder is checked
                    // here.
                    this.Folders.Add(child).AndCheckResult();
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(FoldersCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Folders are removed by value with Remove, whose result goes through AndCheckResult. No
        // position is looked up, so OnAfterChildRemoved receives -1 here, unlike the IndexOf-based
        // removals used for script dependencies and both metadata kinds.
        void ServiceStudio.Model.Interfaces.IParent<ModelFolder>.RemoveChild(ModelFolder child)
        {
            const int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.Folders.Remove(child).AndCheckResult();
                }
            );
            OnCollectionUpdate(FoldersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Forwards a folder change as ChildUpdated under FoldersCollectionMetadata, then calls
        // OnAfterChildUpdated.
        void ServiceStudio.Model.Interfaces.IParent<ModelFolder>.OnChildUpdate(ModelFolder child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(FoldersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ModelFolder>.GetChildCollectionMetadata(ModelFolder child)
        {
            return FoldersCollectionMetadata;
        }

        // Returns the Folders list field directly.
        ServiceStudio.Model.ISSCollection<ModelFolder> ServiceStudio.Model.Interfaces.IParent<ModelFolder>.GetChildCollection(ModelFolder child)
        {
            return this.Folders;
        }

        // Database views follow the folder pattern: the list is set up with Collections.Initialize
        // against DatabaseViewsCollectionMetadata on each add, then the add result is checked.
        void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceableDatabaseView>.AddChild(AbstractReferenceableDatabaseView child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.DatabaseViews = Collections.Initialize(this.DatabaseViews, this, DatabaseViewsCollectionMetadata);
                    this.DatabaseViews.Add(child).AndCheckResult();
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(DatabaseViewsCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removal is by value through Remove with AndCheckResult, so -1 is the index passed to
        // OnAfterChildRemoved, as for folders.
        void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceableDatabaseView>.RemoveChild(AbstractReferenceableDatabaseView child)
        {
            const int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.DatabaseViews.Remove(child).AndCheckResult();
                }
            );
            OnCollectionUpdate(DatabaseViewsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Forwards a database view change as ChildUpdated under DatabaseViewsCollectionMetadata.
        void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceableDatabaseView>.OnChildUpdate(AbstractReferenceableDatabaseView child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(DatabaseViewsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractReferenceableDatabaseView>.GetChildCollectionMetadata(AbstractReferenceableDatabaseView child)
        {
            return DatabaseViewsCollectionMetadata;
        }

        // Returns the DatabaseViews list field directly.
        ServiceStudio.Model.ISSCollection<AbstractReferenceableDatabaseView> ServiceStudio.Model.Interfaces.IParent<AbstractReferenceableDatabaseView>.GetChildCollection(AbstractReferenceableDatabaseView child)
        {
            return this.DatabaseViews;
        }

        // Initial metadata follows the script dependency pattern: the list is set up through
        // Collections.Initialize with InitialMetadataCollectionMetadata on each add, and the add
        // result is checked.
        void ServiceStudio.Model.Interfaces.IParent<InitialMetadata>.AddChild(InitialMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.InitialMetadata = Collections.Initialize(this.InitialMetadata, this, InitialMetadataCollectionMetadata);
                    this.InitialMetadata.Add(child).AndCheckResult();
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(InitialMetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void ServiceStudio.Model.Interfaces.IParent<InitialMetadata>.RemoveChild(InitialMetadata child)
        {
            // The position is read before the removal lambda so the real index reaches
            // OnAfterChildRemoved. For example, with entries [a, b], removing b gives 1, and
            // RemoveAt(1) leaves [a].
            var indexInParent = this.InitialMetadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.InitialMetadata.RemoveAt(indexInParent);
                }
            );
            OnCollectionUpdate(InitialMetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Forwards an initial metadata change as ChildUpdated under
        // InitialMetadataCollectionMetadata.
        void ServiceStudio.Model.Interfaces.IParent<InitialMetadata>.OnChildUpdate(InitialMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InitialMetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<InitialMetadata>.GetChildCollectionMetadata(InitialMetadata child)
        {
            return InitialMetadataCollectionMetadata;
        }

        ServiceStudio.Model.ISSCollection<InitialMetadata> ServiceStudio.Model.Interfaces.IParent<InitialMetadata>.GetChildCollection(InitialMetadata child)
        {
            return this.InitialMetadata;
        }

        // Holds general metadata children in the Metadata list, set up through
        // Collections.Initialize with MetadataCollectionMetadata, with the add result checked.
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
                    this.Metadata.Add(child).AndCheckResult();
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // Index-based removal as for initial metadata: IndexOf runs first and is checked, then
            // RemoveAt uses that position, and the same number is reported to OnAfterChildRemoved.
            var indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.Metadata.RemoveAt(indexInParent);
                }
            );
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Forwards a metadata change as ChildUpdated under MetadataCollectionMetadata, passing
        // ignoreChangeTracking through unchanged.
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ServiceStudio.Model.ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }

        // Chooses which of the module's collections a child of the given kind belongs under. Each
        // branch is a type test on the kind object, tried from top to bottom, and the first match
        // returns. Kinds that match none go to the base class. For the eight kinds handled above,
        // the results must agree with their GetChildCollectionMetadata implementations: a
        // ModelFolder kind maps to FoldersCollectionMetadata, the same value IParent<ModelFolder>
        // returns.
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is Model.JavaScript.Kind)
            {
                return JavaScriptCollectionMetadata;
            }
            else if (kind is InvisibleWebStyleSheet.Kind)
            {
                // The invisible style sheet kind maps to InvisibleStyleSheetCollectionMetadata,
                // whose name differs from the kind's type name.
                return InvisibleStyleSheetCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Flows.Process.Kind)
            {
                return ProcessesCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Flows.WebFlow.Kind)
            {
                return WebFlowsCollectionMetadata;
            }
            else if (kind is global::ServiceStudio.Model.NRFlows.WebFlow.Kind)
            {
                // Two different WebFlow types live in separate namespaces, and each Kind maps to
                // its own collection. The fully qualified name in each test decides which
                // collection a web flow lands in.
                return NRWebFlowsCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Flows.SMSFlow.Kind)
            {
                return SMSFlowsCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Flows.UserAction.Kind)
            {
                return UserActionsCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Flows.ServiceAPIMethod.Kind)
            {
                return ServiceAPIMethodsCollectionMetadata;
            }
            else if (kind is global::ServiceStudio.Model.NRFlows.ClientActionFlow.Kind)
            {
                return ClientActionFlowsCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Flows.AbstractSystemServerActionKind)
            {
                // This test uses an abstract kind type, so every kind derived from it matches
                // because an is test accepts subclasses. This sends a whole family of system
                // server actions to one collection.
                return SystemActionsCollectionMetadata;
            }
            else if (kind is global::ServiceStudio.Model.NRFlows.AbstractSystemClientActionKind)
            {
                // Likewise for client actions: any kind derived from
                // AbstractSystemClientActionKind matches here.
                return SystemClientActionsCollectionMetadata;
            }
            else if (kind is Model.WebService.Kind)
            {
                return WebServicesCollectionMetadata;
            }
            else if (kind is Model.WebReference.Kind)
            {
                return WebReferencesCollectionMetadata;
            }
            else if (kind is Model.Entity.Kind)
            {
                return EntitiesCollectionMetadata;
            }
            else if (kind is Model.Structure.Kind)
            {
                return StructuresCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Variables.ClientVariable.Kind)
            {
                return ClientVariablesCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Variables.SessionVariable.Kind)
            {
                return SessionVariablesCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Variables.SiteProperty.Kind)
            {
                return SitePropertiesCollectionMetadata;
            }
            else if (kind is Model.Timer.Kind)
            {
                return TimersCollectionMetadata;
            }
            else if (kind is Model.Role.Kind)
            {
                return RolesCollectionMetadata;
            }
            else if (kind is Model.SystemRole.Kind)
            {
                return SystemRolesCollectionMetadata;
            }
            else if (kind is Model.UserException.Kind)
            {
                return UserExceptionsCollectionMetadata;
            }
            else if (kind is Model.RoleException.Kind)
            {
                return RoleExceptionsCollectionMetadata;
            }
            else if (kind is Model.Image.Kind)
            {
                return ImagesCollectionMetadata;
            }
            else if (kind is Model.Locale.Kind)
            {
                return LocalesCollectionMetadata;
            }
            else if (kind is Model.Resource.Kind)
            {
                return ResourcesCollectionMetadata;
            }
            else if (kind is Model.Script.Kind)
            {
                return ScriptsCollectionMetadata;
            }
            else if (kind is Model.Reference.Kind)
            {
                return ReferencesCollectionMetadata;
            }
            else if (kind is Model.AnonymousStructure.Kind)
            {
                return AnonymousStructuresCollectionMetadata;
            }
            else if (kind is Model.ListType.Kind)
            {
                return ListTypesCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.Flows.EntityDiagram.Kind)
            {
                return EntityDiagramsCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.ScriptFlows.UserScriptAction.Kind)
            {
                return UserScriptActionsCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.BuiltinScriptAction.Kind)
            {
                return BuiltinScriptActionsCollectionMetadata;
            }
            else if (kind is Model.MetaEntity.Kind)
            {
                return MetaEntitiesCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.ScriptFlows.Tutorial.Kind)
            {
                return TutorialsCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.ScriptFlows.TutorialBlock.Kind)
            {
                return TutorialBlocksCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.ScriptFlows.ContextualTutorial.Kind)
            {
                return ContextualTutorialsCollectionMetadata;
            }
            else if (kind is Model.Theme.Kind)
            {
                return ThemesCollectionMetadata;
            }
            else if (kind is NewRuntime.Theme.Kind)
            {
                // Two Theme kinds from different namespaces map to separate theme collections; the
                // namespace in the test selects which.
                return NRThemesCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.TestFlows.TestCase.Kind)
            {
                return TestCasesCollectionMetadata;
            }
            else if (kind is Model.TestCaseFolder.Kind)
            {
                return TestCaseFoldersCollectionMetadata;
            }
            else if (kind is ServiceStudio.Model.TestFlows.TestStub.Kind)
            {
                return TestStubsCollectionMetadata;
            }
            else if (kind is CustomClient.Kind)
            {
                return CustomClientsCollectionMetadata;
            }
            else if (kind is CustomService.Kind)
            {
                return CustomServicesCollectionMetadata;
            }
            else if (kind is Model.PreviousScreen.Kind)
            {
                // From here down are the kinds that this class holds through its explicit IParent
                // implementations, each returning the same metadata its GetChildCollectionMetadata
                // returns.
                return PreviousScreenCollectionMetadata;
            }
            else if (kind is Model.ESpaceSentinel.Kind)
            {
                return SentinelCollectionMetadata;
            }
            else if (kind is ScriptDependency.Kind)
            {
                return ScriptDependenciesCollectionMetadata;
            }
            else if (kind is Model.EspaceConfigurations.Kind)
            {
                return EspaceConfigurationsCollectionMetadata;
            }
            else if (kind is ModelFolder.Kind)
            {
                return FoldersCollectionMetadata;
            }
            else if (kind is AbstractReferenceableDatabaseViewKind)
            {
                // Abstract kind test: any kind derived from AbstractReferenceableDatabaseViewKind
                // maps to the database views collection.
                return DatabaseViewsCollectionMetadata;
            }
            else if (kind is Model.InitialMetadata.Kind)
            {
                // InitialMetadata.Kind is tested before the abstract AbstractMetadataKind. If the
                // abstract test were moved above it, any initial metadata kind that also derives
                // from AbstractMetadataKind would be sent to the general metadata collection.
                return InitialMetadataCollectionMetadata;
            }
            else if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            else
            {
                // Unmatched kinds go to the base implementation. A null kind also ends here, since
                // an is test on null is always false.
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
        // Fixed defaults for module settings. Each getter returns the same constant on every read
        // and depends on no module state. The database type starts as Undefined.
        public global::BridaNia.MetaModel.Enumerations.DBMSType DBMSDefaultValue => BridaNia.MetaModel.Enumerations.DBMSType.Undefined;
        public global::BridaNia.RuntimeCommon.JQueryVersion JQueryVersionDefaultValue => BridaNia.RuntimeCommon.JQueryVersion.jQuery20;
        public global::BridaNia.Model.Implementation.Enumerations.TransitionType DefaultTransitionDefaultValue => BridaNia.Model.Implementation.Enumerations.TransitionType.Slide;
        // Default messages for the built-in input validators, one per validated value type. Each
        // is a fixed literal returned on every read.
        public string MandatoryValidatorMsgDefaultValue => "Required field!";
        public string IntegerValidatorMsgDefaultValue => "Integer expected!";
        public string DecimalValidatorMsgDefaultValue => "Decimal expected!";
        public string CurrencyValidatorMsgDefaultValue => "Currency expected!";
        public string DateValidatorMsgDefaultValue => "Date expected!";
        public string TimeValidatorMsgDefaultValue => "Time expected!";
        public string DateTimeValidatorMsgDefaultValue => "DateTime expected!";
        public string TextValidatorMsgDefaultValue => "Text expected!";
        public string PhoneNumberValidatorMsgDefaultValue => "Phone Number expected!";
        public string NumericPasswordValidatorMsgDefaultValue => "Numeric Password expected!";
        public string EmailValidatorMsgDefaultValue => "Email expected!";
        // Default messages shown around application upgrades. The failure-on-resources text is
        // identical to the general failure text. The data model failure text adds the note that
        // reinstalling loses local data, and the data-loss variant of the upgrade-required text
        // adds a warning about unsaved data.
        public string UpgradeCompleteMsgDefaultValue => "Your application has been updated to the latest version.";
        public string UpgradeFailedMsgDefaultValue => "An error occurred while trying to update the app. If you want to retry the update, restart the app.";
        public string UpgradeFailedOnResourcesMsgDefaultValue => "An error occurred while trying to update the app. If you want to retry the update, restart the app.";
        public string UpgradeFailedOnDataModelMsgDefaultValue => "An error occurred while trying to update the app. If you want to retry the update, restart the app. If the problem persists you can reinstall, but all local data will be lost.";
        public string UpgradeRequiredMsgDefaultValue => "Your application needs to be updated. Tap here to update.";
        public string UpgradeRequiredDataLossMsgDefaultValue => "Your application needs to be updated. Unsaved data will be lost. Tap here to update.";
        // SMS defaults for encoding, SIM slot and delivery report, returned as fixed enum values.
        public global::BridaNia.Model.Implementation.Enumerations.SMSEncoding DefaultSMSEncodingDefaultValue => BridaNia.Model.Implementation.Enumerations.SMSEncoding.Standard;
        public global::BridaNia.Model.Implementation.Enumerations.SMSSlot DefaultSMSSlotDefaultValue => BridaNia.Model.Implementation.Enumerations.SMSSlot.Slot1_or_SIM1;
        public global::BridaNia.Model.Implementation.Enumerations.SMSDeliveryReport DefaultDeliveryReportDefaultValue => BridaNia.Model.Implementation.Enumerations.SMSDeliveryReport.Off;
        // Cookies default to on. Like the two rendering and tool defaults below, this is a plain
        // constant with no dependency on module state.
        public bool UseCookiesDefaultValue => true;
        public global::BridaNia.Model.Implementation.Enumerations.WebScreenRenderingMode WebScreenRenderingModeDefaultValue => BridaNia.Model.Implementation.Enumerations.WebScreenRenderingMode.AsynchronousRendering;
        // New modules default to the Classic created-by-tool value unless something sets it
        // otherwise.
        public global::BridaNia.Model.Implementation.Enumerations.CreatedByTool CreatedByToolDefaultValue => BridaNia.Model.Implementation.Enumerations.CreatedByTool.Classic;
    }
}
