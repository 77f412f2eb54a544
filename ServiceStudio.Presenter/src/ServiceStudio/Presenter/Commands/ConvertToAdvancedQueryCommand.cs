/*
 * Turns a DataSet into an AdvancedQuery by asking the server to produce its SQL. InnerExecute
 * first checks for a running server operation, a login and the user's confirmation. It then saves
 * the eSpace while taking the DataSet's bytes and runs a slow operation with two delegates: the
 * first calls the server, and the second builds the AdvancedQuery, adds its parameters and output
 * records, and puts it in the DataSet's place. Locals captured by both delegates carry the SQL,
 * the error message and the parameter map between them. Early exits, success and failures that
 * carry a message are reported to telemetry through ReportResult.
 */
using System;
using BridaNia.ObjectKeys;

using System.Collections.Generic;
using System.Linq;
using System.Threading;

using BridaNia.Communication.Identity.Exceptions;

using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;

using BridaNia.RuntimeCommon;
using BridaNia.Telemetry;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Scope;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.WeakReferences;


namespace ServiceStudio.Presenter.Commands {
    [Command(InteractionType.None, "_Convert to Advanced Query")]
    public sealed class ConvertToAdvancedQueryCommand : ServerCommand<ConvertToAdvancedQueryCommand, DataSet> {

        /// <summary>
        /// Outcome recorded in telemetry; its ToString name is the value sent as ConversionResult.
        /// </summary>
        internal enum Result
        {
            Canceled,
            Failed,
            NotLoggedIn,
            Success
        }

        /// <summary>
        /// Applies only when SupportsConvertToAdvancedQuery is non-null, so a known false still
        /// applies and is refused in InnerCanExecute instead.
        /// </summary>
        protected override bool InnerAppliesTo(DataSet target, IPresenter targetPresenter) {
            return base.InnerAppliesTo(target, targetPresenter) && targetPresenter.Aggregator.ServerCommunicationsProvider.SupportsConvertToAdvancedQuery != null;
        }

        protected override bool InnerCanExecute(DataSet target, IPresenter targetPresenter) {
            var supportedByBackend = targetPresenter.Aggregator.ServerCommunicationsProvider.SupportsConvertToAdvancedQuery;
            // supportedByBackend is a nullable bool, so comparing with true treats both null and
            // false as unsupported; invalid DataSets and shapes rejected by
            // HasUnsupportedCombineSource are refused as well.
            if (supportedByBackend == true && target.IsValid && !HasUnsupportedCombineSource(target))
                return true;
            
            return false;
        }

        protected override CommandResult InnerExecute(DataSet target, IPresenter targetPresenter) {
            var ss = target.OwnerESpace;
            var presenter = targetPresenter.Aggregator();

            // While another server operation runs on this eSpace, the conversion stops: the user
            // is told which operation is running, and the failure is reported with the message
            // detail.
            var serverProcess = ServerProcess.GetStartedESpaceServerProcess(presenter);
            if (serverProcess != null) {
                var message = MessageDefinition.GetMessage(PresenterMessageId.ServerOperationsRunning, serverProcess.ServerOperationVerb, ss.Name);
                Runtime.Instance.ShowMessage(presenter, message);
                ReportResult(target, Result.Failed, null, message.Detail);
                return null;
            }

            // When not logged in, the login dialog is offered, and the command stops with
            // NotLoggedIn only if that dialog returns false.
            if (!presenter.ServerCommunicationsProvider.IsLoggedIn && !presenter.ShowLoginDialog()) {
                ReportResult(target, Result.NotLoggedIn);
                return null;
            }

            // Only a Cancel answer stops here; any other answer continues to the conversion.
            var textResult = Runtime.Instance.ShowMessage(presenter, PresenterMessageId.ConvertToAdvancedQuery_Confirmation);
            if (textResult == ShowMessageResult.Cancel) {
                ReportResult(target, Result.Canceled);
                return null;
            }

            try {
                // Taken before the slow operation starts, because it runs the SaveESpace command;
                // these bytes are what the server converts.
                byte[] original = ToBytesForTestQuery(presenter, ss, target);

                
                // Shared by both delegates below: the work delegate fills converted,
                // messageDefinition and testQueryParameters, and the completion delegate reads
                // them only once conversionPerformed is true.
                string converted = null;
                MessageDefinition messageDefinition = null;
                IDictionary<string, string> testQueryParameters = null;
                bool conversionPerformed = false;
                AdvancedQuery resultingAdvancedQuery = null;
                
                var operation = new VerySlowOperation(VerySlowOperationId.ExportObject,
                                                      "Converting to advanced query: " + target.DisplayName + StringResources.LookupString(290556),
                                                      delegate(CancellationToken ct, Action<string> trace) {
                                                          // The compound key of the DataSet within its eSpace
                                                          // goes to the server together with the bytes.
                                                          var cacheKey = CompoundKeyCreator.Create(target, ss);
                                                          converted = ConvertToAdvancedQuery(presenter, ss.Key, original, cacheKey, out messageDefinition, out testQueryParameters);
                                                          // A non-null message means the server returned a
                                                          // code other than NONE; it is shown, and
                                                          // conversionPerformed stays false, so nothing gets
                                                          // built.
                                                          if (messageDefinition != null) {
                                                              Runtime.Instance.ShowMessage(presenter, messageDefinition);
                                                              return;
                                                          }
                                                          converted = TestQuery.NormalizeQueryText(converted);
                                                          conversionPerformed = true;
                                                      }, true, null,
                                                      delegate {
                                                          if (!conversionPerformed) {
                                                              return;
                                                          }
                                                          // The new query is created under the DataSet's
                                                          // parent and receives its SQL, parameters, output
                                                          // records and finally the DataSet's place, in that
                                                          // order.
                                                          resultingAdvancedQuery = new AdvancedQuery(target.Parent, null);
                                                          resultingAdvancedQuery.SetSQL(converted);
                                                          ApplyTestParameterValuesOnConvertedBuiltInParameters(target, resultingAdvancedQuery, testQueryParameters);
                                                          SetDynamicTypes(target, resultingAdvancedQuery);
                                                          SwitchDataSetOffEntities(target, resultingAdvancedQuery);
                                                      });

                RuntimeImplementation.DoVerySlowOperation(presenter, operation);

                // A created query counts as success and is opened. A message alone counts as a
                // reported failure. If neither is set, for example when the work delegate never
                // completed, nothing is reported and null is returned.
                if (resultingAdvancedQuery != null) {
                    ReportResult(target, Result.Success, resultingAdvancedQuery.Key);
                    return CommandResult.Open(resultingAdvancedQuery);
                } else if (messageDefinition != null) {
                    ReportResult(target, Result.Failed, null, messageDefinition.Detail);
                }
            }
            catch (CommunicationException e) {
                // Communication errors become a message built with the current login's host info;
                // the message is shown and reported as Failed, while other exception types are not
                // caught here.
                MessageDefinition messageDefinition = e.ToMessageDefinition(presenter.ServerCommunicationsProvider.LoginInfo.HostInfo);
                Runtime.Instance.ShowMessage(presenter, messageDefinition);
                ReportResult(target, Result.Failed, null, messageDefinition.Detail);
            }
            return null;
        }

        /// <summary>
        /// The converted SQL and the parameter map come straight from the server, and its error
        /// code and text are mapped to a MessageDefinition that is null for NONE.
        /// </summary>
        private static string ConvertToAdvancedQuery(IAggregatorPresenter presenter, ObjectKey editedObject, byte[] edited, CompoundKey cacheKey, out MessageDefinition messageDefinition, out IDictionary<string, string> testQueryParameters) {
            string errorMessage, errorCode;
            string converted = presenter.ServerCommunicationsProvider.Concrete().ConvertToAdvancedQuery(editedObject, edited, cacheKey, out errorCode, out errorMessage, out testQueryParameters);
            messageDefinition = GetMessageDefinition(errorCode, errorMessage);
            return converted;
        }

        private static MessageDefinition GetMessageDefinition(string errorCode, string errorMessage) {
            MessageDefinition messageDefinition = null;
            // Each known code maps to a message. For invalid column names the server text is
            // parsed first, falling back to an internal error that carries the raw text as extra
            // info. A null or unknown code throws InvalidOperationException.
            switch (errorCode) {
                case QueryCorrection.INVALID_COLUMN_NAMES_OUTPUT:
                    messageDefinition = TestQuery.ParseMessageDefinition(errorMessage);
                    if (messageDefinition != null) break;
                    messageDefinition = MessageDefinition.GetMessage(PresenterMessageId.ConvertToAdvancedQuery_InternalError);
                    messageDefinition.ExtraInfo = errorMessage;
                    break;

                case QueryCorrection.LIMIT_OR_OFFSET:
                    messageDefinition = MessageDefinition.GetMessage(PresenterMessageId.ConvertToAdvancedQuery_Error, errorMessage);
                    break;

                case QueryCorrection.SERVICE_STUDIO_TOKEN_PERMISSION_DENIED:
                    messageDefinition = MessageDefinition.GetMessage(PresenterMessageId.ConvertToAdvancedQuery_PermissionDenied);
                    break;

                case QueryCorrection.SERVICE_STUDIO_TOKEN_UNAVAILABLE_OPERATION:
                    messageDefinition = MessageDefinition.GetMessage(PresenterMessageId.ConvertToAdvancedQuery_UnavailableOperation, errorMessage);
                    break;

                case QueryCorrection.NONE:
                    break;

                default:
                    throw new InvalidOperationException(@"Unknown error code!");
            }
            return messageDefinition;
        }
        /// <summary>
        /// Each entry maps a SQL placeholder to either an ObjectKey string or a plain name. When
        /// ObjectKey.Parse yields a key, the type and value text come from the DataSet's implicit
        /// parameter with that key. Otherwise the name is looked up in the new query's scope for
        /// its type, falling back to Text, and the name itself becomes the argument value. Each
        /// entry adds exactly one query parameter and sets its argument.
        /// </summary>
        private static void ApplyTestParameterValuesOnConvertedBuiltInParameters(DataSet source, AdvancedQuery converted, IDictionary<string, string> parameters) {
            foreach (KeyValuePair<string, string> kvp in parameters) {
                string placeholder = kvp.Key;
                ObjectKey parameterKey = ObjectKey.Parse(kvp.Value);

                AbstractDatabaseType type;
                string value;
                if (parameterKey != null) {
                    DataSetImplicitParameter lookup = source.ImplicitParameters[parameterKey];
                    type = (AbstractDatabaseType)lookup.Type;
                    value = lookup.Value.GetText();
                } else {
                    value = kvp.Value;
                    var implicitParam = converted.Scope.Lookup(value, false);
                    type = implicitParam != null ? (AbstractDatabaseType)implicitParam.Type : BasicTypes.GetTextType(converted.OwnerESpace);
                }

                AdvancedQueryParameter p = new AdvancedQueryParameter(converted, placeholder);
                p.Type = type;
                converted.QueryParameters.Add(p);
                converted.ArgumentFor(p).SetValue(value);
            }
        }

        /// <summary>
        /// Adds one output record per attribute of the DataSet's anonymous element type, sorted by
        /// name, with the attribute type cast to a named record.
        /// </summary>
        private static void SetDynamicTypes(DataSet source, AdvancedQuery converted) {
            foreach (AnonymousStructureAttribute attr in ((AnonymousStructure) source.ElementType).Attributes.OrderBy(x => x.Name)) {
                var advancedQueryRecord = new AdvancedQueryRecord(converted, attr.Name, (AbstractNamedRecord)attr.Type);
                converted.OutputStructure.Add(advancedQueryRecord);
            }
        }

        /// <summary>
        /// The DataSet is renamed with a trailing 1 before the query takes its old name, so Orders
        /// becomes Orders1 and the query is called Orders. References and outgoing links then move
        /// to the query before the DataSet is disconnected.
        /// </summary>
        private static void SwitchDataSetOffEntities(DataSet source, AdvancedQuery target) {
            string name = source.Name;
            source.SetName(name + @"1");
            target.SetName(name);

            source.ReplaceAllReferences(target);

            source.Links.Apply(link => target.LinkTo(link.TargetNode));
            source.Disconnect();
            target.X = source.X;
            target.Y = source.Y;
            target.Timeout = source.Timeout;
            target.Description = source.Description;
            target.Cache = source.Cache;
            // A missing MaxRecords passes null text through the null-conditional.
            target.SetMaxRecords(source.MaxRecords?.GetText());
            // The shift happens after X was copied, so the query sits where the DataSet was and
            // the old node lies 1500 units to its left.
            source.X -= 1500;
            // ToggleDisabled flips the state, so it is called only when the DataSet is enabled,
            // which leaves it disabled either way.
            if(!source.IsDisabled)
                source.ToggleDisabled();
        }

        /// <summary>
        /// The bytes are taken inside the SaveESpace command's delegate; result stays null if that
        /// delegate does not run, and the set of used public structures is discarded.
        /// </summary>
        private static byte[] ToBytesForTestQuery(IAggregatorPresenter presenter, ESpace ss, DataSet queryOrEntityAction) {
            byte[] result = null;

            HashSet<AbstractObject> usedPublicStructures;
           
            Command.Execute(presenter.GetPresenterContext(), CommandNames.SaveESpace, delegate {
                result = ss.GetBytesForTestQuery(queryOrEntityAction, out usedPublicStructures);
            });

            return result;
        }

        /// <summary>
        /// Sends one event in the conversion category; the converted key is passed only on success,
        /// and the error text only on failures that carry a message.
        /// </summary>
        internal void ReportResult(DataSet dataSet, Result result, ObjectKey convertedOperationKey = null, string httpErrorMessage = "") {
            SSTelemetry.Statistics.Generic(TelemetryCategories.ADVANCED_QUERY_CONVERSION,
                                           BuildTelemetryParameters(dataSet, result, convertedOperationKey, httpErrorMessage));
        }

        /// <summary>
        /// Describes the DataSet's shape next to the result. It counts the AddSource operations,
        /// checks for group by and for any source whose element type is a structure, and, when the
        /// root is CombineSources, checks for calculated attributes or dynamic sorts. Two
        /// non-structure sources without grouping give NumberOfAddSource 2 and HasCombineSource
        /// false.
        /// </summary>
        internal TelemetryParameters BuildTelemetryParameters(DataSet dataSet, Result result, ObjectKey convertedOperationKey = null, string httpErrorMessage = "") {
            IEnumerable<DataSetOperations.AddSource> addSourceOperations = dataSet.Table.TableOperations.OfType<DataSetOperations.AddSource>();
            bool hasGroupByOperation = dataSet.HasGroupBy;
            bool sourceIsCombineSources = addSourceOperations.Any(s => s.Source.ElementType is AbstractStructure);
            bool hasCalculatedAttributes = false;
            bool hasOrderBy = false;

            DataSetOperations.CombineSources combineSources = dataSet.Table.RootOperation as DataSetOperations.CombineSources;
            if (combineSources != null) {
                hasCalculatedAttributes = combineSources.CalculatedAttributes.Count > 0;
                hasOrderBy = combineSources.Sorts.Any(s => s.IsDynamic);
            }

            TelemetryParameters parameters = new TelemetryParameters();
            parameters.Add(TelemetryParameterKeys.CONVERSION_RESULT, result.ToString());
            parameters.Add(TelemetryParameterKeys.NUMBER_OF_ADD_SOURCE, addSourceOperations.Count());
            parameters.Add(TelemetryParameterKeys.HAS_GROUP_BY, hasGroupByOperation);
            parameters.Add(TelemetryParameterKeys.HAS_COMBINE_SOURCE, sourceIsCombineSources);
            parameters.Add(TelemetryParameterKeys.HAS_CALCULATED_ATTRIBUTES, hasCalculatedAttributes);
            parameters.Add(TelemetryParameterKeys.HAS_ORDER_BY, hasOrderBy);
            parameters.Add(TelemetryParameterKeys.ADVANCED_QUERY_CONVERTED_KEY, convertedOperationKey?.ToString());
            parameters.Add(TelemetryParameterKeys.ERROR_MESSAGE, httpErrorMessage);

            return parameters;
        }

        /// <summary>
        /// Returns true on group by, or on a CombineSources root with calculated attributes, a
        /// structure-typed source or a dynamic sort; when the root is not CombineSources, only
        /// group by is checked.
        /// </summary>
        private static bool HasUnsupportedCombineSource(DataSet dataset) {
            if (dataset.HasGroupBy) return true;

            DataSetOperations.CombineSources combineSources = dataset.Table.RootOperation as DataSetOperations.CombineSources;
            if (combineSources != null) {
                if (combineSources.CalculatedAttributes.Count > 0)
                    return true;

                if (combineSources.Sources.Any(source => source.ElementType is AbstractStructure))
                    return true;

                if (combineSources.Sorts.Any(sort => sort.IsDynamic))
                    return true;
            }
            return false;
        }

        // chosen: the tree holds no value for this (the server's result codes and the telemetry names, as their names read)
        private static class QueryCorrection {
            /// <summary>
            /// Error codes the server returns with the converted SQL; NONE means no error, and
            /// GetMessageDefinition maps each code to a message.
            /// </summary>
            public const string NONE = "NONE";
            public const string INVALID_COLUMN_NAMES_OUTPUT = "INVALID_COLUMN_NAMES_OUTPUT";
            public const string LIMIT_OR_OFFSET = "LIMIT_OR_OFFSET";
            public const string SERVICE_STUDIO_TOKEN_PERMISSION_DENIED = "SERVICE_STUDIO_TOKEN_PERMISSION_DENIED";
            public const string SERVICE_STUDIO_TOKEN_UNAVAILABLE_OPERATION = "SERVICE_STUDIO_TOKEN_UNAVAILABLE_OPERATION";
        }

        private static class TelemetryCategories {
            public const string ADVANCED_QUERY_CONVERSION = "AdvancedQueryConversion";
        }

        /// <summary>
        /// Parameter names of the telemetry event that BuildTelemetryParameters fills.
        /// </summary>
        private static class TelemetryParameterKeys {
            public const string CONVERSION_RESULT = "ConversionResult";
            public const string NUMBER_OF_ADD_SOURCE = "NumberOfAddSource";
            public const string HAS_GROUP_BY = "HasGroupBy";
            public const string HAS_COMBINE_SOURCE = "HasCombineSource";
            public const string HAS_CALCULATED_ATTRIBUTES = "HasCalculatedAttributes";
            public const string HAS_ORDER_BY = "HasOrderBy";
            public const string ADVANCED_QUERY_CONVERTED_KEY = "AdvancedQueryConvertedKey";
            public const string ERROR_MESSAGE = "ErrorMessage";
        }
    }
}
