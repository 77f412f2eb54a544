/*
 * Answers whether one of an ESpace's child collections, chosen by a CollectionIndex, has no
 * children. Slots that hold a single object count as empty when they are null. Most list
 * collections go through CacheableCollectionHasChildren with a lambda that yields the collection,
 * and the result is negated. A few collections are asked IsEmpty() directly, and any index not
 * listed here is handed to the base class. The method keeps no state of its own beyond what the
 * helpers and properties hold.
 */
using System;
using C5;
using System.Linq;

using BridaNia.Internal.Db;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using Environment = System.Environment;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.JavaScript;
using Enumerable = System.Linq.Enumerable;
using ScriptFlows = global::ServiceStudio.Model.ScriptFlows;
using TaskCollection = System.Collections.Generic.ICollection<System.Threading.Tasks.Task<string>>;
using TestFlows = global::ServiceStudio.Model.TestFlows;


namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// Each case returns true for empty, so it gives the inverse of a has-children test. Adding
        /// a child collection to ESpace means adding a case here; otherwise the default branch lets
        /// the base implementation answer for that index.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                // JavaScript and InvisibleStyleSheet are single-object slots rather than lists, so
                // empty simply means null. The IParent RemoveChild methods for these types set the
                // slot back to null, after which this case reports true again.
                case CollectionIndex.JavaScript:
                    return JavaScript == null;
                case CollectionIndex.InvisibleStyleSheet:
                    return InvisibleStyleSheet == null;
                // The collection is passed as a lambda rather than a value, so reading the
                // Processes property is left to CacheableCollectionHasChildren instead of
                // happening before the call. The CollectionIndex passed with it always matches the
                // case label. The helper reports that children exist, so its result is negated: if
                // it returns true for a list holding two processes, this case returns false.
                case CollectionIndex.Processes:
                    return !CacheableCollectionHasChildren(() => Processes, CollectionIndex.Processes);
                case CollectionIndex.WebFlows:
                    return !CacheableCollectionHasChildren(() => WebFlows, CollectionIndex.WebFlows);
                case CollectionIndex.NRWebFlows:
                    return !CacheableCollectionHasChildren(() => NRWebFlows, CollectionIndex.NRWebFlows);
                case CollectionIndex.SMSFlows:
                    return !CacheableCollectionHasChildren(() => SMSFlows, CollectionIndex.SMSFlows);
                case CollectionIndex.UserActions:
                    return !CacheableCollectionHasChildren(() => UserActions, CollectionIndex.UserActions);
                case CollectionIndex.ServiceAPIMethods:
                    return !CacheableCollectionHasChildren(() => ServiceAPIMethods, CollectionIndex.ServiceAPIMethods);
                case CollectionIndex.ClientActionFlows:
                    return !CacheableCollectionHasChildren(() => ClientActionFlows, CollectionIndex.ClientActionFlows);
                case CollectionIndex.SystemActions:
                    return !CacheableCollectionHasChildren(() => SystemActions, CollectionIndex.SystemActions);
                case CollectionIndex.SystemClientActions:
                    return !CacheableCollectionHasChildren(() => SystemClientActions, CollectionIndex.SystemClientActions);
                case CollectionIndex.WebServices:
                    return !CacheableCollectionHasChildren(() => WebServices, CollectionIndex.WebServices);
                case CollectionIndex.WebReferences:
                    return !CacheableCollectionHasChildren(() => WebReferences, CollectionIndex.WebReferences);
                case CollectionIndex.Entities:
                    return !CacheableCollectionHasChildren(() => Entities, CollectionIndex.Entities);
                case CollectionIndex.Structures:
                    return !CacheableCollectionHasChildren(() => Structures, CollectionIndex.Structures);
                case CollectionIndex.ClientVariables:
                    return !CacheableCollectionHasChildren(() => ClientVariables, CollectionIndex.ClientVariables);
                case CollectionIndex.SessionVariables:
                    return !CacheableCollectionHasChildren(() => SessionVariables, CollectionIndex.SessionVariables);
                case CollectionIndex.SiteProperties:
                    return !CacheableCollectionHasChildren(() => SiteProperties, CollectionIndex.SiteProperties);
                case CollectionIndex.Timers:
                    return !CacheableCollectionHasChildren(() => Timers, CollectionIndex.Timers);
                case CollectionIndex.Roles:
                    return !CacheableCollectionHasChildren(() => Roles, CollectionIndex.Roles);
                // SystemRoles does not use the cacheable helper. The property is read at once and
                // IsEmpty() is called on its value, so this case evaluates SystemRoles every time
                // it is hit.
                case CollectionIndex.SystemRoles:
                    return SystemRoles.IsEmpty();
                case CollectionIndex.UserExceptions:
                    return !CacheableCollectionHasChildren(() => UserExceptions, CollectionIndex.UserExceptions);
                case CollectionIndex.RoleExceptions:
                    return !CacheableCollectionHasChildren(() => RoleExceptions, CollectionIndex.RoleExceptions);
                case CollectionIndex.Images:
                    return !CacheableCollectionHasChildren(() => Images, CollectionIndex.Images);
                case CollectionIndex.Locales:
                    return !CacheableCollectionHasChildren(() => Locales, CollectionIndex.Locales);
                case CollectionIndex.Resources:
                    return !CacheableCollectionHasChildren(() => Resources, CollectionIndex.Resources);
                case CollectionIndex.Scripts:
                    return !CacheableCollectionHasChildren(() => Scripts, CollectionIndex.Scripts);
                case CollectionIndex.References:
                    return !CacheableCollectionHasChildren(() => References, CollectionIndex.References);
                case CollectionIndex.AnonymousStructures:
                    return !CacheableCollectionHasChildren(() => AnonymousStructures, CollectionIndex.AnonymousStructures);
                case CollectionIndex.ListTypes:
                    return !CacheableCollectionHasChildren(() => ListTypes, CollectionIndex.ListTypes);
                case CollectionIndex.EntityDiagrams:
                    return !CacheableCollectionHasChildren(() => EntityDiagrams, CollectionIndex.EntityDiagrams);
                case CollectionIndex.UserScriptActions:
                    return !CacheableCollectionHasChildren(() => UserScriptActions, CollectionIndex.UserScriptActions);
                case CollectionIndex.BuiltinScriptActions:
                    return !CacheableCollectionHasChildren(() => BuiltinScriptActions, CollectionIndex.BuiltinScriptActions);
                case CollectionIndex.MetaEntities:
                    return !CacheableCollectionHasChildren(() => MetaEntities, CollectionIndex.MetaEntities);
                case CollectionIndex.Tutorials:
                    return !CacheableCollectionHasChildren(() => Tutorials, CollectionIndex.Tutorials);
                case CollectionIndex.TutorialBlocks:
                    return !CacheableCollectionHasChildren(() => TutorialBlocks, CollectionIndex.TutorialBlocks);
                case CollectionIndex.ContextualTutorials:
                    return !CacheableCollectionHasChildren(() => ContextualTutorials, CollectionIndex.ContextualTutorials);
                case CollectionIndex.Themes:
                    return !CacheableCollectionHasChildren(() => Themes, CollectionIndex.Themes);
                case CollectionIndex.NRThemes:
                    return !CacheableCollectionHasChildren(() => NRThemes, CollectionIndex.NRThemes);
                // Test cases, test stubs, custom clients and custom services use the same
                // negated-helper pattern. Each lambda is paired with its own CollectionIndex
                // value, and the two must stay in step when a case is copied to make a new one.
                case CollectionIndex.TestCases:
                    return !CacheableCollectionHasChildren(() => TestCases, CollectionIndex.TestCases);
                // TestCaseFolders is read directly with IsEmpty(), unlike its neighbours TestCases
                // and TestStubs, which go through the helper.
                case CollectionIndex.TestCaseFolders:
                    return TestCaseFolders.IsEmpty();
                case CollectionIndex.TestStubs:
                    return !CacheableCollectionHasChildren(() => TestStubs, CollectionIndex.TestStubs);
                case CollectionIndex.CustomClients:
                    return !CacheableCollectionHasChildren(() => CustomClients, CollectionIndex.CustomClients);
                case CollectionIndex.CustomServices:
                    return !CacheableCollectionHasChildren(() => CustomServices, CollectionIndex.CustomServices);
                // PreviousScreen and Sentinel are checked by reference, like JavaScript above: any
                // non-null object counts as a collection of one.
                case CollectionIndex.PreviousScreen:
                    return PreviousScreen == null;
                case CollectionIndex.Sentinel:
                    return Sentinel == null;
                // From ScriptDependencies onward, every case except EspaceConfigurations calls
                // IsEmpty() on the property value. The this. qualifier on InitialMetadata and
                // Metadata changes nothing about the access.
                case CollectionIndex.ScriptDependencies:
                    return ScriptDependencies.IsEmpty();
                // This is the only case that calls CacheableChildExists, and the only one whose
                // lambda returns a backing field, _espaceConfigurations, rather than a property.
                // Its result is negated the same way as the collection cases.
                case CollectionIndex.EspaceConfigurations:
                    return !CacheableChildExists(() => _espaceConfigurations, CollectionIndex.EspaceConfigurations);
                case CollectionIndex.Folders:
                    return Folders.IsEmpty();
                case CollectionIndex.DatabaseViews:
                    return DatabaseViews.IsEmpty();
                case CollectionIndex.InitialMetadata:
                    return this.InitialMetadata.IsEmpty();
                case CollectionIndex.Metadata:
                    return this.Metadata.IsEmpty();
                case CollectionIndex.BasicTypes:
                    return BasicTypes.IsEmpty();
                case CollectionIndex.StructureTypes:
                    return StructureTypes.IsEmpty();
                case CollectionIndex.SystemExceptions:
                    return SystemExceptions.IsEmpty();
                // Indices not handled above, including any added to CollectionIndex later, are
                // answered by the base class implementation. Unknown indices therefore get no
                // fixed true or false answer in this override.
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
    }
}
