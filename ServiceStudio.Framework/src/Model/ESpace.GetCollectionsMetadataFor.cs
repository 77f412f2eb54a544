/*
 * Chooses, for a model type passed as the generic argument, which of the ESpace's static
 * CollectionMetadata values to hand back, as a lazily evaluated sequence. The one iterator method
 * tests the argument against a fixed list of classes and interfaces by exact type equality. It
 * yields the metadata values of the matching branch in a set order and ends there. A type that
 * matches no branch produces an empty sequence, after being passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. The method holds no state of its
 * own and reads the static metadata members each time the sequence is enumerated.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        // Because the body uses yield, calling the method runs none of it. The type tests and the
        // fallback call happen on the first MoveNext, and again on every fresh enumeration.
        // Matching uses == on the typeof results, not assignability, so only the exact types
        // listed here are recognised. For example, GetCollectionsMetadataFor<Role>() yields
        // RolesCollectionMetadata alone, while GetCollectionsMetadataFor<AbstractRole>() yields
        // RolesCollectionMetadata then SystemRolesCollectionMetadata. Every branch ends in yield
        // break, so at most one branch contributes to a sequence.
        internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>()
        {
            // The tested types all differ from one another, so the order of the branches does not
            // change which list is chosen; only the order of yields inside a branch decides the
            // order a caller sees. A subclass of AbstractActionSignature that is not itself listed
            // skips this branch and, unless it is named further down, ends at the fallback call.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return BuiltinScriptActionsCollectionMetadata;
                // The yield break keeps control from running on through the remaining tests to the
                // fallback call at the end. Without it, a recognised type would still be passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector after its list was produced.
                yield break;
            }
            // AbstractConstantDBType and AbstractDatabaseType get the same two values,
            // BasicTypesCollectionMetadata then StructureTypesCollectionMetadata. In every branch
            // of this method that yields BasicTypesCollectionMetadata,
            // StructureTypesCollectionMetadata comes right after it.
            if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // AbstractEntity gives four values: entities, meta entities, then the two type
            // collections. AbstractReferenceableEntity and Entity, further down, give the same
            // list without MetaEntitiesCollectionMetadata. MetaEntity gives the same list without
            // EntitiesCollectionMetadata.
            if (typeof(Type) == typeof(AbstractEntity))
            {
                yield return EntitiesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // Exceptions come in a fixed order: user, role, then system. IUserRaisableException,
            // further down, yields these same three in the same order.
            if (typeof(Type) == typeof(AbstractException))
            {
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
                yield break;
            }
            // AbstractImage is the only type whose sole result is ImagesCollectionMetadata. Images
            // otherwise appear only inside broad interface lists, such as those for
            // IDownloadAndOpenTarget and IObjectWithMetadata.
            if (typeof(Type) == typeof(AbstractImage))
            {
                yield return ImagesCollectionMetadata;
                yield break;
            }
            // The record and type branches form a growing series. AbstractNamedRecord yields five
            // values: entities, structures, meta entities and the two type collections.
            // AbstractRecord and AbstractURLSerializableType add
            // AnonymousStructuresCollectionMetadata after structures, for six.
            // AbstractSerializableType and AbstractType add ListTypesCollectionMetadata after
            // that, for seven. Interfaces.IDataSource repeats the five-value list, and
            // Interfaces.IRecordType repeats the six-value list.
            if (typeof(Type) == typeof(AbstractNamedRecord))
            {
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // Compared with AbstractNamedRecord, the only addition is anonymous structures, placed
            // between structures and meta entities. A caller reading the sequence in order
            // therefore sees entities and structures before anonymous structures.
            if (typeof(Type) == typeof(AbstractRecord))
            {
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // AbstractReferenceableEntity leaves out meta entities, unlike AbstractEntity. Entity,
            // below, yields the identical three-value list.
            if (typeof(Type) == typeof(AbstractReferenceableEntity))
            {
                yield return EntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // Resources are returned alone here. ResourcesCollectionMetadata also appears in
            // broader lists, such as the one for IReferenceableElement.
            if (typeof(Type) == typeof(AbstractResource))
            {
                yield return ResourcesCollectionMetadata;
                yield break;
            }
            // AbstractRole yields RolesCollectionMetadata then SystemRolesCollectionMetadata,
            // while Role, further down, yields RolesCollectionMetadata only. The results of the
            // two calls therefore differ by exactly SystemRolesCollectionMetadata.
            if (typeof(Type) == typeof(AbstractRole))
            {
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield break;
            }
            // AbstractScript and Script, further down, give the same single value,
            // ScriptsCollectionMetadata.
            if (typeof(Type) == typeof(AbstractScript))
            {
                yield return ScriptsCollectionMetadata;
                yield break;
            }
            // AbstractSerializableType and AbstractType produce the same seven values in the same
            // order, ending with the two type collections. This is the widest of the record and
            // type lists.
            if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // AbstractStructure drops entities and meta entities, yielding structures and then the
            // two type collections, three values in all.
            if (typeof(Type) == typeof(AbstractStructure))
            {
                yield return StructuresCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // Style sheets map only to InvisibleStyleSheetCollectionMetadata. That value also
            // leads the IReferenceableElement list, and it appears in the IIntermediateObject,
            // IObjectWithChangeTracking and IObjectWithMetadata lists.
            if (typeof(Type) == typeof(AbstractStyleSheet))
            {
                yield return InvisibleStyleSheetCollectionMetadata;
                yield break;
            }
            // This unqualified AbstractTheme yields ThemesCollectionMetadata. The
            // NewRuntime.AbstractTheme tested later is a different type and yields
            // NRThemesCollectionMetadata instead, so the namespace of the argument decides which
            // theme collection is returned.
            if (typeof(Type) == typeof(AbstractTheme))
            {
                yield return ThemesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractType))
            {
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // AbstractURLSerializableType yields the same six values as AbstractRecord. It lacks
            // the list types that AbstractSerializableType includes.
            if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // AbstractVariable covers client variables, session variables and site properties, in
            // that order. IObjectWithDefaultValue, IObjectWithTypeProperty and
            // ITreeElementWithTypeHierarchyRoot yield this same three-value list, while
            // Variables.AbstractGlobalVariable yields only the last two.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield break;
            }
            // This branch matches only the exact class named Entity. A request for AbstractEntity
            // does not reach it and gets the four-value list above instead.
            if (typeof(Type) == typeof(Entity))
            {
                yield return EntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // This branch yields SystemActionsCollectionMetadata then
            // SystemClientActionsCollectionMetadata. IExecuteActionTarget includes only the first
            // of the two.
            if (typeof(Type) == typeof(Flows.AbstractSystemAction))
            {
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield break;
            }
            // Flows.AbstractUserAction, like IObjectWithLicensedCache further down, yields
            // UserActionsCollectionMetadata alone.
            if (typeof(Type) == typeof(Flows.AbstractUserAction))
            {
                yield return UserActionsCollectionMetadata;
                yield break;
            }
            // Flows.Process and Interfaces.IProcess both resolve to ProcessesCollectionMetadata
            // alone.
            if (typeof(Type) == typeof(Flows.Process))
            {
                yield return ProcessesCollectionMetadata;
                yield break;
            }
            // Flows.WebFlow yields WebFlowsCollectionMetadata, whereas NRFlows.WebFlow, later on,
            // yields NRWebFlowsCollectionMetadata. Both types are named WebFlow, so the namespace
            // of the argument picks the collection.
            if (typeof(Type) == typeof(Flows.WebFlow))
            {
                yield return WebFlowsCollectionMetadata;
                yield break;
            }
            // IAction yields twelve values. They are user actions, service API methods, client
            // action flows, the two system action collections, the two script action collections,
            // three tutorial collections, and then test cases and test stubs. Web flows and
            // processes are not part of the list.
            if (typeof(Type) == typeof(Interfaces.IAction))
            {
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield break;
            }
            // IClientSideDestination, IDestination and IWebDestination each yield
            // PreviousScreenCollectionMetadata and nothing else.
            if (typeof(Type) == typeof(Interfaces.IClientSideDestination))
            {
                yield return PreviousScreenCollectionMetadata;
                yield break;
            }
            // ICustomObject returns CustomClientsCollectionMetadata then
            // CustomServicesCollectionMetadata. The change-tracking, metadata and writable-name
            // lists also contain this pair, in the same order.
            if (typeof(Type) == typeof(Interfaces.ICustomObject))
            {
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield break;
            }
            // IDataSource gives the same five values, in the same order, as AbstractNamedRecord.
            // It has no anonymous structures or list types.
            if (typeof(Type) == typeof(Interfaces.IDataSource))
            {
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IDestination))
            {
                yield return PreviousScreenCollectionMetadata;
                yield break;
            }
            // IDownloadAndOpenTarget yields twenty values. They are the eighteen of
            // ITopLevelReferenceableElement, in the same order, plus SMSFlowsCollectionMetadata
            // right after NRWebFlowsCollectionMetadata and SystemActionsCollectionMetadata right
            // after ClientActionFlowsCollectionMetadata.
            if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
            {
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // IExecuteActionTarget and IGlobalExecuteActionTarget give the same three values: user
            // actions, client action flows and system actions.
            // SystemClientActionsCollectionMetadata is not among them.
            if (typeof(Type) == typeof(Interfaces.IExecuteActionTarget))
            {
                yield return UserActionsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield break;
            }
            // Both script action collections come back here, user ones first.
            // AbstractActionSignature, at the top, yields only the built-in one.
            if (typeof(Type) == typeof(Interfaces.IExecuteScriptActionTarget))
            {
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IGlobalExecuteActionTarget))
            {
                yield return UserActionsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield break;
            }
            // IInputParametersConsumer, IObjectWithCalculatedName and Timer all yield
            // TimersCollectionMetadata alone.
            if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
            {
                yield return TimersCollectionMetadata;
                yield break;
            }
            // IInputParametersProvider yields ten values. The list starts with processes and ends
            // with test stubs and then PreviousScreenCollectionMetadata. Unlike IAction, it has no
            // tutorials or test cases.
            if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
            {
                yield return ProcessesCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield break;
            }
            // IIntermediateObject is the only branch that yields MetadataCollectionMetadata. Its
            // five values are JavaScriptCollectionMetadata, InvisibleStyleSheetCollectionMetadata,
            // ScriptDependenciesCollectionMetadata, EspaceConfigurationsCollectionMetadata and
            // that metadata collection.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return JavaScriptCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return EspaceConfigurationsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            // INonStubTestableAction yields user actions and client action flows. ITestableObject,
            // below, yields the same two followed by TestStubsCollectionMetadata.
            if (typeof(Type) == typeof(Interfaces.INonStubTestableAction))
            {
                yield return UserActionsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield break;
            }
            // Only JavaScriptCollectionMetadata comes back here. The change-tracking, metadata and
            // IIntermediateObject lists also yield this value first.
            if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
            {
                yield return TimersCollectionMetadata;
                yield break;
            }
            // IObjectWithChangeTracking yields thirty-seven values. It includes web services, web
            // references, entity diagrams, test case folders and ReferencesCollectionMetadata. It
            // does not include system roles, role exceptions, locales, anonymous structures, list
            // types, script actions, meta entities, tutorials or system exceptions.
            if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
            {
                yield return JavaScriptCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // IObjectWithDefaultValue shares the three-value variable list of AbstractVariable.
            if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
            {
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield break;
            }
            // IObjectWithInheritedIsMultitenant mixes entities, site properties and timers with
            // meta entities and the two type collections, six values in all.
            if (typeof(Type) == typeof(Interfaces.IObjectWithInheritedIsMultitenant))
            {
                yield return EntitiesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache))
            {
                yield return UserActionsCollectionMetadata;
                yield break;
            }
            // IObjectWithMetadata has the longest list, fifty-two values. Only this branch and
            // IReferedByName yield SentinelCollectionMetadata, and only this branch and Locale
            // yield LocalesCollectionMetadata. SystemExceptionsCollectionMetadata is placed last,
            // after the two type collections, whereas the AbstractException branch puts it after
            // the user and role exceptions.
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return JavaScriptCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return LocalesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return SentinelCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return EspaceConfigurationsCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
                yield break;
            }
            // IObjectWithPropertiesReferedByName yields fourteen values. ESpace itself is declared
            // with this interface, but the method is static and never looks at an ESpace instance;
            // the result is only the metadata values below.
            if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // IObjectWithTypeProperty gives the three variable collections, as AbstractVariable
            // does.
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
            {
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield break;
            }
            // IObjectWithWritableName yields thirty-nine values. It keeps references, entity
            // diagrams and test case folders from the change-tracking list. It adds system roles,
            // both script action collections, meta entities and the three tutorial collections. It
            // leaves out the JavaScript, invisible style sheet, both system action and test stub
            // entries.
            if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
            {
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IProcess))
            {
                yield return ProcessesCollectionMetadata;
                yield break;
            }
            // IRecordType matches the six values of AbstractRecord exactly, in the same order.
            if (typeof(Type) == typeof(Interfaces.IRecordType))
            {
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // IReferedByName yields thirty-six values. Like IObjectWithMetadata, it ends with the
            // two type collections and then SystemExceptionsCollectionMetadata. Of the tutorial
            // collections, it includes only TutorialBlocksCollectionMetadata.
            if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return SentinelCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
                yield break;
            }
            // IReferenceableElement yields twenty values. They are the eighteen of
            // ITopLevelReferenceableElement, in their order, with
            // InvisibleStyleSheetCollectionMetadata placed first and
            // ScriptDependenciesCollectionMetadata placed just before FoldersCollectionMetadata.
            if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
            {
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // IScreenFlow groups three flow collections: WebFlowsCollectionMetadata,
            // NRWebFlowsCollectionMetadata and SMSFlowsCollectionMetadata.
            if (typeof(Type) == typeof(Interfaces.IScreenFlow))
            {
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield break;
            }
            // ISignatureVisibleReferenceElement yields anonymous structures, list types and the
            // two type collections, with no entities or structures.
            if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ITestableObject))
            {
                yield return UserActionsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield break;
            }
            // ITopLevelReferenceableElement yields eighteen values. This is the base list that
            // IDownloadAndOpenTarget and IReferenceableElement each extend by two.
            if (typeof(Type) == typeof(Interfaces.ITopLevelReferenceableElement))
            {
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // ITopLevelReferenceElementParent and Reference both yield
            // ReferencesCollectionMetadata alone.
            if (typeof(Type) == typeof(Interfaces.ITopLevelReferenceElementParent))
            {
                yield return ReferencesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield break;
            }
            // These are the same three exception collections, in the same order, as for
            // AbstractException.
            if (typeof(Type) == typeof(Interfaces.IUserRaisableException))
            {
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
                yield break;
            }
            // IWatchable yields the three variable collections followed by timers, roles and
            // system roles, six values in all.
            if (typeof(Type) == typeof(Interfaces.IWatchable))
            {
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWebDestination))
            {
                yield return PreviousScreenCollectionMetadata;
                yield break;
            }
            // ListType yields list types and then the two type collections.
            // AbstractSerializableType and AbstractType also include list types among their seven
            // values.
            if (typeof(Type) == typeof(ListType))
            {
                yield return ListTypesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Locale))
            {
                yield return LocalesCollectionMetadata;
                yield break;
            }
            // MetaEntity yields meta entities and then the two type collections, mirroring the
            // three-value list of Entity.
            if (typeof(Type) == typeof(MetaEntity))
            {
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield break;
            }
            // Here the NewRuntime.AbstractTheme type is written fully qualified, which keeps it
            // apart from the unqualified AbstractTheme tested earlier.
            if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.AbstractTheme))
            {
                yield return NRThemesCollectionMetadata;
                yield break;
            }
            // NRFlows.AbstractClientActionFlow yields ClientActionFlowsCollectionMetadata alone.
            // That same value appears in several action-related interface lists above, such as
            // those for IAction and IExecuteActionTarget.
            if (typeof(Type) == typeof(NRFlows.AbstractClientActionFlow))
            {
                yield return ClientActionFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(NRFlows.WebFlow))
            {
                yield return NRWebFlowsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Reference))
            {
                yield return ReferencesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Role))
            {
                yield return RolesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Script))
            {
                yield return ScriptsCollectionMetadata;
                yield break;
            }
            // ScriptFlows.AbstractTutorial yields TutorialsCollectionMetadata and
            // ContextualTutorialsCollectionMetadata but not TutorialBlocksCollectionMetadata. That
            // value is returned for ScriptFlows.TutorialBlock instead.
            if (typeof(Type) == typeof(ScriptFlows.AbstractTutorial))
            {
                yield return TutorialsCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ScriptFlows.TutorialBlock))
            {
                yield return TutorialBlocksCollectionMetadata;
                yield break;
            }
            // TestFlows.AbstractTestCase yields TestCasesCollectionMetadata only.
            // TestCaseFoldersCollectionMetadata is reached only through the change-tracking,
            // metadata and writable-name interface lists.
            if (typeof(Type) == typeof(TestFlows.AbstractTestCase))
            {
                yield return TestCasesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Timer))
            {
                yield return TimersCollectionMetadata;
                yield break;
            }
            // Variables.AbstractGlobalVariable yields session variables and site properties. It
            // does not yield ClientVariablesCollectionMetadata, which AbstractVariable includes.
            if (typeof(Type) == typeof(Variables.AbstractGlobalVariable))
            {
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield break;
            }
            // Variables.SessionVariable and Variables.SiteProperty each map to their own single
            // collection.
            if (typeof(Type) == typeof(Variables.SessionVariable))
            {
                yield return SessionVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.SiteProperty))
            {
                yield return SitePropertiesCollectionMetadata;
                yield break;
            }
            // This call is reached only when no branch above matched the argument exactly.
            // Whatever AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector does with the
            // type, the sequence ends after it returns, without yielding anything. If it throws,
            // the exception surfaces from the caller's enumeration rather than from the call to
            // GetCollectionsMetadataFor, since the iterator body only runs when enumerated.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
}
