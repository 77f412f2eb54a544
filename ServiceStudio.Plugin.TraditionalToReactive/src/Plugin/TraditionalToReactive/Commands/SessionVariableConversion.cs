/*
 * Rewrites a model's mutable Session Variables for a reactive target. ClassifyAll and Classify
 * read the source model, and Apply then acts on those decisions in the new model. Each variable
 * becomes one of three kinds. Server DB-backed variables have a sensitive name or attribute, or
 * are read only from server code. Client-serialized variables are structured and kept as JSON
 * text. Client parameters are everything else. Apply runs five steps in a fixed order, because
 * later steps look up by name, or take as input, what earlier steps produced. Generated artifacts
 * are the SessionState entity and its server actions, the screen-level
 * GetSessionData/SetSessionData client actions, the ServerSession locals, and a SessionId value
 * passed up through callers and seeded in OnApplicationReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.SystemClientActions;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    // Converts SessionVariables into database-backed Session State Actions for safe storage.
    internal static class SessionVariableConversion
    {
        /// <summary>
        /// The generated entity and the two shared string-based server actions. GetActionName also
        /// appears inside generated expression text in the typed getters, so renaming it changes
        /// that text as well.
        /// </summary>
        internal const string EntityName = "SessionState";
        internal const string GetActionName = "GetSessionValue";
        internal const string SetActionName = "SetSessionValue";

        /// <summary>
        /// Folder that holds every generated server action. CreateSessionDataServerActions skips
        /// actions in a folder with this name, so the generated wrappers are never rewritten
        /// themselves.
        /// </summary>
        private const string FolderName = "SessionMigration";
        /// <summary>
        /// These names serve as entity attribute names and also as parameter names. AttrSessionId,
        /// for example, names the entity column, the input parameter, and the bare expression text
        /// "SessionId" used in filters and argument values.
        /// </summary>
        private const string AttrId = "Id";
        private const string AttrUserId = "UserId";
        private const string AttrSessionId = "SessionId";
        private const string AttrVariableName = "VariableName";
        private const string AttrVariableValue = "Value";
        private const string AttrTimestamp = "Timestamp";
        /// <summary>
        /// Output name shared by GetSessionValue and the typed getters. AddGetSessionDataAction
        /// reads it back as "&lt;node&gt;.Result".
        /// </summary>
        private const string OutputResult = "Result";

        // Naming and wiring contracts for generated client-side bridge artifacts.
        internal const string ClientSessionLocalName = "ClientSession";
        /// <summary>
        /// Name of the anonymous-structure local added to rewritten server actions. Reads of
        /// Session.X or Client.X become ServerSession.X.
        /// </summary>
        private const string ServerSessionLocalName = "ServerSession";
        /// <summary>
        /// Client variable that holds the per-browser session id. OnApplicationReady fills it when
        /// it is empty, and callers that are not server actions pass it as Client.SessionId.
        /// </summary>
        private const string SessionIdClientVariableName = "SessionId";
        /// <summary>
        /// Output parameter of the generated JavaScript node. The assignment in OnApplicationReady
        /// reads it as "&lt;node&gt;.Guid".
        /// </summary>
        private const string SessionIdGuidOutputName = "Guid";
        // Fills the Guid output with a random GUID at application start-up.
        private const string SessionIdGuidJavaScript = "$parameters.Guid = 'xxxxxxxx-xxxx-4xxx-yxxx-xxxxxxxxxxxx'.replace(/[xy]/g, function(c){var r=crypto.getRandomValues(new Uint8Array(1))[0]&15,v=c==='x'?r:(r&0x3|0x8);return v.toString(16);});";
        /// <summary>
        /// Names of the page-local client actions. They also serve as the labels of the
        /// ExecuteClientAction nodes that call them.
        /// </summary>
        private const string GetSessionDataActionName = "GetSessionData";
        private const string SetSessionDataActionName = "SetSessionData";
        /// <summary>
        /// A typed wrapper name is prefix plus variable name; a variable Cart gives GetSessionCart
        /// and SetSessionCart. CreateSessionDataServerActions finds the wrappers by building the
        /// same string.
        /// </summary>
        private const string TypedGetPrefix = "GetSession";
        private const string TypedSetPrefix = "SetSession";
        /// <summary>
        /// Parameter of the list built-in actions whose argument text names the list being changed.
        /// Writes through list calls are detected from this argument.
        /// </summary>
        private const string ListParamName = "List";
        /// <summary>
        /// Horizontal spacing unit for the fetch nodes. ShiftNodeColumn moves column n by n × 2 ×
        /// 2000, so column 2 moves by 8000.
        /// </summary>
        private const int ActionFetchColumnWidth = 2000;
        /// <summary>
        /// Referenced action names that count as writes, matched ordinally. A call to any of these
        /// whose List argument names a session value is treated like an assignment to it.
        /// </summary>
        private static readonly HashSet<string> ListMutatorNames = new HashSet<string>(StringComparer.Ordinal)
        {
            "ListAppend",
            "ListAppendAll",
            "ListClear",
            "ListInsert",
            "ListRemove",
            "ListSort"
        };

        /// <summary>
        /// RebuildReferers runs first because IsUsedOnlyOnServer reads each variable's Referers.
        /// Read-only session variables get no entry, so every later step leaves them unchanged.
        /// Apply uses only the dictionary's Values.
        /// </summary>
        public static IReadOnlyDictionary<BridaNia.ObjectKeys.ObjectKey, SessionVariableClassification> ClassifyAll(ESpace eSpace)
        {
            // Classify all mutable Session Variables before the model is rewritten.
            eSpace.RebuildReferers();
            Dictionary<BridaNia.ObjectKeys.ObjectKey, SessionVariableClassification> classifications =
                new Dictionary<BridaNia.ObjectKeys.ObjectKey, SessionVariableClassification>();
            foreach (SessionVariable sessionVariable in eSpace.SessionVariables)
            {
                // Read-only variables are skipped here and never appear in the dictionary.
                if (!sessionVariable.IsReadOnlySessionVariable)
                    classifications[sessionVariable.Key] = Classify(sessionVariable);
            }
            return classifications;
        }

        /// <summary>
        /// Sensitivity or server-only use wins over shape. A list named like a secret becomes
        /// ServerDbBacked, and IsStructured stays true so its typed wrappers use JSON. Without
        /// either condition, structured variables become ClientSerialized and the rest become
        /// ClientParameter.
        /// </summary>
        public static SessionVariableClassification Classify(SessionVariable sessionVar)
        {
            // Classify one mutable Session Variable so all dependent updates use one decision.
            bool sensitive = IsSensitive(sessionVar.Name) || HasSensitiveAttribute(sessionVar.Type, new HashSet<AbstractType>());
            bool structured = IsStructured(sessionVar.Type);

            return new SessionVariableClassification
            {
                VariableName = sessionVar.Name,
                IsStructured = structured,
                Disposition = (sensitive || IsUsedOnlyOnServer(sessionVar))
                    ? SessionVariableDisposition.ServerDbBacked
                    : (structured ? SessionVariableDisposition.ClientSerialized : SessionVariableDisposition.ClientParameter)
            };
        }

        /// <summary>
        /// Only live, parsed expressions count. With none, the method returns false, so a variable
        /// with no parsed references stays on the client. Otherwise every expression must be owned
        /// by something other than a web interactive content node.
        /// </summary>
        private static bool IsUsedOnlyOnServer(SessionVariable sessionVar)
        {
            AbstractExpression[] expressions = sessionVar.Referers.OfType<AbstractExpression>()
                .Where(e => !e.IsZombie && !e.BaseTagName.Equals("NotParsedExpression", StringComparison.Ordinal))
                .ToArray();
            if (expressions.Length == 0)
                return false;
            return expressions.All(e => !(e.OwnerCompilationUnit is ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode));
        }

        /// <summary>
        /// A null name is never sensitive. Matching uses the SecretNamePattern regex from
        /// SitePropertyMigrationHelper.
        /// </summary>
        public static bool IsSensitive(string name)
        {
            return name != null && SitePropertyMigrationHelper.SecretNamePattern.IsMatch(name);
        }

        /// <summary>
        /// Depth-first search that stops at the first sensitive attribute name. visited.Add returns
        /// false for a type already seen, so each type is examined once and cycles end.
        /// </summary>
        private static bool HasSensitiveAttribute(AbstractType type, HashSet<AbstractType> visited)
        {
            if (type == null || !visited.Add(type))
                return false;
            IEnumerable<AbstractAttribute> attributes = type.GetElementAttributes();
            if (attributes == null)
                return false;
            foreach (AbstractAttribute attribute in attributes)
            {
                if (IsSensitive(attribute.Name) || HasSensitiveAttribute(attribute.AttributeType, visited))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lists are always structured. Any other type is structured when it has at least one
        /// element attribute. A null type, or null attributes, gives false through the
        /// null-conditional chain.
        /// </summary>
        private static bool IsStructured(AbstractType type)
        {
            return type is ListType || (type?.GetElementAttributes()?.Any() == true);
        }

        public static void Apply(ESpace newESpace, IReadOnlyDictionary<BridaNia.ObjectKeys.ObjectKey, SessionVariableClassification> classifications)
        {
            // This step must come before CreateSessionDataServerActions, which looks up the typed
            // wrappers by name and quietly skips a variable whose wrappers are missing.
            GenerateDbBackedActions(newESpace, classifications);
            RetypeSerializedClientVariables(newESpace, classifications);
            CreateSessionDataInClientActions(newESpace, classifications);
            // The returned set holds the server actions that just gained a SessionId input.
            // WireSessionId starts its caller walk from them.
            HashSet<UserAction> actionsUsingSessionId = CreateSessionDataServerActions(newESpace, classifications);
            WireSessionId(newESpace, actionsUsingSessionId);
        }

        private static void GenerateDbBackedActions(ESpace newESpace, IReadOnlyDictionary<BridaNia.ObjectKeys.ObjectKey, SessionVariableClassification> classifications)
        {
            // Create the generated entity and typed wrappers only when the application has DB-backed Session Variables.
            if (!classifications.Values.Any(c => c.Disposition == SessionVariableDisposition.ServerDbBacked))
                return;
            Entity sessionStateEntity = CreateSessionStateEntity(newESpace);
            // Runs after the entity is created and before the actions that refer to it are built.
            newESpace.RebuildRebindData();
            // An existing ServerActions folder named FolderName is reused; otherwise a new one is
            // made.
            ModelFolder folder = newESpace.Folders.FirstOrDefault(f => f.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ServerActions && f.Name == FolderName)
                ?? new ModelFolder(newESpace, FolderName, BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ServerActions);

            CreateGetSessionValueServerAction(newESpace, sessionStateEntity, folder);
            UserAction setSessionValue = CreateSetSessionValueServerAction(newESpace, sessionStateEntity, folder);

            // The variable's type comes from the same-named ClientVariable in the new model, not
            // from the session variable. When that client variable or its type is missing, no
            // typed wrappers are made, and the server rewrite later skips the variable too.
            foreach (SessionVariableClassification classification in classifications.Values.Where(c => c.Disposition == SessionVariableDisposition.ServerDbBacked))
            {
                ClientVariable clientVariable = newESpace.ClientVariables.FirstOrDefault(cv => cv.Name == classification.VariableName);
                AbstractSerializableType variableType = clientVariable?.Type;
                if (variableType == null)
                    continue;

                CreateVariableGetServerAction(newESpace, folder, classification, variableType);
                CreateVariableSetServerAction(newESpace, folder, setSessionValue, classification, variableType);
            }
        }

        /// <summary>
        /// Only the Type changes, to Text. The client GetSessionData action turns the text back
        /// into the ClientSession attribute type with JSONDeserialize. A name with no matching
        /// client variable is skipped.
        /// </summary>
        private static void RetypeSerializedClientVariables(ESpace newESpace, IReadOnlyDictionary<BridaNia.ObjectKeys.ObjectKey, SessionVariableClassification> classifications)
        {
            // Serialized structures are stored on the client as one text value.
            foreach (SessionVariableClassification classification in classifications.Values.Where(c => c.Disposition == SessionVariableDisposition.ClientSerialized))
            {
                ClientVariable clientVariable = newESpace.ClientVariables.FirstOrDefault(cv => cv.Name == classification.VariableName);
                if (clientVariable != null)
                    clientVariable.Type = BasicTypes.GetTextType(newESpace);
            }
        }

        // Persist one tagged value row per DB-backed Session Variable for a signed-in user and session.
        private static Entity CreateSessionStateEntity(ESpace newESpace)
        {
            // An entity that already has this name is returned as it is, without checking its
            // attributes.
            Entity existing = newESpace.Entities.FirstOrDefault(e => e.Name == EntityName);
            if (existing != null)
                return existing;

            Entity entity = new Entity(newESpace, EntityName, 0, false, false);
            entity.UpdateBehavior = BridaNia.Model.Implementation.Enumerations.UpdateEntityBehaviorType.Full;
            // Auto-number Long Integer identifier. SetSessionValue passes the matched row's Id
            // into CreateOrUpdate.
            EntityAttribute id = new EntityAttribute(entity, AttrId) { Type = BasicTypes.GetLongIntegerType(newESpace) };
            id.TrySetIsAutoNumber(true);
            entity.Identifier = id;

            EntityAttribute userId = new EntityAttribute(entity, AttrUserId)
            {
                Type = newESpace.GetUserIdentifierType()
            };
            // Cascade delete: removing a user removes that user's session-state rows.
            userId.DeleteRule = BridaNia.Model.Implementation.Enumerations.DeleteRule.Cascade;

            EntityAttribute sessionId = new EntityAttribute(entity, AttrSessionId) { Type = BasicTypes.GetTextType(newESpace) };
            EntityAttribute variableName = new EntityAttribute(entity, AttrVariableName) { Type = BasicTypes.GetTextType(newESpace) };
            EntityAttribute value = new EntityAttribute(entity, AttrVariableValue) { Type = BasicTypes.GetTextType(newESpace) };
            // Value is the only column with an explicit length, 5000 characters, and it holds
            // plain or JSON-serialized text.
            value.SetLength("5000");
            new EntityAttribute(entity, AttrTimestamp) { Type = BasicTypes.GetDateTimeType(newESpace) };

            // Indexes the same three columns that CreateSessionStateAggregate filters on: UserId,
            // SessionId and VariableName.
            EntityIndex index = new EntityIndex(entity, null);
            new EntityIndexAttribute(index, userId);
            new EntityIndexAttribute(index, sessionId);
            new EntityIndexAttribute(index, variableName);
            // Regenerates the entity's actions. CreateSetSessionValueServerAction looks up
            // CreateOrUpdate through GetEntityAction.
            entity.RefreshEntityActions();
            return entity;
        }

        // Read one session-state row's serialized text for a user, session and variable name.
        private static UserAction CreateGetSessionValueServerAction(ESpace newESpace, Entity entity, ModelFolder folder)
        {
            // Marked as a function so it can be called inside expressions. The typed getters do
            // this as GetSessionValue(GetUserId(), SessionId, "Name").
            UserAction action = new UserAction(newESpace, GetActionName) { Folder = folder, IsFunction = true };
            action.CreateStandardNodes();
            // CreateStandardNodes leaves Start linked to exactly one node. Single() throws if that
            // ever differs.
            Start startNode = action.Nodes.OfType<Start>().First();
            AbstractNode firstNode = startNode.Links.Single().TargetNode;

            new GenericInputParameter(action, AttrUserId) { Type = newESpace.GetUserIdentifierType() };
            new GenericInputParameter(action, AttrSessionId) { Type = BasicTypes.GetTextType(newESpace) };
            new GenericInputParameter(action, AttrVariableName) { Type = BasicTypes.GetTextType(newESpace) };
            GenericOutputParameter resultOutput = new GenericOutputParameter(action, OutputResult) { Type = BasicTypes.GetTextType(newESpace) };

            DataSet sessionStates = CreateSessionStateAggregate(action, entity);
            Assign assignResult = new Assign(action) { Label = "SetResult" };
            // Each splice inserts before the node it is called on, giving Start → GetSessionStates
            // → SetResult → original first node.
            firstNode.ReplaceIncomingLinksWithNewNode(assignResult);
            assignResult.ReplaceIncomingLinksWithNewNode(sessionStates);
            EspaceUtils.CopyNodeCoordinates(startNode, sessionStates, false);
            // Copies Start's position, then fixes Y at the layout row used for generated fetch
            // nodes in this file.
            sessionStates.Y = 2760;
            EspaceUtils.CopyNodeCoordinates(firstNode, assignResult, false);

            Assignment assignment = new Assignment(assignResult);
            assignment.SetVariable(resultOutput.Name);
            // Reads the Value column of the aggregate's current row into the Result output.
            assignment.SetValue($"{sessionStates.Name}.List.Current.{EntityName}.{AttrVariableValue}");
            return action;
        }

        // Query the session-state rows that match the user, session and variable name inputs.
        private static DataSet CreateSessionStateAggregate(UserAction action, Entity entity)
        {
            // Passes the input parameter name UserId as the user expression. The setter's overload
            // passes GetUserId() instead.
            return CreateSessionStateAggregate(action, entity, AttrUserId);
        }

        // Query the session-state rows that match the given user expression and the session and variable name inputs.
        private static DataSet CreateSessionStateAggregate(UserAction action, Entity entity, string userIdExpression)
        {
            // The aggregate is referenced by its Name in later expressions. An existing Table is
            // reused; otherwise one is created. Its root CombineSources has one DataSource fed by
            // the entity.
            DataSet aggregate = new DataSet(action, "GetSessionStates");
            DataTable table = aggregate.Table ?? new DataTable(aggregate);
            AddSource addSource = new AddSource(table, entity);
            CombineSources combineSources = new CombineSources(table, null);
            table.RootOperation = combineSources;
            new DataSource(combineSources, entity.Name).SourceOperation = addSource;
            // The user expression is pasted in as raw text. SessionId and VariableName are bare
            // names that resolve to the calling action's input parameters, so both generated
            // actions declare parameters with those exact names.
            table.AddFilter("SessionState.UserId = " + userIdExpression);
            table.AddFilter("SessionState.SessionId = SessionId");
            table.AddFilter("SessionState.VariableName = VariableName");
            return aggregate;
        }

        // Create or update one session-state row from serialized text.
        private static UserAction CreateSetSessionValueServerAction(ESpace newESpace, Entity entity, ModelFolder folder)
        {
            // Not a function, and has no UserId input: the row always belongs to GetUserId(), so a
            // caller cannot write another user's row.
            UserAction action = new UserAction(newESpace, SetActionName) { Folder = folder };
            action.CreateStandardNodes();
            Start startNode = action.Nodes.OfType<Start>().First();
            AbstractNode firstNode = startNode.Links.Single().TargetNode;

            new GenericInputParameter(action, AttrSessionId) { Type = BasicTypes.GetTextType(newESpace) };
            new GenericInputParameter(action, AttrVariableName) { Type = BasicTypes.GetTextType(newESpace) };
            new GenericInputParameter(action, AttrVariableValue) { Type = BasicTypes.GetTextType(newESpace) };

            // The row to update is the signed-in user's own row for this session and variable.
            DataSet existingStates = CreateSessionStateAggregate(action, entity, "GetUserId()");

            ExecuteAction write = new ExecuteAction(action, "CreateOrUpdateSessionState")
            {
                Action = entity.GetEntityAction<CreateOrUpdateEntity>()
            };
            // Fills the first argument of CreateOrUpdate. If the argument or the inner record is
            // missing, no fields are set and the node is still added.
            Argument argument = write.Arguments.OfType<Argument>().FirstOrDefault();
            if (argument != null)
            {
                RecordLiteralExpression outerRecord = new RecordLiteralExpression(argument, Argument.ValuePropertyDescriptor);
                outerRecord.UpdateExpressionType(true);
                RecordLiteralExpression inner = CreateInnerRecord(outerRecord);
                if (inner != null)
                {
                    // The Id comes from the matched row, so CreateOrUpdate targets the existing
                    // (user, session, name) row. UserId and Timestamp are filled from GetUserId()
                    // and CurrDateTime() at run time.
                    SetField(inner, AttrId, $"{existingStates.Name}.List.Current.{EntityName}.{AttrId}");
                    SetField(inner, AttrUserId, "GetUserId()");
                    // The right-hand names are the action's own input parameters, written as bare
                    // expression text.
                    SetField(inner, AttrSessionId, AttrSessionId);
                    SetField(inner, AttrVariableName, AttrVariableName);
                    SetField(inner, AttrVariableValue, AttrVariableValue);
                    SetField(inner, AttrTimestamp, "CurrDateTime()");
                }
            }

            // Splices give Start → GetSessionStates → CreateOrUpdateSessionState → original first
            // node. The two Y values place the fetch and the write on separate rows.
            EspaceUtils.CopyNodeCoordinates(firstNode, write);
            firstNode.ReplaceIncomingLinksWithNewNode(write);
            write.Y = 4050;
            write.ReplaceIncomingLinksWithNewNode(existingStates);
            EspaceUtils.CopyNodeCoordinates(startNode, existingStates, false);
            existingStates.Y = 2760;
            return action;
        }

        // Build GetSession{Name}(SessionId) returning Result of the variable's own type.
        private static void CreateVariableGetServerAction(ESpace newESpace, ModelFolder folder, SessionVariableClassification classification, AbstractType variableType)
        {
            // Function named GetSession plus the variable name. Its Result has the variable's own
            // type, and its only input is SessionId.
            UserAction getVariableAction = new UserAction(newESpace, TypedGetPrefix + classification.VariableName) { Folder = folder, IsFunction = true };
            getVariableAction.CreateStandardNodes();
            // Another name for the same action object; every later call here uses it.
            UserAction getVariableActionStart = getVariableAction;
            Start getVariableActionStartNode = (Start)getVariableActionStart.Nodes.OfType<Start>().First();
            AbstractNode firstNode = ((Start)getVariableActionStart.Nodes.OfType<Start>().First()).Links.Single().TargetNode;

            new GenericInputParameter(getVariableActionStart, AttrSessionId)
            {
                Type = BasicTypes.GetTextType(newESpace)
            };
            // The output is typed as the variable, so callers get a typed value and not text.
            GenericOutputParameter resultOutput = new GenericOutputParameter(getVariableActionStart, OutputResult) { Type = variableType };

            // The persisted row is either text or serialized JSON, depending on the variable shape.
            string fetchedValue = $"{GetActionName}(GetUserId(), {AttrSessionId}, \"{classification.VariableName}\")";

            // Route the persisted text through the matching cast or JSONDeserialize node.
            Assign assignResult = new Assign(getVariableActionStart) { Label = "SetResult" };
            string resultValueExpression;
            // Structured values go Start → JSONDeserialize → SetResult, and Result comes from
            // Data. Other values use a single SetResult node with a text conversion. Example: an
            // Integer Count gives TextToInteger(GetSessionValue(GetUserId(), SessionId, "Count")).
            if (classification.IsStructured)
            {
                JSONDeserialize deserialize = (JSONDeserialize)JSONDeserialize.Kind.Instance.CreateInstanceInParent(getVariableActionStart);
                deserialize.Type = variableType;
                AbstractExpression.SetExpression(deserialize, JSONDeserialize.JSONPropertyDescriptor, fetchedValue);
                resultValueExpression = deserialize.Name + ".Data";

                firstNode.ReplaceIncomingLinksWithNewNode(assignResult);
                assignResult.ReplaceIncomingLinksWithNewNode(deserialize);
                EspaceUtils.CopyNodeCoordinates(getVariableActionStartNode, deserialize);
                deserialize.Y = 2760;
                EspaceUtils.CopyNodeCoordinates(firstNode, assignResult);
            }
            else
            {
                resultValueExpression = ConvertTextToType(fetchedValue, variableType);

                firstNode.ReplaceIncomingLinksWithNewNode(assignResult);
                EspaceUtils.CopyNodeCoordinates(firstNode, assignResult);
            }

            Assignment assignment = new Assignment(assignResult);
            assignment.SetVariable(resultOutput.Name);
            assignment.SetValue(resultValueExpression);
        }

        /// <summary>
        /// Wraps text in the conversion function for the underlying kind; Decimal and Currency
        /// share TextToDecimal. A Boolean is true only when the text equals "True" exactly. Text
        /// and every kind not listed pass through unchanged.
        /// </summary>
        private static string ConvertTextToType(string textExpression, AbstractType variableType)
        {
            switch (variableType.UnderlyingType)
            {
                case TypeKind.Integer:
                    return "TextToInteger(" + textExpression + ")";
                case TypeKind.LongInteger:
                    return "TextToLongInteger(" + textExpression + ")";
                case TypeKind.Decimal:
                case TypeKind.Currency:
                    return "TextToDecimal(" + textExpression + ")";
                case TypeKind.Boolean:
                    return textExpression + " = \"True\"";
                case TypeKind.DateTime:
                    return "TextToDateTime(" + textExpression + ")";
                case TypeKind.Date:
                    return "TextToDate(" + textExpression + ")";
                case TypeKind.Time:
                    return "TextToTime(" + textExpression + ")";
                default:
                    return textExpression;
            }
        }

        // Build SetSession{Name}(Value) for the matching underlying value type.
        private static void CreateVariableSetServerAction(ESpace newESpace, ModelFolder folder, UserAction setSessionValue, SessionVariableClassification classification, AbstractType variableType)
        {
            // Procedure named SetSession plus the variable name, taking Value of the variable's
            // type and SessionId.
            UserAction action = new UserAction(newESpace, TypedSetPrefix + classification.VariableName) { Folder = folder };
            action.CreateStandardNodes();
            UserAction actionStart = action;
            Start actionStartNode = (Start)actionStart.Nodes.OfType<Start>().First();
            AbstractNode firstNode = ((Start)actionStart.Nodes.OfType<Start>().First()).Links.Single().TargetNode;

            new GenericInputParameter(actionStart, AttrVariableValue) { Type = variableType };
            new GenericInputParameter(actionStart, AttrSessionId) { Type = BasicTypes.GetTextType(newESpace) };

            // Serialize structured values before handing them to the shared string setter.
            JSONSerialize serialize = null;
            string valueExpr = AttrVariableValue;
            // Structured values are serialized first and the call passes the serializer's JSON
            // output. For Cart the call becomes SetSessionValue(SessionId, "Cart",
            // <serializer>.JSON).
            if (classification.IsStructured)
            {
                serialize = (JSONSerialize)JSONSerialize.Kind.Instance.CreateInstanceInParent(actionStart);
                AbstractExpression.SetExpression(serialize, JSONSerialize.RecordPropertyDescriptor, AttrVariableValue);
                valueExpr = serialize.Name + ".JSON";
            }

            ExecuteAction call = new ExecuteAction(actionStart, SetActionName) { Action = setSessionValue };
            SetArgument(call, AttrSessionId, AttrSessionId);
            // The variable name is written as a quoted string literal, so it must match the name
            // the typed getter uses when it reads.
            SetArgument(call, AttrVariableName, "\"" + classification.VariableName + "\"");
            SetArgument(call, AttrVariableValue, valueExpr);

            // With serialization the flow is Start → JSONSerialize → SetSessionValue → original
            // first node. Without it, only the call is inserted.
            if (serialize != null)
            {
                firstNode.ReplaceIncomingLinksWithNewNode(call);
                call.ReplaceIncomingLinksWithNewNode(serialize);
                EspaceUtils.CopyNodeCoordinates(actionStartNode, serialize);
                serialize.Y = 2760;
                EspaceUtils.CopyNodeCoordinates(firstNode, call);
            }
            else
            {
                firstNode.ReplaceIncomingLinksWithNewNode(call);
                EspaceUtils.CopyNodeCoordinates(firstNode, call);
            }
        }

        // The record literal nests the entity record one level deeper; return the inner record that owns the SessionState fields.
        private static RecordLiteralExpression CreateInnerRecord(RecordLiteralExpression outerRecord)
        {
            // Returns null when the outer record has no fields. Otherwise the inner record literal
            // is reused or created, then refreshed before SetField searches its Fields by
            // attribute name.
            RecordLiteralField outerField = outerRecord.Fields.FirstOrDefault();
            if (outerField == null)
                return null;
            RecordLiteralExpression inner = outerField.Value as RecordLiteralExpression ?? new RecordLiteralExpression(outerField, RecordLiteralField.ValuePropertyDescriptor);
            inner.UpdateExpressionType(true);
            return inner;
        }

        private static void SetField(RecordLiteralExpression record, string attributeName, string valueExpr)
        {
            // Finds the field by exact ordinal attribute name. When no field matches, nothing is
            // set and no error is raised.
            record.Fields.FirstOrDefault(f => string.Equals(f.AttributeName, attributeName, StringComparison.Ordinal))?.SetValue(valueExpr);
        }

        // Copy selected values between Client.* variables and the screen's ClientSession local.
        private static void CreateSessionDataInClientActions(ESpace newESpace, IReadOnlyDictionary<BridaNia.ObjectKeys.ObjectKey, SessionVariableClassification> classifications)
        {
            // Names of ClientSerialized variables. For these, the client actions use JSON nodes
            // instead of plain assignments.
            HashSet<string> structureNames = new HashSet<string>(
                classifications.Values
                    .Where(c => c.Disposition == SessionVariableDisposition.ClientSerialized)
                    .Select(c => c.VariableName),
                StringComparer.Ordinal);

            // Stops early when no variable stays on the client, so screens get no GetSessionData
            // or SetSessionData actions.
            if (!classifications.Values.Any(c => c.Disposition == SessionVariableDisposition.ClientParameter || c.Disposition == SessionVariableDisposition.ClientSerialized))
                return;

            // Generate page-local GetSessionData/SetSessionData client actions from the Client.* values.
            foreach (ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode container in newESpace.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode>().ToArray())
            {
                AnonymousStructure clientSessionStructure = container.LocalVariables
                    .FirstOrDefault(v => v.Name == ClientSessionLocalName)?.Type as AnonymousStructure;
                if (clientSessionStructure == null)
                    continue;

                // One Get/Set pair per container, both built from the attributes of that
                // container's ClientSession structure.
                ClientScreenActionFlow getSessionData = CreateSessionClientAction(container, GetSessionDataActionName, clientSessionStructure, structureNames, true);
                ClientScreenActionFlow setSessionData = CreateSessionClientAction(container, SetSessionDataActionName, clientSessionStructure, structureNames, false);

                // Insert into Preparation and every flow that references ClientSession.*.
                ClientScreenActionFlow container_preparation = container.ClientActions.FirstOrDefault(a => a.Name == "Preparation")
                    ?? ReactiveEspaceWebNodeMethodsProcessor.CreatePreparationForReactiveScreen(container);

                InsertSessionDataActions(container_preparation, getSessionData, setSessionData);

                foreach (ClientScreenActionFlow actionFlow in container.ClientActions.ToArray())
                {
                    // Skips the generated pair and Preparation, so GetSessionData is never called
                    // from inside itself and Preparation does not get a second copy.
                    if (actionFlow == getSessionData || actionFlow == setSessionData || actionFlow == container_preparation)
                        continue;
                    if (FlowReferencesSessionData(actionFlow))
                        InsertSessionDataActions(actionFlow, getSessionData, setSessionData);
                }
            }
        }

        // GetSessionData copies Client.* into ClientSession.*; SetSessionData copies ClientSession.* back into Client.*.
        private static ClientScreenActionFlow CreateSessionClientAction(
            ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode container,
            string actionName,
            AnonymousStructure structure,
            HashSet<string> structureNames,
            bool populate)
        {
            // Builds one flow, attribute by attribute. populate=true copies Client.* into
            // ClientSession.*, and false copies the other way. Each step goes before the single
            // End, so steps run in attribute order. A structured attribute Cart in the Get action
            // becomes JSONDeserialize(Client.Cart) and then ClientSession.Cart = Data.
            ClientScreenActionFlow flow = new ClientScreenActionFlow(container, actionName);
            flow.CreateStandardNodes();

            foreach (AnonymousStructureAttribute structureAttribute in structure.Attributes.ToArray())
            {
                bool isStructured = structureNames.Contains(structureAttribute.Name);
                if (populate)
                {
                    if (isStructured)
                        AppendClientDeserialize(flow, structureAttribute.Name, structureAttribute.Type);
                    else
                        AppendAssignBeforeEnd(flow, "ClientSession." + structureAttribute.Name, "Client." + structureAttribute.Name);
                }
                else
                {
                    if (isStructured)
                        AppendClientSerialize(flow, structureAttribute.Name);
                    else
                        AppendAssignBeforeEnd(flow, "Client." + structureAttribute.Name, "ClientSession." + structureAttribute.Name);
                }
            }

            return flow;
        }

        private static void InsertSessionDataActions(AbstractFlow flow, ClientScreenActionFlow getAction, ClientScreenActionFlow setAction)
        {
            // Checked before any node is inserted. GetSessionData is always added after Start;
            // SetSessionData is added only when the flow writes ClientSession.
            bool writesSessionData = FlowWritesSessionData(flow);

            // Expects one Start with one outgoing link, and throws otherwise.
            Start start = flow.Nodes.OfType<Start>().Single();
            AbstractNode oldFirstNode = start.Links.Single().TargetNode;
            ExecuteClientAction getNode = new ExecuteClientAction(flow, GetSessionDataActionName) { Action = getAction };
            oldFirstNode.ReplaceIncomingLinksWithNewNode(getNode);
            EspaceUtils.CopyNodeCoordinates(start, getNode, true);

            if (!writesSessionData)
                return;

            // Preserve abnormal exit paths; only normal completion End nodes receive SetSessionData.
            foreach (End normalEnd in GetNormalExitEndNodes(flow))
            {
                ExecuteClientAction setNode = new ExecuteClientAction(flow, SetSessionDataActionName) { Action = setAction };
                normalEnd.ReplaceIncomingLinksWithNewNode(setNode);
                EspaceUtils.CopyNodeCoordinates(normalEnd, setNode, true);
            }
        }

        /// <summary>
        /// True when any gathered expression mentions ClientSession as a whole name; ClientSessionX
        /// does not count.
        /// </summary>
        private static bool FlowReferencesSessionData(AbstractFlow flow)
        {
            return GetFlowExpressions(flow)
                .Any(e => e?.GetText() is string text && ContainsScopedReference(text, ClientSessionLocalName));
        }

        /// <summary>
        /// Only these kinds of expression are scanned: assignment targets and values, argument
        /// values, If conditions, filter conditions and sort attributes. Entries may be null, and
        /// every caller checks for that.
        /// </summary>
        private static IEnumerable<AbstractExpression> GetFlowExpressions(AbstractFlow flow)
        {
            Assignment[] assignments = flow.GetAllChildrenOfType<Assignment>().ToArray();
            return assignments.Select(a => a.Variable)
                .Concat(assignments.Select(a => a.Value))
                .Concat(flow.GetAllChildrenOfType<Argument>().Select(a => a.Value))
                .Concat(flow.GetAllChildrenOfType<If>().Select(n => n.Condition))
                .Concat(flow.GetAllChildrenOfType<Filter>().Select(n => n.Condition))
                .Concat(flow.GetAllChildrenOfType<AttributeSort>().Select(n => n.OriginalAttribute));
        }

        // Treat all collection mutations as client-state writes so identical results still propagate.
        private static bool FlowWritesSessionData(AbstractFlow flow)
        {
            // Any assignment whose target text names ClientSession counts as a write. Calls to
            // list actions count too, but only for ExecuteClientAction nodes directly in
            // flow.Nodes whose List argument names ClientSession.
            if (flow.GetAllChildrenOfType<Assignment>().Any(a => a.Variable?.GetText() is string text && ContainsScopedReference(text, ClientSessionLocalName)))
                return true;
            return flow.Nodes.OfType<ExecuteClientAction>()
                .Where(IsListMutator)
                .Any(executeAction =>
                    executeAction.Arguments.OfType<Argument>().FirstOrDefault(a => a.Parameter?.Name == ListParamName)?.Value?.GetText() is string text
                    && ContainsScopedReference(text, ClientSessionLocalName));
        }

        // Insert an assignment before the flow's single End node; generated GetSessionData/SetSessionData flows each have one.
        private static void AppendAssignBeforeEnd(AbstractFlow flow, string target, string value)
        {
            // Single() throws unless the flow has exactly one End. Each call inserts just before
            // End, so appending A and then B gives Start → A → B → End.
            End end = flow.Nodes.OfType<End>().Single();
            Assign assign = new Assign(flow);
            new Assignment(assign, target, value);
            end.ReplaceIncomingLinksWithNewNode(assign);
            EspaceUtils.CopyNodeCoordinates(end, assign, true);
        }

        // Persist one generated anonymous record as its JSON text representation.
        private static void AppendClientSerialize(ClientScreenActionFlow setSessionData, string variableName)
        {
            // Builds … → JSONSerialize(ClientSession.X) → Client.X = JSON → End. The assignment is
            // spliced first, and the serializer then goes in front of it.
            End end = setSessionData.Nodes.OfType<End>().Single();
            JSONSerialize serialize = (JSONSerialize)JSONSerialize.Kind.Instance.CreateInstanceInParent(setSessionData);
            AbstractExpression.SetExpression(serialize, JSONSerialize.RecordPropertyDescriptor, "ClientSession." + variableName);

            Assign assign = new Assign(setSessionData);
            new Assignment(assign, "Client." + variableName, serialize.Name + ".JSON");
            end.ReplaceIncomingLinksWithNewNode(assign);
            assign.ReplaceIncomingLinksWithNewNode(serialize);
            EspaceUtils.CopyNodeCoordinates(end, serialize, true);
            EspaceUtils.CopyNodeCoordinates(serialize, assign, true);
        }

        // Rehydrate one persisted anonymous record from its JSON text representation.
        private static void AppendClientDeserialize(ClientScreenActionFlow getSessionData, string variableName, AbstractType variableType)
        {
            // Mirror of AppendClientSerialize: … → JSONDeserialize(Client.X) → ClientSession.X =
            // Data → End. The deserializer gets the attribute's type.
            End end = getSessionData.Nodes.OfType<End>().Single();
            JSONDeserialize deserialize = (JSONDeserialize)JSONDeserialize.Kind.Instance.CreateInstanceInParent(getSessionData);
            deserialize.Type = variableType;
            AbstractExpression.SetExpression(deserialize, JSONDeserialize.JSONPropertyDescriptor, "Client." + variableName);

            Assign assign = new Assign(getSessionData);
            new Assignment(assign, "ClientSession." + variableName, deserialize.Name + ".Data");
            end.ReplaceIncomingLinksWithNewNode(assign);
            assign.ReplaceIncomingLinksWithNewNode(deserialize);
            EspaceUtils.CopyNodeCoordinates(end, deserialize, true);
            EspaceUtils.CopyNodeCoordinates(deserialize, assign, true);
        }

        // Repoint direct Session.* server reads to generated ServerSession locals and persist assignments.
        private static HashSet<UserAction> CreateSessionDataServerActions(
            ESpace newESpace,
            IReadOnlyDictionary<BridaNia.ObjectKeys.ObjectKey, SessionVariableClassification> classifications)
        {
            // Collects the server actions given a SessionId input, and returns an empty set when
            // no variable is DB-backed.
            HashSet<UserAction> actionsUsingSessionId = new HashSet<UserAction>();
            SessionVariableClassification[] dbBacked = classifications.Values
                .Where(c => c.Disposition == SessionVariableDisposition.ServerDbBacked)
                .ToArray();
            if (dbBacked.Length == 0)
                return actionsUsingSessionId;

            // Copies the action list before iterating, and skips the generated wrappers in
            // FolderName.
            foreach (UserAction actionFlow in newESpace.UserActions.ToArray())
            {
                if (actionFlow.Folder?.Name == FolderName)
                    continue;

                List<(UserAction Get, UserAction Set, AbstractType VariableType, string VariableName, AbstractExpression[] Usages, AbstractNode[] WriteNodes)> bindings = new List<(UserAction Get, UserAction Set, AbstractType VariableType, string VariableName, AbstractExpression[] Usages, AbstractNode[] WriteNodes)>();
                foreach (SessionVariableClassification classification in dbBacked)
                {
                    UserAction getAction = newESpace.UserActions.FirstOrDefault(a => a.Name == TypedGetPrefix + classification.VariableName);
                    UserAction setAction = newESpace.UserActions.FirstOrDefault(a => a.Name == TypedSetPrefix + classification.VariableName);
                    // The variable type is read from the typed getter's first output, which is the
                    // Result created by CreateVariableGetServerAction.
                    AbstractType variableType = ((GenericOutputParameter)getAction?.OutputParameters.FirstOrDefault())?.Type;
                    if (getAction == null || setAction == null || variableType == null)
                        continue;

                    // Looks for Session.X or Client.X. Writes are found here too, because
                    // assignment targets and argument values are scanned.
                    AbstractExpression[] usages = GetActionVariableUsages(actionFlow, classification.VariableName);
                    if (usages.Length == 0)
                        continue;

                    // Write nodes are collected while expression texts still say Session.X or
                    // Client.X. Once repointed to ServerSession.X, WritesVariable would no longer
                    // find them.
                    AbstractNode[] writeNodes = GetWriteNodes(actionFlow, classification.VariableName);
                    bindings.Add((getAction, setAction, variableType, classification.VariableName, usages, writeNodes));
                }
                if (bindings.Count == 0)
                    continue;

                // Both the ServerSession local and the SessionId input are added once per action,
                // however many variables it uses.
                LocalVariable sessionLocal = CreateServerActionSessionData(actionFlow);
                EnsureSessionIdInputParameter(actionFlow);
                actionsUsingSessionId.Add(actionFlow);
                // Uses reference equality to map each write node to the last Set call inserted
                // after it. When one node writes several variables, the Set calls chain after it
                // one after another.
                Dictionary<AbstractNode, AbstractNode> lastSetByWriteNode = new Dictionary<AbstractNode, AbstractNode>(ReferenceEqualityComparer.Instance);

                // Every fetch is inserted right after Start, so going backwards leaves the first
                // binding nearest Start. With bindings A and B the flow is Start → GetSessionA →
                // assign → GetSessionB → assign → original. column keeps the original index for
                // layout.
                for (int column = bindings.Count - 1; column >= 0; column--)
                {
                    (UserAction getAction, UserAction setAction, AbstractType variableType, string variableName, AbstractExpression[] usages, AbstractNode[] writeNodes) = bindings[column];
                    AddSessionVarAttribute(sessionLocal, variableName, variableType);
                    AddGetSessionDataAction(actionFlow, getAction, variableName, column);
                    string resultReference = ServerSessionLocalName + "." + variableName;
                    foreach (AbstractExpression expression in usages)
                        RepointExpressionText(expression, variableName, resultReference);
                    foreach (AbstractNode writeNode in writeNodes)
                        AddSetSessionDataAction(actionFlow, setAction, variableName, writeNode, lastSetByWriteNode);
                }
            }

            return actionsUsingSessionId;
        }

        private static AbstractNode[] GetWriteNodes(AbstractStandaloneActionFlow actionFlow, string variableName)
        {
            // Only nodes directly in actionFlow.Nodes are checked. An Assign counts if any of its
            // assignment targets writes the variable. A list-action call counts if its List
            // argument does.
            List<AbstractNode> nodes = new List<AbstractNode>();
            foreach (Assign assign in actionFlow.Nodes.OfType<Assign>())
            {
                if (assign.GetAllChildrenOfType<Assignment>().Any(a =>
                        a.Variable?.GetText() is string text
                        && WritesVariable(text, variableName)))
                {
                    nodes.Add(assign);
                }
            }
            foreach (ExecuteAction executeAction in
                actionFlow.Nodes.OfType<ExecuteAction>().Where(IsListMutator))
            {
                if (executeAction.Arguments.OfType<Argument>().FirstOrDefault(
                        a => a.Parameter?.Name == ListParamName)?.Value?.GetText() is string text
                    && WritesVariable(text, variableName))
                {
                    nodes.Add(executeAction);
                }
            }
            return nodes.ToArray();
        }

        // Detect writes to the variable itself or to one of its fields or elements.
        private static bool WritesVariable(string text, string variableName)
        {
            // Matches the exact reference, a field path such as Session.Cart.Total, or an index
            // such as Client.Cart[0]. Session.CartCount is not a write to Cart.
            foreach (string prefix in new[] { "Session", "Client" })
            {
                string reference = prefix + "." + variableName;
                if (text == reference ||
                    text.StartsWith(reference + ".", StringComparison.Ordinal) ||
                    text.StartsWith(reference + "[", StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        private static void AddSetSessionDataAction(
            AbstractFlow flow,
            UserAction setAction,
            string variableName,
            AbstractNode writeNode,
            Dictionary<AbstractNode, AbstractNode> lastSetByWriteNode)
        {
            // The call passes the ServerSession field and the action's own SessionId.
            ExecuteAction save = new ExecuteAction(flow, setAction.Name) { Action = setAction };
            SetArgument(save, AttrVariableValue, ServerSessionLocalName + "." + variableName);
            SetArgument(save, AttrSessionId, AttrSessionId);

            // The first Set for a node goes right after it; later ones go after the previous Set.
            // If W writes A and B, the reverse loop gives W → SetSessionB → SetSessionA →
            // continuation.
            AbstractNode anchor = lastSetByWriteNode.TryGetValue(writeNode, out AbstractNode previousSetAction)
                ? previousSetAction
                : writeNode;
            InsertAfter(anchor, save);
            EspaceUtils.CopyNodeCoordinates(anchor, save, true);
            lastSetByWriteNode[writeNode] = save;
        }

        // Preserve a linked continuation without replacing the predecessor's link collection while it is iterated.
        private static void InsertAfter(AbstractNode anchor, AbstractNode newNode)
        {
            // Only the first outgoing link is redirected: its target becomes the new node, and the
            // new node links on to the old target. A node with no outgoing link is simply linked
            // to the new node.
            AbstractLink outgoing = anchor.Links.FirstOrDefault();
            if (outgoing != null)
            {
                AbstractNode continuation = outgoing.TargetNode;
                outgoing.TargetNode = newNode;
                newNode.LinkTo(continuation);
                return;
            }
            anchor.LinkTo(newNode);
        }

        private static AbstractExpression[] GetActionVariableUsages(AbstractStandaloneActionFlow actionFlow, string variableName)
        {
            // Whole-name matching: Session.Cart matches in "Session.Cart.Total" but not in
            // "Session.CartCount".
            string sessionReference = "Session." + variableName;
            string clientReference = "Client." + variableName;
            return GetFlowExpressions(actionFlow)
                .Where(expression => expression?.GetText() is string text &&
                    (ContainsScopedReference(text, sessionReference) || ContainsScopedReference(text, clientReference)))
                .ToArray();
        }

        private static LocalVariable CreateServerActionSessionData(AbstractStandaloneActionFlow actionFlow)
        {
            // Reuse the generated anonymous structure when several reads in one action need ServerSession.
            LocalVariable local = actionFlow.LocalVariables.FirstOrDefault(v => v.Name == ServerSessionLocalName);
            // An existing ServerSession local is returned unchanged. Otherwise the new local's
            // type is an empty anonymous structure, and fields are added per variable.
            if (local != null)
                return local;
            LocalVariable created = new LocalVariable(actionFlow, ServerSessionLocalName);
            created.Type = new AnonymousStructure(actionFlow.OwnerESpace);
            return created;
        }

        private static bool AddSessionVarAttribute(LocalVariable sessionLocal, string variableName, AbstractType variableType)
        {
            // Returns false when the local is not an anonymous structure or already has a field
            // with this name. Otherwise it adds a field of the variable's type.
            if (!(sessionLocal.Type is AnonymousStructure structure))
                return false;
            if (structure.Attributes.Any(a => a.Name == variableName))
                return false;
            AnonymousStructureAttribute attribute = new AnonymousStructureAttribute(structure, variableName) { Type = variableType };
            structure.Attributes.Add(attribute);
            return true;
        }

        // Load one variable into its ServerSession field at the start of the action.
        private static void AddGetSessionDataAction(AbstractStandaloneActionFlow actionFlow, UserAction getAction, string variableName, int column)
        {
            // Inserts Start → GetSession<Name>(SessionId) → ServerSession.<Name> = Result →
            // previous first node. Calling it again places the new pair nearer Start.
            AbstractNode start = actionFlow.Nodes.OfType<Start>().First();
            AbstractNode oldFirstNode = start.Links.Single().TargetNode;
            ExecuteAction executeGetSessionData = new ExecuteAction(actionFlow, getAction.Name) { Action = getAction };
            SetArgument(executeGetSessionData, AttrSessionId, AttrSessionId);

            Assign assignServerSession = new Assign(actionFlow);
            new Assignment(assignServerSession, ServerSessionLocalName + "." + variableName, executeGetSessionData.Name + ".Result");
            oldFirstNode.ReplaceIncomingLinksWithNewNode(assignServerSession);
            assignServerSession.ReplaceIncomingLinksWithNewNode(executeGetSessionData);
            EspaceUtils.CopyNodeCoordinates(start, executeGetSessionData, true);
            // The fetch is shifted right by its column, and the assignment then copies its
            // position.
            ShiftNodeColumn(executeGetSessionData, column);
            EspaceUtils.CopyNodeCoordinates(executeGetSessionData, assignServerSession, true);
        }

        // Shift each generated fetch into its own column so the nodes don't overlap.
        private static void ShiftNodeColumn(AbstractNode node, int column)
        {
            // Column 0 and below stay in place. Column 1 moves X by 1 × 2 × 2000 = 4000. X is read
            // and written through named property access.
            if (column <= 0)
                return;
            int currentX = (int)node.GetPropertyByName("X").GetValue(node);
            node.SetPropertyValue("X", currentX + column * 2 * ActionFetchColumnWidth);
        }

        // Replace original read-expression text; SetExpression recompiles the owning expression property.
        private static void RepointExpressionText(AbstractExpression expression, string variableName, string resultReference)
        {
            // Both scopes are rewritten to the same ServerSession reference. The new text is set
            // again on the parent's property, which recompiles the expression.
            string text = expression.GetText();
            string updated = ReplaceScopedReference(text, "Client." + variableName, resultReference);
            updated = ReplaceScopedReference(updated, "Session." + variableName, resultReference);
            AbstractExpression.SetExpression(expression.GetParent(), expression.AssociatedProperty, updated);
        }

        private static string ReplaceScopedReference(string text, string reference, string replacement)
        {
            // copyIndex marks the text already copied, and searchIndex marks where the next search
            // starts. With reference "Session.A", the text "Session.A + Session.AB" becomes "R +
            // Session.AB", where R is the replacement, because the second match is followed by
            // 'B'.
            StringBuilder builder = new StringBuilder();
            int searchIndex = 0;
            int copyIndex = 0;
            while ((searchIndex = text.IndexOf(reference, searchIndex, StringComparison.Ordinal)) >= 0)
            {
                int endIndex = searchIndex + reference.Length;
                // Replaces only when the match ends the text or is followed by a character that
                // cannot continue a name.
                if (endIndex >= text.Length || !IsReferenceIdentifierChar(text[endIndex]))
                {
                    builder.Append(text, copyIndex, searchIndex - copyIndex).Append(replacement);
                    copyIndex = endIndex;
                }
                // Moves past this match whether or not it was replaced, so the search always
                // advances.
                searchIndex = endIndex;
            }
            builder.Append(text, copyIndex, text.Length - copyIndex);
            return builder.ToString();
        }

        private static bool IsListMutator(AbstractExecuteAction executeAction)
        {
            // Only calls whose Action is a reference action with one of the listed names count;
            // all others return false.
            return executeAction.Action is AbstractReferenceAction action && ListMutatorNames.Contains(action.Name);
        }

        // Ensure DB-backed server actions receive the calling user's SessionId from the reactive screen.
        private static void WireSessionId(ESpace newESpace, HashSet<UserAction> actionsUsingSessionId)
        {
            // Nothing is generated when no server action received a SessionId input. The client
            // variable is made first because the fallback argument text names it.
            if (actionsUsingSessionId.Count == 0)
                return;
            ClientVariable clientVariable = EnsureSessionIdClientVariable(newESpace);
            ThreadSessionIdToCallers(actionsUsingSessionId);
            InitializeSessionIdOnApplicationReady(newESpace, clientVariable);
        }

        private static ClientVariable EnsureSessionIdClientVariable(ESpace newESpace)
        {
            // Reused by name whatever its current type; a new one is created as Text.
            ClientVariable existing = newESpace.ClientVariables.FirstOrDefault(cv => cv.Name == SessionIdClientVariableName);
            if (existing != null)
                return existing;
            return new ClientVariable(newESpace, SessionIdClientVariableName) { Type = BasicTypes.GetTextType(newESpace) };
        }

        private static void EnsureSessionIdInputParameter(UserAction action)
        {
            // Checks by name, so repeated calls add at most one SessionId input.
            if (action.InputParameters.Any(p => p.Name == AttrSessionId))
                return;
            new GenericInputParameter(action, AttrSessionId) { Type = BasicTypes.GetTextType(action.OwnerESpace) };
        }

        // Propagate SessionId through every nested caller of a DB-backed Session-Variable action.
        private static void ThreadSessionIdToCallers(HashSet<UserAction> actionsUsingSessionId)
        {
            // Breadth-first walk up the call graph from the seeded actions. visited keeps each
            // caller from being queued twice. If a screen calls A, and A calls B, which reads a
            // DB-backed variable, then A's call passes SessionId = SessionId and the screen's call
            // passes Client.SessionId.
            Queue<UserAction> queue = new Queue<UserAction>(actionsUsingSessionId);
            HashSet<UserAction> visited = new HashSet<UserAction>(actionsUsingSessionId);
            while (queue.Count > 0)
            {
                foreach (AbstractExecuteAction callNode in FindActionCallNodes(queue.Dequeue()))
                {
                    // Brings the call's arguments in line with the target's inputs, so an Argument
                    // for the newly added SessionId exists before SetArgument, which quietly
                    // ignores missing arguments.
                    ArgumentUtils.SynchronizeArguments<IInputParameter>(callNode);
                    if (callNode.OwnerCompilationUnit is UserAction caller)
                    {
                        EnsureSessionIdInputParameter(caller);
                        SetArgument(callNode, AttrSessionId, AttrSessionId);
                        if (visited.Add(caller))
                            queue.Enqueue(caller);
                    }
                    else
                    {
                        // Callers that are not server actions, such as screen or client flows,
                        // pass the client-held id.
                        SetArgument(callNode, AttrSessionId, "Client." + SessionIdClientVariableName);
                    }
                }
            }
        }

        private static AbstractExecuteAction[] FindActionCallNodes(UserAction action)
        {
            // Returns only nodes that actually call this action, taken from its Referers.
            return action.Referers.OfType<AbstractExecuteAction>().Where(n => n.Action == action).ToArray();
        }

        // Populate the generated unique Session Id on application load before any server action can execute.
        private static void InitializeSessionIdOnApplicationReady(ESpace newESpace, ClientVariable clientVariable)
        {
            // Uses the existing OnApplicationReady system action, or creates one with standard
            // nodes.
            OnApplicationReady onApplicationReady = newESpace.SystemClientActions.OfType<OnApplicationReady>().FirstOrDefault();
            if (onApplicationReady == null)
            {
                onApplicationReady = new OnApplicationReady(newESpace);
                newESpace.SystemClientActions.Add(onApplicationReady);
                onApplicationReady.CreateStandardNodes();
            }

            // A JavaScript node generates the Session Id.
            JavascriptNode getSessionId = new JavascriptNode(onApplicationReady, "GenerateSessionId");
            JSOutputParameter outputGuid = new JSOutputParameter(getSessionId, SessionIdGuidOutputName)
            {
                Type = BasicTypes.GetTextType(newESpace)
            };
            getSessionId.SetJavascriptSource(SessionIdGuidJavaScript);

            Assign assignSessionId = new Assign(onApplicationReady);
            new Assignment(assignSessionId, "Client." + clientVariable.Name, getSessionId.Name + "." + outputGuid.Name);

            If ifNoSessionExists = new If(onApplicationReady);
            // Generation runs only when Client.SessionId is the empty string, so an id that is
            // already stored is kept.
            ifNoSessionExists.SetCondition("Client." + clientVariable.Name + " = \"\"");
            FlowArrange.PlaceNodeInLink(onApplicationReady.Nodes.OfType<Start>().Single().Links.Single(), ifNoSessionExists, false);

            // PlaceNodeInLink leaves the If with one link, to the original next node, and it is
            // captured before the generation branch is added. That branch ends by linking back to
            // the captured node.
            AbstractNode originalFirstNode = ifNoSessionExists.Links.Single().TargetNode;
            ifNoSessionExists.LinkTo(getSessionId);
            getSessionId.LinkTo(assignSessionId);
            assignSessionId.LinkTo(originalFirstNode);

            EspaceUtils.CopyNodeCoordinates(ifNoSessionExists, getSessionId, true);
            EspaceUtils.CopyNodeCoordinates(getSessionId, assignSessionId, true);
        }

        private static void SetArgument(AbstractExecuteAction executeAction, string parameterName, string valueExpr)
        {
            // Matches the parameter name ordinally. A call with no matching argument is left
            // unchanged without error.
            executeAction.Arguments.OfType<Argument>()
                .FirstOrDefault(a => string.Equals(a.Parameter?.Name, parameterName, StringComparison.Ordinal))
                ?.SetValue(valueExpr);
        }

        private static bool ContainsScopedReference(string text, string reference)
        {
            // Same boundary rule as ReplaceScopedReference. The end of the text also counts as a
            // boundary, so "ClientSession" alone matches.
            int searchIndex = 0;
            while ((searchIndex = text.IndexOf(reference, searchIndex, StringComparison.Ordinal)) >= 0)
            {
                int endIndex = searchIndex + reference.Length;
                if (endIndex >= text.Length || !IsReferenceIdentifierChar(text[endIndex]))
                    return true;
                searchIndex = endIndex;
            }
            return false;
        }

        private static bool IsReferenceIdentifierChar(char value)
        {
            // Letters, digits and underscore continue a name. '.', '[', spaces and operators end
            // it.
            return char.IsLetterOrDigit(value) || value == '_';
        }

        private static IEnumerable<End> GetNormalExitEndNodes(AbstractFlow flow)
        {
            // Without a Start node, every End is treated as a normal exit.
            Start start = flow.Nodes.OfType<Start>().FirstOrDefault();
            if (start == null)
                return flow.Nodes.OfType<End>().ToArray();

            // Breadth-first search along links from Start. End nodes found are collected and not
            // followed further. Ends not reachable from Start are left out, so they get no
            // SetSessionData.
            HashSet<AbstractNode> visited = new HashSet<AbstractNode> { start };
            Queue<AbstractNode> queue = new Queue<AbstractNode>();
            queue.Enqueue(start);

            List<End> normalEndNodes = new List<End>();
            while (queue.Count > 0)
            {
                AbstractNode node = queue.Dequeue();
                if (node is End normalEnd)
                {
                    normalEndNodes.Add(normalEnd);
                    continue;
                }
                foreach (AbstractLink link in node.Links)
                {
                    AbstractNode target = link.TargetNode;
                    if (target != null && visited.Add(target))
                        queue.Enqueue(target);
                }
            }

            return normalEndNodes;
        }
    }
}
