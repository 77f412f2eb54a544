/*
 * Generates, inside a module's model, a client action and a server action that synchronize a local
 * entity with its server entity, in either a read-only or a read/write (last write wins) pattern.
 * In both patterns the client action executes the server action, which first checks that the
 * caller holds the registered role and then returns the server records as a list; the client then
 * deletes every local record and re-creates them from that list. The read/write pattern first adds
 * tracking attributes to the local entity and sends new, updated and, when the server entity has
 * no active attribute, deleted local records to the server before fetching. It also generates
 * Update, CreateOrUpdate and Delete "ForSync" client actions that keep those attributes correct.
 * Shared helpers find or create folders, name the actions, attach documentation comments, and
 * create, link and position flow nodes through ModelAPI calls, in the order the flows run.
 */
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Commands;
using Assignment = ServiceStudio.Model.Assignment;
using GenericInputParameter = ServiceStudio.Model.Variables.GenericInputParameter;
using GenericOutputParameter = ServiceStudio.Model.Variables.GenericOutputParameter;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ServiceStudio.Model.Interfaces;
using Doc = ServiceStudio.Model.HelpTopicsIds;

namespace ServiceStudio.BuiltInBehaviors.Commands.NewRuntime
{
    /// <summary>
    /// Holds the private helpers shared by the nested ReadOnly and LastWriteWins classes. Those
    /// nested classes hold the only public entry points.
    /// </summary>
    public class ClientEntitySyncCommands
    {
        /// <summary>
        /// The client folder and the server folder both use this name. The two are told apart by
        /// IsAClientActionsFolder or IsAServerActionsFolder.
        /// </summary>
        private const string OfflineDataSyncFolderName = "OfflineDataSync";
        private const string OfflineDataSyncActionName = "OfflineDataSync";

        /// <summary>
        /// The text includes its own double quotes. Other values in this file are also passed to
        /// the model as expression text (for example "True" or "X.List"), so the quotes make this a
        /// text literal.
        /// </summary>
        private const string NotRegisteredErrorMessage =
            "\"Offline data synchronization must be performed by registered users\"";

        /// <summary>
        /// Each side uses its own entity for the name. For a local entity LocalProduct and a server
        /// entity Product, and assuming Pluralizer adds an "s", the client action is
        /// SyncLocalProducts and the server action is SyncProducts.
        /// </summary>
        private static string GetSyncActionName(AbstractEntity entity)
        {
            return "Sync" + Pluralizer.ToPlural(entity.Name);
        }

        /// <summary>
        /// Reuses an existing server-actions folder with the shared name, or creates one.
        /// SingleOrDefault throws if more than one server folder has that name, so at most one may
        /// exist.
        /// </summary>
        private static ModelFolder GetOrCreateServerOfflineDataSyncFolder(ESpace eSpace)
        {
            return eSpace.Folders.SingleOrDefault(folder =>
                       folder.Name == OfflineDataSyncFolderName && folder.IsAServerActionsFolder)
                   ?? ModelAPI.CreateServerActionFolder(eSpace, OfflineDataSyncFolderName);
        }

        /// <summary>
        /// Client-side counterpart of the server folder lookup. It matches only client-actions
        /// folders, so a server folder with the same name is never returned here.
        /// </summary>
        private static ModelFolder GetOrCreateClientOfflineDataSyncFolder(ESpace eSpace)
        {
            return eSpace.Folders.SingleOrDefault(folder =>
                       folder.Name == OfflineDataSyncFolderName && folder.IsAClientActionsFolder)
                   ?? ModelAPI.CreateClientActionFolder(eSpace, OfflineDataSyncFolderName);
        }
        
        /// <summary>
        /// Creates the client sync action in the client OfflineDataSync folder, named after the
        /// client entity. The pattern generators then expect the new flow to have one Start with
        /// exactly one link, which they delete before building their nodes.
        /// </summary>
        private static AbstractClientActionFlow CreateClientSyncAction(ESpace eSpace, AbstractEntity clientEntity,
            string patternName)
        {
            var clientAction = ModelAPI.CreateClientAction(GetOrCreateClientOfflineDataSyncFolder(eSpace),
                GetSyncActionName(clientEntity));
            // The pattern name fills the second placeholder. For example: "...using a read-only
            // data pattern."
            clientAction.Description = StringUtils.F("Synchronizes the {0} entity with the server Database using a {1} pattern.", clientEntity.Name, patternName);
            return clientAction;
        }
        
        /// <summary>
        /// The server action is named after the server entity. Its description names the client
        /// action using the client entity, so the "Called by" line matches the name
        /// CreateClientSyncAction gave the caller.
        /// </summary>
        private static AbstractUserAction CreateServerSyncAction(ESpace eSpace, AbstractEntity clientEntity, AbstractEntity serverEntity,
            string patternName)
        {
            var serverAction = ModelAPI.CreateServerAction(GetOrCreateServerOfflineDataSyncFolder(eSpace),
                GetSyncActionName(serverEntity));
            // The empty third element produces a blank line between the two summary lines and the
            // "Called by" line.
            serverAction.Description =
                string.Join(Environment.NewLine, [
                    StringUtils.F("Synchronizes the {0} entity with the server Database, using a {1} pattern.", clientEntity.Name, patternName),
                    StringUtils.F("Retrieves the current contents of the {0} entity to be updated in the client.", serverEntity.Name),
                    "",
                    StringUtils.F("Called by the {0} action.", GetSyncActionName(clientEntity))]);
            return serverAction;
        }
        
        /// <summary>
        /// Appends the replace step to a client flow. After the server call it runs DeleteAll and
        /// then CreateOrUpdateAll on the local entity with the server call's output list, and links
        /// the last node to nextNode. Deleting first ensures that records removed or filtered out
        /// on the server do not survive locally. After this step, local storage holds exactly the
        /// returned list.
        /// </summary>
        private static void GenerateSyncClientReplaceLocalWithServerData(AbstractClientActionFlow clientSyncAction,
            AbstractEntity clientEntity, ExecuteAction executeActionServerSync, AbstractNode nextNode)
        {
            // Single throws unless the executed server action has exactly one output. Both server
            // sync generators in this file create exactly one output parameter.
            var outputOfExecuteServerSync = executeActionServerSync.GetOutputParameters().Single();
            var deleteAllEntity = ModelAPI.GetEntityAction<DeleteAllEntity>(clientEntity);
            var deleteAllLocalEntity = ModelAPI.CreateExecuteClientAction(clientSyncAction, deleteAllEntity);
            ModelAPI.LinkToAndPositionBelow(executeActionServerSync, deleteAllLocalEntity);
            var createOrUpdateAllEntity = ModelAPI.GetEntityAction<CreateOrUpdateAllEntity>(clientEntity);
            var createOrUpdateAllLocalEntity =
                ModelAPI.CreateExecuteClientAction(clientSyncAction, createOrUpdateAllEntity);
            // The argument is expression text in the form "<execute node name>.<output name>", so
            // the list the server returns is passed straight into CreateOrUpdateAll.
            ModelAPI.SetArgument(createOrUpdateAllLocalEntity, createOrUpdateAllEntity.InputParameters.Single(),
                executeActionServerSync.Name + "." + outputOfExecuteServerSync.Name);
            ModelAPI.LinkToAndPositionBelow(deleteAllLocalEntity, createOrUpdateAllLocalEntity);
            ModelAPI.LinkToAndPositionBelow(createOrUpdateAllLocalEntity, nextNode);
        }

        /// <summary>
        /// Inserts a role gate between prevNode and nextNode. It executes the role action of the
        /// single registered system role, then adds an If on that action's single output. The True
        /// branch continues to nextNode and the False branch raises NotRegisteredException. Each
        /// Single call throws unless there is exactly one registered role with exactly one role
        /// action and exactly one output. Layout puts nextNode below the If and the raise-error
        /// node to its right.
        /// </summary>
        private static void GenerateSyncServerSecurityCheck(AbstractUserAction serverSyncAction, AbstractNode prevNode, AbstractNode nextNode)
        {
            var registeredRoleAction =
                serverSyncAction.OwnerESpace.SystemRoles.Single(r => r.IsRegistered).RoleActions.Single();
            var executeCheckRegisteredAction =
                ModelAPI.CreateExecuteServerAction(serverSyncAction, registeredRoleAction);
            ModelAPI.LinkToAndPositionBelow(prevNode, executeCheckRegisteredAction);
            // The condition is expression text "<role action name>.<output name>", so the If tests
            // the boolean the role check returned.
            var if1 = ModelAPI.CreateIf(serverSyncAction,
                registeredRoleAction.Name + "." + registeredRoleAction.OutputParameters.Single().Name);
            var raiseErrorNotRegistered = ModelAPI.CreateRaiseError(serverSyncAction, FixedKeys.NotRegisteredException,
                NotRegisteredErrorMessage);
            ModelAPI.LinkToAndPositionBelow(executeCheckRegisteredAction, if1);
            // nextNode is reached only on the True branch. So in both patterns the data work after
            // the gate never runs for unregistered users.
            ModelAPI.LinkTrueTo(if1, nextNode);
            // The link was already made as a True branch, so only positioning is applied here
            // rather than the combined link-and-position call.
            ModelAPI.PositionBelowOf(nextNode, if1);
            ModelAPI.LinkFalseTo(if1, raiseErrorNotRegistered);
            ModelAPI.PositionRightOf(raiseErrorNotRegistered, if1);
        }
        
        #region Documentation

        /// <summary>
        /// Builds the explanatory comment shown beside a flow's Start node. The text gives the side
        /// (client or server), the direction and the pattern, links the pattern name to
        /// syncDocsHelpUrl, and adds any extra description. When isBidirectional is false the text
        /// reads "from 'A' to 'B'"; when true it reads "between 'A' and 'B'". For server flows it
        /// also appends lines naming the client sync action that calls it.
        /// </summary>
        private static Comment CreateSyncActionDocumentationComment(AbstractStandaloneActionFlow flow, string patternName,
            string syncDocsHelpUrl, AbstractEntity fromEntity, AbstractEntity toEntity, bool isBidirectional, AbstractClientActionFlow clientSyncAction, string extraDescription = "")
        {
            // Looked up so the comment can be positioned to the right of Start. Single throws
            // unless the flow has exactly one Start.
            var startNode = flow.NodesNotShownInESpaceTree.OfType<Start>().Single();
            var side = flow.IsInsideClientSide ? "client" : "server";
            // Only server-side flows get the "called by" text. Client flows receive
            // extraDescription unchanged.
            if (!flow.IsInsideClientSide)
            {
                // Appended with += so any text supplied by the caller comes first. The leading and
                // trailing empty entries add blank lines around the added sentence.
                extraDescription += string.Join(Environment.NewLine,
                [
                    "",
                    StringUtils.F("It is called by the offline synchronization client action ({0})", clientSyncAction.Name),
                    "to trigger the sync process in the server.",
                    ""
                ])
                ;
            }
            // The entries are joined with newlines. The trailing comma after the last element is
            // allowed in collection expressions and adds no element.
            var documentationComment = ModelAPI.CreateComment(flow, 
                string.Join(Environment.NewLine, [
                StringUtils.F("This is an automatically generated {0}-side action to sync data", side),
                StringUtils.F("{0} '{1}' {2} '{3}' using the <a href=\"{4}\">{5}</a> pattern.", isBidirectional ? "between" : "from", fromEntity.Name, 
                isBidirectional ? "and" : "to", toEntity.Name, syncDocsHelpUrl, patternName),
                extraDescription,
                "You can customize this action to fit your application specific use case.",]));
            ModelAPI.PositionRightOf(documentationComment, startNode);
            return documentationComment;
        }

        #endregion

        /// <summary>
        /// One-way pattern: server data overwrites local data and nothing is sent up. The client
        /// action calls the server action, which returns the (optionally active-only) server
        /// records, and the client replaces its local entity with them.
        /// </summary>
        public static class ReadOnly
        {
            private const string PatternName = "read-only data";
            
            /// <summary>
            /// Order matters here. The client action shell is created first so the server action's
            /// documentation comment can name it. The server action is built next so the client
            /// flow can execute it. The client flow is filled in last. The server action is
            /// returned through the out parameter.
            /// </summary>
            public static AbstractClientActionFlow GenerateSyncAction(AbstractEntity serverEntity,
                AbstractEntity clientEntity, out AbstractUserAction serverSyncAction)
            {
                var eSpace = clientEntity.OwnerESpace;
                var clientSyncAction = CreateClientSyncAction(eSpace,clientEntity, PatternName);
                serverSyncAction = GenerateSyncServerAction(serverEntity, clientEntity, clientSyncAction);
                InnerGenerateSyncClientAction(clientSyncAction, clientEntity, serverSyncAction);
                return clientSyncAction;
            }
            
            /// <summary>
            /// Builds the client flow Start → execute server sync → DeleteAll → CreateOrUpdateAll →
            /// End.
            /// </summary>
            private static void InnerGenerateSyncClientAction(
                AbstractClientActionFlow clientSyncAction,
                AbstractEntity clientEntity,
                AbstractUserAction serverSyncAction
            )
            {
                var eSpace = clientEntity.OwnerESpace;
                // The server entity used in the comment comes from the client entity's
                // ServerEntity, not from the serverEntity argument given to GenerateSyncAction.
                CreateSyncActionDocumentationComment(clientSyncAction, clientEntity, clientEntity.ServerEntity, clientSyncAction);
                
                var startNode = clientSyncAction.Nodes.OfType<Start>().Single();
                var endNode = clientSyncAction.Nodes.OfType<End>().Single();
                // Removes the Start-to-End link that a new action starts with, so the generated
                // nodes can be chained in between. Single throws if Start does not have exactly
                // one link.
                startNode.Links.Single().Delete();
                var executeServerSync = ModelAPI.CreateExecuteServerAction(clientSyncAction, serverSyncAction);
                ModelAPI.LinkToAndPositionBelow(startNode, executeServerSync);
                GenerateSyncClientReplaceLocalWithServerData(clientSyncAction, clientEntity, executeServerSync, endNode);
            }
            
            /// <summary>
            /// Builds the server flow Start → registered-role gate → aggregate over the server
            /// entity → assign the aggregate list to the output → End. The action's doc comment
            /// names clientSyncAction as its caller.
            /// </summary>
            private static AbstractUserAction GenerateSyncServerAction(AbstractEntity serverEntity,
                AbstractEntity clientEntity, AbstractClientActionFlow clientSyncAction)
            {
                var eSpace = clientEntity.OwnerESpace;
                var serverSyncAction = CreateServerSyncAction(eSpace, clientEntity, serverEntity,
                    PatternName);
                // The output is a list of the client entity, named with the client entity's plural
                // (for example LocalProducts). This is the single output that the client's
                // CreateOrUpdateAll consumes.
                var dataOutputParameter = ModelAPI.CreateOutputParameter(serverSyncAction,
                    Pluralizer.ToPlural(clientEntity.Name), eSpace.GetListType(clientEntity));
                CreateSyncActionDocumentationComment(serverSyncAction, clientEntity, serverEntity, clientSyncAction);

                // *** Generate server action flow ***
                // Remove the extra link from Start to End
                var startNode = serverSyncAction.Nodes.OfType<Start>().Single();
                var endNode = serverSyncAction.Nodes.OfType<End>().Single();
                startNode.Links.Single().Delete();
                // Get data for the entity and return result to the client
                var dataSetGetAllServer = ModelAPI.CreateDataSet(serverSyncAction, "Get" + Pluralizer.ToPlural(serverEntity.Name), serverEntity);
                // GetIsActive returns null when the server entity has no active attribute, and
                // then every record is returned. Otherwise only active records are sent, with a
                // filter such as "Product.IsActive = True".
                var serverEntityIsActiveAttribute = serverEntity.GetIsActive();
                if (serverEntityIsActiveAttribute != null)
                {
                    ModelAPI.AddFilter(dataSetGetAllServer,
                        $"{serverEntity.Name}.{serverEntityIsActiveAttribute.Name} = True");
                }
                // The gate is placed between Start and the aggregate, so the server data is read
                // only after the role check passes.
                GenerateSyncServerSecurityCheck(serverSyncAction, startNode, dataSetGetAllServer);
                // The Assign has no label. Its single assignment sets the output to "<aggregate
                // name>.List", for example "GetProducts.List".
                var assignData = ModelAPI.CreateAssign(serverSyncAction, null,
                    Pair.Create(dataOutputParameter.Name, dataSetGetAllServer.Name + ".List"));
                ModelAPI.LinkToAndPositionBelow(dataSetGetAllServer, assignData);
                ModelAPI.LinkToAndPositionBelow(assignData, endNode);
                return serverSyncAction;
            }
            
            private static Comment CreateSyncActionDocumentationComment(AbstractStandaloneActionFlow flow,
                AbstractEntity clientEntity, AbstractEntity serverEntity, AbstractClientActionFlow clientSyncAction)
            {
                // The read-only pattern is one-directional, so isBidirectional is false and the
                // server entity is passed as the source.
                return ClientEntitySyncCommands.CreateSyncActionDocumentationComment(flow, PatternName, SyncDocsHelpUrl, serverEntity, clientEntity,
                    false, clientSyncAction);
            }

            /// <summary>
            /// Resolved once when the nested class is initialized, and shared by every read-only
            /// generation.
            /// </summary>
            private static readonly string SyncDocsHelpUrl =
                Framework.Documentation.GetHelpUrl((int)Doc.SyncDocsReadOnly);
        }
        
        /// <summary>
        /// Two-way pattern. Local changes are sent to the server and applied without conflict
        /// checks, then the client replaces its data with the server's data. So whichever write
        /// reaches the server last is the one kept. Tracking attributes on the local entity decide
        /// which records count as new, updated or deleted.
        /// </summary>
        public static class LastWriteWins
        {
            private const string PatternName = "read/write data (last write wins)";

            /// <summary>
            /// This attribute and IsModified are always added to the local entity. IsActive is
            /// added only when the entity does not already have an active attribute.
            /// </summary>
            private const string IsFromServerAttributeName = "IsFromServer";
            private const string IsModifiedAttributeName = "IsModified";
            private const string IsActiveAttributeName = "IsActive";
            
            /// <summary>
            /// Generates everything in dependency order. First come the tracking attributes, which
            /// the client filters and server mappings refer to. Next the client shell, then the
            /// server action, whose input parameters the client must bind. Then the client flow.
            /// UpdateForSync is generated before CreateOrUpdateForSync and DeleteForSync because
            /// both of them execute it. The extra actions are returned through out parameters.
            /// </summary>
            public static AbstractClientActionFlow GenerateSyncAction(AbstractEntity serverEntity,
                Entity clientEntity, out AbstractUserAction serverSyncAction, out AbstractClientActionFlow createOrUpdateForSyncAction, out AbstractClientActionFlow updateForSyncAction, out AbstractClientActionFlow deleteForSyncAction)
            {
                var eSpace = clientEntity.OwnerESpace;
                GenerateMetadata(clientEntity, out var isFromServerAttribute, out var isModifiedAttribute, out var isActiveAttribute);
                var clientSyncAction = CreateClientSyncAction(eSpace, clientEntity, PatternName);
                serverSyncAction = GenerateSyncServerAction(serverEntity, clientEntity, 
                    isFromServerAttribute, isModifiedAttribute, isActiveAttribute, clientSyncAction,
                    out var serverSyncActionNewInputParameter,
                    out var serverSyncActionUpdatedInputParameter, out var serverSyncActionDeletedIdsInputParameter);
                InnerGenerateSyncClientAction(clientSyncAction, clientEntity, isFromServerAttribute, isModifiedAttribute, isActiveAttribute, serverSyncAction, 
                    serverSyncActionNewInputParameter, 
                    serverSyncActionUpdatedInputParameter,
                    serverSyncActionDeletedIdsInputParameter);
                updateForSyncAction = GenerateUpdateForSyncAction(clientEntity, isModifiedAttribute);
                createOrUpdateForSyncAction = GenerateCreateOrUpdateForSyncAction(clientEntity, isFromServerAttribute, isModifiedAttribute,
                    updateForSyncAction);
                deleteForSyncAction = GenerateDeleteForSyncAction(clientEntity, isFromServerAttribute, isActiveAttribute, updateForSyncAction);

                // The out parameter is copied into a local because C# does not allow an out
                // parameter to be captured in a lambda.
                var entityActionForSync = updateForSyncAction;
                // Runs a presenter command labelled "Force expand folder" whose result selects the
                // new UpdateForSync action.
                Command.Execute(Runtime.Instance.GetAggregator(clientEntity.OwnerESpace).GetPresenterContext(), "Force expand folder", () => CommandResult.SelectNew(entityActionForSync));
                
                return clientSyncAction;
            }

            /// <summary>
            /// Adds the tracking attributes to the local entity and returns them. IsFromServer and
            /// IsModified are Boolean with no default value. IsActive is created with default
            /// "True" and registered as the entity's active attribute only when the entity has
            /// none. Otherwise the existing active attribute is reused.
            /// </summary>
            private static void GenerateMetadata(Entity clientEntity,
                out EntityAttribute isFromServerAttribute, out EntityAttribute isModifiedAttribute, out EntityAttribute isActiveAttribute)
            {
                var booleanType = BasicTypes.GetBooleanType(clientEntity.OwnerESpace);
                // The server entity is read here only to word the attribute descriptions.
                var serverEntity = ((AbstractEntity)clientEntity).ServerEntity;
                var serverEntityIsActive =  serverEntity.GetIsActive();

                isFromServerAttribute = ModelAPI.CreateEntityAttribute(clientEntity,
                    IsFromServerAttributeName,
                    booleanType, 
                    null,
                    StringUtils.F("Indicates if the record already has a corresponding {0} record in the server.", serverEntity.Name));

                isModifiedAttribute = ModelAPI.CreateEntityAttribute(clientEntity,
                    IsModifiedAttributeName,
                    booleanType, 
                    null,
                    "Indicates if the record was modified since its last synchronization with the server.");

                // A newly created IsActive is assigned to clientEntity.IsActive, so a later run
                // takes the else branch and reuses it. That branch's cast throws if the existing
                // active attribute is not an EntityAttribute.
                if (clientEntity.IsActive == null)
                {
                    isActiveAttribute = ModelAPI.CreateEntityAttribute(clientEntity,
                        IsActiveAttributeName,
                        booleanType, 
                        "True",
                        String.Join(Environment.NewLine, [
                            StringUtils.F("Indicates if the corresponding {0} record should be kept active in the next offline data sincronization.", serverEntity.Name),
                            StringUtils.F("If set to False, the corresponding {0} record will be {1}.", serverEntity.Name, serverEntityIsActive is null ? "deleted" : "set as inactive")]));
                    clientEntity.IsActive = isActiveAttribute;
                }
                else
                    isActiveAttribute = (EntityAttribute)clientEntity.IsActive;
            }

            /// <summary>
            /// Builds the client flow: Start → GetNew → GetUpdated → GetDeleted (only when the
            /// server entity has no active attribute) → execute server sync with those lists →
            /// DeleteAll and CreateOrUpdateAll from the result → End. For example, a local record
            /// with IsFromServer=True, IsModified=True and IsActive=False is sent only as a
            /// deletion when the server has no active attribute. When the server does have one, it
            /// is sent as an update that carries IsActive=False.
            /// </summary>
            private static void InnerGenerateSyncClientAction(
                AbstractClientActionFlow clientSyncAction,
                Entity clientEntity, 
                EntityAttribute isFromServerAttribute, 
                EntityAttribute isModifiedAttribute,
                EntityAttribute isActiveAttribute,
                AbstractUserAction serverSyncAction,
                IInputParameter newRecordsParam,
                IInputParameter updatedRecordsParam,
                IInputParameter deletedIdsParam
            )
            {
                var eSpace = clientEntity.OwnerESpace;
                var clientEntityPluralName = Pluralizer.ToPlural(clientEntity.Name);
                var serverEntity = clientEntity.ServerEntity;
                // True when the server entity has no active attribute. This one flag decides
                // whether deletions travel as a separate id list or as the active value on updated
                // records.
                bool serverEntityIsActiveAttributeIsOptional = serverEntity.GetIsActive() == null;

                CreateSyncActionDocumentationComment(clientSyncAction, clientEntity, serverEntity, clientSyncAction);

                // *** Generate client action flow
                // Remove the extra link from Start to End
                var startNode = clientSyncAction.Nodes.OfType<Start>().Single();
                var endNode = clientSyncAction.Nodes.OfType<End>().Single();
                startNode.Links.Single().Delete();
                // Get new records
                var dataSetGetAllNew = ModelAPI.CreateDataSet(clientSyncAction, "GetNew"+clientEntityPluralName, clientEntity,
                    new[]
                    {
                        $"{clientEntity.Name}.{isFromServerAttribute.Name} = False",
                        $"{clientEntity.Name}.{isActiveAttribute.Name} = True",
                    });
                ModelAPI.LinkToAndPositionBelow(startNode, dataSetGetAllNew);
                // Get updated records
                var dataSetGetAllUpdated = ModelAPI.CreateDataSet(clientSyncAction,
                    "GetUpdated"+clientEntityPluralName, clientEntity,
                    new[]
                    {
                        $"{clientEntity.Name}.{isModifiedAttribute.Name} = True",
                        $"{clientEntity.Name}.{isFromServerAttribute.Name} = True",
                    });
                // Without a server active attribute, inactive records are sent as deletions
                // instead. This filter keeps them out of the update list so they are not updated
                // and then deleted in the same sync.
                if (serverEntityIsActiveAttributeIsOptional)
                {
                    ModelAPI.AddFilter(dataSetGetAllUpdated,
                        $"{clientEntity.Name}.{isActiveAttribute.Name} = True");
                }

                ModelAPI.LinkToAndPositionBelow(dataSetGetAllNew, dataSetGetAllUpdated);
                // Get deleted records (only when the server entity has no IsActive attribute; otherwise deletions
                // are synced through the IsActive attribute)
                DataSet dataSetGetAllDeleted;
                // Deleted records are server-known records marked inactive by DeleteForSync.
                // Local-only records never reach this state, because DeleteForSync removes them
                // outright.
                if (serverEntityIsActiveAttributeIsOptional)
                {
                    dataSetGetAllDeleted = ModelAPI.CreateDataSet(clientSyncAction,
                        "GetDeleted"+clientEntityPluralName, clientEntity,
                        new[]
                        {
                            $"{clientEntity.Name}.{isActiveAttribute.Name} = False",
                            $"{clientEntity.Name}.{isFromServerAttribute.Name} = True",
                        });
                    ModelAPI.LinkToAndPositionBelow(dataSetGetAllUpdated, dataSetGetAllDeleted);
                }
                else
                {
                    dataSetGetAllDeleted = null;
                }

                // Call server 
                var executeServerSync = ModelAPI.CreateExecuteServerAction(clientSyncAction, serverSyncAction);
                // Arguments are expression text naming each aggregate's list, for example
                // "GetNewLocalProducts.List".
                ModelAPI.SetArgument(executeServerSync, newRecordsParam, dataSetGetAllNew.Name + ".List");
                ModelAPI.SetArgument(executeServerSync, updatedRecordsParam, dataSetGetAllUpdated.Name + ".List");
                // This is the same condition under which GenerateSyncServerAction created
                // deletedIdsParam. Otherwise that parameter is null and is never bound.
                if (serverEntityIsActiveAttributeIsOptional)
                {
                    ModelAPI.SetArgument(executeServerSync, deletedIdsParam, dataSetGetAllDeleted.Name + ".List");
                    ModelAPI.LinkToAndPositionBelow(dataSetGetAllDeleted, executeServerSync);
                    
                    // The deleted-ids parameter is a list of identifiers, but the aggregate yields
                    // records. So the argument's Value is mapped to the record identifier (for
                    // example "LocalProduct.Id"). Pending model updates are flushed with
                    // ExecuteDelayedActions before the mapping is set.
                    var argument = (Argument)executeServerSync.GetCorrespondingArgument<IInputParameter>(deletedIdsParam)!;
                    eSpace.ExecuteDelayedActions();
                    ModelAPI.SetAttributeMapping(argument, 
                        "Value", 
                        clientEntity.Name + '.' + clientEntity.Identifier.Name);
                }
                else
                {
                    // With a server active attribute there is no GetDeleted node, so the server
                    // call follows GetUpdated directly.
                    ModelAPI.LinkToAndPositionBelow(dataSetGetAllUpdated, executeServerSync);
                }
                
                // The server returns the full record set with tracking flags already set, so
                // replacing local data leaves every record clean and marked as coming from the
                // server.
                GenerateSyncClientReplaceLocalWithServerData(clientSyncAction, clientEntity, executeServerSync, endNode);
            }
            
            /// <summary>
            /// Builds the server flow: Start → role gate → ForEach New → CreateEntity → ForEach
            /// Updated → UpdateEntity → ForEach DeletedIds → DeleteEntity (only without a server
            /// active attribute) → aggregate → assign with tracking mappings → End. For
            /// LocalProduct, the inputs are NewLocalProducts, UpdatedLocalProducts and
            /// DeletedLocalProductIds. The ids input is null when the server entity has an active
            /// attribute.
            /// </summary>
            private static AbstractUserAction GenerateSyncServerAction(AbstractEntity serverEntity,
                Entity clientEntity, 
                EntityAttribute isFromServerAttribute, 
                EntityAttribute isModifiedAttribute,
                EntityAttribute isActiveAttribute, 
                AbstractClientActionFlow clientSyncAction,
                out IInputParameter newInputParameter,
                out IInputParameter updatedInputParameter,
                out IInputParameter deletedIdsInputParameter)
            {
                var eSpace = clientEntity.OwnerESpace;
                var clientEntityListType = eSpace.GetListType(clientEntity);
                var clientEntityIdListType = eSpace.GetListType(clientEntity.IdentifierType);
                var clientEntityPluralName = Pluralizer.ToPlural(clientEntity.Name);
                var serverEntityPluralName = Pluralizer.ToPlural(serverEntity.Name);
                var serverEntityIsActiveAttribute = serverEntity.GetIsActive();
                var serverEntityIsActiveAttributeIsOptional = serverEntityIsActiveAttribute == null;
                var serverSyncAction = CreateServerSyncAction(eSpace, clientEntity, serverEntity, PatternName);
                // Both record inputs are typed as lists of the client entity, so the client can
                // pass its aggregate lists unchanged.
                newInputParameter = ModelAPI.CreateInputParameter(serverSyncAction, "New" + clientEntityPluralName, clientEntityListType);
                updatedInputParameter = ModelAPI.CreateInputParameter(serverSyncAction, "Updated" + clientEntityPluralName, clientEntityListType);
                deletedIdsInputParameter = serverEntityIsActiveAttributeIsOptional
                    ? ModelAPI.CreateInputParameter(serverSyncAction,
                        "Deleted" + clientEntity.Name + "Ids", clientEntityIdListType)
                    : null;
                var dataOutputParameter = ModelAPI.CreateOutputParameter(serverSyncAction,
                    clientEntityPluralName, clientEntityListType);
                CreateSyncActionDocumentationComment(serverSyncAction, clientEntity, serverEntity, clientSyncAction);

                // *** Generate server action flow ***
                // Remove the extra link from Start to End
                var startNode = serverSyncAction.Nodes.OfType<Start>().Single();
                var endNode = serverSyncAction.Nodes.OfType<End>().Single();
                startNode.Links.Single().Delete();
                // Iterate through new records
                var foreachNewRecords = ModelAPI.CreateForEach(serverSyncAction, newInputParameter.Name);
                // The ForEach is created before the gate is inserted because it is the gate's True
                // target.
                GenerateSyncServerSecurityCheck(serverSyncAction, startNode, foreachNewRecords);
                var commentPermissionChecks = ModelAPI.CreateComment(serverSyncAction,
                    string.Join(Environment.NewLine, [
                        "TODO: Add extra permission checks and data validations",
                        "to fit your application specific use case."]), true);
                ModelAPI.PositionRightOf(commentPermissionChecks, foreachNewRecords);
                var verticalOffset = 228;
                commentPermissionChecks.Y = commentPermissionChecks.Y - verticalOffset;
                foreachNewRecords.Y += verticalOffset * 3;
                {
                    // The braces scope executeAction and argument, so the updated-records block
                    // can reuse those names.
                    var createNewServerEntity = ModelAPI.GetEntityAction<CreateEntity>(serverEntity);
                    var executeAction = ModelAPI.CreateExecuteServerAction(serverSyncAction, createNewServerEntity);
                    ModelAPI.SetArgument(executeAction, createNewServerEntity.InputParameters.Single(),
                        newInputParameter.Name + ".Current");
                    ModelAPI.LinkToAndPositionRight(foreachNewRecords, executeAction);
                    // Linking back to the ForEach closes the loop. Each item returns to the
                    // ForEach, and once the list is exhausted the ForEach follows its next link,
                    // which is set up below to the updated-records loop.
                    executeAction.LinkTo(foreachNewRecords);
                    var argument = executeAction.Arguments.Single();
                    // The server identifier is mapped to NullIdentifier(), so the server assigns a
                    // new id instead of taking the local one. The text after // becomes a comment
                    // inside the generated expression.
                    ModelAPI.SetAttributeMapping(argument, serverEntity.Name + '.' + serverEntity.GetIdentifier().Name,
                        "NullIdentifier() // Don't reuse Ids from the Client Entity");
                    // When the server entity has an active attribute, it takes the record's local
                    // IsActive value. New records are filtered to IsActive=True on the client, so
                    // this value is True here.
                    if (!serverEntityIsActiveAttributeIsOptional)
                        ModelAPI.SetAttributeMapping(argument, serverEntity.Name + '.' + serverEntityIsActiveAttribute!.Name,
                            isActiveAttribute.Name);
                }
                // Iterate through updated records
                var foreachUpdatedRecords =
                    ModelAPI.CreateForEach(serverSyncAction, updatedInputParameter.Name);
                // This link is the exit from the new-records loop into the updated-records loop.
                ModelAPI.LinkToAndPositionBelow(foreachNewRecords, foreachUpdatedRecords);
                {
                    var updateServerEntity = ModelAPI.GetEntityAction<UpdateEntity>(serverEntity);
                    var executeAction = ModelAPI.CreateExecuteServerAction(serverSyncAction, updateServerEntity);
                    ModelAPI.SetArgument(executeAction, updateServerEntity.InputParameters.Single(),
                        updatedInputParameter.Name + ".Current");
                    ModelAPI.LinkToAndPositionRight(foreachUpdatedRecords, executeAction);
                    executeAction.LinkTo(foreachUpdatedRecords);
                    var argument = executeAction.Arguments.Single();
                    // Unlike the create branch, no identifier mapping is set. When the server
                    // entity has an active attribute, mapping it from the local IsActive is how a
                    // local soft delete becomes an inactive server record.
                    if (!serverEntityIsActiveAttributeIsOptional)
                        ModelAPI.SetAttributeMapping(argument, serverEntity.Name + '.' + serverEntityIsActiveAttribute!.Name,
                            isActiveAttribute.Name);
                }
                // Iterate through deleted records (only when the server entity has no IsActive attribute; otherwise deletions
                // are synced through the IsActive attribute)
                ForEach foreachDeletedRecords;
                if (serverEntityIsActiveAttributeIsOptional)
                {
                    // This loop exists only without a server active attribute. It deletes each
                    // server record whose id is in the list, and the null-forgiving operator
                    // relies on the parameter having been created under the same condition.
                    foreachDeletedRecords = ModelAPI.CreateForEach(serverSyncAction, deletedIdsInputParameter!.Name);
                    ModelAPI.LinkToAndPositionBelow(foreachUpdatedRecords, foreachDeletedRecords);
                    var deleteServerEntity = ModelAPI.GetEntityAction<DeleteEntity>(serverEntity);
                    var executeAction = ModelAPI.CreateExecuteServerAction(serverSyncAction, deleteServerEntity);
                    ModelAPI.SetArgument(executeAction, deleteServerEntity.InputParameters.Single(),
                        deletedIdsInputParameter!.Name + ".Current");
                    ModelAPI.LinkToAndPositionRight(foreachDeletedRecords, executeAction);
                    executeAction.LinkTo(foreachDeletedRecords);
                    var comment = ModelAPI.CreateComment(serverSyncAction,
                    StringUtils.F("TODO: Validate if {0} is appropriate", executeAction.Name) +
                    Environment.NewLine + "for your application specific use case.", true);
                    comment.LinkTo(executeAction);
                    ModelAPI.PositionRightOf(comment, executeAction);
                }
                else
                {
                    foreachDeletedRecords = null;
                }
                // Get data for the entity and return result to the client
                var dataSetGetAllServer = ModelAPI.CreateDataSet(serverSyncAction, "Get" + serverEntityPluralName, serverEntity);
                // The aggregate follows the last loop that exists: the deleted-ids loop if there
                // is one, otherwise the updated-records loop. In the latter case only active
                // server records are returned.
                if (serverEntityIsActiveAttributeIsOptional)
                    ModelAPI.LinkToAndPositionBelow(foreachDeletedRecords!, dataSetGetAllServer);
                else
                {
                    ModelAPI.AddFilter(dataSetGetAllServer, 
                        $"{serverEntity.Name}.{serverEntityIsActiveAttribute!.Name} = True");
                    ModelAPI.LinkToAndPositionBelow(foreachUpdatedRecords, dataSetGetAllServer);
                }
                var assignData = ModelAPI.CreateAssign(serverSyncAction, null,
                    Pair.Create(dataOutputParameter.Name, dataSetGetAllServer.Name + ".List"));
                ModelAPI.LinkToAndPositionBelow(dataSetGetAllServer, assignData);
                // Single works because the Assign was created with one pair. Pending model updates
                // are flushed before attribute mappings are added to that assignment.
                var assignment = assignData.Assignments.Single();
                eSpace.ExecuteDelayedActions();
                // Every returned record gets IsFromServer=True and IsModified=False. After the
                // client replaces its data, nothing is pending until the user edits again.
                ModelAPI.SetAttributeMapping(assignment, isFromServerAttribute, "True // All records are in the server");
                ModelAPI.SetAttributeMapping(assignment, isModifiedAttribute, "False // All records are not yet modified");  
                // Without a server active attribute every returned record is active. With one, the
                // active value is copied from the server record, and the aggregate filter makes it
                // True.
                if (serverEntityIsActiveAttributeIsOptional)
                    ModelAPI.SetAttributeMapping(assignment, isActiveAttribute, "True // All records are active in the server");
                else
                    ModelAPI.SetAttributeMapping(assignment, isActiveAttribute.Name, serverEntity.Name + '.' + serverEntityIsActiveAttribute!.Name);
                var commentRetVal = ModelAPI.CreateComment(serverSyncAction,"Return data to be updated in the Local Storage Entity" + Environment.NewLine + "with change tracking attributes set.");
                commentRetVal.LinkTo(assignData);
                ModelAPI.PositionRightOf(commentRetVal, assignData);
                ModelAPI.LinkToAndPositionBelow(assignData, endNode);

                return serverSyncAction;
            }
            
            /// <summary>
            /// Client flows get extra text telling users to edit through the ForSync actions.
            /// Server flows get only the generic text plus the "called by" lines from the shared
            /// builder. This pattern is bidirectional, so the wording is "between".
            /// </summary>
            private static Comment CreateSyncActionDocumentationComment(AbstractStandaloneActionFlow flow,
                AbstractEntity clientEntity, AbstractEntity serverEntity, AbstractClientActionFlow clientSyncAction)
            {
                var extraDescription = "";
                if (flow.IsInsideClientSide)
                {
                    extraDescription = string.Join(Environment.NewLine, [
                        "",
                        StringUtils.F("Changes in '{0}' are tracked by a set of extra attributes automatically added to this local entity.", clientEntity.Name),
                        StringUtils.F("To make sure changes are synced to '{0}', you need to use the client actions in the folder '{1}'", serverEntity.Name, GetEntitySyncActionsFolderName(clientEntity)),
                        StringUtils.F("instead of the default '{0}' Entity Actions.", clientEntity.Name),
                        ""
                        ]); 
                }
                return ClientEntitySyncCommands.CreateSyncActionDocumentationComment(flow, PatternName, SyncDocsHelpUrl, clientEntity, serverEntity,
                    true, clientSyncAction, extraDescription);
            }

            /// <summary>
            /// For a local entity LocalProduct this returns "SyncActions_LocalProduct". The folder
            /// is named in the client doc comment and holds the ForSync actions.
            /// </summary>
            private static string GetEntitySyncActionsFolderName(AbstractEntity clientEntity)
            {
                return $"SyncActions_{clientEntity.Name}";
            }
            
            /// <summary>
            /// Finds the per-entity client-actions folder or creates it. SingleOrDefault throws if
            /// two client folders share the name.
            /// </summary>
            private static ModelFolder GetOrCreateEntitySyncActionsFolder(Entity clientEntity)
            {
                var eSpace = clientEntity.OwnerESpace;
                string syncActionFolderName = GetEntitySyncActionsFolderName(clientEntity);
                return eSpace.Folders.SingleOrDefault(folder =>
                           folder.Name == syncActionFolderName && folder.IsAClientActionsFolder)
                       ?? ModelAPI.CreateClientActionFolder(eSpace, syncActionFolderName);
            }
            
            /// <summary>
            /// Creates an empty client action named prefix + entity + "ForSync", for example
            /// "UpdateLocalProductForSync", in the per-entity folder.
            /// </summary>
            private static AbstractClientActionFlow CreateSyncEntityAction(Entity clientEntity, string entityActionNamePrefix)
            {
                var syncActionsFolder = GetOrCreateEntitySyncActionsFolder(clientEntity);
                var entityActionName = entityActionNamePrefix + clientEntity.Name;
                var syncEntityActionFlow = ModelAPI.CreateClientAction(syncActionsFolder,
                    entityActionName + "ForSync");
                syncEntityActionFlow.Description =
                    string.Join(Environment.NewLine,
                        $"Synchronization-aware version of the {entityActionName} Entity Action.",
                        "Ensures the record's sync metadata is updated properly."
                    );
                return syncEntityActionFlow;
            }
            /// <summary>
            /// Builds CreateOrUpdateForSync. If Source.IsFromServer is True, it looks the id up
            /// locally. When the id is missing it creates Source as is and returns the new id; when
            /// present it runs UpdateForSync and returns Source's id. If IsFromServer is False, it
            /// sets Source.IsModified=True, runs CreateOrUpdate and returns that action's output
            /// id. Each branch has its own End.
            /// </summary>
            private static AbstractClientActionFlow GenerateCreateOrUpdateForSyncAction(Entity clientEntity,
                EntityAttribute isFromServerAttribute, EntityAttribute isModifiedAttribute,
                AbstractClientActionFlow updateForSyncAction)
            {
                
                var identifierName = clientEntity.Identifier.Name;
                var createOrUpdateForSyncAction = CreateSyncEntityAction(clientEntity, "CreateOrUpdate");
                var sourceParam = ModelAPI.CreateInputParameter(createOrUpdateForSyncAction, "Source", clientEntity);
                var idOutputParam = ModelAPI.CreateOutputParameter(createOrUpdateForSyncAction, "Id",
                    clientEntity.IdentifierType);
                var startNode = createOrUpdateForSyncAction.NodesNotShownInESpaceTree.OfType<Start>().Single();
                var endNode = createOrUpdateForSyncAction.NodesNotShownInESpaceTree.OfType<End>().Single();
                
                startNode.Links.Single().Delete();
                
                // The If condition is expression text such as "Source.IsFromServer".
                var ifFromServer = ModelAPI.CreateIf(createOrUpdateForSyncAction, $"{sourceParam.Name}.{isFromServerAttribute.Name}");
                ModelAPI.LinkToAndPositionBelow(startNode, ifFromServer);
                
                // The lookup filters on the identifier, for example "LocalProduct.Id = Source.Id".
                // An empty list means the record is not in local storage.
                var exists = ModelAPI.CreateDataSet(createOrUpdateForSyncAction, $"Get{clientEntity.Name}By{identifierName}", clientEntity,
                    new []{$"{clientEntity.Name}.{identifierName} = {sourceParam.Name}.{identifierName}"});
                ModelAPI.LinkTrueTo(ifFromServer, exists);
                ModelAPI.PositionBelowOf(exists, ifFromServer);

                var flow = createOrUpdateForSyncAction;
                var commentIfExists = ModelAPI.CreateComment(flow,
                    string.Join(Environment.NewLine,
                        "If the record came from the server, we need to check",
                            "if it already exists in the Local Storage.",
                            $"Otherwise we want to keep {isModifiedAttribute.Name} as is."));
                commentIfExists.LinkTo(exists);
                ModelAPI.PositionRightOf(commentIfExists, exists);
                // The True branch (list empty) means the record is not stored locally and is
                // created. The False branch updates the existing record.
                var ifNotExists = ModelAPI.CreateIf(createOrUpdateForSyncAction, $"{exists.Name}.List.Empty");
                ModelAPI.LinkToAndPositionBelow(exists, ifNotExists);

                var createEntity =
                    ModelAPI.GetEntityAction<CreateEntity>(clientEntity);
                var executeCreateEntity =
                    ModelAPI.CreateExecuteClientAction(createOrUpdateForSyncAction, createEntity);
                ModelAPI.SetArgument(executeCreateEntity, createEntity.InputParameters.Single(), 
                    sourceParam.Name);
                ModelAPI.LinkTrueTo(ifNotExists, executeCreateEntity);
                ModelAPI.PositionBelowOf(executeCreateEntity, ifNotExists);
                // Returns the identifier produced by CreateEntity rather than Source's own
                // identifier.
                var assignIfNotExistsIdOutput = ModelAPI.CreateAssign(createOrUpdateForSyncAction, null,
                    Pair.Create(idOutputParam.Name, 
                        executeCreateEntity.Name + "." + executeCreateEntity.GetOutputParameters().Single().Name));
                ModelAPI.LinkToAndPositionBelow(executeCreateEntity, assignIfNotExistsIdOutput);
                ModelAPI.LinkToAndPositionBelow(assignIfNotExistsIdOutput, endNode);
                // This step runs only on the IsFromServer=False branch and marks the record as
                // modified before saving.
                var assignIfFromSourceAsNotModified = ModelAPI.CreateAssign(createOrUpdateForSyncAction, null,
                    Pair.Create($"{sourceParam.Name}.{isModifiedAttribute.Name}", "True"));
                ModelAPI.LinkFalseTo(ifFromServer, assignIfFromSourceAsNotModified);
                ModelAPI.PositionRightOf(assignIfFromSourceAsNotModified, ifFromServer);
                var createOrUpdateEntity =
                    ModelAPI.GetEntityAction<CreateOrUpdateEntity>(clientEntity);
                var executeCreateOrUpdateEntity =
                    ModelAPI.CreateExecuteClientAction(createOrUpdateForSyncAction, createOrUpdateEntity);
                ModelAPI.SetArgument(executeCreateOrUpdateEntity, createOrUpdateEntity.InputParameters.Single(),
                    sourceParam.Name);
                ModelAPI.LinkToAndPositionRight(assignIfFromSourceAsNotModified,executeCreateOrUpdateEntity);
                var createOrUpdateEntityOutput = executeCreateOrUpdateEntity.GetOutputParameters().Single();
                var assignIfFromSourceIdOutput = ModelAPI.CreateAssign(createOrUpdateForSyncAction, null,
                    Pair.Create(idOutputParam.Name, 
                        executeCreateOrUpdateEntity.Name + "." + createOrUpdateEntityOutput.Name));
                ModelAPI.LinkToAndPositionRight(executeCreateOrUpdateEntity, assignIfFromSourceIdOutput);
                // A separate End node is created so this branch can end to the right without
                // linking back to the original End.
                var end = ModelAPI.CreateEnd(createOrUpdateForSyncAction);
                ModelAPI.LinkToAndPositionRight(assignIfFromSourceIdOutput, end);
                
                // Existing local records go through UpdateForSync, so they are also flagged
                // IsModified=True.
                var executeUpdateForSync =
                    ModelAPI.CreateExecuteClientAction(createOrUpdateForSyncAction, updateForSyncAction);
                ModelAPI.SetArgument(executeUpdateForSync, updateForSyncAction.InputParameters.Single(), 
                    sourceParam.Name);
                ModelAPI.LinkFalseTo(ifNotExists, executeUpdateForSync);
                ModelAPI.PositionRightOf(executeUpdateForSync, ifNotExists);
                // When the record already exists, the returned Id is simply Source's identifier.
                var assignIfExist = ModelAPI.CreateAssign(createOrUpdateForSyncAction, null,
                    Pair.Create(idOutputParam.Name, sourceParam.Name + "." + identifierName));
                ModelAPI.LinkToAndPositionRight(executeUpdateForSync, assignIfExist);
                var endIfExist = ModelAPI.CreateEnd(createOrUpdateForSyncAction);
                ModelAPI.LinkToAndPositionRight(assignIfExist, endIfExist);
                
                // Add comment to the CreateOrUpdate for sync action indicating that the original entity action
                // should not be directly used.
                CreateCommentToUseTheForSyncAction(createOrUpdateForSyncAction, createOrUpdateEntity);
                
                return createOrUpdateForSyncAction;
            }

            /// <summary>
            /// Builds UpdateForSync: set Source.IsModified=True, then run the entity's Update with
            /// Source. A record updated this way is picked up by GetUpdated only if IsFromServer is
            /// also True. Local-only records are still sent as new.
            /// </summary>
            private static AbstractClientActionFlow GenerateUpdateForSyncAction(Entity clientEntity, 
                EntityAttribute isModifiedAttribute)
            {
                var updateForSyncAction = CreateSyncEntityAction(clientEntity, "Update");
                var sourceParam = ModelAPI.CreateInputParameter(updateForSyncAction, "Source", clientEntity);
                var startNode = updateForSyncAction.NodesNotShownInESpaceTree.OfType<Start>().Single();
                var endNode = updateForSyncAction.NodesNotShownInESpaceTree.OfType<End>().Single();
                
                startNode.Links.Single().Delete();
                
                var assignModified = ModelAPI.CreateAssign(updateForSyncAction, null,
                    Pair.Create($"{sourceParam.Name}.{isModifiedAttribute.Name}", "True"));
                ModelAPI.LinkToAndPositionBelow(startNode, assignModified);
                
                var updateEntity =
                    ModelAPI.GetEntityAction<UpdateEntity>(clientEntity);
                var executeUpdateEntity = ModelAPI.CreateExecuteClientAction(updateForSyncAction, updateEntity);
                ModelAPI.SetArgument(executeUpdateEntity, updateEntity.InputParameters.Single(), 
                    sourceParam.Name);
                ModelAPI.LinkToAndPositionBelow(assignModified, executeUpdateEntity);
                ModelAPI.LinkToAndPositionBelow(executeUpdateEntity, endNode);
                
                // Add comment to the Update for sync action indicating that the original entity action
                // should not be directly used.
                CreateCommentToUseTheForSyncAction(updateForSyncAction, updateEntity);

                return updateForSyncAction;
            }

            /// <summary>
            /// Builds DeleteForSync. It fetches the record by Id. If the record came from the
            /// server, it sets IsActive=False and saves through UpdateForSync, which also sets
            /// IsModified=True, so the next sync sends the deletion. Otherwise it deletes the local
            /// record at once, since the server never had it.
            /// </summary>
            private static AbstractClientActionFlow GenerateDeleteForSyncAction(Entity clientEntity,
                EntityAttribute isFromServerAttribute, EntityAttribute isActiveAttribute, 
                AbstractClientActionFlow updateForSyncAction)
            {
                var deleteForSyncAction = CreateSyncEntityAction(clientEntity, "Delete");
                var idParam = ModelAPI.CreateInputParameter(deleteForSyncAction, "Id", 
                    clientEntity.IdentifierType);
                var startNode = deleteForSyncAction.NodesNotShownInESpaceTree.OfType<Start>().Single();
                var getEntityAction = ModelAPI.GetEntityAction<GetEntity>(clientEntity);
                var endNode = deleteForSyncAction.NodesNotShownInESpaceTree.OfType<End>().Single();

                startNode.Links.Single().Delete();

                var executeGetEntity = ModelAPI.CreateExecuteClientAction(deleteForSyncAction, getEntityAction);
                ModelAPI.SetArgument(executeGetEntity, getEntityAction.InputParameters.Single(), 
                    idParam.Name);
                ModelAPI.LinkToAndPositionBelow(startNode, executeGetEntity);
                
                // Expression text of the form "<execute name>.Record.<entity name>", used to read
                // and pass the fetched record.
                var recordName =
                    executeGetEntity.Name + "." + "Record." + clientEntity.Name;
                
                // The third argument gives the If the label "IsFromServer?".
                var ifFromServer =  
                    ModelAPI.CreateIf(deleteForSyncAction, 
                        $"{recordName}.{isFromServerAttribute.Name}",
                        $"{isFromServerAttribute.Name}?");
                ModelAPI.LinkToAndPositionBelow(executeGetEntity, ifFromServer);

                // The Assign is labelled with the active attribute's name and sets the fetched
                // record's IsActive to False.
                var assignIsActiveFalse = ModelAPI.CreateAssign(deleteForSyncAction, 
                    isActiveAttribute.Name,
                    Pair.Create(recordName + '.' + isActiveAttribute.Name, "False"));
                ModelAPI.LinkTrueTo(ifFromServer, assignIsActiveFalse);
                ModelAPI.PositionBelowOf(assignIsActiveFalse, ifFromServer);
                
                // Passing the fetched record rather than the id means the changed IsActive value
                // is what gets saved.
                var executeUpdateForSync =
                    ModelAPI.CreateExecuteClientAction(deleteForSyncAction, updateForSyncAction);
                ModelAPI.SetArgument(executeUpdateForSync, updateForSyncAction.InputParameters.Single(), 
                    recordName);
                ModelAPI.LinkToAndPositionBelow(assignIsActiveFalse, executeUpdateForSync);
                ModelAPI.LinkToAndPositionBelow(executeUpdateForSync, endNode);
                
                var deleteEntity =
                    ModelAPI.GetEntityAction<DeleteEntity>(clientEntity);
                var executeDeleteEntity = ModelAPI.CreateExecuteClientAction(deleteForSyncAction, deleteEntity);
                ModelAPI.SetArgument(executeDeleteEntity, deleteEntity.InputParameters.Single(), 
                    idParam.Name);
                ModelAPI.LinkFalseTo(ifFromServer, executeDeleteEntity);
                ModelAPI.PositionRightOf(executeDeleteEntity, ifFromServer);
                // The local-only branch ends at its own End node, placed to the right of the
                // delete node.
                var endIfFromServer = ModelAPI.CreateEnd(deleteForSyncAction);
                ModelAPI.LinkToAndPositionRight(executeDeleteEntity, endIfFromServer);
                
                // Add comment to the Delete for sync action indicating that the original entity action
                // should not be directly used.
                CreateCommentToUseTheForSyncAction(deleteForSyncAction, deleteEntity);

                return deleteForSyncAction;
            }

            /// <summary>
            /// Adds, to the right of the flow's Start node, a comment naming the default entity
            /// action that this ForSync action replaces.
            /// </summary>
            private static Comment CreateCommentToUseTheForSyncAction(AbstractClientActionFlow parent,
                AbstractEntityAction originalEntityAction)
            {
                var start = parent.NodesNotShownInESpaceTree.OfType<Start>().Single();
                var comment = ModelAPI.CreateComment(parent, StringUtils.F(
                    "Use this action instead of '{0}', so that changes are properly tracked for synchronization.",
                    originalEntityAction.Name));
                ModelAPI.PositionRightOf(comment, start);
                return comment;
            }

            /// <summary>
            /// Resolved once when LastWriteWins is initialized, and linked from both documentation
            /// comments of this pattern.
            /// </summary>
            private static readonly string SyncDocsHelpUrl =
                Framework.Documentation.GetHelpUrl((int)Doc.SyncDocsReadWrite);
        }
    }
}
