/*
 * These classes are small command objects that each make one structural change to an ESpace. A
 * change is either appending a child to one of its typed child collections, taking a child back
 * out, or filling a single-valued child slot. Each object's internal owner and child (or
 * indexInParent) fields are filled in first, and then Apply performs the whole change with no
 * other state of its own. Adders store the result of Collections.Initialize back into the owner's
 * property before calling C5 Add. Removers go straight to the existing collection, either by C5
 * Remove of the child or by RemoveAt of a stored position. The boolean results of Add and Remove
 * are handed to DebugExtensions.AndCheckResult, and setters call MustNotBeSet on the current slot
 * value before assigning.
 */
using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Expressions;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.NewRuntime;
using System;
using BridaNia.Model.Types;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    using ModelBase = BridaNia.Model.Applications.IModule;
    using ServiceStudio.Undo;
    using ServiceStudio.PluginAPI.Model;

    /*
  * ESpace
  */
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        // Appends one ServiceAPIMethod to owner.ServiceAPIMethods. It declares no constructor, so
        // only the implicit parameterless one exists. Both fields must be assigned before Apply
        // runs; with owner still null, the first property access throws NullReferenceException.
        private sealed class ServiceAPIMethodAdder
        {
            /// <summary>
            /// The ESpace whose collection property Apply reads and then reassigns. The change
            /// lands directly on that shared object rather than on a copy held here.
            /// </summary>
            internal ESpace owner;
            /// <summary>
            /// The method to append, passed as-is to C5 Add. If the collection already holds it and
            /// does not allow duplicates, Add returns false instead of adding it again.
            /// </summary>
            internal global::ServiceStudio.Model.Flows.ServiceAPIMethod child;

            internal void Apply()
            {
                // Stores Initialize's return value back into the property before adding, so the
                // Add below works on that returned collection and not on whatever the property
                // held before. The owner and this collection's own
                // ServiceAPIMethodsCollectionMetadata go along with it, and null is passed for the
                // trailing int? argument.
                owner.ServiceAPIMethods = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Flows.ServiceAPIMethod>(owner.ServiceAPIMethods, owner, ESpace.ServiceAPIMethodsCollectionMetadata, default(int?));
                // The cast exposes C5 ICollection.Add, which returns a bool. That bool goes to
                // AndCheckResult, so an add the collection refused is not silently dropped.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Flows.ServiceAPIMethod>)owner.ServiceAPIMethods).Add(child));
            }
        }

        // Removes one ServiceAPIMethod from owner.ServiceAPIMethods, reversing
        // ServiceAPIMethodAdder for the same child instance.
        private sealed class ServiceAPIMethodRemover
        {
            /// <summary>
            /// The ESpace whose ServiceAPIMethods collection loses the child; it must be set before
            /// Apply.
            /// </summary>
            internal ESpace owner;
            /// <summary>
            /// The method to take out; C5 Remove locates it with the collection's equality, not by
            /// position.
            /// </summary>
            internal global::ServiceStudio.Model.Flows.ServiceAPIMethod child;

            /// <summary>
            /// Leaves owner and child null; they have to be assigned before Apply or it throws.
            /// </summary>
            public ServiceAPIMethodRemover()
            {
            }
            internal void Apply()
            {
                // There is no Initialize call here, so the collection must already be in the
                // property; on a null property the cast yields null and calling Remove throws. C5
                // Remove returns true only if a matching item was found and removed. Removing a
                // method that is not present therefore produces false, which goes to
                // AndCheckResult.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Flows.ServiceAPIMethod>)owner.ServiceAPIMethods).Remove(child));
            }
        }

        // Appends a ClientActionFlow to owner.ClientActionFlows using the same initialize-then-add
        // sequence, keyed by ClientActionFlowsCollectionMetadata.
        private sealed class ClientActionFlowAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.NRFlows.ClientActionFlow child;

            public ClientActionFlowAdder()
            {
            }
            internal void Apply()
            {
                // Reassigning first matters: if ClientActionFlows were still null and this line
                // were skipped, the cast below would yield null and Add would throw.
                owner.ClientActionFlows = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.NRFlows.ClientActionFlow>(owner.ClientActionFlows, owner, ESpace.ClientActionFlowsCollectionMetadata, default(int?));
                // A false result from Add, such as a flow the collection would not take twice, is
                // handed to AndCheckResult.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.NRFlows.ClientActionFlow>)owner.ClientActionFlows).Add(child));
            }
        }

        // Takes a ClientActionFlow back out of owner.ClientActionFlows, undoing
        // ClientActionFlowAdder for the same instance.
        private sealed class ClientActionFlowRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.NRFlows.ClientActionFlow child;

            public ClientActionFlowRemover()
            {
            }
            internal void Apply()
            {
                // Relies on ClientActionFlows having been created by an earlier add or load.
                // Remove returns false when the flow is absent, and that result is checked.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.NRFlows.ClientActionFlow>)owner.ClientActionFlows).Remove(child));
            }
        }

        // Appends to owner.SystemActions. The child is typed as the abstract
        // AbstractSystemServerAction, so any concrete subclass can be stored in the one
        // collection.
        private sealed class SystemActionAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Flows.AbstractSystemServerAction child;

            public SystemActionAdder()
            {
            }
            internal void Apply()
            {
                // Initialize gets SystemActionsCollectionMetadata; every adder here passes the
                // metadata belonging to its own collection, so copying a line without changing
                // that name would attach the wrong metadata.
                owner.SystemActions = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Flows.AbstractSystemServerAction>(owner.SystemActions, owner, ESpace.SystemActionsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Flows.AbstractSystemServerAction>)owner.SystemActions).Add(child));
            }
        }

        // Removes a server system action from owner.SystemActions by C5 equality; the collection
        // must already exist.
        private sealed class SystemActionRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Flows.AbstractSystemServerAction child;

            public SystemActionRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Flows.AbstractSystemServerAction>)owner.SystemActions).Remove(child));
            }
        }

        // Appends an AbstractSystemClientAction to owner.SystemClientActions. This list is
        // separate from SystemActions, which holds the server-side abstract type.
        private sealed class SystemClientActionAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.NRFlows.AbstractSystemClientAction child;

            public SystemClientActionAdder()
            {
            }
            internal void Apply()
            {
                owner.SystemClientActions = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.NRFlows.AbstractSystemClientAction>(owner.SystemClientActions, owner, ESpace.SystemClientActionsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.NRFlows.AbstractSystemClientAction>)owner.SystemClientActions).Add(child));
            }
        }

        // Reverses SystemClientActionAdder. A false result from Remove, meaning nothing matched,
        // is passed to AndCheckResult.
        private sealed class SystemClientActionRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.NRFlows.AbstractSystemClientAction child;

            public SystemClientActionRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.NRFlows.AbstractSystemClientAction>)owner.SystemClientActions).Remove(child));
            }
        }

        // Appends a WebService to owner.WebServices after making sure the property holds the
        // collection returned by Initialize.
        private sealed class WebServiceAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.WebService child;

            public WebServiceAdder()
            {
            }
            internal void Apply()
            {
                owner.WebServices = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.WebService>(owner.WebServices, owner, ESpace.WebServicesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.WebService>)owner.WebServices).Add(child));
            }
        }

        // Removes a WebService from owner.WebServices. The collection is not initialized here, so
        // a remover applied before any add to a null property throws.
        private sealed class WebServiceRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.WebService child;

            public WebServiceRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.WebService>)owner.WebServices).Remove(child));
            }
        }

        // Appends a WebReference to owner.WebReferences, a collection distinct from WebServices
        // with its own metadata.
        private sealed class WebReferenceAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.WebReference child;

            public WebReferenceAdder()
            {
            }
            internal void Apply()
            {
                owner.WebReferences = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.WebReference>(owner.WebReferences, owner, ESpace.WebReferencesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.WebReference>)owner.WebReferences).Add(child));
            }
        }

        // Removes the given WebReference from owner.WebReferences; the bool from Remove is
        // checked, not ignored.
        private sealed class WebReferenceRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.WebReference child;

            public WebReferenceRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.WebReference>)owner.WebReferences).Remove(child));
            }
        }

        // Appends an Entity to owner.Entities, initializing that property first with
        // EntitiesCollectionMetadata.
        private sealed class EntityAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Entity child;

            public EntityAdder()
            {
            }
            internal void Apply()
            {
                owner.Entities = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Entity>(owner.Entities, owner, ESpace.EntitiesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Entity>)owner.Entities).Add(child));
            }
        }

        // Reverses EntityAdder by removing the same Entity from owner.Entities.
        private sealed class EntityRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Entity child;

            public EntityRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Entity>)owner.Entities).Remove(child));
            }
        }

        // Appends a Structure to owner.Structures. AnonymousStructure instances go through
        // AnonymousStructureAdder into a separate collection instead.
        private sealed class StructureAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Structure child;

            public StructureAdder()
            {
            }
            internal void Apply()
            {
                owner.Structures = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Structure>(owner.Structures, owner, ESpace.StructuresCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Structure>)owner.Structures).Add(child));
            }
        }

        // Removes a Structure from owner.Structures; false from Remove, meaning the structure was
        // not there, goes to AndCheckResult.
        private sealed class StructureRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Structure child;

            public StructureRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Structure>)owner.Structures).Remove(child));
            }
        }

        // Appends a ClientVariable to owner.ClientVariables, after storing Initialize's result in
        // that property.
        private sealed class ClientVariableAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Variables.ClientVariable child;

            public ClientVariableAdder()
            {
            }
            internal void Apply()
            {
                owner.ClientVariables = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Variables.ClientVariable>(owner.ClientVariables, owner, ESpace.ClientVariablesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Variables.ClientVariable>)owner.ClientVariables).Add(child));
            }
        }

        // Removes a ClientVariable from owner.ClientVariables, which must already be populated.
        private sealed class ClientVariableRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Variables.ClientVariable child;

            public ClientVariableRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Variables.ClientVariable>)owner.ClientVariables).Remove(child));
            }
        }

        // Appends a SessionVariable to owner.SessionVariables. Client, session and site-property
        // variables each live in their own collection with their own metadata.
        private sealed class SessionVariableAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Variables.SessionVariable child;

            public SessionVariableAdder()
            {
            }
            internal void Apply()
            {
                owner.SessionVariables = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Variables.SessionVariable>(owner.SessionVariables, owner, ESpace.SessionVariablesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Variables.SessionVariable>)owner.SessionVariables).Add(child));
            }
        }

        // Reverses SessionVariableAdder on owner.SessionVariables for the same instance.
        private sealed class SessionVariableRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Variables.SessionVariable child;

            public SessionVariableRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Variables.SessionVariable>)owner.SessionVariables).Remove(child));
            }
        }

        // Appends a SiteProperty to owner.SiteProperties using SitePropertiesCollectionMetadata.
        private sealed class SitePropertyAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Variables.SiteProperty child;

            public SitePropertyAdder()
            {
            }
            internal void Apply()
            {
                owner.SiteProperties = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Variables.SiteProperty>(owner.SiteProperties, owner, ESpace.SitePropertiesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Variables.SiteProperty>)owner.SiteProperties).Add(child));
            }
        }

        // Removes a SiteProperty from owner.SiteProperties; applying it twice for one child makes
        // the second Remove return false.
        private sealed class SitePropertyRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Variables.SiteProperty child;

            public SitePropertyRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Variables.SiteProperty>)owner.SiteProperties).Remove(child));
            }
        }

        // Appends a Timer to owner.Timers after the initialize step.
        private sealed class TimerAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Timer child;

            public TimerAdder()
            {
            }
            internal void Apply()
            {
                owner.Timers = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Timer>(owner.Timers, owner, ESpace.TimersCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Timer>)owner.Timers).Add(child));
            }
        }

        // Removes the given Timer from owner.Timers and passes Remove's bool to AndCheckResult.
        private sealed class TimerRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Timer child;

            public TimerRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Timer>)owner.Timers).Remove(child));
            }
        }

        // Appends a Role to owner.Roles. SystemRole children are held in the separate SystemRoles
        // collection.
        private sealed class RoleAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Role child;

            public RoleAdder()
            {
            }
            internal void Apply()
            {
                owner.Roles = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Role>(owner.Roles, owner, ESpace.RolesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Role>)owner.Roles).Add(child));
            }
        }

        // Reverses RoleAdder on owner.Roles; the Roles collection must already be set.
        private sealed class RoleRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Role child;

            public RoleRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Role>)owner.Roles).Remove(child));
            }
        }

        // Appends a SystemRole to owner.SystemRoles, initialized with
        // SystemRolesCollectionMetadata.
        private sealed class SystemRoleAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.SystemRole child;

            public SystemRoleAdder()
            {
            }
            internal void Apply()
            {
                owner.SystemRoles = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.SystemRole>(owner.SystemRoles, owner, ESpace.SystemRolesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.SystemRole>)owner.SystemRoles).Add(child));
            }
        }

        // Removes a SystemRole from owner.SystemRoles by C5 equality.
        private sealed class SystemRoleRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.SystemRole child;

            public SystemRoleRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.SystemRole>)owner.SystemRoles).Remove(child));
            }
        }

        // Appends a UserException to owner.UserExceptions. RoleException children use the parallel
        // RoleExceptionAdder and a collection of their own.
        private sealed class UserExceptionAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.UserException child;

            public UserExceptionAdder()
            {
            }
            internal void Apply()
            {
                owner.UserExceptions = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.UserException>(owner.UserExceptions, owner, ESpace.UserExceptionsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.UserException>)owner.UserExceptions).Add(child));
            }
        }

        // Removes a UserException from owner.UserExceptions, checking the bool from Remove.
        private sealed class UserExceptionRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.UserException child;

            public UserExceptionRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.UserException>)owner.UserExceptions).Remove(child));
            }
        }

        // Appends a RoleException to owner.RoleExceptions after initializing that property.
        private sealed class RoleExceptionAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.RoleException child;

            public RoleExceptionAdder()
            {
            }
            internal void Apply()
            {
                owner.RoleExceptions = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.RoleException>(owner.RoleExceptions, owner, ESpace.RoleExceptionsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.RoleException>)owner.RoleExceptions).Add(child));
            }
        }

        // Reverses RoleExceptionAdder for the same RoleException instance.
        private sealed class RoleExceptionRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.RoleException child;

            public RoleExceptionRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.RoleException>)owner.RoleExceptions).Remove(child));
            }
        }

        // Appends an Image to owner.Images, storing the initialized collection back first.
        private sealed class ImageAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Image child;

            public ImageAdder()
            {
            }
            internal void Apply()
            {
                owner.Images = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Image>(owner.Images, owner, ESpace.ImagesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Image>)owner.Images).Add(child));
            }
        }

        // Removes an Image from owner.Images; the collection is assumed to exist.
        private sealed class ImageRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Image child;

            public ImageRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Image>)owner.Images).Remove(child));
            }
        }

        // Appends a Locale to owner.Locales with LocalesCollectionMetadata.
        private sealed class LocaleAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Locale child;

            public LocaleAdder()
            {
            }
            internal void Apply()
            {
                owner.Locales = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Locale>(owner.Locales, owner, ESpace.LocalesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Locale>)owner.Locales).Add(child));
            }
        }

        // Removes the given Locale from owner.Locales; a missing locale yields false for
        // AndCheckResult.
        private sealed class LocaleRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Locale child;

            public LocaleRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Locale>)owner.Locales).Remove(child));
            }
        }

        // Appends a Resource to owner.Resources after the initialize step.
        private sealed class ResourceAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Resource child;

            public ResourceAdder()
            {
            }
            internal void Apply()
            {
                owner.Resources = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Resource>(owner.Resources, owner, ESpace.ResourcesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Resource>)owner.Resources).Add(child));
            }
        }

        // Reverses ResourceAdder on owner.Resources.
        private sealed class ResourceRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Resource child;

            public ResourceRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Resource>)owner.Resources).Remove(child));
            }
        }

        // Appends a Script to owner.Scripts. Script dependencies are held separately in the
        // ordered ScriptDependencies list.
        private sealed class ScriptAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Script child;

            public ScriptAdder()
            {
            }
            internal void Apply()
            {
                owner.Scripts = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Script>(owner.Scripts, owner, ESpace.ScriptsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Script>)owner.Scripts).Add(child));
            }
        }

        // Removes a Script from owner.Scripts by value, not by position.
        private sealed class ScriptRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Script child;

            public ScriptRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Script>)owner.Scripts).Remove(child));
            }
        }

        // Appends a Reference to owner.References, initialized with ReferencesCollectionMetadata.
        private sealed class ReferenceAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Reference child;

            public ReferenceAdder()
            {
            }
            internal void Apply()
            {
                owner.References = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Reference>(owner.References, owner, ESpace.ReferencesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Reference>)owner.References).Add(child));
            }
        }

        // Removes the given Reference from owner.References; Remove's bool is checked.
        private sealed class ReferenceRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Reference child;

            public ReferenceRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Reference>)owner.References).Remove(child));
            }
        }

        // Appends an AnonymousStructure to owner.AnonymousStructures, a collection apart from
        // Structures.
        private sealed class AnonymousStructureAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.AnonymousStructure child;

            public AnonymousStructureAdder()
            {
            }
            internal void Apply()
            {
                owner.AnonymousStructures = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.AnonymousStructure>(owner.AnonymousStructures, owner, ESpace.AnonymousStructuresCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.AnonymousStructure>)owner.AnonymousStructures).Add(child));
            }
        }

        // Reverses AnonymousStructureAdder; the AnonymousStructures property must already hold a
        // collection.
        private sealed class AnonymousStructureRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.AnonymousStructure child;

            public AnonymousStructureRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.AnonymousStructure>)owner.AnonymousStructures).Remove(child));
            }
        }

        // Appends a ListType to owner.ListTypes after initializing that property.
        private sealed class ListTypeAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ListType child;

            public ListTypeAdder()
            {
            }
            internal void Apply()
            {
                owner.ListTypes = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.ListType>(owner.ListTypes, owner, ESpace.ListTypesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.ListType>)owner.ListTypes).Add(child));
            }
        }

        // Removes a ListType from owner.ListTypes by C5 equality.
        private sealed class ListTypeRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ListType child;

            public ListTypeRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.ListType>)owner.ListTypes).Remove(child));
            }
        }

        // Appends an EntityDiagram to owner.EntityDiagrams, storing the initialized collection
        // back first.
        private sealed class EntityDiagramAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Flows.EntityDiagram child;

            public EntityDiagramAdder()
            {
            }
            internal void Apply()
            {
                owner.EntityDiagrams = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Flows.EntityDiagram>(owner.EntityDiagrams, owner, ESpace.EntityDiagramsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Flows.EntityDiagram>)owner.EntityDiagrams).Add(child));
            }
        }

        // Removes an EntityDiagram from owner.EntityDiagrams and checks the result of Remove.
        private sealed class EntityDiagramRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Flows.EntityDiagram child;

            public EntityDiagramRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Flows.EntityDiagram>)owner.EntityDiagrams).Remove(child));
            }
        }

        // Appends a UserScriptAction to owner.UserScriptActions. BuiltinScriptAction children go
        // to their own collection.
        private sealed class UserScriptActionAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ScriptFlows.UserScriptAction child;

            public UserScriptActionAdder()
            {
            }
            internal void Apply()
            {
                owner.UserScriptActions = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.ScriptFlows.UserScriptAction>(owner.UserScriptActions, owner, ESpace.UserScriptActionsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.ScriptFlows.UserScriptAction>)owner.UserScriptActions).Add(child));
            }
        }

        // Reverses UserScriptActionAdder for the same instance.
        private sealed class UserScriptActionRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ScriptFlows.UserScriptAction child;

            public UserScriptActionRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.ScriptFlows.UserScriptAction>)owner.UserScriptActions).Remove(child));
            }
        }

        // Appends a BuiltinScriptAction to owner.BuiltinScriptActions with its own metadata.
        private sealed class BuiltinScriptActionAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.BuiltinScriptAction child;

            public BuiltinScriptActionAdder()
            {
            }
            internal void Apply()
            {
                owner.BuiltinScriptActions = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.BuiltinScriptAction>(owner.BuiltinScriptActions, owner, ESpace.BuiltinScriptActionsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.BuiltinScriptAction>)owner.BuiltinScriptActions).Add(child));
            }
        }

        // Removes a BuiltinScriptAction from owner.BuiltinScriptActions; the collection must
        // already exist.
        private sealed class BuiltinScriptActionRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.BuiltinScriptAction child;

            public BuiltinScriptActionRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.BuiltinScriptAction>)owner.BuiltinScriptActions).Remove(child));
            }
        }

        // Appends a MetaEntity to owner.MetaEntities after the initialize step.
        private sealed class MetaEntityAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.MetaEntity child;

            public MetaEntityAdder()
            {
            }
            internal void Apply()
            {
                owner.MetaEntities = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.MetaEntity>(owner.MetaEntities, owner, ESpace.MetaEntitiesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.MetaEntity>)owner.MetaEntities).Add(child));
            }
        }

        // Removes the given MetaEntity from owner.MetaEntities, passing Remove's bool on.
        private sealed class MetaEntityRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.MetaEntity child;

            public MetaEntityRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.MetaEntity>)owner.MetaEntities).Remove(child));
            }
        }

        // Appends a Tutorial to owner.Tutorials. Unlike the set-style adders, this one treats the
        // collection as a C5 IList, so Add places the tutorial at the end and position matters for
        // removal.
        private sealed class TutorialAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ScriptFlows.Tutorial child;

            public TutorialAdder()
            {
            }
            internal void Apply()
            {
                owner.Tutorials = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.ScriptFlows.Tutorial>(owner.Tutorials, owner, ESpace.TutorialsCollectionMetadata, default(int?));
                // The IList cast gives positional semantics. With Tutorials holding [A, B], adding
                // C puts it at index 2, which is the index a TutorialRemover needs to take it back
                // out if the list is unchanged in between.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<global::ServiceStudio.Model.ScriptFlows.Tutorial>)owner.Tutorials).Add(child));
            }
        }

        // Removes a Tutorial by position instead of by value, so it carries an index and no child
        // reference.
        private sealed class TutorialRemover
        {
            internal ESpace owner;
            /// <summary>
            /// Must be a valid position in owner.Tutorials at the moment Apply runs. Earlier
            /// removals shift later items down: in [A, B, C], removing A first moves C from index 2
            /// to index 1.
            /// </summary>
            internal int indexInParent;

            public TutorialRemover()
            {
            }
            /// <summary>
            /// RemoveAt's returned item is discarded and no AndCheckResult is used here; an index
            /// outside the list makes C5 throw instead of returning a flag.
            /// </summary>
            internal void Apply()
            {
                ((C5.IList<global::ServiceStudio.Model.ScriptFlows.Tutorial>)owner.Tutorials).RemoveAt(indexInParent);
            }
        }

        // Appends a TutorialBlock to owner.TutorialBlocks through the unordered ICollection Add,
        // in contrast to the list-based Tutorials.
        private sealed class TutorialBlockAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ScriptFlows.TutorialBlock child;

            public TutorialBlockAdder()
            {
            }
            internal void Apply()
            {
                owner.TutorialBlocks = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.ScriptFlows.TutorialBlock>(owner.TutorialBlocks, owner, ESpace.TutorialBlocksCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.ScriptFlows.TutorialBlock>)owner.TutorialBlocks).Add(child));
            }
        }

        // Removes a TutorialBlock by value from owner.TutorialBlocks; false from Remove is
        // checked.
        private sealed class TutorialBlockRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ScriptFlows.TutorialBlock child;

            public TutorialBlockRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.ScriptFlows.TutorialBlock>)owner.TutorialBlocks).Remove(child));
            }
        }

        // Appends a ContextualTutorial to the end of owner.ContextualTutorials, treated as a C5
        // IList so the new item's index equals the previous count.
        private sealed class ContextualTutorialAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ScriptFlows.ContextualTutorial child;

            public ContextualTutorialAdder()
            {
            }
            internal void Apply()
            {
                owner.ContextualTutorials = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.ScriptFlows.ContextualTutorial>(owner.ContextualTutorials, owner, ESpace.ContextualTutorialsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<global::ServiceStudio.Model.ScriptFlows.ContextualTutorial>)owner.ContextualTutorials).Add(child));
            }
        }

        // Positional counterpart of ContextualTutorialAdder. It holds only the index of the item
        // to drop from owner.ContextualTutorials.
        private sealed class ContextualTutorialRemover
        {
            internal ESpace owner;
            /// <summary>
            /// The position to remove. It is read when Apply runs, not when it is assigned, so any
            /// insertions or removals in between change which tutorial it hits.
            /// </summary>
            internal int indexInParent;

            public ContextualTutorialRemover()
            {
            }
            /// <summary>
            /// Calls RemoveAt on the list; an out-of-range index throws, and the removed item is
            /// not returned to the caller.
            /// </summary>
            internal void Apply()
            {
                ((C5.IList<global::ServiceStudio.Model.ScriptFlows.ContextualTutorial>)owner.ContextualTutorials).RemoveAt(indexInParent);
            }
        }

        // Appends a ServiceStudio.Model.Theme to owner.Themes. The fully qualified type keeps it
        // apart from the NewRuntime Theme handled by NRThemeAdder.
        private sealed class ThemeAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Theme child;

            public ThemeAdder()
            {
            }
            internal void Apply()
            {
                owner.Themes = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.Theme>(owner.Themes, owner, ESpace.ThemesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Theme>)owner.Themes).Add(child));
            }
        }

        // Removes a ServiceStudio.Model.Theme from owner.Themes by value.
        private sealed class ThemeRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.Theme child;

            public ThemeRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.Theme>)owner.Themes).Remove(child));
            }
        }

        // Appends a ServiceStudio.Model.NewRuntime.Theme to owner.NRThemes, a different type and
        // collection from Themes even though both are named Theme.
        private sealed class NRThemeAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.NewRuntime.Theme child;

            public NRThemeAdder()
            {
            }
            internal void Apply()
            {
                owner.NRThemes = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.NewRuntime.Theme>(owner.NRThemes, owner, ESpace.NRThemesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.NewRuntime.Theme>)owner.NRThemes).Add(child));
            }
        }

        // Reverses NRThemeAdder on owner.NRThemes; false from Remove goes to AndCheckResult.
        private sealed class NRThemeRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.NewRuntime.Theme child;

            public NRThemeRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.NewRuntime.Theme>)owner.NRThemes).Remove(child));
            }
        }

        // Appends a TestCase to owner.TestCases after initializing that property with
        // TestCasesCollectionMetadata.
        private sealed class TestCaseAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.TestFlows.TestCase child;

            public TestCaseAdder()
            {
            }
            internal void Apply()
            {
                owner.TestCases = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.TestFlows.TestCase>(owner.TestCases, owner, ESpace.TestCasesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.TestFlows.TestCase>)owner.TestCases).Add(child));
            }
        }

        // Removes a TestCase from owner.TestCases; the collection must already exist.
        private sealed class TestCaseRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.TestFlows.TestCase child;

            public TestCaseRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.TestFlows.TestCase>)owner.TestCases).Remove(child));
            }
        }

        // Appends a TestCaseFolder to owner.TestCaseFolders, following the same
        // initialize-then-add order.
        private sealed class TestCaseFolderAdder
        {
            internal ESpace owner;
            internal TestCaseFolder child;

            public TestCaseFolderAdder()
            {
            }
            internal void Apply()
            {
                owner.TestCaseFolders = global::ServiceStudio.Model.Collections.Initialize<TestCaseFolder>(owner.TestCaseFolders, owner, ESpace.TestCaseFoldersCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<TestCaseFolder>)owner.TestCaseFolders).Add(child));
            }
        }

        // Removes a TestCaseFolder from owner.TestCaseFolders and checks Remove's bool.
        private sealed class TestCaseFolderRemover
        {
            internal ESpace owner;
            internal TestCaseFolder child;

            public TestCaseFolderRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<TestCaseFolder>)owner.TestCaseFolders).Remove(child));
            }
        }

        // Appends a TestStub to owner.TestStubs with its own collection metadata.
        private sealed class TestStubAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.TestFlows.TestStub child;

            public TestStubAdder()
            {
            }
            internal void Apply()
            {
                owner.TestStubs = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.TestFlows.TestStub>(owner.TestStubs, owner, ESpace.TestStubsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.TestFlows.TestStub>)owner.TestStubs).Add(child));
            }
        }

        // Reverses TestStubAdder for the same TestStub instance.
        private sealed class TestStubRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.TestFlows.TestStub child;

            public TestStubRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.TestFlows.TestStub>)owner.TestStubs).Remove(child));
            }
        }

        // Appends a CustomClient to owner.CustomClients after the initialize step.
        private sealed class CustomClientAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.CustomClient child;

            public CustomClientAdder()
            {
            }
            internal void Apply()
            {
                owner.CustomClients = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.CustomClient>(owner.CustomClients, owner, ESpace.CustomClientsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.CustomClient>)owner.CustomClients).Add(child));
            }
        }

        // Removes a CustomClient from owner.CustomClients by C5 equality.
        private sealed class CustomClientRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.CustomClient child;

            public CustomClientRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.CustomClient>)owner.CustomClients).Remove(child));
            }
        }

        // Appends a CustomService to owner.CustomServices, storing the initialized collection back
        // first.
        private sealed class CustomServiceAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.CustomService child;

            public CustomServiceAdder()
            {
            }
            internal void Apply()
            {
                owner.CustomServices = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.CustomService>(owner.CustomServices, owner, ESpace.CustomServicesCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.CustomService>)owner.CustomServices).Add(child));
            }
        }

        // Removes the given CustomService from owner.CustomServices; absence yields false for
        // AndCheckResult.
        private sealed class CustomServiceRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.CustomService child;

            public CustomServiceRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.CustomService>)owner.CustomServices).Remove(child));
            }
        }

        private sealed partial class PreviousScreenSetter
        {
            /// <summary>
            /// Value to place in the single PreviousScreen slot of owner; this setter fills one
            /// reference instead of adding to a collection.
            /// </summary>
            internal PreviousScreen child;
            internal ESpace owner;

            public PreviousScreenSetter()
            {
            }
            internal void Apply()
            {
                // The check runs on the current value before the assignment. Swapping the two
                // lines would make MustNotBeSet always see child instead of what was there.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(owner.PreviousScreen);
                owner.PreviousScreen = child;
            }
        }

        private sealed partial class SentinelSetter
        {
            /// <summary>
            /// ESpaceSentinel to install as owner.Sentinel, the only value this setter writes.
            /// </summary>
            internal ESpaceSentinel child;
            internal ESpace owner;

            public SentinelSetter()
            {
            }
            internal void Apply()
            {
                // MustNotBeSet inspects the existing Sentinel first; a second SentinelSetter on
                // the same owner reaches this check with a non-null slot.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(owner.Sentinel);
                owner.Sentinel = child;
            }
        }

        // Appends a ScriptDependency to the end of owner.ScriptDependencies, treated as a C5 IList
        // so its order is kept and removal is by index.
        private sealed class ScriptDependencyAdder
        {
            internal ESpace owner;
            internal ScriptDependency child;

            public ScriptDependencyAdder()
            {
            }
            internal void Apply()
            {
                owner.ScriptDependencies = global::ServiceStudio.Model.Collections.Initialize<ScriptDependency>(owner.ScriptDependencies, owner, ESpace.ScriptDependenciesCollectionMetadata, default(int?));
                // The new dependency's index equals the list's count before the add. For example,
                // with 3 dependencies it lands at index 3.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<ScriptDependency>)owner.ScriptDependencies).Add(child));
            }
        }

        // Removes a ScriptDependency at a stored position from owner.ScriptDependencies rather
        // than by value.
        private sealed class ScriptDependencyRemover
        {
            internal ESpace owner;
            /// <summary>
            /// Index into ScriptDependencies, valid only against the list as it stands when Apply
            /// is called.
            /// </summary>
            internal int indexInParent;

            public ScriptDependencyRemover()
            {
            }
            /// <summary>
            /// RemoveAt throws for an index outside the list and returns the removed dependency,
            /// which is ignored here.
            /// </summary>
            internal void Apply()
            {
                ((C5.IList<ScriptDependency>)owner.ScriptDependencies).RemoveAt(indexInParent);
            }
        }

        private sealed partial class EspaceConfigurationsSetter
        {
            /// <summary>
            /// EspaceConfigurations object to assign to owner.EspaceConfigurations, a single-valued
            /// slot.
            /// </summary>
            internal EspaceConfigurations child;
            internal ESpace owner;

            public EspaceConfigurationsSetter()
            {
            }
            internal void Apply()
            {
                // Same check-then-assign order as the other setters, so the slot must be empty
                // before the assignment.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(owner.EspaceConfigurations);
                owner.EspaceConfigurations = child;
            }
        }

        // Appends a ModelFolder to owner.Folders after storing Initialize's result in that
        // property.
        private sealed class FolderAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ModelFolder child;

            public FolderAdder()
            {
            }
            internal void Apply()
            {
                owner.Folders = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.ModelFolder>(owner.Folders, owner, ESpace.FoldersCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.ModelFolder>)owner.Folders).Add(child));
            }
        }

        // Removes a ModelFolder from owner.Folders by value; the collection must already exist.
        private sealed class FolderRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.ModelFolder child;

            public FolderRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.ModelFolder>)owner.Folders).Remove(child));
            }
        }

        // Appends to owner.DatabaseViews. The child is typed as the abstract
        // AbstractReferenceableDatabaseView, so any concrete view subclass fits.
        private sealed class DatabaseViewAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.AbstractReferenceableDatabaseView child;

            public DatabaseViewAdder()
            {
            }
            internal void Apply()
            {
                owner.DatabaseViews = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.AbstractReferenceableDatabaseView>(owner.DatabaseViews, owner, ESpace.DatabaseViewsCollectionMetadata, default(int?));
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.AbstractReferenceableDatabaseView>)owner.DatabaseViews).Add(child));
            }
        }

        // Reverses DatabaseViewAdder; false from Remove, meaning the view was not present, goes to
        // AndCheckResult.
        private sealed class DatabaseViewRemover
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.AbstractReferenceableDatabaseView child;

            public DatabaseViewRemover()
            {
            }
            internal void Apply()
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<global::ServiceStudio.Model.AbstractReferenceableDatabaseView>)owner.DatabaseViews).Remove(child));
            }
        }

        // Appends an InitialMetadata item to the end of owner.InitialMetadata, treating it as a C5
        // IList. The property shares its name with the element type, hence the full qualification.
        private sealed class InitialMetadataAdder
        {
            internal ESpace owner;
            internal global::ServiceStudio.Model.InitialMetadata child;

            public InitialMetadataAdder()
            {
            }
            internal void Apply()
            {
                // Initialize is given InitialMetadataCollectionMetadata and the current property
                // value, and the result replaces that property before the Add.
                owner.InitialMetadata = global::ServiceStudio.Model.Collections.Initialize<global::ServiceStudio.Model.InitialMetadata>(owner.InitialMetadata, owner, ESpace.InitialMetadataCollectionMetadata, default(int?));
                // List Add appends at the end and returns a bool, which is passed to
                // AndCheckResult like the other adders.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<global::ServiceStudio.Model.InitialMetadata>)owner.InitialMetadata).Add(child));
            }
        }
    }
}
