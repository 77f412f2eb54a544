/*
 * Maps a model element type to the ESpace child collections that may directly hold elements of
 * exactly that type, and exposes three typed collections plus a JavaScript value whose setter
 * records a change before writing. The generic iterator compares its type argument by identity
 * against a fixed chain of classes and interfaces. It yields the static CollectionMetadata of each
 * matching collection in a set order, and passes any unmatched type to a check on AbstractObject.
 * The method is a sealed override of an AbstractObject member, so code holding the ESpace only as
 * an AbstractObject still reaches this mapping. The collection fields get their instances from
 * initializers and are exposed through get-only properties, while the JavaScript setter is
 * private, so only ESpace's own code can replace that value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.DragDrop;
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
      ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject,
      ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget,
      ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider,
      ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
      ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule,
      ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
      ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        // Created by its initializer, so the instance is in place before any ESpace constructor
        // body runs. StructureTypes returns this same field value, not a copy, so changes made
        // through the property land in this collection.
        private ISSCollection<AbstractType> _structureTypes = Collections.CreateSSCollection<AbstractType>();
        // Created the same way as _structureTypes and returned as-is by BasicTypes, so callers
        // share this one instance.
        private ISSCollection<AbstractType> _basicTypes = Collections.CreateSSCollection<AbstractType>();
        // Same pattern as the two type collections, but typed to AbstractSystemException, so only
        // system exceptions can be added through SystemExceptions.
        private ISSCollection<AbstractSystemException> _systemExceptions = Collections.CreateSSCollection<AbstractSystemException>();
        // The type parameter is named Type, so inside this method typeof(Type) means the caller's
        // type argument, not System.Type. DebuggerNonUserCode makes the debugger treat the body as
        // non-user code, so stepping passes over the long branch chain.
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Every test is exact type identity, not assignability. With Type = Entity only the
            // Entity branch matches, and a class that derives from a listed type without being
            // listed itself falls through every test to the final else. The first matching test
            // wins and the rest are skipped. Being an iterator, none of this runs until the result
            // is enumerated, and it runs again on each new enumeration.
            if (typeof(Type) == typeof(Flows.AbstractSystemAction))
            {
                // System actions live in two collections. A query for Flows.AbstractSystemAction
                // yields SystemActions first, then SystemClientActions, two entries in all.
                yield return ESpace.SystemActionsCollectionMetadata;
                yield return ESpace.SystemClientActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.AbstractUserAction))
            {
                // Only UserActions, even though the IAction branch further down lists user actions
                // among eleven other collections.
                yield return ESpace.UserActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.Process))
            {
                // Flows.Process maps to Processes alone, the same single entry that the IProcess
                // branch near the end yields.
                yield return ESpace.ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.WebFlow))
            {
                // Flows.WebFlow yields only WebFlows. NRFlows.WebFlow further down is a different
                // type with the same simple name and maps to NRWebFlows, so the namespace prefixes
                // are what keep the two tests apart.
                yield return ESpace.WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractActionSignature))
            {
                // Only the built-in script actions are searched for AbstractActionSignature; the
                // user script actions collection is not yielded here.
                yield return ESpace.BuiltinScriptActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                // IAction gives the broadest action query: twelve collections in this order, from
                // user actions, service API methods and client action flows through system and
                // script actions to tutorials, test cases and test stubs.
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.SystemActionsCollectionMetadata;
                yield return ESpace.SystemClientActionsCollectionMetadata;
                yield return ESpace.UserScriptActionsCollectionMetadata;
                yield return ESpace.BuiltinScriptActionsCollectionMetadata;
                yield return ESpace.TutorialsCollectionMetadata;
                yield return ESpace.TutorialBlocksCollectionMetadata;
                yield return ESpace.ContextualTutorialsCollectionMetadata;
                yield return ESpace.TestCasesCollectionMetadata;
                yield return ESpace.TestStubsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                // AbstractConstantDBType and AbstractDatabaseType each yield the same two entries,
                // BasicTypes then StructureTypes, and no entity or structure collections.
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntity))
            {
                // Trace for Type = AbstractEntity: Entities, MetaEntities, BasicTypes,
                // StructureTypes, four entries. The Entity branch further down yields three,
                // leaving MetaEntities out.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractException))
            {
                // The same three exception collections, in the same order, as the
                // IUserRaisableException branch: user, role, then system exceptions.
                yield return ESpace.UserExceptionsCollectionMetadata;
                yield return ESpace.RoleExceptionsCollectionMetadata;
                yield return ESpace.SystemExceptionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractImage))
            {
                yield return ESpace.ImagesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractNamedRecord))
            {
                // AbstractNamedRecord yields Entities, Structures, MetaEntities and the two type
                // collections, five entries. The AbstractRecord branch that follows adds
                // AnonymousStructures right after Structures, giving six.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractRecord))
            {
                // This six-entry list is repeated unchanged for AbstractURLSerializableType and
                // IRecordType.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.AnonymousStructuresCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractReferenceableEntity))
            {
                // Unlike AbstractEntity, this branch leaves MetaEntities out, so it yields the
                // same three entries as the Entity branch.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractResource))
            {
                // Resources only; no other collection is searched for AbstractResource.
                yield return ESpace.ResourcesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractRole))
            {
                // Both role collections are yielded for AbstractRole, while the Role class further
                // down narrows to Roles alone.
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.SystemRolesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractScript))
            {
                // AbstractScript and the Script class further down both map to Scripts alone.
                yield return ESpace.ScriptsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractSerializableType))
            {
                // AbstractSerializableType and AbstractType yield identical seven-entry lists: the
                // six of AbstractRecord with ListTypes inserted after AnonymousStructures.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.AnonymousStructuresCollectionMetadata;
                yield return ESpace.ListTypesCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStructure))
            {
                // AbstractStructure yields Structures and the two type collections, but not
                // AnonymousStructures.
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStyleSheet))
            {
                // Style sheets map only to the InvisibleStyleSheet collection.
                yield return ESpace.InvisibleStyleSheetCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractTheme))
            {
                // This AbstractTheme resolves in the current namespace and maps to Themes.
                // ServiceStudio.Model.NewRuntime.AbstractTheme is a separate type with its own
                // branch that maps to NRThemes.
                yield return ESpace.ThemesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractType))
            {
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.AnonymousStructuresCollectionMetadata;
                yield return ESpace.ListTypesCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                // Same six entries and order as AbstractRecord.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.AnonymousStructuresCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                // AbstractVariable covers all three variable collections. AbstractGlobalVariable
                // further down drops ClientVariables, and SessionVariable and SiteProperty each
                // narrow to one.
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                // Custom clients first, then custom services.
                yield return ESpace.CustomClientsCollectionMetadata;
                yield return ESpace.CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination))
            {
                // IClientSideDestination, IDestination and IWebDestination each yield only
                // PreviousScreen.
                yield return ESpace.PreviousScreenCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
            {
                // IDataSource yields the same five entries, in the same order, as
                // AbstractNamedRecord.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
            {
                yield return ESpace.PreviousScreenCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                // IDownloadAndOpenTarget spans twenty collections: flows, server and client
                // actions, entities, structures, roles, images, resources, scripts, both theme
                // kinds, folders, database views and the type pair. No variable, exception,
                // tutorial or test collection is included.
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.SMSFlowsCollectionMetadata;
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.SystemActionsCollectionMetadata;
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.ImagesCollectionMetadata;
                yield return ESpace.ResourcesCollectionMetadata;
                yield return ESpace.ScriptsCollectionMetadata;
                yield return ESpace.ThemesCollectionMetadata;
                yield return ESpace.NRThemesCollectionMetadata;
                yield return ESpace.FoldersCollectionMetadata;
                yield return ESpace.DatabaseViewsCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
            {
                // Identical to the IGlobalExecuteActionTarget branch: user actions, client action
                // flows and system actions, in that order.
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.SystemActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget))
            {
                // Both script action collections, user ones first.
                yield return ESpace.UserScriptActionsCollectionMetadata;
                yield return ESpace.BuiltinScriptActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.SystemActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INonStubTestableAction))
            {
                // INonStubTestableAction yields user actions and client action flows.
                // ITestableObject next adds TestStubs as a third entry.
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
            {
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.TestStubsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
            {
                // Only the JavaScript collection is yielded for IObjectThatMayContainJavaScript.
                yield return ESpace.JavaScriptCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
            {
                // Timers alone; IInputParametersConsumer further down yields the same single
                // entry.
                yield return ESpace.TimersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                // Thirty-seven entries. This list lacks SystemRoles, RoleExceptions, Locales,
                // AnonymousStructures, ListTypes, MetaEntities, the script action and tutorial
                // collections and SystemExceptions, all of which IObjectWithMetadata yields. It
                // includes References, which IObjectWithMetadata does not.
                yield return ESpace.JavaScriptCollectionMetadata;
                yield return ESpace.InvisibleStyleSheetCollectionMetadata;
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.SMSFlowsCollectionMetadata;
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.SystemActionsCollectionMetadata;
                yield return ESpace.SystemClientActionsCollectionMetadata;
                yield return ESpace.WebServicesCollectionMetadata;
                yield return ESpace.WebReferencesCollectionMetadata;
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
                yield return ESpace.TimersCollectionMetadata;
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.UserExceptionsCollectionMetadata;
                yield return ESpace.ImagesCollectionMetadata;
                yield return ESpace.ResourcesCollectionMetadata;
                yield return ESpace.ScriptsCollectionMetadata;
                yield return ESpace.ReferencesCollectionMetadata;
                yield return ESpace.EntityDiagramsCollectionMetadata;
                yield return ESpace.ThemesCollectionMetadata;
                yield return ESpace.NRThemesCollectionMetadata;
                yield return ESpace.TestCasesCollectionMetadata;
                yield return ESpace.TestCaseFoldersCollectionMetadata;
                yield return ESpace.TestStubsCollectionMetadata;
                yield return ESpace.CustomClientsCollectionMetadata;
                yield return ESpace.CustomServicesCollectionMetadata;
                yield return ESpace.FoldersCollectionMetadata;
                yield return ESpace.DatabaseViewsCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                // The longest list, fifty-two entries. Locales appears only here and under Locale.
                // SystemExceptions comes after the type pair, so in this branch BasicTypes and
                // StructureTypes are not the last entries.
                yield return ESpace.JavaScriptCollectionMetadata;
                yield return ESpace.InvisibleStyleSheetCollectionMetadata;
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.SMSFlowsCollectionMetadata;
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.SystemActionsCollectionMetadata;
                yield return ESpace.SystemClientActionsCollectionMetadata;
                yield return ESpace.WebServicesCollectionMetadata;
                yield return ESpace.WebReferencesCollectionMetadata;
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
                yield return ESpace.TimersCollectionMetadata;
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.SystemRolesCollectionMetadata;
                yield return ESpace.UserExceptionsCollectionMetadata;
                yield return ESpace.RoleExceptionsCollectionMetadata;
                yield return ESpace.ImagesCollectionMetadata;
                yield return ESpace.LocalesCollectionMetadata;
                yield return ESpace.ResourcesCollectionMetadata;
                yield return ESpace.ScriptsCollectionMetadata;
                yield return ESpace.AnonymousStructuresCollectionMetadata;
                yield return ESpace.ListTypesCollectionMetadata;
                yield return ESpace.EntityDiagramsCollectionMetadata;
                yield return ESpace.UserScriptActionsCollectionMetadata;
                yield return ESpace.BuiltinScriptActionsCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.TutorialsCollectionMetadata;
                yield return ESpace.TutorialBlocksCollectionMetadata;
                yield return ESpace.ContextualTutorialsCollectionMetadata;
                yield return ESpace.ThemesCollectionMetadata;
                yield return ESpace.NRThemesCollectionMetadata;
                yield return ESpace.TestCasesCollectionMetadata;
                yield return ESpace.TestCaseFoldersCollectionMetadata;
                yield return ESpace.TestStubsCollectionMetadata;
                yield return ESpace.CustomClientsCollectionMetadata;
                yield return ESpace.CustomServicesCollectionMetadata;
                yield return ESpace.PreviousScreenCollectionMetadata;
                yield return ESpace.SentinelCollectionMetadata;
                yield return ESpace.ScriptDependenciesCollectionMetadata;
                yield return ESpace.EspaceConfigurationsCollectionMetadata;
                yield return ESpace.FoldersCollectionMetadata;
                yield return ESpace.DatabaseViewsCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
                yield return ESpace.SystemExceptionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                // Fourteen entries mixing flows, variables, timers, list types, both theme kinds,
                // test stubs and script dependencies, closing with the type pair.
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
                yield return ESpace.TimersCollectionMetadata;
                yield return ESpace.ListTypesCollectionMetadata;
                yield return ESpace.ThemesCollectionMetadata;
                yield return ESpace.NRThemesCollectionMetadata;
                yield return ESpace.TestStubsCollectionMetadata;
                yield return ESpace.ScriptDependenciesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                // Thirty-six entries. Like IObjectWithMetadata, this branch ends with
                // SystemExceptions after the type pair, and it is one of two branches that yield
                // Sentinel.
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.SystemActionsCollectionMetadata;
                yield return ESpace.SystemClientActionsCollectionMetadata;
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
                yield return ESpace.TimersCollectionMetadata;
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.SystemRolesCollectionMetadata;
                yield return ESpace.UserExceptionsCollectionMetadata;
                yield return ESpace.RoleExceptionsCollectionMetadata;
                yield return ESpace.ImagesCollectionMetadata;
                yield return ESpace.ResourcesCollectionMetadata;
                yield return ESpace.ScriptsCollectionMetadata;
                yield return ESpace.ReferencesCollectionMetadata;
                yield return ESpace.AnonymousStructuresCollectionMetadata;
                yield return ESpace.ListTypesCollectionMetadata;
                yield return ESpace.UserScriptActionsCollectionMetadata;
                yield return ESpace.BuiltinScriptActionsCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.TutorialBlocksCollectionMetadata;
                yield return ESpace.ThemesCollectionMetadata;
                yield return ESpace.NRThemesCollectionMetadata;
                yield return ESpace.TestStubsCollectionMetadata;
                yield return ESpace.PreviousScreenCollectionMetadata;
                yield return ESpace.SentinelCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
                yield return ESpace.SystemExceptionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                // Twenty entries. ITopLevelReferenceableElement below yields this same list
                // without InvisibleStyleSheet and ScriptDependencies, otherwise in the same order.
                yield return ESpace.InvisibleStyleSheetCollectionMetadata;
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.ImagesCollectionMetadata;
                yield return ESpace.ResourcesCollectionMetadata;
                yield return ESpace.ScriptsCollectionMetadata;
                yield return ESpace.ThemesCollectionMetadata;
                yield return ESpace.NRThemesCollectionMetadata;
                yield return ESpace.ScriptDependenciesCollectionMetadata;
                yield return ESpace.FoldersCollectionMetadata;
                yield return ESpace.DatabaseViewsCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;

            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
            {
                // Eighteen entries: the IReferenceableElement list with the style sheet and script
                // dependency collections removed.
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.ImagesCollectionMetadata;
                yield return ESpace.ResourcesCollectionMetadata;
                yield return ESpace.ScriptsCollectionMetadata;
                yield return ESpace.ThemesCollectionMetadata;
                yield return ESpace.NRThemesCollectionMetadata;
                yield return ESpace.FoldersCollectionMetadata;
                yield return ESpace.DatabaseViewsCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent))
            {
                // References is the only collection yielded for ITopLevelReferenceElementParent;
                // Reference further down maps to it too.
                yield return ESpace.ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                // The same three variable collections as AbstractVariable, IObjectWithDefaultValue
                // and IObjectWithTypeProperty.
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserRaisableException))
            {
                // Same three exception collections as AbstractException.
                yield return ESpace.UserExceptionsCollectionMetadata;
                yield return ESpace.RoleExceptionsCollectionMetadata;
                yield return ESpace.SystemExceptionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                // IWatchable covers the three variable collections, Timers, and both role
                // collections, six entries.
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
                yield return ESpace.TimersCollectionMetadata;
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.SystemRolesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
            {
                yield return ESpace.PreviousScreenCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ListType))
            {
                // ListType yields ListTypes, then the type pair, three entries.
                yield return ESpace.ListTypesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Locale))
            {
                // Locale maps only to Locales, which otherwise appears only under
                // IObjectWithMetadata.
                yield return ESpace.LocalesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(MetaEntity))
            {
                // MetaEntity yields MetaEntities and the type pair, but not Entities.
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.AbstractTheme))
            {
                // The NewRuntime theme type maps only to NRThemes, never to Themes.
                yield return ESpace.NRThemesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRFlows.AbstractClientActionFlow))
            {
                // Only client action flows, though IAction and several other interfaces include
                // this collection among others.
                yield return ESpace.ClientActionFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRFlows.WebFlow))
            {
                // NRFlows.WebFlow maps to NRWebFlows only, kept apart from Flows.WebFlow by its
                // namespace.
                yield return ESpace.NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Reference))
            {
                yield return ESpace.ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Role))
            {
                yield return ESpace.RolesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Script))
            {
                yield return ESpace.ScriptsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ScriptFlows.AbstractTutorial))
            {
                // AbstractTutorial yields both tutorial collections, while TutorialBlock below
                // maps only to TutorialBlocks.
                yield return ESpace.TutorialsCollectionMetadata;
                yield return ESpace.ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ScriptFlows.TutorialBlock))
            {
                yield return ESpace.TutorialBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(TestFlows.AbstractTestCase))
            {
                // Test cases only; TestCaseFolders is not yielded for AbstractTestCase.
                yield return ESpace.TestCasesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Entity))
            {
                // Entity yields Entities plus the type pair, three entries, the same as
                // AbstractReferenceableEntity.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Timer))
            {
                // Timer maps to Timers alone.
                yield return ESpace.TimersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractGlobalVariable))
            {
                // Session variables and site properties, but not client variables, which only the
                // broader variable interfaces include.
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.SessionVariable))
            {
                yield return ESpace.SessionVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.SiteProperty))
            {
                yield return ESpace.SitePropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
            {
                yield return ESpace.TimersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                // IInputParametersProvider spans ten collections: processes, all server and client
                // action kinds, both script action kinds, test stubs and PreviousScreen.
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.SystemActionsCollectionMetadata;
                yield return ESpace.SystemClientActionsCollectionMetadata;
                yield return ESpace.UserScriptActionsCollectionMetadata;
                yield return ESpace.BuiltinScriptActionsCollectionMetadata;
                yield return ESpace.TestStubsCollectionMetadata;
                yield return ESpace.PreviousScreenCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IScreenFlow))
            {
                // IScreenFlow covers all three screen flow collections: web flows, NR web flows
                // and SMS flows.
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                // ISignatureVisibleReferenceElement yields AnonymousStructures, ListTypes and the
                // type pair, without named entities or structures.
                yield return ESpace.AnonymousStructuresCollectionMetadata;
                yield return ESpace.ListTypesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
            {
                // Same six entries and order as AbstractRecord.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.AnonymousStructuresCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                // Same three variable collections as AbstractVariable.
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithInheritedIsMultitenant))
            {
                // IObjectWithInheritedIsMultitenant mixes data and runtime collections: Entities,
                // SiteProperties, Timers, MetaEntities and the type pair.
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
                yield return ESpace.TimersCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
            {
                // UserActions is the only collection searched for IObjectWithLicensedCache.
                yield return ESpace.UserActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                // Same three variable collections as AbstractVariable.
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                // Thirty-nine entries. SystemRoles is included but RoleExceptions and
                // SystemExceptions are not, and the type pair closes the list.
                yield return ESpace.ProcessesCollectionMetadata;
                yield return ESpace.WebFlowsCollectionMetadata;
                yield return ESpace.NRWebFlowsCollectionMetadata;
                yield return ESpace.SMSFlowsCollectionMetadata;
                yield return ESpace.UserActionsCollectionMetadata;
                yield return ESpace.ServiceAPIMethodsCollectionMetadata;
                yield return ESpace.ClientActionFlowsCollectionMetadata;
                yield return ESpace.WebServicesCollectionMetadata;
                yield return ESpace.WebReferencesCollectionMetadata;
                yield return ESpace.EntitiesCollectionMetadata;
                yield return ESpace.StructuresCollectionMetadata;
                yield return ESpace.ClientVariablesCollectionMetadata;
                yield return ESpace.SessionVariablesCollectionMetadata;
                yield return ESpace.SitePropertiesCollectionMetadata;
                yield return ESpace.TimersCollectionMetadata;
                yield return ESpace.RolesCollectionMetadata;
                yield return ESpace.SystemRolesCollectionMetadata;
                yield return ESpace.UserExceptionsCollectionMetadata;
                yield return ESpace.ImagesCollectionMetadata;
                yield return ESpace.ResourcesCollectionMetadata;
                yield return ESpace.ScriptsCollectionMetadata;
                yield return ESpace.ReferencesCollectionMetadata;
                yield return ESpace.EntityDiagramsCollectionMetadata;
                yield return ESpace.UserScriptActionsCollectionMetadata;
                yield return ESpace.BuiltinScriptActionsCollectionMetadata;
                yield return ESpace.MetaEntitiesCollectionMetadata;
                yield return ESpace.TutorialsCollectionMetadata;
                yield return ESpace.TutorialBlocksCollectionMetadata;
                yield return ESpace.ContextualTutorialsCollectionMetadata;
                yield return ESpace.ThemesCollectionMetadata;
                yield return ESpace.NRThemesCollectionMetadata;
                yield return ESpace.TestCasesCollectionMetadata;
                yield return ESpace.TestCaseFoldersCollectionMetadata;
                yield return ESpace.CustomClientsCollectionMetadata;
                yield return ESpace.CustomServicesCollectionMetadata;
                yield return ESpace.FoldersCollectionMetadata;
                yield return ESpace.DatabaseViewsCollectionMetadata;
                yield return ESpace.BasicTypesCollectionMetadata;
                yield return ESpace.StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // Five entries. This is the only branch that yields MetadataCollectionMetadata.
                yield return ESpace.JavaScriptCollectionMetadata;
                yield return ESpace.InvisibleStyleSheetCollectionMetadata;
                yield return ESpace.ScriptDependenciesCollectionMetadata;
                yield return ESpace.EspaceConfigurationsCollectionMetadata;
                yield return ESpace.MetadataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IProcess))
            {
                // IProcess yields Processes, like Flows.Process near the top.
                yield return ESpace.ProcessesCollectionMetadata;
            }
            else
            {
                // No entry is yielded here. The type is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector, and because this is an iterator
                // that call happens on the first MoveNext, not when the method is called. If it
                // returns normally, the caller sees an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        // Returns the instance held in _basicTypes. There is no setter, so callers change the
        // collection's contents, never the reference.
        public ISSCollection<AbstractType> BasicTypes
        {
            get
            {
                return _basicTypes;
            }
        }

        // Returns _structureTypes as-is. Like BasicTypes, it is get-only, so the instance set by
        // the field initializer stays in place unless code in ESpace reassigns the field.
        public ISSCollection<AbstractType> StructureTypes
        {
            get
            {
                return _structureTypes;
            }
        }
        // Returns _systemExceptions as-is, typed to AbstractSystemException. It is get-only like
        // the two type collections above.
        public ISSCollection<AbstractSystemException> SystemExceptions
        {
            get
            {
                return _systemExceptions;
            }
        }
        // Exposes _javaScript. The setter is private, so only code inside ESpace can replace the
        // value, and each replacement goes through the change recording below.
        public JavaScript JavaScript
        {
            get
            {
                return _javaScript;
            }
            private set
            {
                // Assigning a value that is not different by != records nothing and leaves the
                // field as it is, so repeated sets of the same value produce no change entries.
                if (_javaScript != value)
                {
                    // Runs before the assignment, so when CreateChangeField receives
                    // _javaScriptGetter the field still holds the previous value. Moving this
                    // after the assignment would mean the getter already returns the new value at
                    // that point.
                    Operations.CreateChangeField<ESpace, JavaScript>(this, _javaScriptGetter, _javaScriptSetter);

                    // Stored only after the change has been recorded, keeping the record and the
                    // new value in that order.
                    _javaScript = value;
                }
            }
        }
    }
}
