/*
 * Holds the commands that add new elements to a module (an ESpace): variables, entities, diagrams,
 * processes, roles, API methods, structures, system events, tests, themes, timers, actions,
 * exceptions, web flows and web services. Most nested classes derive from NewESpaceChildCommand.
 * They name the element's kind through an AbstractObjectKind override and build the element under
 * the ESpace target in InnerExecute. The classes marked with a Command attribute derive from
 * AutoRegistryCommand instead. They target a tree folder or a system exception, and their
 * InnerAppliesTo decides whether they appear. Entity construction lives in two shared factories,
 * AddEntity.CreateEntity and AddStaticEntity.CreateEntity, which the folder commands call with the
 * folder's OwnerESpace. Finished elements go back through CommandResult.SelectNew, or through
 * OpenNew for flow-like elements that first get their standard nodes.
 */
using System;
using System.Linq;

using ServiceStudio.Presenter;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.TestFlows;
using BridaNia.ObjectKeys;


namespace ServiceStudio.Commands
{
    public static class NewESpaceChildCommands
    {
        #region Variables

        /// <summary>
        /// Creates a client variable directly under the ESpace and returns it through SelectNew,
        /// since it has no flow nodes to build and isn't returned through OpenNew.
        /// </summary>
        public sealed class AddClientVariable : NewESpaceChildCommand<AddClientVariable>
        {
            /// <summary>
            /// Returns the shared singleton for the global client variable kind; this is how the
            /// NewESpaceChildCommand base learns which element kind the command produces.
            /// </summary>
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractGlobalClientVariableKind<ClientVariable.Kind>.Instance; }
            }

            /// <summary>
            /// The null second argument is passed straight to the ClientVariable constructor; this
            /// method picks no name of its own.
            /// </summary>
            protected override CommandResult InnerExecute(ESpace target)
            {
                ClientVariable clientVariable = new ClientVariable(target, null);
                return CommandResult.SelectNew(clientVariable);
            }

            /// <summary>
            /// Returns the mappings' CreateNewElementShortcutKey; most NewESpaceChildCommand
            /// classes here return this same key, so they share one shortcut.
            /// </summary>
            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion
        #region Entities

        /// <summary>
        /// Adds a server-side entity under the ESpace and exposes the static CreateEntity factory
        /// and the AbstractEntityKind accessor that the folder-based entity commands reuse.
        /// </summary>
        public sealed class AddEntity : NewESpaceChildCommand<AddEntity>
        {
            /// <summary>
            /// Returns the same AbstractCoreEntityKind instance as the static AbstractEntityKind
            /// below; one override is for the base class, the other is for callers with no command
            /// instance.
            /// </summary>
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractCoreEntityKind<Entity.Kind>.Instance; }
            }

            /// <summary>
            /// AbstractEntityKind
            /// </summary>
            public static AbstractEntityKind AbstractEntityKind
            {
                // Static, so other classes (such as AddClientEntity,
                // AddServerEntityFromEntitiesFolder and AddStaticEntityFromModelFolder) can call
                // IsAllowedInRuntimeKind without creating an AddEntity.
                get { return AbstractCoreEntityKind<Entity.Kind>.Instance; }
            }

            protected override bool InnerAppliesTo(ESpace target)
            {
                // Uses the two-argument overload with false. The folder commands use a
                // three-argument overload whose last flag is true for client entities and false
                // for server entities.
                return AddEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target, false);
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                // Passes false, so the result is a server entity: null name, AllAttributes update
                // behavior and a long integer Id.
                Entity entity = CreateEntity(target, false);
                return CommandResult.SelectNew(entity);
            }

            /// <summary>
            /// Create an entity
            /// </summary>
            /// <param name="isClientEntity"> if isClientEntity="True" we set the "isLocal" flag to "True" and a local default name for the entity </param>
            public static Entity CreateEntity(ESpace target, bool isClientEntity)
            {
                //We just need to pass the default name, since it has to be different than the server one.
                //We already have the flag IsLocal to know which are the client entities
                string name = null;
                // Only client entities get a fixed name. For example, CreateEntity(espace, true)
                // passes "LocalEntity1", while CreateEntity(espace, false) leaves name null for
                // the Entity constructor to handle.
                if (isClientEntity)
                    name = "LocalEntity1";

                // isClientEntity is passed on as the constructor's last argument, so the same flag
                // that picks the name also marks the entity as local.
                Entity entity = new Entity(target, name, 0, false, isClientEntity);
                // Client entities get the Optimized update behavior and server entities get
                // AllAttributes; the choice depends on nothing else.
                entity.UpdateBehavior = isClientEntity ? BridaNia.Model.Implementation.Enumerations.UpdateEntityBehaviorType.Optimized : BridaNia.Model.Implementation.Enumerations.UpdateEntityBehaviorType.AllAttributes;
                // The Id attribute is created with the new entity as its parent and typed as long
                // integer, which differs from static entities, whose Id is a plain integer.
                EntityAttribute id = new EntityAttribute(entity, "Id") { Type = BasicTypes.GetLongIntegerType(target) };
                // Auto-number is requested here unconditionally for both client and server
                // entities. Static entities make it depend on IsRestrictedInQueries instead.
                id.TrySetIsAutoNumber(true);
                // The attribute is made the identifier only after its type and auto-number are
                // set, so the entity's key attribute is fully configured when assigned.
                entity.Identifier = id;

                return entity;
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }

        }


        /// <summary>
        /// Context-menu command for a folder literally named "Local Storage". It creates a client
        /// entity in the module but, unlike AddClientEntityFromModelFolder, does not assign the
        /// entity's Folder.
        /// </summary>
        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus, Icon = "ServiceStudio.Framework/Images/ClientEntity.ico", DisplayName = "Add Entity")]
        public class AddClientEntity : AutoRegistryCommand<AddClientEntity, IFolder>
        {
            protected override bool InnerAppliesTo(IFolder target)
            {
                // The name match is exact and case-sensitive through ==, so a folder named "local
                // storage" would not show this command. The last flag, true, selects the
                // client-entity check.
                return AddEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target.OwnerESpace, false, true) && target.Name == "Local Storage";
            }

            protected override CommandResult InnerExecute(IFolder target)
            {
                // Works on the folder's OwnerESpace, because CreateEntity takes an ESpace rather
                // than a folder.
                return CommandResult.SelectNew(AddEntity.CreateEntity(target.OwnerESpace, true));
            }

            /// <summary>
            /// This override has the single-parameter AutoRegistryCommand signature, unlike the
            /// three-parameter overrides in the NewESpaceChildCommand classes, but it returns the
            /// same shortcut.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }


        /// <summary>
        /// Adds a local entity from a custom model folder of the ClientEntities (local storage) kind and places it in that
        /// folder.
        /// </summary>
        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus, Icon = "ServiceStudio.Framework/Images/ClientEntity.ico", DisplayName = "Add Entity")]
        public class AddClientEntityFromModelFolder : AutoRegistryCommand<AddClientEntityFromModelFolder, ModelFolder>
        {
            protected override bool InnerAppliesTo(ModelFolder target)
            {
                // Matches on the folder's ESpaceTreeFolder value rather than its name, so a custom
                // model folder of the ClientEntities kind qualifies whatever it is called.
                return AddEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target.OwnerESpace, false, true) && target.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ClientEntities;
            }

            protected override CommandResult InnerExecute(ModelFolder target)
            {
                // Uses the shared factory with isClientEntity true, so the entity gets the local
                // name, the Optimized update behavior and a long integer auto-number Id before it
                // is placed.
                Entity entity = AddEntity.CreateEntity(target.OwnerESpace, true);
                if (entity != null)
                {
                    // Setting Folder after creation moves the new entity into the folder the user
                    // clicked. The null check guards only this assignment, and the value is still
                    // handed to SelectNew.
                    entity.Folder = target;
                }
                return CommandResult.SelectNew(entity);
            }

            /// <summary>
            /// Gives this command the same new-element shortcut as the other entity commands.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }


        /// <summary>
        /// Offers "Add Entity to Local Storage" on a folder named "Entities", creating a client
        /// entity in the module. It overrides no shortcut, so it takes whatever the base class and
        /// attribute supply.
        /// </summary>
        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus, Icon = "ServiceStudio.Framework/Images/ClientEntity.ico", DisplayName = "Add Entity to Local Storage")]
        public sealed class AddClientEntityFromEntitiesFolder : AutoRegistryCommand<AddClientEntityFromEntitiesFolder, IFolder>
        {
            protected override bool InnerAppliesTo(IFolder target)
            {
                // Uses the same client-entity check as AddClientEntity; only the folder name it
                // expects differs.
                return AddEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target.OwnerESpace, false, true) && target.Name == "Entities";
            }

            protected override CommandResult InnerExecute(IFolder target)
            {
                // Does not set Folder; the entity is created in the module with the factory's
                // client settings.
                return CommandResult.SelectNew(AddEntity.CreateEntity(target.OwnerESpace, true));
            }
        }

        //This command is needed so that the user has the option to add a new entity on the Entities folder. This command applies to classic and new runtime.
        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus, Icon = "ServiceStudio.Framework/Images/Entity.ico", DisplayName = "Add Entity", ShortcutKey = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.CreateNewElement)]
        public sealed class AddServerEntityFromEntitiesFolder : AutoRegistryCommand<AddServerEntityFromEntitiesFolder, IFolder>
        {
            /// <summary>
            /// Decides per runtime which folder name hosts server entities. For example, a
            /// new-runtime module shows the command on "Entities", and a classic module shows it on
            /// "Database".
            /// </summary>
            protected override bool InnerAppliesTo(IFolder target)
            {
                // Last flag false selects the server-entity check; when it fails the folder name
                // is never looked at.
                if (!AddEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target.OwnerESpace, false, false))
                {
                    return false;    
                }

                if (target.OwnerESpace.IsNewRuntime)
                {
                    return target.Name == "Entities";
                }
                else
                {
                    return target.Name == "Database";
                }
            }

            protected override string GetDisplayName(IFolder target, IPresenter targetPresenter)
            {
                // In new-runtime modules the "Entities" folder also offers the local-storage
                // command, so this label names the database to tell the two apart. Classic modules
                // keep the attribute-based label.
                if (target.OwnerESpace.IsNewRuntime)
                {
                    return "Add Entity to Database";
                }
                else
                {
                    return base.GetDisplayName(target, targetPresenter);
                }
            }

            protected override CommandResult InnerExecute(IFolder target)
            {
                // Creates a server entity (isClientEntity false) without assigning it to the
                // clicked folder.
                return CommandResult.SelectNew(AddEntity.CreateEntity(target.OwnerESpace, false));
            }
        }

        //This command is needed so that the user has the option to add a new entity on the Entities folder created on new runtime apps when using custom folders.
        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus, Icon = "ServiceStudio.Framework/Images/Entity.ico", DisplayName = "Add Entity", ShortcutKey = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.CreateNewElement)]
        public sealed class AddServerEntityFromModelFolder : AutoRegistryCommand<AddServerEntityFromModelFolder, ModelFolder>
        {
            /// <summary>
            /// Server counterpart of AddClientEntityFromModelFolder, for custom model folders of
            /// the Entities kind.
            /// </summary>
            protected override bool InnerAppliesTo(ModelFolder target)
            {
                if (!AddEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target.OwnerESpace, false, false))
                {
                    return false;    
                }

                // Only new-runtime modules qualify. Classic modules are served by the name-based
                // "Database" rule in AddServerEntityFromEntitiesFolder.
                return target.OwnerESpace.IsNewRuntime && target.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Entities;
            }

            protected override string GetDisplayName(ModelFolder target, IPresenter targetPresenter)
            {
                // Returns the base label unchanged. Unlike the IFolder variant, this command does
                // not add "to Database" for new runtime.
                return base.GetDisplayName(target, targetPresenter);
            }

            protected override CommandResult InnerExecute(ModelFolder target)
            {
                // Same factory call as AddServerEntityFromEntitiesFolder, followed by placement in
                // the clicked folder.
                Entity entity = AddEntity.CreateEntity(target.OwnerESpace, false);
                if (entity != null)
                {
                    entity.Folder = target;
                }
                return CommandResult.SelectNew(entity);
            }
        }
        #endregion

        #region EntityDiagram

        /// <summary>
        /// Creates an entity diagram under the ESpace. It is returned through OpenNew, but unlike
        /// the other flows here it gets no CreateStandardNodes call first.
        /// </summary>
        public sealed class AddEntityDiagram : NewESpaceChildCommand<AddEntityDiagram>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractFlowKind<EntityDiagram.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                EntityDiagram entityDiagram = new EntityDiagram(target, null);
                return CommandResult.OpenNew(entityDiagram);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region Processes

        /// <summary>
        /// Creates a process and fills in its standard nodes before OpenNew, so it opens already
        /// containing those nodes rather than empty.
        /// </summary>
        public sealed class AddProcess : NewESpaceChildCommand<AddProcess>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractFlowWithScopeKind<Process.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                Process process = new Process(target, null);                
                // Must run after construction and before OpenNew; skipping it would open a process
                // with no standard nodes.
                process.CreateStandardNodes();
                return CommandResult.OpenNew(process);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region Role

        /// <summary>
        /// Creates a role under the ESpace and selects it.
        /// </summary>
        public sealed class AddRole : NewESpaceChildCommand<AddRole>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractRoleKind<Role.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                // Written as Model.Role; the explicit namespace picks the model type.
                var role = new Model.Role(target, null);
                return CommandResult.SelectNew(role);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }

        }

        #endregion
        #region ServiceAPIMethod
        /// <summary>
        /// Creates a service API method and, like other flow-based elements, builds its standard
        /// nodes before opening it.
        /// </summary>
        public sealed class AddServiceAPIMethod : NewESpaceChildCommand<AddServiceAPIMethod>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractServiceAPIMethodKind<ServiceAPIMethod.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                ServiceAPIMethod serviceAPIMethod = new ServiceAPIMethod(target, null);
                serviceAPIMethod.CreateStandardNodes();
                return CommandResult.OpenNew(serviceAPIMethod);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region Session Variable
        /// <summary>
        /// Creates a session variable under the ESpace. It uses AbstractGlobalVariableKind, the
        /// same generic kind family as site properties.
        /// </summary>
        public sealed class AddSessionVariable : NewESpaceChildCommand<AddSessionVariable>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractGlobalVariableKind<SessionVariable.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                // The local is named like the type it holds; it only carries the new object to
                // SelectNew.
                var SessionVariable = new SessionVariable(target, null);
                return CommandResult.SelectNew(SessionVariable);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region Site Property
        /// <summary>
        /// Creates a site property under the ESpace and selects it.
        /// </summary>
        public sealed class AddSiteProperty : NewESpaceChildCommand<AddSiteProperty>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractGlobalVariableKind<SiteProperty.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                SiteProperty siteProperty = new SiteProperty(target, null);
                return CommandResult.SelectNew(siteProperty);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region Static Entities

        /// <summary>
        /// Adds a static entity under the ESpace. It shares the entity kind with AddEntity but sets
        /// its label and icon in code, with no Command attribute.
        /// </summary>
        public sealed class AddStaticEntity : NewESpaceChildCommand<AddStaticEntity>
        {
            /// <summary>
            /// AbstractEntityKind
            /// </summary>
            public static AbstractEntityKind AbstractEntityKind
            {
                // Returns the same AbstractCoreEntityKind instance as
                // AddEntity.AbstractEntityKind; the two accessors can be used in place of each
                // other.
                get { return AbstractCoreEntityKind<Entity.Kind>.Instance; }
            }

            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractCoreEntityKind<Entity.Kind>.Instance; }
            }

            protected override string GetDisplayName(ESpace target, IPresenter targetPresenter)
            {
                // Fixed label, because the shared entity kind would otherwise give this command
                // the same label as a plain entity.
                return "Add Static Entity";
            }

            protected override ServiceStudio.Model.Icon GetIcon(ESpace target, IPresenter targetPresenter)
            {
                // The icon path string is turned into an Icon through the ToIcon extension.
                return "ServiceStudio.Framework/Images/StaticEntity.ico".ToIcon();
            }

            protected override bool InnerAppliesTo(ESpace target)
            {
                // Unlike AddEntity, this passes true in the second argument and false in the
                // third, so static entities follow their own availability check.
                return AddStaticEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target, true, false);
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                Entity entity = CreateEntity(target);
                return CommandResult.SelectNew(entity);
            }

            /// <summary>
            /// Builds a static entity with four attributes (Id, Label, Order and Is_Active) and
            /// links each one to its matching role on the entity. The folder-based static entity
            /// commands reuse it.
            /// </summary>
            public static Entity CreateEntity(ESpace target)
            {
                // Uses the three-argument Entity constructor with true, unlike the five-argument
                // form in AddEntity.CreateEntity.
                Entity entity = new Entity(target, null, true);
                // The Id is typed as a plain integer here, where AddEntity uses a long integer.
                EntityAttribute id = new EntityAttribute(entity, "Id")
                {
                    Type = BasicTypes.GetIntegerType(target),
                };

                // Static entities include the extended attributes (Label, OrderBy, IsActive)
                EntityAttribute label = new EntityAttribute(entity, "Label")
                {
                    IsMandatory = true
                };

                // The attribute is named "Order" but is stored in the entity's OrderBy property
                // below.
                EntityAttribute orderBy = new EntityAttribute(entity, "Order")
                {
                    IsMandatory = true,
                    Type = BasicTypes.GetIntegerType(target),
                };

                // Mandatory boolean attribute, later linked to the entity's IsActive property.
                EntityAttribute isActive = new EntityAttribute(entity, "Is_Active")
                {
                    IsMandatory = true,
                    Type = BasicTypes.GetBooleanType(target),
                };

                // Set relevant information
                entity.Identifier = id;
                // Each attribute is linked only after all four exist, so every role property
                // points to an attribute of this same entity.
                entity.Label = label;
                entity.OrderBy = orderBy;
                entity.IsActive = isActive;

                // Set autonumber for Id attribute on new static entities
                id.TrySetIsAutoNumber(!entity.IsRestrictedInQueries);

                // Returned with its Folder unset; callers that need placement set Folder
                // themselves, as AddStaticEntityFromModelFolder does.
                return entity;
            }
        }
        /// <summary>
        /// Offers "Add Static Entity" on the folder that holds database entities. It uses the same
        /// runtime-dependent name rule as AddServerEntityFromEntitiesFolder: "Entities" in new
        /// runtime and "Database" in classic.
        /// </summary>
        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus, Icon = "ServiceStudio.Framework/Images/StaticEntity.ico", DisplayName = "Add Static Entity")]
        public sealed class AddStaticEntityFromEntitiesFolder : AutoRegistryCommand<AddStaticEntityFromEntitiesFolder, IFolder>
        {
            protected override bool InnerAppliesTo(IFolder target)
            {
                // Uses the static-entity check (true, false); when it fails the folder name is
                // never looked at.
                if (!AddStaticEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target.OwnerESpace, true, false))
                {
                    return false;
                }
                
                if (target.OwnerESpace.IsNewRuntime)
                {
                    return target.Name == "Entities";
                }
                else
                {
                    return target.Name == "Database";
                }
            }

            protected override string GetDisplayName(IFolder target, IPresenter targetPresenter)
            {
                // Changes the label only for new runtime; classic modules keep the base label.
                if (target.OwnerESpace.IsNewRuntime)
                {
                    return "Add Static Entity to Database";
                }
                else
                {
                    return base.GetDisplayName(target, targetPresenter);
                }
            }

            protected override CommandResult InnerExecute(IFolder target)
            {
                // Creates the static entity in the owning module without assigning it to the
                // clicked folder.
                return CommandResult.SelectNew(AddStaticEntity.CreateEntity(target.OwnerESpace));
            }
        }

        /// <summary>
        /// Model-folder variant for new-runtime custom folders of the Entities kind. It places the
        /// new static entity in the clicked folder.
        /// </summary>
        [Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus, Icon = "ServiceStudio.Framework/Images/StaticEntity.ico", DisplayName = "Add Static Entity")]
        public sealed class AddStaticEntityFromModelFolder : AutoRegistryCommand<AddStaticEntityFromModelFolder, ModelFolder>
        {
            protected override bool InnerAppliesTo(ModelFolder target)
            {
                // Reads AddEntity.AbstractEntityKind rather than AddStaticEntity's. Both return
                // the same instance, so with the static flags (true, false) the result is the
                // same.
                if (!AddEntity.AbstractEntityKind.IsAllowedInRuntimeKind(target.OwnerESpace, true, false))
                {
                    return false;
                }

                // Classic modules never qualify here; they are reached through the name-based
                // IFolder command.
                return target.OwnerESpace.IsNewRuntime && target.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Entities;
            }

            protected override string GetDisplayName(ModelFolder target, IPresenter targetPresenter)
            {
                // Returns the base label unchanged, with no runtime-specific wording.
                return base.GetDisplayName(target, targetPresenter);
            }

            protected override CommandResult InnerExecute(ModelFolder target)
            {
                // Built by the static-entity factory, so it carries the Label, Order and Is_Active
                // attributes before it is moved into the folder.
                Entity entity = AddStaticEntity.CreateEntity(target.OwnerESpace);
                if (entity != null)
                {
                    entity.Folder = target;
                }
                return CommandResult.SelectNew(entity);
            }
        }

        #endregion


        #region Structure

        /// <summary>
        /// Creates a structure under the ESpace and selects it.
        /// </summary>
        public sealed class AddStructure : NewESpaceChildCommand<AddStructure>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractReferenceableStructureKind<Structure.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                Structure structure = new Structure(target, null);
                return CommandResult.SelectNew(structure);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region SystemAction

        /// <summary>
        /// Base for system event commands. The self-referencing generic constraint lets each
        /// concrete command pass its own type to NewESpaceChildCommand. Subclasses supply only the
        /// kind and the instance to build.
        /// </summary>
        public abstract class AddSystemAction<ConcreteCommandType> : NewESpaceChildCommand<ConcreteCommandType> where ConcreteCommandType : AddSystemAction<ConcreteCommandType>, new()
        {
            /// <summary>
            /// Each subclass returns a new instance of its own system action type for the given
            /// ESpace.
            /// </summary>
            protected abstract AbstractSystemAction CreateNewInstance(ESpace target);

            /// <summary>
            /// Allows at most one system action of each kind per module. For example, once an
            /// OnSessionStart child exists, AddOnSessionStart can no longer execute, but
            /// AddOnBeginWebRequest still can if no OnBeginWebRequest exists.
            /// </summary>
            protected override bool InnerCanExecute(ESpace target)
            {
                // The kind is read once into a local before the lambda, so each child is compared
                // against the same value with ==.
                AbstractObjectKind targetKind = this.AbstractObjectKind;
                // The base check runs first; the scan of all AbstractSystemAction children happens
                // only if the base allows execution, because && stops early.
                return base.InnerCanExecute(target) && !target.GetAllChildrenOfType<AbstractSystemAction>().Any(systemAction => systemAction.AbstractObjectKind == targetKind);
            }

            /// <summary>
            /// Sealed, so every system event command follows the same path: create, build standard
            /// nodes, open.
            /// </summary>
            protected sealed override CommandResult InnerExecute(ESpace target)
            {
                AbstractSystemAction systemAction = CreateNewInstance(target);
                systemAction.CreateStandardNodes();
                return CommandResult.OpenNew(systemAction);
            }
        }

        /// <summary>
        /// ParentDisplayName groups this command under "System Event".
        /// </summary>
        [Command(ParentDisplayName= "System Event")]
        public sealed class AddOnSessionStart : AddSystemAction<AddOnSessionStart>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractSystemServerActionKind<Model.SystemActions.OnSessionStart.Kind>.Instance; }
            }

            /// <summary>
            /// The system action constructor takes only the ESpace, with no name argument.
            /// </summary>
            protected override AbstractSystemAction CreateNewInstance(ESpace target)
            {
                return new Model.SystemActions.OnSessionStart(target);
            }
        }

        /// <summary>
        /// Same pattern as AddOnSessionStart; the two commands differ only in kind and constructor.
        /// </summary>
        [Command(ParentDisplayName = "System Event" )]
        public sealed class AddOnBeginWebRequest : AddSystemAction<AddOnBeginWebRequest>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractSystemServerActionKind<Model.SystemActions.OnBeginWebRequest.Kind>.Instance; }
            }

            protected override AbstractSystemAction CreateNewInstance(ESpace target)
            {
                return new Model.SystemActions.OnBeginWebRequest(target);
            }
        }
        #endregion

        #region TestCase
        /// <summary>
        /// Creates a test case at module level, builds its standard nodes and opens it.
        /// </summary>
        public sealed class AddTestCase : NewESpaceChildCommand<AddTestCase>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractTestCaseKind<TestCase.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target) 
            {
                TestCase testCase = new TestCase(target, null);
                testCase.CreateStandardNodes();
                return CommandResult.OpenNew(testCase);
            }
        }
        #endregion

        #region TestCaseFolder
        /// <summary>
        /// Creates a test case folder and only selects it, since a folder has no nodes to build.
        /// </summary>
        public sealed class AddTestCaseFolder : NewESpaceChildCommand<AddTestCaseFolder>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractObjectKind<TestCaseFolder.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                TestCaseFolder testCaseFolder = new TestCaseFolder(target, null);
                return CommandResult.SelectNew(testCaseFolder);
            }
        }
        #endregion

        #region TestCaseInsideFolder

        /// <summary>
        /// Targets a TestCaseFolder through NewObjectChildCommand rather than the ESpace, so the
        /// new test case is created with the folder as its parent.
        /// </summary>
        public sealed class AddTestCaseInsideFolder : NewObjectChildCommand<AddTestCaseInsideFolder, TestCaseFolder>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractTestCaseKind<TestCaseInsideFolder.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(TestCaseFolder target) 
            {
                // Built with the folder as its parent and given standard nodes before opening,
                // like AddTestCase.
                TestCaseInsideFolder testCase = new TestCaseInsideFolder(target, null);
                testCase.CreateStandardNodes();
                return CommandResult.OpenNew(testCase);
            }
        }

        #endregion

        #region TestStub
        /// <summary>
        /// Creates a test stub; its constructor takes only the ESpace.
        /// </summary>
        public sealed class AddTestStub : NewESpaceChildCommand<AddTestStub>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractTestFlowKind<TestStub.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target) 
            {
                TestStub testStub = new TestStub(target);
                testStub.CreateStandardNodes();
                return CommandResult.OpenNew(testStub);
            }
        }
        #endregion

        #region Theme

        /// <summary>
        /// Creates a theme, available only in classic-runtime modules.
        /// </summary>
        public sealed class AddTheme : NewESpaceChildCommand<AddTheme>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractThemeKind<Theme.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                Theme theme = new Theme(target, null);
                return CommandResult.SelectNew(theme);
            }

            protected override bool InnerAppliesTo(ESpace target)
            {
                // Hides the command in new-runtime modules.
                return !target.IsNewRuntime;
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region Timer

        /// <summary>
        /// Creates a timer under the ESpace and selects it.
        /// </summary>
        public sealed class AddTimer : NewESpaceChildCommand<AddTimer>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractObjectKind<Timer.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                Timer timer = new Timer(target, null);
                return CommandResult.SelectNew(timer);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region UserAction

        /// <summary>
        /// Creates a user action and builds its standard nodes before opening it.
        /// </summary>
        public sealed class AddUserAction : NewESpaceChildCommand<AddUserAction>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractUserActionKind<Model.Flows.UserAction.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target) 
            {
                UserAction operation = new UserAction(target, null);
                operation.CreateStandardNodes();
                return CommandResult.OpenNew(operation);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
        #endregion

        #region UserException 

        /// <summary>
        /// Creates a user exception under the ESpace and selects it.
        /// </summary>
        public sealed class AddUserException : NewESpaceChildCommand<AddUserException>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractExceptionKind<Model.UserException.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target) 
            {
                var operation = new Model.UserException(target, null);
                return CommandResult.SelectNew(operation);
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }

        /// <summary>
        /// Uses the positional Command constructor to place "Add User Exception" in the ESpace tree
        /// context menu of system exceptions.
        /// </summary>
        [Command(InteractionType.ESpaceTreeContextMenu, "Add User Exception", "ServiceStudio.Framework/Images/Exception.ico")]
        public sealed class AddUserExceptionFromSystemException : AutoRegistryCommand<AddUserExceptionFromSystemException, Model.SystemException>
        {
            protected override bool InnerAppliesTo(Model.SystemException target)
            {
                // Applies only to the two system exceptions with the fixed keys UserException and
                // AllExceptions; the comparison is on keys, not names.
                return target.Key == BridaNia.Model.Implementation.FixedKeys.UserException || target.Key == BridaNia.Model.Implementation.FixedKeys.AllExceptions;
            }

            protected override CommandResult InnerExecute(Model.SystemException target)
            {
                // Created under the system exception's Parent, not under the exception itself, so
                // it joins that exception's parent.
                var operation = new Model.UserException(target.Parent, null);
                return CommandResult.SelectNew(operation);
            }
        }
        #endregion

        #region WebFlow

        /// <summary>
        /// Creates a web flow, available only in classic-runtime modules.
        /// </summary>
        public sealed class AddWebFlow : NewESpaceChildCommand<AddWebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractServerScreenFlowKind<Model.Flows.WebFlow.Kind>.Instance; }
            }

            /// <summary>
            /// Overrides the InnerExecute overload that also receives the presenter, which this
            /// body does not use.
            /// </summary>
            protected override CommandResult InnerExecute(ESpace target, ServiceStudio.Presenter.IPresenter targetPresenter)
            {
                var flow = new Model.Flows.WebFlow(target, null);
                flow.CreateStandardNodes();
                return CommandResult.OpenNew(flow);
            }

            protected override bool InnerAppliesTo(ESpace target)
            {
                // Hides the command in new-runtime modules, the same rule as AddTheme.
                return !target.IsNewRuntime;
            }

            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }

        }
        #endregion

        #region WebService

        /// <summary>
        /// Creates a web service under the ESpace and selects it. It defines no shortcut override.
        /// </summary>
        public sealed class AddWebService : NewESpaceChildCommand<AddWebService>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractObjectKind<WebService.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(ESpace target)
            {
                var webService = new WebService(target, null);
                return CommandResult.SelectNew(webService);
            }
        }
        #endregion
    }
}
