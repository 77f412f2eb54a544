/*
 * Maps a requested element type to the child collections of a Reference that may hold elements of
 * that type, as a lazily produced sequence of collection metadata. One iterator method compares
 * its generic argument by exact type identity against a fixed list of model classes and
 * interfaces. The branch that matches yields its collections in a set order and then stops. A type
 * that matches no branch is handed to a shared check on AbstractObject, and the sequence then ends
 * with no elements. Apart from the metadata members it yields and that final call, the method
 * reads or writes no state.
 */
namespace ServiceStudio.Model {

    public sealed partial class Reference : AbstractObject, BridaNia.Model.IReference, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithExtendedActions, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer {
        // The generic parameter is named Type, so inside this body typeof(Type) is the requested
        // type argument and not System.Type. The body uses yield, so calling the method only
        // builds an iterator. The comparisons and the final check run when a caller enumerates the
        // result, and they run again on each fresh enumeration. DebuggerNonUserCode makes
        // debuggers treat the body as non-user code, so stepping passes over it. The override is
        // sealed, as is the class.
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Each test is exact equality of Type objects, not an assignability check. A class
            // derived from a listed class, or a type that implements a listed interface without
            // being that interface, does not enter that branch. For example, a subclass of
            // AbstractActionSignature that is not itself named here falls through every test to
            // the final check. No type is tested twice, so at most one branch matches, and the
            // order of the tests does not change any result.
            if (typeof(Type) == typeof(AbstractActionSignature)) {
                // The order of these yields is the order a caller enumerates. It matters to any
                // caller that stops at the first hit. These eight collections match the IAction
                // branch further down, in the same order.
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                // The yield break ends the sequence at this point. Without it, control would run
                // on through the remaining tests, none of which can match. It would then reach the
                // final check at the bottom even though a match was already found. Every branch
                // ends this way for the same reason.
                yield break;
            }
            // This branch yields only the processes collection. The same single result comes back
            // for AbstractProcessAction, IProcess and Variables.SyntheticInputParameter.
            if (typeof(Type) == typeof(AbstractActivityElementAction)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield break;
            }
            // Attribute-, record- and type-like requests return entities first and then
            // structures. The branches for AbstractNamedRecord, AbstractRecord,
            // AbstractSerializableType, AbstractType, AbstractURLSerializableType, IDataSource and
            // IRecordType use this same pair.
            if (typeof(Type) == typeof(AbstractAttribute)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // The database type classes map only to the entities collection. None of them reaches
            // structures or any flow collection.
            if (typeof(Type) == typeof(AbstractConstantDBType)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractDatabaseType)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // AbstractElementActionSignature yields entities, processes and roles.
            // IReferenceableElement yields the same three in the same order. The broader
            // AbstractActionSignature branch adds actions, service API methods, client actions and
            // both flow collections.
            if (typeof(Type) == typeof(AbstractElementActionSignature)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // Entity, entity attribute, entity index and entity index attribute requests all
            // resolve to the entities collection alone.
            if (typeof(Type) == typeof(AbstractEntity)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityAttribute)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityIndex)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityIndexAttribute)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // AbstractImage resolves to the images collection, as ReferenceImage does further
            // down. The separately named WebWidgets.ReferenceImage resolves to the web flows
            // collection instead, because it is a different type.
            if (typeof(Type) == typeof(AbstractImage)) {
                yield return ReferenceImagesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractNamedRecord)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // AbstractNode yields only entities. This matches every Nodes-qualified class near the
            // end of the method.
            if (typeof(Type) == typeof(AbstractNode)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractProcessAction)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractRecord)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // AbstractReferenceAction yields actions and then client actions. It leaves out the
            // service API methods collection, which AbstractActionSignature and IAction do
            // include. INonStubTestableAction and Variables.ReferenceGenericOutputParameter return
            // this same pair.
            if (typeof(Type) == typeof(AbstractReferenceAction)) {
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // The abstract web block resolves to both flow collections, web flows first. The
            // concrete ReferenceWebBlock resolves to web flows only.
            // ServiceStudio.Model.NewRuntime.ReferenceWebBlock resolves to the NR web flows
            // collection only.
            if (typeof(Type) == typeof(AbstractReferenceWebBlock)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            // Resources, roles and scripts each map one-to-one onto their own collection.
            if (typeof(Type) == typeof(AbstractResource)) {
                yield return ReferenceResourcesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractRole)) {
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractScript)) {
                yield return ReferenceScriptsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractSerializableType)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Structure and structure attribute requests reach only the structures collection,
            // never entities. This differs from the attribute and record branches, which also
            // yield entities.
            if (typeof(Type) == typeof(AbstractStructure)) {
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractStructureAttribute)) {
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // AbstractStyleSheet pairs the two theme collections with the two flow collections.
            // The order is NR web flows, themes, NR themes, and then web flows.
            // IIntermediateObject and IObjectWithPropertiesReferedByName are the only other
            // branches that mix theme and flow collections.
            if (typeof(Type) == typeof(AbstractStyleSheet)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceThemesCollectionMetadata;
                yield return NRReferenceThemesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // The unqualified AbstractTheme is resolved inside ServiceStudio.Model. It is
            // therefore a different type from ServiceStudio.Model.NewRuntime.AbstractTheme. This
            // branch yields ReferenceThemesCollectionMetadata, and the NewRuntime branch yields
            // NRReferenceThemesCollectionMetadata.
            if (typeof(Type) == typeof(AbstractTheme)) {
                yield return ReferenceThemesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractType)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // AbstractVariable yields eight collections: processes, NR web flows, actions, service
            // API methods, client actions, entities, web flows and roles. IInputOrOutputParameter,
            // IInputParameter, IParameter and Variables.AbstractInputParameter list the same eight
            // in the same order. Variables.AbstractOutputParameter drops both flow collections.
            if (typeof(Type) == typeof(AbstractVariable)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // Widget-level requests return both flow collections with the NR one first.
            // IHtmlElementWidget, IIfWidget, IPlaceholderWidget, IWidget, IWebBlockInstanceWidget,
            // ICustomObject and IObjectThatMayContainJavaScript follow the same order.
            if (typeof(Type) == typeof(AbstractWidget)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // Query- and data-set-related classes resolve to entities only, including
            // AttributeReference, AttributeSort, DataSource, EntityIdentifierType, Filter and
            // JoinCondition.
            if (typeof(Type) == typeof(AttributeReference)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AttributeSort)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // DataSetOperations.AddSource is named relative to ServiceStudio.Model. The test
            // therefore compares against that nested type and not against any other AddSource.
            if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSource)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(EntityIdentifierType)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Filter)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // IAction returns the same eight collections as AbstractActionSignature, in the same
            // order. Actions, service API methods and client actions come first, and web flows
            // comes last.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // The client-side interfaces IClientPlaceholderWidget, IClientSideDestination and
            // IClientWebBlock resolve only to the NR web flows collection. The server-side
            // interfaces further down resolve only to web flows.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientWebBlock)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            // ICustomEvent and ICustomEventsProvider return the same two flow collections in
            // opposite orders. ICustomEvent puts NR web flows first, and ICustomEventsProvider
            // puts web flows first.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsProvider)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // IDataSource returns entities and structures. IDataSourceAttribute is a separate
            // type, so it falls into its own branch and gets entities only.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSourceAttribute)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // IDestination yields entities, web flows and NR web flows.
            // INodeWithFlowInNameUsedInReference uses the same three in the same order.
            // IWebDestination and IWebDestinationWithUrl keep only the two flow collections.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            // IDownloadAndOpenTarget, IExecuteActionTarget and IGlobalExecuteActionTarget share
            // one list of six collections: actions, service API methods, client actions, entities,
            // processes and roles. Neither flow collection appears in it.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // IExceptionHandler yields web flows and then NR web flows. The concrete
            // ReferenceFlowExceptionHandlingFlow resolves to web flows alone.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExceptionHandler)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget)) {
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // IExecuteScriptActionTarget narrows to entities only. The other action-target
            // interfaces above yield six collections.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget)) {
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // IInlineExpressionWidget is the one widget interface here that resolves to web flows
            // alone. The other generic widget interfaces also yield NR web flows.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // IInputParametersProvider returns the same eight collections as IInputParameter, but
            // in a different order. Web flows, NR web flows and roles are moved to the end, so a
            // caller that stops early sees a different first hit.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // IIntermediateObject yields ten collections. They are NR web flows, actions, client
            // actions, entities, themes, NR themes, scripts, processes, web flows and roles. It
            // omits service API methods, structures, images, resources, extension content,
            // folders, database views and the sentinel.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceThemesCollectionMetadata;
                yield return NRReferenceThemesCollectionMetadata;
                yield return ReferenceScriptsCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            // INonStubTestableAction yields actions and client actions. ITestableObject yields the
            // same pair and adds entities at the end.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INonStubTestableAction)) {
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // IObjectWithChangeTracking yields seventeen collections. Extension content, folders
            // and database views appear in it. ReferenceExtensionContentCollectionMetadata and
            // ReferenceDatabaseViewsCollectionMetadata appear only in this branch and five others
            // with the identical seventeen-item list. Those five are IObjectWithWritableName,
            // IReferenceElement, ISignatureVisibleReferenceElement, ITopLevelReferenceElement and
            // IUserVisibleReferenceElement.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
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
                yield return ReferenceFoldersCollectionMetadata;
                yield return ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // IObjectWithDefaultValue and IObjectWithTypeProperty share a nine-item list in the
            // same order, starting with entities and structures. ITreeElementWithTypeHierarchyRoot
            // has the same list without structures.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // The destination-property, inherited-multitenant and licensed-cache interfaces each
            // resolve to entities alone.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithInheritedIsMultitenant)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // IObjectWithMetadata yields seven collections and is the wide list that leaves out
            // service API methods. Compare the eight in IWatchable, which include them.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // IObjectWithPropertiesReferedByName yields twelve collections, beginning with the two
            // theme collections. Scripts comes just before web flows and roles.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return ReferenceThemesCollectionMetadata;
                yield return NRReferenceThemesCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceScriptsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // Reference itself implements IObjectWithWritableName. A request for this interface
            // still yields the child collections that may hold such objects, the full
            // seventeen-item list, and not the Reference.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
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
                yield return ReferenceFoldersCollectionMetadata;
                yield return ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IProcess)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            // IReferedByName yields fifteen collections. It is the only branch that yields
            // SentinelCollectionMetadata. Compared with the seventeen-item lists, it has no
            // extension content, folders or database views, and it places the sentinel just before
            // the two flow collections.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceStructuresCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield return ReferenceImagesCollectionMetadata;
                yield return ReferenceThemesCollectionMetadata;
                yield return NRReferenceThemesCollectionMetadata;
                yield return ReferenceScriptsCollectionMetadata;
                yield return ReferenceResourcesCollectionMetadata;
                yield return SentinelCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // IReferenceElement uses the full seventeen-item list in the same order as
            // IObjectWithChangeTracking.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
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
                yield return ReferenceFoldersCollectionMetadata;
                yield return ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // IReferenceParameter and IReferenceParametersProvider resolve only to the web flows
            // collection. NR web flows is not included.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParameter)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersProvider)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // IScreenFlow and IWebBlock yield web flows and then NR web flows.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IScreenFlow)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            // IServerPlaceholderWidget, IServerWebBlock and IServerWebBlockInstanceWidget resolve
            // to web flows alone. This is the counterpart of the client-side interfaces, which
            // resolve to NR web flows alone.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlock)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // ISignatureVisibleReferenceElement yields the same seventeen collections, in the same
            // order, as the other wide reference-element branches.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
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
                yield return ReferenceFoldersCollectionMetadata;
                yield return ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // ITopLevelReferenceElement also uses the seventeen-item list, including folders and
            // database views.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElement)) {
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
                yield return ReferenceFoldersCollectionMetadata;
                yield return ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // Reference implements ITopLevelReferenceElementParent. Asking for this type returns
            // four collections whose members may themselves be such parents: processes, web flows,
            // NR web flows and folders.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceFoldersCollectionMetadata;
                yield break;
            }
            // ITreeElementWithTypeHierarchyRoot lists eight collections. It has no structures and
            // no theme, image, script or resource collections.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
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
                yield return ReferenceFoldersCollectionMetadata;
                yield return ReferenceDatabaseViewsCollectionMetadata;
                yield break;
            }
            // IWatchable has the same eight collections as ITreeElementWithTypeHierarchyRoot, but
            // roles comes first.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                yield return ReferenceRolesCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlock)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // IWebDestination, IWebDestinationWithUrl and IWebScreen all yield web flows first and
            // then NR web flows.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestinationWithUrl)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebScreen)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(JoinCondition)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // This NewRuntime theme type is the only request that yields
            // NRReferenceThemesCollectionMetadata alone. Every other branch that reaches NR themes
            // also yields other collections.
            if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.AbstractTheme)) {
                yield return NRReferenceThemesCollectionMetadata;
                yield break;
            }
            // The NewRuntime reference web block and reference web screen both resolve only to the
            // NR web flows collection. NRWebWidgets.ReferenceCustomWidget gets the same result.
            if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.ReferenceWebBlock)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.ReferenceWebScreen)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            // Every Nodes-qualified class, from content nodes to queries, resolves to the entities
            // collection alone.
            if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield break;
            }
            // Each concrete Reference-prefixed class maps to exactly one collection.
            // ReferenceAction maps to actions and ReferenceClientAction to client actions. Entity,
            // attribute and index classes map to entities, and images, resources, structures and
            // themes map to their own collections.
            if (typeof(Type) == typeof(ReferenceAction)) {
                yield return ReferenceActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceClientAction)) {
                yield return ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceEntity)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceEntityAttribute)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceEntityIndex)) {
                yield return ReferenceEntitiesCollectionMetadata;
                yield break;
            }
            // The flow-related concrete classes map to web flows only. These are
            // ReferenceFlowExceptionHandlingFlow, ReferenceWebBlock and ReferenceWebFlow.
            if (typeof(Type) == typeof(ReferenceFlowExceptionHandlingFlow)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceImage)) {
                yield return ReferenceImagesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceResource)) {
                yield return ReferenceResourcesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceStructure)) {
                yield return ReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceTheme)) {
                yield return ReferenceThemesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceWebBlock)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceWebFlow)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // Variables.AbstractInputParameter has the same eight-item list and order as
            // AbstractVariable and IParameter.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // Variables.AbstractOutputParameter keeps six of those eight collections. It drops NR
            // web flows and web flows and keeps processes, actions, service API methods, client
            // actions, entities and roles.
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceEntitiesCollectionMetadata;
                yield return ReferenceRolesCollectionMetadata;
                yield break;
            }
            // The concrete parameter classes are narrower than the abstract ones. The generic
            // input parameter yields NR web flows, actions, client actions and web flows. The
            // generic output parameter yields only actions and client actions.
            if (typeof(Type) == typeof(Variables.ReferenceGenericInputParameter)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.ReferenceGenericOutputParameter)) {
                yield return ReferenceActionsCollectionMetadata;
                yield return ReferenceClientActionsCollectionMetadata;
                yield break;
            }
            // The serializable input parameter reaches NR web flows, service API methods and web
            // flows. It has no actions or client actions.
            if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter)) {
                yield return ReferenceNRWebFlowsCollectionMetadata;
                yield return ReferenceServiceAPIMethodsCollectionMetadata;
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // SyntheticInputParameter resolves to processes only.
            if (typeof(Type) == typeof(Variables.SyntheticInputParameter)) {
                yield return ReferenceProcessesCollectionMetadata;
                yield break;
            }
            // IAbstractTable is qualified by the WebWidgetInterfaces namespace. It resolves to web
            // flows only, as do the three WebWidgets-qualified classes below.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
                yield return ReferenceWebFlowsCollectionMetadata;
                yield break;
            }
            // This line runs only for a type that matched no branch, because every match ends with
            // yield break first. The sequence yields nothing after the call. For example,
            // requesting a class derived from ReferenceAction but not named here produces an empty
            // sequence once this call returns.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
}
