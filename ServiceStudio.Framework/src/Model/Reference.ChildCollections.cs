/*
 * Keeps a Reference's child slots and describes them to generic model code. It has four parts:
 * typed fields with property wrappers, a lookup from a requested element type to the collection
 * metadata that can hold it directly, the ordered list of all child collections, and a
 * per-collection check of which object kind may be inserted. Sixteen slots are collections that
 * start from Collections.EmptyCollection, and two, the extension content and the sentinel, are
 * single objects that start null. Every private setter calls Operations.CreateChangeField before
 * it overwrites the field. A new slot shows up in the type lookup, in ChildCollections and in
 * AcceptsKindInCollection only if it is added to each of them by hand.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;

    using BridaNia.RuntimeCommon;

    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Model.NewRuntime;

    public sealed partial class Reference : AbstractObject, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectWithDescription, IObjectWithExtendedActions, IObjectWithChangeTracking, IObjectWithCustomizableIcon, IObjectWithTopLevelJsModel, IObjectWithTopLevelJsController, IObjectWithClientEntities, IObjectWithClientVariables, IReferedInScope, IReferedByName, IObjectWithEntities, IObjectWithModelFolder, ITopLevelReferenceElementParent, IReferer
    {
        /// <summary>
        /// Each collection field starts from Collections.EmptyCollection of its element type, not
        /// from null. Readers of the public property therefore get an empty collection until the
        /// private setter assigns a real one.
        /// </summary>
        private ISSCollection<ReferenceProcess> _referenceProcesses = Collections.EmptyCollection<ReferenceProcess>();
        /// <summary>
        /// Holds the ReferenceWebFlow type found in this namespace. The field below holds the
        /// NewRuntime type of the same name, and the two are kept and reported as separate
        /// collections.
        /// </summary>
        private ISSCollection<ReferenceWebFlow> _referenceWebFlows = Collections.EmptyCollection<ReferenceWebFlow>();
        /// <summary>
        /// The element type is written with the NewRuntime prefix so that it does not resolve to
        /// the ReferenceWebFlow of the enclosing namespace used by the field above.
        /// </summary>
        private ISSCollection<NewRuntime.ReferenceWebFlow> _referenceNRWebFlows = Collections.EmptyCollection<NewRuntime.ReferenceWebFlow>();
        /// <summary>
        /// Reference actions, service API methods and client actions are three separate
        /// collections. Many branches of the type lookup below report them together as a trio.
        /// </summary>
        private ISSCollection<ReferenceAction> _referenceActions = Collections.EmptyCollection<ReferenceAction>();
        private ISSCollection<ReferenceServiceAPIMethod> _referenceServiceAPIMethods = Collections.EmptyCollection<ReferenceServiceAPIMethod>();
        private ISSCollection<ReferenceClientAction> _referenceClientActions = Collections.EmptyCollection<ReferenceClientAction>();
        /// <summary>
        /// The entities and structures collections are reported as a pair for most record and type
        /// related lookups below. Only entity-specific types select entities alone.
        /// </summary>
        private ISSCollection<ReferenceEntity> _referenceEntities = Collections.EmptyCollection<ReferenceEntity>();
        private ISSCollection<ReferenceStructure> _referenceStructures = Collections.EmptyCollection<ReferenceStructure>();
        private ISSCollection<ReferenceRole> _referenceRoles = Collections.EmptyCollection<ReferenceRole>();
        private ISSCollection<ReferenceImage> _referenceImages = Collections.EmptyCollection<ReferenceImage>();
        /// <summary>
        /// Single child, not a collection. It has no initializer, so it is null until a value is
        /// assigned through the ReferenceExtensionContent property.
        /// </summary>
        private ReferenceExtensionContent _referenceExtensionContent;
        /// <summary>
        /// Themes come in two collections, this one and the NewRuntime one below. Each of the two
        /// theme base types selects only its own collection in the type lookup.
        /// </summary>
        private ISSCollection<ReferenceTheme> _referenceThemes = Collections.EmptyCollection<ReferenceTheme>();
        /// <summary>
        /// Holds NewRuntime.ReferenceTheme elements. The NewRuntime.AbstractTheme branch of the
        /// type lookup reports only this collection.
        /// </summary>
        private ISSCollection<NewRuntime.ReferenceTheme> _nrReferenceThemes = Collections.EmptyCollection<NewRuntime.ReferenceTheme>();
        private ISSCollection<ReferenceScript> _referenceScripts = Collections.EmptyCollection<ReferenceScript>();
        private ISSCollection<ReferenceResource> _referenceResources = Collections.EmptyCollection<ReferenceResource>();
        /// <summary>
        /// Single child with no initializer, so it is null until set through the Sentinel property.
        /// Of all the interface lookups below, only IReferedByName reports its slot.
        /// </summary>
        private ReferenceSentinel _sentinel;
        /// <summary>
        /// Folder children are reported both in the broad element lists and in the short
        /// ITopLevelReferenceElementParent list.
        /// </summary>
        private ISSCollection<ReferenceModelFolder> _referenceFolders = Collections.EmptyCollection<ReferenceModelFolder>();
        private ISSCollection<ReferenceDatabaseView> _referenceDatabaseViews = Collections.EmptyCollection<ReferenceDatabaseView>();

        #region Collections

        /// <summary>
        /// Maps the generic argument, named Type here, to the metadata of every collection that can
        /// hold an element of exactly that type. The body is an iterator, so nothing runs until the
        /// result is enumerated. Each branch yields its list and stops at the first match. The
        /// debugger attribute makes stepping pass over this method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Every test compares with ==, which is exact type identity and not assignability. A
            // subclass or implementing type with no branch of its own matches nothing and reaches
            // the final call.
            if(typeof(Type) == typeof(AbstractActionSignature))
            {
                // Action signatures can sit in three collections: reference actions, service API
                // methods and client actions. Processes are not included here.
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // Only the entities collection is reported here. Structures are added only for the
            // broader record and type bases further down.
            if(typeof(Type) == typeof(AbstractEntity))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // Images live only in the images collection, so a single metadata entry is yielded.
            if(typeof(Type) == typeof(AbstractImage))
            {
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield break;
            }
            // Named records come from either entities or structures, so both metadata entries are
            // yielded in that order.
            if(typeof(Type) == typeof(AbstractNamedRecord))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Same entity and structure pair as the named record branch above.
            if(typeof(Type) == typeof(AbstractRecord))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // AbstractReferenceAction yields actions and client actions but leaves out service API
            // methods, unlike the AbstractActionSignature branch.
            if(typeof(Type) == typeof(AbstractReferenceAction))
            {
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // Resources have a single collection.
            if(typeof(Type) == typeof(AbstractResource))
            {
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield break;
            }
            // Roles have a single collection. IWatchable below also maps only to roles.
            if(typeof(Type) == typeof(AbstractRole))
            {
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield break;
            }
            // Scripts have a single collection.
            if(typeof(Type) == typeof(AbstractScript))
            {
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield break;
            }
            // Serializable types yield the entity and structure pair, the same as the other record
            // and type bases.
            if(typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Structures alone. The broader record bases above also include entities.
            if(typeof(Type) == typeof(AbstractStructure))
            {
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // This is the non-NewRuntime AbstractTheme, so only ReferenceThemes is reported. The
            // NewRuntime base has its own branch further down.
            if(typeof(Type) == typeof(AbstractTheme))
            {
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield break;
            }
            // AbstractType yields the same entity and structure pair as the record bases.
            if(typeof(Type) == typeof(AbstractType))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // URL-serializable types are again the entity and structure pair.
            if(typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // IAction maps to the same trio of action collections as AbstractActionSignature.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // Data sources come from entities and structures.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // This target interface yields the same three action collections as IAction.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // Same action trio.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
            {
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // Same action trio as the non-global execute target above.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // Four entries: processes first, then the three action collections. For example,
            // enumerating with IInputParametersProvider yields processes, actions, service API
            // methods and client actions, in that order.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // Only actions and client actions are yielded, the same pair as ITestableObject.
            // Service API methods are not included.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INonStubTestableAction))
            {
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // Yields seventeen entries, which is every slot in ChildCollections except the
            // sentinel. The same seventeen, in the same order, are yielded for several interfaces
            // below.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield return Reference.ReferenceExtensionContentCollectionMetadata;
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield return Reference.ReferenceFoldersCollectionMetadata;
                yield return Reference.ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // Only entities are reported for this interface.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithInheritedIsMultitenant))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // Both theme collections are yielded, the non-NewRuntime one first.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield break;
            }
            // The same seventeen entries as IObjectWithChangeTracking, again without the sentinel.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield return Reference.ReferenceExtensionContentCollectionMetadata;
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield return Reference.ReferenceFoldersCollectionMetadata;
                yield return Reference.ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // Processes alone.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IProcess))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield break;
            }
            // Record types are the entity and structure pair.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Yields thirteen entries. This is the only interface branch that includes the
            // sentinel. It leaves out both web flow collections, the extension content, folders
            // and database views.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield return Reference.SentinelCollectionMetadata;
                yield break;
            }
            // The seventeen-entry list, without the sentinel.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield return Reference.ReferenceExtensionContentCollectionMetadata;
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield return Reference.ReferenceFoldersCollectionMetadata;
                yield return Reference.ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // Screen flows come from the web flow collection and the NewRuntime web flow
            // collection.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IScreenFlow))
            {
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            // The seventeen-entry list again.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield return Reference.ReferenceExtensionContentCollectionMetadata;
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield return Reference.ReferenceFoldersCollectionMetadata;
                yield return Reference.ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // Same actions and client actions pair as INonStubTestableAction.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
            {
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // The seventeen-entry list again.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElement))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield return Reference.ReferenceExtensionContentCollectionMetadata;
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield return Reference.ReferenceFoldersCollectionMetadata;
                yield return Reference.ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // Only four collections are reported here: processes, both web flow collections and
            // folders.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield return Reference.ReferenceFoldersCollectionMetadata;
                yield break;
            }
            // The seventeen-entry list again, identical in order to the other broad lists.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield return Reference.ReferenceExtensionContentCollectionMetadata;
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield return Reference.ReferenceFoldersCollectionMetadata;
                yield return Reference.ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // IWatchable maps only to roles.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield break;
            }
            // The NewRuntime theme base maps only to NRReferenceThemes. This keeps the two theme
            // hierarchies apart in lookups.
            if(typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.AbstractTheme))
            {
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield break;
            }
            // From here on the branches handle concrete element classes, one collection each.
            // Exact matching means these classes do not inherit the answers of their base types
            // above.
            if(typeof(Type) == typeof(ReferenceAction))
            {
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield break;
            }
            // Client actions have their own concrete branch, separate from ReferenceAction.
            if(typeof(Type) == typeof(ReferenceClientAction))
            {
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // The concrete entity class maps only to entities, while the record bases above also
            // include structures.
            if(typeof(Type) == typeof(ReferenceEntity))
            {
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // Concrete image class, images collection only.
            if(typeof(Type) == typeof(ReferenceImage))
            {
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield break;
            }
            // Concrete resource class, resources collection only.
            if(typeof(Type) == typeof(ReferenceResource))
            {
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield break;
            }
            // Concrete structure class, structures collection only.
            if(typeof(Type) == typeof(ReferenceStructure))
            {
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // This ReferenceTheme is the one in this namespace, so only ReferenceThemes is
            // reported, not NRReferenceThemes.
            if(typeof(Type) == typeof(ReferenceTheme))
            {
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield break;
            }
            // This is the ReferenceWebFlow from this namespace. The NewRuntime web flow class has
            // no concrete branch here and goes to the final call.
            if(typeof(Type) == typeof(ReferenceWebFlow))
            {
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // Any type without a branch reaches this call once enumeration gets this far, and
            // afterwards the sequence ends without yielding anything.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Read access to the processes collection. The setter is private, so only this class can
        /// replace the collection instance.
        /// </summary>
        public ISSCollection<ReferenceProcess> ReferenceProcesses
        {
            get
            {
                return _referenceProcesses;
            }
            private set
            {
                // The cast to object makes this a reference comparison, so any overloaded equality
                // on the collection type is not used. Assigning the same instance again does
                // nothing and records nothing.
                if ((object)_referenceProcesses != value)
                {
                    // This call is made before the assignment, while the field still holds the old
                    // value. It receives the getter and setter pair for this field.
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceProcess>>(this, _referenceProcessesGetter, _referenceProcessesSetter);
                    _referenceProcesses = value;
                }
            }
        }

        /// <summary>
        /// Same private setter shape as ReferenceProcesses, using its own getter and setter pair.
        /// </summary>
        public ISSCollection<ReferenceWebFlow> ReferenceWebFlows
        {
            get
            {
                return _referenceWebFlows;
            }
            private set
            {
                // Reference comparison: replacing the collection with itself creates no change
                // record.
                if ((object)_referenceWebFlows != value)
                {
                    // The change record is made first and the field is written second. Swapping
                    // these two lines would record the state after the new value is already in
                    // place.
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceWebFlow>>(this, _referenceWebFlowsGetter, _referenceWebFlowsSetter);
                    _referenceWebFlows = value;
                }
            }
        }

        /// <summary>
        /// NewRuntime web flow collection. It is reported wherever the regular web flow collection
        /// is reported in the type lookup.
        /// </summary>
        public ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceWebFlow> ReferenceNRWebFlows
        {
            get
            {
                return _referenceNRWebFlows;
            }
            private set
            {
                // The identity check stops redundant change records when the same instance is set
                // again.
                if ((object)_referenceNRWebFlows != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceWebFlow>>(this, _referenceNRWebFlowsGetter, _referenceNRWebFlowsSetter);
                    _referenceNRWebFlows = value;
                }
            }
        }

        /// <summary>
        /// Reference actions collection. Its setter follows the same compare, record, then assign
        /// sequence.
        /// </summary>
        public ISSCollection<ReferenceAction> ReferenceActions
        {
            get
            {
                return _referenceActions;
            }
            private set
            {
                // Only a different instance passes this test.
                if ((object)_referenceActions != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceAction>>(this, _referenceActionsGetter, _referenceActionsSetter);
                    _referenceActions = value;
                }
            }
        }

        /// <summary>
        /// Service API methods collection. The type lookup reports it in the action trio, but not
        /// for AbstractReferenceAction or the testable interfaces.
        /// </summary>
        public ISSCollection<ReferenceServiceAPIMethod> ReferenceServiceAPIMethods
        {
            get
            {
                return _referenceServiceAPIMethods;
            }
            private set
            {
                // Same identity guard as the other collection setters.
                if ((object)_referenceServiceAPIMethods != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceServiceAPIMethod>>(this, _referenceServiceAPIMethodsGetter, _referenceServiceAPIMethodsSetter);
                    _referenceServiceAPIMethods = value;
                }
            }
        }

        /// <summary>
        /// Client actions collection. It appears in every action-related branch of the type lookup.
        /// </summary>
        public ISSCollection<ReferenceClientAction> ReferenceClientActions
        {
            get
            {
                return _referenceClientActions;
            }
            private set
            {
                // The guard compares references, so two collections with equal contents still
                // count as a change.
                if ((object)_referenceClientActions != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceClientAction>>(this, _referenceClientActionsGetter, _referenceClientActionsSetter);
                    _referenceClientActions = value;
                }
            }
        }

        /// <summary>
        /// Entities collection. It is the most widely reported slot in the type lookup, including
        /// the multitenant interface branch.
        /// </summary>
        public ISSCollection<ReferenceEntity> ReferenceEntities
        {
            get
            {
                return _referenceEntities;
            }
            private set
            {
                // Same instance means no change record and no write.
                if ((object)_referenceEntities != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceEntity>>(this, _referenceEntitiesGetter, _referenceEntitiesSetter);
                    _referenceEntities = value;
                }
            }
        }

        /// <summary>
        /// Structures collection. It pairs with entities in the record and type branches.
        /// </summary>
        public ISSCollection<ReferenceStructure> ReferenceStructures
        {
            get
            {
                return _referenceStructures;
            }
            private set
            {
                // Same identity guard.
                if ((object)_referenceStructures != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceStructure>>(this, _referenceStructuresGetter, _referenceStructuresSetter);
                    _referenceStructures = value;
                }
            }
        }

        /// <summary>
        /// Roles collection. It is reported for AbstractRole, IWatchable and the broad interface
        /// lists.
        /// </summary>
        public ISSCollection<ReferenceRole> ReferenceRoles
        {
            get
            {
                return _referenceRoles;
            }
            private set
            {
                // Same identity guard.
                if ((object)_referenceRoles != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceRole>>(this, _referenceRolesGetter, _referenceRolesSetter);
                    _referenceRoles = value;
                }
            }
        }

        /// <summary>
        /// Images collection.
        /// </summary>
        public ISSCollection<ReferenceImage> ReferenceImages
        {
            get
            {
                return _referenceImages;
            }
            private set
            {
                // Same identity guard.
                if ((object)_referenceImages != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceImage>>(this, _referenceImagesGetter, _referenceImagesSetter);
                    _referenceImages = value;
                }
            }
        }

        /// <summary>
        /// Single-object slot, unlike the collection properties. It reads as null until assigned,
        /// so callers must handle a missing extension content.
        /// </summary>
        public ReferenceExtensionContent ReferenceExtensionContent
        {
            get
            {
                return _referenceExtensionContent;
            }
            private set
            {
                // Setting null when the field is already null makes no change, and setting null
                // over an object records the change like any other value.
                if ((object)_referenceExtensionContent != value)
                {
                    Operations.CreateChangeField<Reference, ReferenceExtensionContent>(this, _referenceExtensionContentGetter, _referenceExtensionContentSetter);
                    _referenceExtensionContent = value;
                }
            }
        }

        /// <summary>
        /// Non-NewRuntime themes.
        /// </summary>
        public ISSCollection<ReferenceTheme> ReferenceThemes
        {
            get
            {
                return _referenceThemes;
            }
            private set
            {
                // Same identity guard.
                if ((object)_referenceThemes != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceTheme>>(this, _referenceThemesGetter, _referenceThemesSetter);
                    _referenceThemes = value;
                }
            }
        }

        /// <summary>
        /// NewRuntime themes, backed by _nrReferenceThemes. This field name does not follow the
        /// _reference prefix used by the others.
        /// </summary>
        public ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceTheme> NRReferenceThemes
        {
            get
            {
                return _nrReferenceThemes;
            }
            private set
            {
                // Same identity guard.
                if ((object)_nrReferenceThemes != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceTheme>>(this, _nrReferenceThemesGetter, _nrReferenceThemesSetter);
                    _nrReferenceThemes = value;
                }
            }
        }

        /// <summary>
        /// Scripts collection.
        /// </summary>
        public ISSCollection<ReferenceScript> ReferenceScripts
        {
            get
            {
                return _referenceScripts;
            }
            private set
            {
                // Same identity guard.
                if ((object)_referenceScripts != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceScript>>(this, _referenceScriptsGetter, _referenceScriptsSetter);
                    _referenceScripts = value;
                }
            }
        }

        /// <summary>
        /// Resources collection.
        /// </summary>
        public ISSCollection<ReferenceResource> ReferenceResources
        {
            get
            {
                return _referenceResources;
            }
            private set
            {
                // Same identity guard.
                if ((object)_referenceResources != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceResource>>(this, _referenceResourcesGetter, _referenceResourcesSetter);
                    _referenceResources = value;
                }
            }
        }

        /// <summary>
        /// Single-object slot that is null until assigned. Of the interface lookups, only
        /// IReferedByName includes it.
        /// </summary>
        public ReferenceSentinel Sentinel
        {
            get
            {
                return _sentinel;
            }
            private set
            {
                // The same null-aware reference comparison as the extension content setter.
                if ((object)_sentinel != value)
                {
                    Operations.CreateChangeField<Reference, ReferenceSentinel>(this, _sentinelGetter, _sentinelSetter);
                    _sentinel = value;
                }
            }
        }

        /// <summary>
        /// Folders collection. It is also reported for ITopLevelReferenceElementParent.
        /// </summary>
        public ISSCollection<ReferenceModelFolder> ReferenceFolders
        {
            get
            {
                return _referenceFolders;
            }
            private set
            {
                // Same identity guard.
                if ((object)_referenceFolders != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceModelFolder>>(this, _referenceFoldersGetter, _referenceFoldersSetter);
                    _referenceFolders = value;
                }
            }
        }

        /// <summary>
        /// Database views collection. It is the last slot both in field order and in the
        /// enumeration below.
        /// </summary>
        public ISSCollection<ReferenceDatabaseView> ReferenceDatabaseViews
        {
            get
            {
                return _referenceDatabaseViews;
            }
            private set
            {
                // Same identity guard, and the change record precedes the assignment.
                if ((object)_referenceDatabaseViews != value)
                {
                    Operations.CreateChangeField<Reference, ISSCollection<ReferenceDatabaseView>>(this, _referenceDatabaseViewsGetter, _referenceDatabaseViewsSetter);
                    _referenceDatabaseViews = value;
                }
            }
        }

        /// <summary>
        /// Yields all eighteen slots in field declaration order, with the two single-object slots,
        /// extension content and sentinel, in their field positions. This is an iterator, so each
        /// read of the property starts a fresh enumeration.
        /// </summary>
        public override sealed IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return Reference.ReferenceProcessesCollectionMetadata;
                yield return Reference.ReferenceWebFlowsCollectionMetadata;
                yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                yield return Reference.ReferenceActionsCollectionMetadata;
                yield return Reference.ReferenceServiceAPIMethodsCollectionMetadata;
                yield return Reference.ReferenceClientActionsCollectionMetadata;
                yield return Reference.ReferenceEntitiesCollectionMetadata;
                yield return Reference.ReferenceStructuresCollectionMetadata;
                yield return Reference.ReferenceRolesCollectionMetadata;
                yield return Reference.ReferenceImagesCollectionMetadata;
                yield return Reference.ReferenceExtensionContentCollectionMetadata;
                yield return Reference.ReferenceThemesCollectionMetadata;
                yield return Reference.NRReferenceThemesCollectionMetadata;
                yield return Reference.ReferenceScriptsCollectionMetadata;
                yield return Reference.ReferenceResourcesCollectionMetadata;
                yield return Reference.SentinelCollectionMetadata;
                yield return Reference.ReferenceFoldersCollectionMetadata;
                yield return Reference.ReferenceDatabaseViewsCollectionMetadata;
            }
        }

        #endregion

        /// <summary>
        /// Answers whether an object of the given kind may be placed in the collection named by the
        /// index. Each listed index accepts exactly one kind, and the kind must also pass its own
        /// IsAllowedIn test against this reference.
        /// </summary>
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Every case yields its result directly, so only the collection matching the index is
            // checked.
            switch(collectionIndex)
            {
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceProcesses:
                    // The kind is compared by reference to the singleton Kind.Instance, and
                    // IsAllowedIn runs only when that comparison passes, because &&
                    // short-circuits.
                    return
                        childKind == ReferenceProcess.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // The web flow index accepts only the non-NewRuntime web flow kind. The NewRuntime
                // kind is rejected here even though both show up together in the lookups above.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebFlows:
                    return
                        childKind == ReferenceWebFlow.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // The NewRuntime web flow index accepts only its own kind.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceNRWebFlows:
                    return
                        childKind == ServiceStudio.Model.NewRuntime.ReferenceWebFlow.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // For example, a ReferenceClientAction kind checked against this index fails the
                // first comparison and returns false without calling IsAllowedIn, even though the
                // type lookup reports the two action collections together.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceActions:
                    return
                        childKind == ReferenceAction.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Only the service API method kind is accepted.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceServiceAPIMethods:
                    return
                        childKind == ReferenceServiceAPIMethod.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Only the client action kind is accepted.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceClientActions:
                    return
                        childKind == ReferenceClientAction.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Only the entity kind is accepted. A structure kind is rejected here even though
                // the two collections are paired in the type lookup.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceEntities:
                    return
                        childKind == ReferenceEntity.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Only the structure kind is accepted.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceStructures:
                    return
                        childKind == ReferenceStructure.Kind.Instance &&
                        childKind.IsAllowedIn(this);
                // Only the role kind is accepted.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceRoles:
                    return
                        childKind == ReferenceRole.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Only the image kind is accepted.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceImages:
                    return
                        childKind == ReferenceImage.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // The kind is written with its namespace because ReferenceExtensionContent is also
                // the name of a property of this class. This slot holds one object, not a
                // collection.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceExtensionContent:
                    return
                        childKind == ServiceStudio.Model.ReferenceExtensionContent.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Accepts only the non-NewRuntime theme kind.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceThemes:
                    return
                        childKind == ReferenceTheme.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Accepts only the NewRuntime theme kind.
                case BridaNia.Model.Implementation.CollectionIndex.NRReferenceThemes:
                    return
                        childKind == ServiceStudio.Model.NewRuntime.ReferenceTheme.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Only the script kind is accepted.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceScripts:
                    return
                        childKind == ReferenceScript.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Only the resource kind is accepted.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceResources:
                    return
                        childKind == ReferenceResource.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // The sentinel index accepts only the sentinel kind.
                case BridaNia.Model.Implementation.CollectionIndex.Sentinel:
                    return
                        childKind == ReferenceSentinel.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // The folders index accepts the ReferenceModelFolder kind, the element type of the
                // folders collection.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceFolders:
                    return
                        childKind == ReferenceModelFolder.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Only the database view kind is accepted.
                case BridaNia.Model.Implementation.CollectionIndex.ReferenceDatabaseViews:
                    return
                        childKind == ReferenceDatabaseView.Kind.Instance &&
                        childKind.IsAllowedIn(this);

                // Any index not listed above gets the base class answer.
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
    }
}
