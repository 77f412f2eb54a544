/*
 * Runs a query or data set against a server tenant and turns the server's reply into a QueryResult
 * plus a presenter message. Execute first checks the query's verify errors, whether a server
 * operation is running and whether the user is logged in. TryPreConditions then checks parameter
 * test values and serializes the query, optionally after changing it through modifyQuery inside a
 * command that is rolled back. The local RunQueryOnServer picks a tenant, optionally checks the
 * published manifest and data model, and calls RunTestQuery, which maps the server status to a
 * message. The remaining helpers translate tenant and publication errors, write serialized query
 * bytes to a file, and rewrite query text with resource strings and ConcurrencyMessageRegex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.EditData;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.CompoundKeys;

namespace ServiceStudio.Presenter.Commands
{
    public static class TestQuery
    {
        private const string CONCURRENCY_MESSAGES_PATTERN = @"(?=(?:[^']*'[^']*')*[^']*$)";
        /// <summary>
        /// Matches a whitespace character, one of the listed words or a '.', ')' or '(' character,
        /// another whitespace character, then digits. The lookahead requires an even number of
        /// single quotes in the rest of the text, so matches inside a quoted literal are skipped: "
        /// at 5" matches in "wait at 5" but not in "x ' at 5'", where one quote follows.
        /// </summary>
        private static Regex ConcurrencyMessageRegex = new Regex(@"(?:(\s(let|be|block|of|by|at|\.|\)|\()\s)[0-9]+)(?=(?:[^']*'[^']*')*[^']*$)");

        /// <summary>
        /// Only three tenant-related ids are translated; any other message, and null, is returned
        /// unchanged. A missing eSpace is reported as the OneCPRequired publication error, so
        /// dataSet is used only to word the preview-data form of that message.
        /// </summary>
        public static MessageDefinition ToTestQueryMessage(IAggregatorPresenter aggregator, MessageDefinition message, bool forPreviewData = false, AbstractDataSet dataSet = null)
        {
            if (message != null)
            {
                var errorMessageId = PresenterMessageId.Parse(message.Id);
                if (errorMessageId == PresenterMessageId.TestTenant_NoEspace)
                    return GenerateNotPublishedError(aggregator, PackageManifest.StatusCode.OneCPRequired, forPreviewData, "", dataSet);
                if (errorMessageId == PresenterMessageId.TestTenant_NoTenants)
                {
                    if (forPreviewData)
                        return MessageDefinition.GetMessage(PresenterMessageId.PreviewData_NoTenants);
                    else
                        return MessageDefinition.GetMessage(PresenterMessageId.TestQuery_NoTenants);
                }
                if (errorMessageId == PresenterMessageId.TestTenant_UProviderPublishRequired)
                {
                    if (forPreviewData)
                        return MessageDefinition.GetMessage(PresenterMessageId.PreviewData_UProviderPublishRequired);
                    else
                        return MessageDefinition.GetMessage(PresenterMessageId.TestQuery_UProviderPublishRequired, aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName);
                }
            }
            return message;
        }

        internal static string GetEntityDataModeMessage(IAggregatorPresenter aggregator, AbstractDataSet dataSet)
        {
            // The returned text is an argument of the preview-data publish-required message, so
            // the wording depends on whether the data set's entity is in edit data mode.
            if (DataSetEditDataUtils.IsEntityOnEditDataMode(aggregator, dataSet))
                return StringResources.LookupString(276826);
            else
                return StringResources.LookupString(276804);
        }

        private static int GetTestMaxRecords(IQueryInstanceProvider query)
        {
            // A missing or non-positive per-query limit falls back to the user setting:
            // TestMaxRecords 0 or -1 uses the setting, 50 uses 50.
            if (query.TestMaxRecords == null || query.TestMaxRecords.Value <= 0)
                return Settings.Instance.TestQueryReturnedRowsLimit;
            else
                return query.TestMaxRecords.Value;
        }

        /// <param name="tenantId">The tenant against which to run the test query. Specify null or zero to select the test tenant automatically.</param>
        /// <param name="maxRecords">Number of records to return in a select query. Specify null to use the query's own limit or the default system value.</param>
        public static QueryResult Execute<T>(IAggregatorPresenter aggregator, T query, int? tenantId, int? maxRecords, out MessageDefinition resultMessage, out string advancedSQL)
            where T : IQueryInstanceProvider
        {
            // Convenience overload: checks the publication preconditions, shows the slow-operation
            // dialog and leaves the query unmodified.
            return Execute(aggregator, query, tenantId, maxRecords, true, true, null, out resultMessage, out advancedSQL);
        }

        public static bool IsValidForTestQuery(AbstractQuery query)
        {
            MessageDefinition errorMessage;
            return IsValidForTestQuery(query, out errorMessage);
        }

        public static bool IsValidForTestQuery(AbstractQuery query, out MessageDefinition errorMessage)
        {
            // A valid query is accepted without looking at messages. For an invalid one, only the
            // first relevant verify error is returned, and if every error is filtered out by
            // IsRelevantForTestQuery the query still counts as valid.
            if (!query.IsValid)
            {
                foreach (VerifyMessage vMsg in query.GetVerifyErrors())
                {
                    if (!IsRelevantForTestQuery(query, vMsg))
                        continue;
                    errorMessage = vMsg.MessageDefinition;
                    return false;
                }
            }
            errorMessage = null;
            return true;
        }

        public static bool IsRelevantForTestQuery(AbstractQuery query, VerifyMessage msg)
        {
            var obj = msg.ObjectIdentifier.GetAbstractObject();
            // arguments are verified separately
            if (obj is Argument)
                return false;

            // supressing required connector errors, since they are already inside test query
            if (obj == query && msg.MessageId.IsRequiredConnectorError())
                return false;

            // Every other error blocks the test, including errors raised on the query itself that
            // are not required-connector errors.
            return true;
        }

        public static QueryResult Execute<T>(IAggregatorPresenter aggregator, T query, int? tenantId, int? maxRecords, bool checkPreconditions, bool showSlowDialog, Action<T> modifyQuery,
            out MessageDefinition resultMessage, out string advancedSQL)
            where T : IQueryInstanceProvider
        {
            // Every early return below hands back this empty QueryResult. resultMessage stays null
            // when the user declines to log in or when a running server operation has already been
            // reported through ShowMessage.
            resultMessage = null;
            advancedSQL = string.Empty;
            QueryResult qResult = new QueryResult();
            var absQuery = query as AbstractQuery;
            if (absQuery != null && !IsValidForTestQuery(absQuery, out resultMessage))
            {
                return qResult;
            }
            // Only a null maxRecords falls back to GetTestMaxRecords; an explicit value is used as
            // given, so maxRecords 0 sends a limit of 0 to the server.
            int usedMaxRecords = maxRecords == null ? GetTestMaxRecords(query) : maxRecords.Value;

            ESpace esp = query.AsAbstractObject.OwnerESpace;
            ServerProcess webServerProcess = ServerProcess.GetStartedESpaceServerProcess(aggregator);
            // A returned server process means an operation is already running for the eSpace, so
            // the user is shown its verb and the eSpace name and nothing is sent.
            if (webServerProcess != null)
            {
                Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ServerOperationsRunning, webServerProcess.ServerOperationVerb, esp.Name);
                return qResult;
            }
            // The login dialog is shown only when not logged in; if it returns false, the method
            // stops without a message.
            if (!aggregator.ServerCommunicationsProvider.IsLoggedIn && !aggregator.ShowLoginDialog())
            {
                return qResult;
            }
            try
            {
                // Do pre-operations
                byte[] bytes;

                // Contains the referenced objects of the query
                HashSet<AbstractObject> advancedSQLObjectList;

                // On failure, TryPreConditions has already set resultMessage, and the bytes and
                // referenced objects are not used.
                if (!TryPreConditions(aggregator, esp, query, modifyQuery, out resultMessage, out bytes, out advancedSQLObjectList))
                    return qResult;

                // Out parameters cannot be captured by a local function, so RunQueryOnServer
                // writes into these locals and they are copied to resultMessage and advancedSQL
                // after it returns.
                string newAdvancedSQL = null;
                MessageDefinition newResultMessage = null;

                // Each early return leaves qResult as the empty result and leaves its reason, if
                // any, in newResultMessage.
                void RunQueryOnServer(CancellationToken cancellationToken, Action<string> progressReport)
                {
                    var provider = aggregator.ServerCommunicationsProvider.Concrete();
                    bool forPreviewData = query is AbstractDataSet;

                    int testTenantId = 0;
                    // Null or zero asks the tenants manager for the eSpace's test tenant; any
                    // message it returns is translated and ends the run.
                    if (tenantId.HasValue && tenantId.Value != 0)
                    {
                        testTenantId = tenantId.Value;
                    }
                    else
                    {
                        int? resolvedTenantId = aggregator.TenantsManager.GetTestTenantFor(esp, out newResultMessage);
                        // A null tenant id becomes 0, which is only sent to the server when no
                        // message came back.
                        testTenantId = resolvedTenantId.GetValueOrDefault();
                        if (newResultMessage != null)
                        {
                            newResultMessage = ToTestQueryMessage(aggregator, newResultMessage, forPreviewData);
                            return;
                        }
                    }

                    bool dataIsUpToDate;
                    // With checkPreconditions, the eSpace's manifest is loaded. A status other
                    // than Ok becomes a not-published message, and otherwise the query's
                    // referenced objects are checked against the manifest.
                    if (checkPreconditions)
                    {
                        PackageManifest manifest = Run.LoadHashset(aggregator, provider, esp.Key, out PackageManifest.StatusCode statusCode);
                        if (cancellationToken.IsCancellationRequested) return;

                        if (statusCode != PackageManifest.StatusCode.Ok)
                        {
                            newResultMessage = GenerateNotPublishedError(aggregator, statusCode, forPreviewData, "", query as AbstractDataSet);
                            return;
                        }

                        DebugExtensions.MustBeSet(manifest); // if the status OK, then it should be set

                        var dataModelChecker = new OutdatedDataModelChecker(advancedSQLObjectList, manifest, forPreviewData, aggregator, query as AbstractDataSet);
                        dataIsUpToDate = dataModelChecker.IsUpToDate;
                        // The checker's message is stored before the up-to-date test, so when the
                        // data model is outdated it becomes the result message. When the query
                        // does run, RunTestQuery overwrites it.
                        newResultMessage = dataModelChecker.OutdatedMessage;
                    }
                    else
                    {
                        dataIsUpToDate = true;
                    }

                    // Cancellation is checked again because loading the manifest and checking the
                    // model can take time.
                    if (cancellationToken.IsCancellationRequested) return;

                    if (!dataIsUpToDate) return;

                    // The compound key identifies the query within the eSpace and is sent to the
                    // server with the serialized bytes.
                    CompoundKey esKey = CompoundKeyCreator.Create(query.AsAbstractObject, esp);
                    qResult = RunTestQuery(aggregator, esp.Key, bytes, testTenantId, esKey, usedMaxRecords, forPreviewData, cancellationToken, out newResultMessage, out newAdvancedSQL);
                }

                if (showSlowDialog)
                {
                    // The dialog supplies the cancellation token and progress callback for
                    // RunQueryOnServer; its title joins the running text with the query's display
                    // name.
                    RuntimeImplementation.DoVerySlowOperation(aggregator, new VerySlowOperation(
                        VerySlowOperationId.TestQuery,
                        TranslationsCommon.ExecutingTestQuery + " " + query.AsAbstractObject.DisplayName + WriteProductName.Ellips,
                        RunQueryOnServer, true));
                }
                else // run the query without the dialog
                {
                    // A default token never signals cancellation, so every cancellation check in
                    // the run passes.
                    RunQueryOnServer(default(CancellationToken), null);
                }
                resultMessage = newResultMessage;
                advancedSQL = newAdvancedSQL;

                return qResult;
            }
            catch (CommunicationException e)
            {
                // Communication failures become a message built from the host info. qResult keeps
                // whatever was assigned before the exception.
                resultMessage = e.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo);
            }
            return qResult;
        }

        private static MessageDefinition GenerateNotPublishedError(IAggregatorPresenter aggregator, PackageManifest.StatusCode status, bool forPreviewData, string operationName = "", AbstractDataSet dataSet = null)
        {
            // Each status gives a preview-data or test-query message. operationName is used only
            // for DevelopmentOnly without preview, dataSet only for OneCPRequired with preview,
            // and Ok is reported as an internal error. Any other status throws
            // InvalidOperationException.
            switch (status)
            {
                case PackageManifest.StatusCode.DevelopmentOnly:
                    if (forPreviewData)
                        return MessageDefinition.GetMessage(PresenterMessageId.PreviewData_NotDevMode, aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName);
                    else
                        return MessageDefinition.GetMessage(PresenterMessageId.UnavailableOperation, operationName);
                case PackageManifest.StatusCode.OneCPRequired:
                    if (forPreviewData)
                        return MessageDefinition.GetMessage(PresenterMessageId.PreviewData_PublishRequired, GetEntityDataModeMessage(aggregator, dataSet));
                    else
                        return MessageDefinition.GetMessage(PresenterMessageId.TestQuery_PublishRequired, aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName);
                case PackageManifest.StatusCode.PermissionDenied:
                    if (forPreviewData)
                        return MessageDefinition.GetMessage(PresenterMessageId.PreviewData_PermissionDenied);
                    else
                        return MessageDefinition.GetMessage(PresenterMessageId.TestQuery_PermissionDenied);
                case PackageManifest.StatusCode.Ok:
                    return MessageDefinition.GetMessage(PresenterMessageId.TestQuery_InternalError);
                default:
                    throw new InvalidOperationException(StudioResources.UnknownPublicationStatus + status.ToString());
            }
        }

        /// <summary>
        /// Returns false with resultMessage set when a parameter test value is invalid or
        /// serialization fails. queryBytes and referencedObjects stay null on every false return.
        /// </summary>
        private static bool TryPreConditions<T>(IAggregatorPresenter aggregator, ESpace eSpace, T query, Action<T> modifyQuery, out MessageDefinition resultMessage, out byte[] queryBytes, out HashSet<AbstractObject> referencedObjects)
            where T : IQueryInstanceProvider
        {
            resultMessage = null;
            queryBytes = null;
            referencedObjects = null;

            // Validations
            List<VerifyMessage> errors = new List<VerifyMessage>();
            IsValid(query, errors, aggregator);

            if (errors.Any())
            {
                // Only the first collected error is reported, even when several parameters fail.
                VerifyMessage error = errors.First();
                AbstractObject err = error.ObjectIdentifier.GetAbstractObject();
                var err2 = err as IQueryParameter;
                // The message names the failing object in one of three ways: a parameter by its
                // display name and test-value property, a condition by its parent's name and its
                // kind, and anything else by its own name and kind. Each form adds the error
                // detail.
                if (err2 != null)
                {
                    resultMessage = MessageDefinition.GetMessage(PresenterMessageId.TestQuery_ValidationError,
                                                       err2.AsAbstractObject.DisplayName,
                                                       AbstractQueryParameter.TestValuePropertyDescriptor.GetDisplayName(err2), error.MessageDefinition.Detail);
                }
                else if (err is QueryCondition)
                {
                    resultMessage = MessageDefinition.GetMessage(PresenterMessageId.TestQuery_ValidationError,
                                                       err.GetParent().Name,
                                                       err.AbstractObjectKind.GetDisplayName(err), error.MessageDefinition.Detail);
                }
                else
                {
                    resultMessage = MessageDefinition.GetMessage(PresenterMessageId.TestQuery_ValidationError, err.Name,
                                                       err.AbstractObjectKind.GetDisplayName(err), error.MessageDefinition.Detail);
                }
                return false;
            }

            // Serialize
            byte[] serializedQuery = null;
            HashSet<AbstractObject> allReferencedObjects = null;
            bool serializationFailed = false;
            // Without modifyQuery, the query is serialized as it stands.
            if (modifyQuery == null)
            {
                ServiceStudio.Commands.Command.ExecuteFromAsyncCode(aggregator.GetPresenterContext(), StudioResources.Serializing, delegate
                {
                    serializedQuery = eSpace.GetBytesForTestQuery(query, out allReferencedObjects);
                });
            }
            else
            {
                // With modifyQuery, the change and the serialization run together without raising
                // the view generation. RollbackCurrentCommand runs in finally, after the bytes
                // have been taken and whether or not modifyQuery succeeded.
                ServiceStudio.Commands.Command.ExecuteFromAsyncCode(aggregator.GetPresenterContext(), StudioResources.Serializing, delegate
                {
                    // Read before modifyQuery runs, so the finally block sees the nesting state
                    // from the moment the delegate started.
                    bool insideNestedOperation = ServiceStudio.Commands.Command.IsInsideNestedCommand(aggregator) || UndoManager.InsideUndoOrRedo;
                    try
                    {
                        query.AsAbstractObject.DoWithoutIncreasingViewGeneration(() =>
                        {
                            modifyQuery(query);
                            serializedQuery = eSpace.GetBytesForTestQuery(query, out allReferencedObjects);
                        });
                    }
                    catch (Exception e)
                    {
                        // Only UnrecoverableException escapes. Any other failure is recorded,
                        // and TryPreConditions then reports an internal error and returns false.
                        if (e is UnrecoverableException)
                            throw;
                        serializationFailed = true;
                    }
                    finally
                    {
                        if (insideNestedOperation)
                            throw new InvalidOperationException();
                        ServiceStudio.Commands.Command.RollbackCurrentCommand(aggregator);
                    }
                });
            }
            // serializationFailed is only set on the modifyQuery path.
            if (serializationFailed)
            {
                resultMessage = MessageDefinition.GetMessage(PresenterMessageId.TestQuery_InternalError);
                return false;
            }
            queryBytes = serializedQuery;
            referencedObjects = allReferencedObjects;

            return true;
        }

        private static void IsValid<T>(T query, List<VerifyMessage> errors, IAggregatorPresenter aggregator)
            where T : IQueryInstanceProvider
        {
            // Every parameter must implement IObjectWithTestValue or the cast throws
            // InvalidCastException. Parameters with a null test value are skipped.
            foreach (IQueryParameter queryParameter in query.Parameters)
            {
                AbstractObject obj = queryParameter.AsAbstractObject;

                var value = ((IObjectWithTestValue)queryParameter).TestValue;
                if (value != null)
                {
                    var messages = ((AbstractObject)obj).GetVisibleSelfVerifyMessages(aggregator)
                        .Where(msg => msg.Type == BridaNia.RuntimeCommon.MessageType.Error);
                    // Visible self-verify errors are reported as they are. Only a parameter
                    // without them is checked for a missing or non-constant test value expression
                    // in its scope, which adds one InvalidPropertyValue message.
                    if (messages.IsEmpty())
                    {
                        if (value.RootExpressionElement == null ||
                            !value.RootExpressionElement.IsValidConstant(obj.Scope))
                        {
                            VerifyMessage msg = new VerifyMessage(queryParameter, AbstractQueryParameter.TestValuePropertyDescriptor,
                                VerifyMessageId.InvalidPropertyValue_DefaultValue,
                                AbstractQueryParameter.TestValuePropertyDescriptor.GetDisplayName(queryParameter),
                                queryParameter.Type.DisplayName);
                            errors.Add(msg);
                        }
                    }
                    else
                        errors.AddRange(messages);
                }
            }
        }

        /// <summary>
        /// Sends the bytes to the server and maps the returned status code to a QueryResult and
        /// message. advancedSQL is always set by the server call, even when the method then returns
        /// early.
        /// </summary>
        private static QueryResult RunTestQuery(IAggregatorPresenter aggregator, ObjectKey eSpaceKey, byte[] queryBytes, int tenantId, CompoundKey queryKey, int maxRecords, bool forPreviewData,
                                          CancellationToken cancellationToken, out MessageDefinition resultMessage, out string advancedSQL)
        {
            resultMessage = null;
            QueryResult retVal = new QueryResult();

            string status, executedSQL, additionalInfo;
            string result = aggregator.ServerCommunicationsProvider.Concrete().TestQuery(eSpaceKey, tenantId, queryBytes, queryKey, maxRecords, out status, out executedSQL, out additionalInfo, out advancedSQL);

            // In debug mode, the executed SQL is kept in settings before the cancellation check,
            // so a cancelled run still records it.
            if (Runtime.Instance.DebugMode)
                Settings.Instance.TestQueryLastExecutedSQL = executedSQL;

            // After cancellation, the server's reply is dropped: the result is empty and
            // resultMessage is null.
            if (cancellationToken.IsCancellationRequested)
                return retVal;

            switch (status)
            {
                case "OK":
                    retVal = new QueryResult(result);
                    // A successful query with zero rows returns both the empty result and a NoRows
                    // message.
                    if (retVal.RowCount == 0)
                    {
                        resultMessage = MessageDefinition.GetMessage(PresenterMessageId.TestQuery_NoRows);
                    }
                    break;
                case "SL":
                    // The server's additional info is passed into the database error message.
                    resultMessage = MessageDefinition.GetMessage(PresenterMessageId.TestQuery_DBError, additionalInfo);
                    break;
                case "SF":
                    // A structured error is taken from the additional info as XML; if none is
                    // found, an internal error is shown with the raw info as ExtraInfo.
                    resultMessage = ParseMessageDefinition(additionalInfo);
                    if (resultMessage == null)
                    {
                        resultMessage = MessageDefinition.GetMessage(PresenterMessageId.TestQuery_InternalError);
                        resultMessage.ExtraInfo = additionalInfo;
                    }
                    break;
                case "EP":
                    // Mapped through the publication error table as PermissionDenied.
                    resultMessage = GenerateNotPublishedError(aggregator, PackageManifest.StatusCode.PermissionDenied, forPreviewData, "");
                    break;
                case "API":
                    // Mapped as DevelopmentOnly; the additional info becomes the operation name in
                    // the test-query message.
                    resultMessage = GenerateNotPublishedError(aggregator, PackageManifest.StatusCode.DevelopmentOnly, forPreviewData, additionalInfo);
                    break;
                default:
                    // Any status not listed above throws instead of returning a message.
                    throw new InvalidOperationException(StudioResources.UnknownTestQueryStatus + status);
            }

            return retVal;
        }

        /// <summary>
        /// The error the server reports in a test query result element: the element's name is the
        /// message id and its text the message, shown as an error.
        /// </summary>
        private static MessageDefinition ToMessageDefiniton(this XElement element)
        {
            // A missing element gives null, so the caller's fallback message is used.
            if (element == null)
            {
                return null;
            }
            return new MessageDefinition(element.Name.LocalName, BridaNia.RuntimeCommon.MessageType.Error, element.Value, string.Empty);
        }

        internal static MessageDefinition ParseMessageDefinition(string additionalInfo)
        {
            MessageDefinition result = null;

            // Only text that starts exactly with "<TestQueryResult>" is parsed; null or other text
            // gives null. Malformed XML after that prefix makes XDocument.Load throw. For example,
            // "<TestQueryResult><StructureFieldError>bad</StructureFieldError></TestQueryResult>"
            // gives id "StructureFieldError" and text "bad".
            if (additionalInfo != null && additionalInfo.StartsWith("<TestQueryResult>"))
            {
                var doc = XDocument.Load(new StringReader(additionalInfo));

                // A result without a StructureFieldError child returns null.
                result = doc.Element("TestQueryResult").Element("StructureFieldError").ToMessageDefiniton();
            }
            return result;
        }

        internal static void SaveTestQueryBytes(IQueryInstanceProvider query, string testQueryFile)
        {
            // Using query.AsAbstractObject.OwnerESpace to guarantee that the right ESpace is used to serialize the query.
            ESpace eSpace = query.AsAbstractObject.OwnerESpace;
            HashSet<AbstractObject> allReferencedESpaceObjects;
            // Serializes without the validation or modifyQuery steps used by Execute, and discards
            // the referenced objects.
            byte[] serializedQuery = eSpace.GetBytesForTestQuery(query, out allReferencedESpaceObjects);

            // File.WriteAllBytes creates the file or overwrites it completely.
            File.WriteAllBytes(testQueryFile, serializedQuery);
        }

        internal static string NormalizeQueryText(string queryText)
        {
            // String.Replace with two strings is ordinal and case-sensitive, and each replacement
            // works on the output of the one before, so reordering these lines can change the
            // result. A null queryText throws NullReferenceException.
            queryText = queryText.Replace(StringResources.LookupString(276489), StringResources.LookupString(276480));
            queryText = queryText.Replace(StringResources.LookupString(276511), StringResources.LookupString(276496));
            queryText = queryText.Replace(StringResources.LookupString(276521), StringResources.LookupString(276516));
            queryText = queryText.Replace(StringResources.LookupString(276534), StringResources.LookupString(276546));
            queryText = queryText.Replace(StringResources.LookupString(276573), StringResources.LookupString(276584));
            queryText = queryText.Replace(StringResources.LookupString(276602), StringResources.LookupString(276598));
            queryText = queryText.Replace(StringResources.LookupString(276609), StringResources.LookupString(276633));
            queryText = queryText.Replace(StringResources.LookupString(276625), StringResources.LookupString(276654));
            queryText = queryText.Replace(StringResources.LookupString(276667), StringResources.LookupString(276658));
            queryText = queryText.Replace(StringResources.LookupString(276681), StringResources.LookupString(276678));
            queryText = queryText.Replace(StringResources.LookupString(276691), StringResources.LookupString(276688));
            queryText = queryText.Replace(StringResources.LookupString(276691), StringResources.LookupString(276688));
            queryText = queryText.Replace(StringResources.LookupString(276691), StringResources.LookupString(276688));
            queryText = queryText.Replace(StringResources.LookupString(276694), StringResources.LookupString(276714));
            // Each regex match is replaced whole, including the leading whitespace and the
            // keyword, by the looked-up string. Matches followed by an odd number of single
            // quotes, that is inside quoted text, are left unchanged.
            return ConcurrencyMessageRegex.Replace(queryText, StringResources.LookupString(276719));
        }

    }
}
