/*
 * Returns one of the ESpace's child collections for a given CollectionIndex, or hands the lookup
 * to the base class when no case here matches. There are three kinds of case: single-object fields
 * wrapped by Collections.ToSSSequence, fields returned as they are, and cacheable collections that
 * may first go through EnsureCacheableCollectionIsLoaded. The skipUnloadedObjects flag controls
 * that last step. When it is true, no loading call is made and every field is returned in its
 * current state. Each cacheable collection pairs its field with its own IsLoaded flag, which is
 * passed by reference to the loading call.
 */
namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities {
        // Overrides the base lookup so the ESpace can serve its own collections without callers
        // knowing which field backs which index. When skipUnloadedObjects is false, a cacheable
        // collection's field is returned only after its loading call has run. Code that needs the
        // full contents should therefore pass false. Code that must not cause any loading passes
        // true and accepts the field as it stands.
        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            // Every case ends in a return, so no case falls through into the next one. An index
            // that is not listed below reaches the default branch at the end.
            switch (collectionIndex) {
                // JavaScript is held as a single object rather than a collection, so it is wrapped
                // into a sequence to match the ISSCollection return type. It has no load step and
                // ignores skipUnloadedObjects.
                case BridaNia.Model.Implementation.CollectionIndex.JavaScript:
                return Collections.ToSSSequence<JavaScript>(this._javaScript);
                // The single invisible style sheet field gets the same wrapping as JavaScript
                // above, also without any load step.
                case BridaNia.Model.Implementation.CollectionIndex.InvisibleStyleSheet:
                return Collections.ToSSSequence<InvisibleWebStyleSheet>(this._invisibleStyleSheet);
                // This is the first cacheable case, and most cases below repeat its pattern. With
                // skipUnloadedObjects false, the loading call receives three things: a delegate
                // that reads the field, a CollectionIndex built from a number, and the
                // collection's IsLoaded flag by reference so the call can read and update it. For
                // example, (Processes, false) runs the call with _processesIsLoaded and then
                // returns _processes, while (Processes, true) goes straight to the return.
                case BridaNia.Model.Implementation.CollectionIndex.Processes:
                // Comparing with false means the load runs only when the caller has not asked to
                // skip unloaded objects.
                if ((skipUnloadedObjects == false)) {
                // The anonymous delegate reads the field only when it is invoked. It therefore
                // sees whatever the field holds when the loading call runs it, not its value when
                // the delegate was created.
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._processes;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(124)), ref this._processesIsLoaded);
            }
            // Both paths reach this line. After a load the field is read again here, so the caller
            // gets whatever reference the field holds once the loading call has returned.
            return this._processes;
                // Web flows use the same guarded load with their own flag, _webFlowsIsLoaded. In
                // every cacheable case the delegate, the numeric index and the ref flag must all
                // belong to the same field.
                case BridaNia.Model.Implementation.CollectionIndex.WebFlows:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._webFlows;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(6)), ref this._webFlowsIsLoaded);
            }
            return this._webFlows;
                // NRWebFlows has its own field and flag, separate from WebFlows, so each is
                // checked by its own loading call.
                case BridaNia.Model.Implementation.CollectionIndex.NRWebFlows:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._nrWebFlows;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(371)), ref this._nrWebFlowsIsLoaded);
            }
            return this._nrWebFlows;
                // SMS flows follow the same guard, passing _smsFlowsIsLoaded by reference
                // alongside their delegate.
                case BridaNia.Model.Implementation.CollectionIndex.SMSFlows:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._smsFlows;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(7)), ref this._smsFlowsIsLoaded);
            }
            return this._smsFlows;
                // User actions follow the same guarded load. With skipUnloadedObjects true, the
                // caller sees only what _userActions already holds.
                case BridaNia.Model.Implementation.CollectionIndex.UserActions:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._userActions;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(8)), ref this._userActionsIsLoaded);
            }
            return this._userActions;
                // Service API methods are loaded through the same call, paired with
                // _serviceAPIMethodsIsLoaded.
                case BridaNia.Model.Implementation.CollectionIndex.ServiceAPIMethods:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._serviceAPIMethods;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(399)), ref this._serviceAPIMethodsIsLoaded);
            }
            return this._serviceAPIMethods;
                // Client action flows use the same pattern, each with their own numeric index and
                // flag.
                case BridaNia.Model.Implementation.CollectionIndex.ClientActionFlows:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._clientActionFlows;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(10)), ref this._clientActionFlowsIsLoaded);
            }
            return this._clientActionFlows;
                // System actions are still cacheable here, unlike system roles further down, which
                // are returned with no load step.
                case BridaNia.Model.Implementation.CollectionIndex.SystemActions:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._systemActions;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(12)), ref this._systemActionsIsLoaded);
            }
            return this._systemActions;
                // System client actions follow the same guarded load, with
                // _systemClientActionsIsLoaded passed by reference.
                case BridaNia.Model.Implementation.CollectionIndex.SystemClientActions:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._systemClientActions;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(13)), ref this._systemClientActionsIsLoaded);
            }
            return this._systemClientActions;
                // Web services go through the loading call only when skipUnloadedObjects is false.
                case BridaNia.Model.Implementation.CollectionIndex.WebServices:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._webServices;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(27)), ref this._webServicesIsLoaded);
            }
            return this._webServices;
                // Web references use the same guard as web services, but with a separate flag, so
                // loading one does not touch the other's flag.
                case BridaNia.Model.Implementation.CollectionIndex.WebReferences:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._webReferences;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(28)), ref this._webReferencesIsLoaded);
            }
            return this._webReferences;
                // Entities use the same guard. A caller that enumerates entities with
                // skipUnloadedObjects true sees only what the field currently holds.
                case BridaNia.Model.Implementation.CollectionIndex.Entities:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._entities;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(1)), ref this._entitiesIsLoaded);
            }
            return this._entities;
                // Structures are loaded the same way, paired with _structuresIsLoaded.
                case BridaNia.Model.Implementation.CollectionIndex.Structures:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._structures;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(3)), ref this._structuresIsLoaded);
            }
            return this._structures;
                // Client variables follow the same guarded load.
                case BridaNia.Model.Implementation.CollectionIndex.ClientVariables:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._clientVariables;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(14)), ref this._clientVariablesIsLoaded);
            }
            return this._clientVariables;
                // Session variables use the same pattern, each with their own IsLoaded flag passed
                // by reference.
                case BridaNia.Model.Implementation.CollectionIndex.SessionVariables:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._sessionVariables;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(15)), ref this._sessionVariablesIsLoaded);
            }
            return this._sessionVariables;
                // Site properties are loaded through the same call before being returned.
                case BridaNia.Model.Implementation.CollectionIndex.SiteProperties:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._siteProperties;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(16)), ref this._sitePropertiesIsLoaded);
            }
            return this._siteProperties;
                // Timers follow the same guard and return _timers on both paths.
                case BridaNia.Model.Implementation.CollectionIndex.Timers:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._timers;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(17)), ref this._timersIsLoaded);
            }
            return this._timers;
                // Roles are cacheable and go through the loading call, unlike the system roles in
                // the next case.
                case BridaNia.Model.Implementation.CollectionIndex.Roles:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._roles;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(18)), ref this._rolesIsLoaded);
            }
            return this._roles;
                // SystemRoles has no load step and no IsLoaded flag, so skipUnloadedObjects makes
                // no difference to this case.
                case BridaNia.Model.Implementation.CollectionIndex.SystemRoles:
                return this._systemRoles;
                // User exceptions follow the guarded load with _userExceptionsIsLoaded.
                case BridaNia.Model.Implementation.CollectionIndex.UserExceptions:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._userExceptions;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(4)), ref this._userExceptionsIsLoaded);
            }
            return this._userExceptions;
                // Role exceptions use a field and flag separate from user exceptions, each loaded
                // by its own call.
                case BridaNia.Model.Implementation.CollectionIndex.RoleExceptions:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._roleExceptions;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(5)), ref this._roleExceptionsIsLoaded);
            }
            return this._roleExceptions;
                // Images follow the same pattern as the other cacheable collections.
                case BridaNia.Model.Implementation.CollectionIndex.Images:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._images;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(20)), ref this._imagesIsLoaded);
            }
            return this._images;
                // Locales are loaded the same way before _locales is returned.
                case BridaNia.Model.Implementation.CollectionIndex.Locales:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._locales;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(26)), ref this._localesIsLoaded);
            }
            return this._locales;
                // Resources use the same guard, passing _resourcesIsLoaded by reference.
                case BridaNia.Model.Implementation.CollectionIndex.Resources:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._resources;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(21)), ref this._resourcesIsLoaded);
            }
            return this._resources;
                // Scripts are cacheable here. Script dependencies further down, by contrast, are
                // returned directly with no load.
                case BridaNia.Model.Implementation.CollectionIndex.Scripts:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._scripts;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(24)), ref this._scriptsIsLoaded);
            }
            return this._scripts;
                // References follow the same guarded load.
                case BridaNia.Model.Implementation.CollectionIndex.References:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._references;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(29)), ref this._referencesIsLoaded);
            }
            return this._references;
                // Anonymous structures have their own flag, separate from the Structures case
                // above.
                case BridaNia.Model.Implementation.CollectionIndex.AnonymousStructures:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._anonymousStructures;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(46)), ref this._anonymousStructuresIsLoaded);
            }
            return this._anonymousStructures;
                // List types use the same pattern and return _listTypes on both paths.
                case BridaNia.Model.Implementation.CollectionIndex.ListTypes:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._listTypes;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(49)), ref this._listTypesIsLoaded);
            }
            return this._listTypes;
                // Entity diagrams are loaded through the same call, with their own numeric index
                // and flag.
                case BridaNia.Model.Implementation.CollectionIndex.EntityDiagrams:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._entityDiagrams;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(140)), ref this._entityDiagramsIsLoaded);
            }
            return this._entityDiagrams;
                // User script actions follow the guard with _userScriptActionsIsLoaded.
                case BridaNia.Model.Implementation.CollectionIndex.UserScriptActions:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._userScriptActions;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(143)), ref this._userScriptActionsIsLoaded);
            }
            return this._userScriptActions;
                // Built-in script actions have a flag separate from user script actions, each
                // loaded by its own call.
                case BridaNia.Model.Implementation.CollectionIndex.BuiltinScriptActions:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._builtinScriptActions;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(144)), ref this._builtinScriptActionsIsLoaded);
            }
            return this._builtinScriptActions;
                // Meta entities follow the same guarded load as Entities, with their own field and
                // flag.
                case BridaNia.Model.Implementation.CollectionIndex.MetaEntities:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._metaEntities;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(145)), ref this._metaEntitiesIsLoaded);
            }
            return this._metaEntities;
                // Tutorials use the same pattern. The next two cases, tutorial blocks and
                // contextual tutorials, each have their own flag.
                case BridaNia.Model.Implementation.CollectionIndex.Tutorials:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._tutorials;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(146)), ref this._tutorialsIsLoaded);
            }
            return this._tutorials;
                // Tutorial blocks follow the same guard and are loaded separately from Tutorials.
                case BridaNia.Model.Implementation.CollectionIndex.TutorialBlocks:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._tutorialBlocks;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(147)), ref this._tutorialBlocksIsLoaded);
            }
            return this._tutorialBlocks;
                // Contextual tutorials are loaded through the same call, with
                // _contextualTutorialsIsLoaded passed by reference.
                case BridaNia.Model.Implementation.CollectionIndex.ContextualTutorials:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._contextualTutorials;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(148)), ref this._contextualTutorialsIsLoaded);
            }
            return this._contextualTutorials;
                // Themes follow the guarded load pattern.
                case BridaNia.Model.Implementation.CollectionIndex.Themes:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._themes;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(153)), ref this._themesIsLoaded);
            }
            return this._themes;
                // NRThemes has a field and flag separate from Themes, just as NRWebFlows is
                // separate from WebFlows.
                case BridaNia.Model.Implementation.CollectionIndex.NRThemes:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._nrThemes;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(375)), ref this._nrThemesIsLoaded);
            }
            return this._nrThemes;
                // Test cases are cacheable. Test case folders, in the next case, are not.
                case BridaNia.Model.Implementation.CollectionIndex.TestCases:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._testCases;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(158)), ref this._testCasesIsLoaded);
            }
            return this._testCases;
                // TestCaseFolders is returned directly, so skipUnloadedObjects has no effect on
                // this case.
                case BridaNia.Model.Implementation.CollectionIndex.TestCaseFolders:
                return this._testCaseFolders;
                // Test stubs follow the guarded load with _testStubsIsLoaded.
                case BridaNia.Model.Implementation.CollectionIndex.TestStubs:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._testStubs;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(160)), ref this._testStubsIsLoaded);
            }
            return this._testStubs;
                // Custom clients are loaded through the same call before being returned.
                case BridaNia.Model.Implementation.CollectionIndex.CustomClients:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._customClients;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(178)), ref this._customClientsIsLoaded);
            }
            return this._customClients;
                // Custom services use the same pattern, with a flag separate from custom clients.
                case BridaNia.Model.Implementation.CollectionIndex.CustomServices:
                if ((skipUnloadedObjects == false)) {
                EnsureCacheableCollectionIsLoaded(delegate () {
                return this._customServices;
            }, ((BridaNia.Model.Implementation.CollectionIndex)(179)), ref this._customServicesIsLoaded);
            }
            return this._customServices;
                // PreviousScreen is a single object, wrapped into a sequence like JavaScript, with
                // no load step.
                case BridaNia.Model.Implementation.CollectionIndex.PreviousScreen:
                return Collections.ToSSSequence<PreviousScreen>(this._previousScreen);
                // The sentinel is also a single field wrapped through ToSSSequence, with no load
                // step.
                case BridaNia.Model.Implementation.CollectionIndex.Sentinel:
                return Collections.ToSSSequence<ESpaceSentinel>(this._sentinel);
                // Script dependencies are already held as a collection, so they are returned as
                // is.
                case BridaNia.Model.Implementation.CollectionIndex.ScriptDependencies:
                return this._scriptDependencies;
                // This single child uses EnsureCacheableChildIsLoaded rather than the collection
                // loader, and that call takes no IsLoaded flag. The field is wrapped into a
                // sequence only after the call. With skipUnloadedObjects true, the wrapping still
                // happens, applied to the field as it stands.
                case BridaNia.Model.Implementation.CollectionIndex.EspaceConfigurations:
                	if ((skipUnloadedObjects == false)) {
                	EnsureCacheableChildIsLoaded(delegate () {
                	return this._espaceConfigurations;
                	}, ((BridaNia.Model.Implementation.CollectionIndex)(274)));
                	}
                	return Collections.ToSSSequence<EspaceConfigurations>(this._espaceConfigurations);
                // From here to the default branch, each field is returned as is, with no load step
                // and no wrapping, whatever skipUnloadedObjects says.
                case BridaNia.Model.Implementation.CollectionIndex.Folders:
                return this._folders;
                // Database views are returned directly, with no load step.
                case BridaNia.Model.Implementation.CollectionIndex.DatabaseViews:
                return this._databaseViews;
                // Initial metadata and metadata are separate fields, both returned without any
                // load step.
                case BridaNia.Model.Implementation.CollectionIndex.InitialMetadata:
                return this._initialMetadata;
                case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                return this._metadata;
                // Basic types and structure types are returned directly, with no load step.
                case BridaNia.Model.Implementation.CollectionIndex.BasicTypes:
                return this._basicTypes;
                case BridaNia.Model.Implementation.CollectionIndex.StructureTypes:
                return this._structureTypes;
                // System exceptions have no load step, unlike the user and role exceptions above.
                case BridaNia.Model.Implementation.CollectionIndex.SystemExceptions:
                return this._systemExceptions;
                // Any index not handled here goes to AbstractObject's implementation with the same
                // skipUnloadedObjects value, so collections defined higher in the hierarchy can
                // still be found.
                default:
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
    }
}
