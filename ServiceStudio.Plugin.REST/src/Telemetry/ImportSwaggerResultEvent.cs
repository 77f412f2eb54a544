/*
 * Gathers the outcome of an OpenAPI/Swagger import into one telemetry event. OnEvent runs a fixed
 * sequence: the constructor takes version, source and authentication data; SetImportStatistics
 * adds timing, referenced files, scheme and import messages; SetModelStatistics adds validation
 * messages, element counts and structure-size figures; SetSpecificFeatureStatistics copies the
 * parser's counters; and SetMethodsInformation lists each action's formats and parameters. A null
 * client is tolerated: model statistics are skipped, which leaves their lists null and their
 * counts zero, and the method list is empty. ToTelemetryParameters then flattens every property
 * into named parameters.
 */
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.REST.Parser;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.REST.Telemetry
{
    internal class ImportSwaggerResultEvent
    {
        public const string EventName = "ImportSwaggerResult";

        public bool OriginatedACrash { get; private set; }   // true if the Telemetry is from a previous crash reporting
        public bool IsImportedUsingFile { get; private set; }
        public string OpenAPIVersion { get; private set; }
        public string OpenAPIVersionDetail { get; private set; }
        public string SwaggerURI { get; private set; }
        public bool IsRefresh { get; private set; }
        public string AuthenticationType { get; private set; }
        public long IntrospectionTimeInMs { get; private set; }
        public int ReferencedLocalFilesCount { get; private set; }
        public int ReferencedRemoteFilesCount { get; private set; }
        public string Scheme { get; private set; }
        public UnparsedAttributeInfo[] UnparsedAttributes { get; private set; }
        public int ImportErrorsCount { get; private set; }
        public string[] ImportErrorList { get; private set; }
        public int ImportWarningsCount { get; private set; }
        public string[] ImportWarningList { get; private set; }
        /// <summary>
        /// This value is supplied by the caller rather than counted here, whereas ActionsCount is
        /// the number of actions actually on the client.
        /// </summary>
        public int TotalActionsCount { get; private set; }
        public int ModelErrorsCount { get; private set; }
        public string[] ModelErrorList { get; private set; }
        public int ModelWarningsCount { get; private set; }
        public string[] ModelWarningList { get; private set; }

        /// <summary>
        /// Both maxima stay zero when the client is null or has no structures, because
        /// SetModelStatistics only computes them when at least one structure exists.
        /// </summary>
        public int MaxNestingOfStructureAttributes { get; private set; }
        public int MaxNumberOfStructureAttributes { get; private set; }

        public int ActionsCount { get; private set; }
        public int StructuresCount { get; private set; }
        public int StaticEntitiesCount { get; private set; }

        // Statistics
        public int ElementsWithMultipleTypesCount { get; private set; }
        public int ElementsWithMultipleTypesAssumedAsTextCount { get; private set; }
        public int ParametersUnderPathCount { get; private set; }
        public int UsagesOfAllOfCount { get; private set; }
        public int ServerEndpointsCount { get; private set; }

        // Method Information
        public List<MethodInformation> MethodsInformation { get; private set; }

        /// <summary>
        /// Keys come from nameof, so renaming a property renames its telemetry key. The order of
        /// entries here does not follow the declaration order; for example, IsRefresh and
        /// AuthenticationType come near the end.
        /// </summary>
        public TelemetryParameters ToTelemetryParameters()
            => new TelemetryParameters
            {
                { "eventName", EventName },
                { nameof(OriginatedACrash), OriginatedACrash },
                { nameof(IsImportedUsingFile), IsImportedUsingFile },
                { nameof(OpenAPIVersion), OpenAPIVersion },
                { nameof(OpenAPIVersionDetail), OpenAPIVersionDetail },
                { nameof(SwaggerURI), SwaggerURI },
                { nameof(IntrospectionTimeInMs), IntrospectionTimeInMs },
                { nameof(ReferencedLocalFilesCount), ReferencedLocalFilesCount },
                { nameof(ReferencedRemoteFilesCount), ReferencedRemoteFilesCount },
                { nameof(Scheme), Scheme },
                { nameof(UnparsedAttributes), UnparsedAttributes },
                { nameof(ImportErrorsCount), ImportErrorsCount },
                { nameof(ImportErrorList), ImportErrorList },
                { nameof(ImportWarningsCount), ImportWarningsCount },
                { nameof(ImportWarningList), ImportWarningList },
                { nameof(ModelErrorsCount), ModelErrorsCount },
                { nameof(ModelErrorList), ModelErrorList },
                { nameof(ModelWarningsCount), ModelWarningsCount },
                { nameof(ModelWarningList), ModelWarningList },
                { nameof(MaxNumberOfStructureAttributes), MaxNumberOfStructureAttributes },
                { nameof(MaxNestingOfStructureAttributes), MaxNestingOfStructureAttributes },
                { nameof(ActionsCount), ActionsCount },
                { nameof(StructuresCount), StructuresCount },
                { nameof(StaticEntitiesCount), StaticEntitiesCount },
                { nameof(TotalActionsCount), TotalActionsCount },
                { nameof(ElementsWithMultipleTypesCount), ElementsWithMultipleTypesCount },
                { nameof(ElementsWithMultipleTypesAssumedAsTextCount), ElementsWithMultipleTypesAssumedAsTextCount },
                { nameof(ParametersUnderPathCount), ParametersUnderPathCount },
                { nameof(UsagesOfAllOfCount), UsagesOfAllOfCount },
                { nameof(ServerEndpointsCount), ServerEndpointsCount },
                { nameof(IsRefresh), IsRefresh },
                { nameof(AuthenticationType), AuthenticationType },
                { nameof(MethodsInformation), MethodsInformation },
            };

        public static ImportSwaggerResultEvent OnEvent<T>(IRestClient client, AbstractSwaggerParser<T> parser, long modelCreationTimeMs, Warnings importWarnings, int totalActionsCount, bool isFromCrash = false, bool isRefresh = false)
            where T : AbstractSwaggerSchema
        {
            var eventObject = new ImportSwaggerResultEvent(parser, isFromCrash, isRefresh, client);
            eventObject.SetImportStatistics(client, parser, modelCreationTimeMs, importWarnings, totalActionsCount);
            // SetModelStatistics uses the client without a null check, so it is skipped for a null
            // client. The other steps handle a null client themselves.
            if (client != null)
            {
                eventObject.SetModelStatistics(client);
            }
            // parser.Statistics is dereferenced here and in SetImportStatistics, so a parser
            // without statistics makes OnEvent throw.
            eventObject.SetSpecificFeatureStatistics(parser.Statistics);
            eventObject.SetMethodsInformation(client);
            return eventObject;
        }

        private ImportSwaggerResultEvent(AbstractSwaggerParser parser, bool isFromCrash, bool isRefresh, IRestClient client)
        {
            OpenAPIVersion = parser.VersionName;
            OpenAPIVersionDetail = parser.VersionNumber;
            // The value is null when the parser has no definition URI.
            SwaggerURI = parser.SwaggerDefinitionURI?.AbsoluteUri;
            IsImportedUsingFile = parser.IsLocalFile;
            OriginatedACrash = isFromCrash;
            IsRefresh = isRefresh;
            // The value is null when there is no client, because the null-conditional operator
            // skips the ToString call.
            AuthenticationType = client?.AuthenticationType.ToString();
        }

        private void SetImportStatistics<T>(IRestClient client, AbstractSwaggerParser<T> parser, long modelCreationTimeMs, Warnings importWarnings, int totalActionsCount)
            where T : AbstractSwaggerSchema
        {
            // Introspection time adds the parser's own parsing time to the model-creation time
            // passed in. For example, 120 ms of parsing plus 80 ms of model creation gives 200.
            IntrospectionTimeInMs = parser.Statistics.ParsingTimeMs + modelCreationTimeMs;
            ReferencedLocalFilesCount = parser.ExternalDefinitions != null ? parser.ExternalDefinitions.Keys.Count(uri => uri.IsFile) : 0;
            // Remote files are all external definitions that are not file URIs. With 5 referenced
            // definitions of which 2 are files, local is 2 and remote is 3. Both counts are 0 when
            // there are no external definitions.
            ReferencedRemoteFilesCount = parser.ExternalDefinitions != null ? parser.ExternalDefinitions.Keys.Count - ReferencedLocalFilesCount : 0;
            // Scheme is null when the client is null, or when its base URL is null, empty or not
            // absolute, because TryCreate then fails.
            Scheme = Uri.TryCreate(client?.BaseURL, UriKind.Absolute, out var baseUriObj) ? baseUriObj.Scheme : null;
            UnparsedAttributes = parser.GetUnparsedAttributesInfo().ToArray();

            // Import warnings are split by their IsError flag, so each warning lands in exactly
            // one of the two lists. Each count is simply the length of its list.
            ImportErrorList = GetTelemetryMessages(importWarnings.Where(e => e.IsError));
            ImportErrorsCount = ImportErrorList.Length;

            ImportWarningList = GetTelemetryMessages(importWarnings.Where(e => !e.IsError));
            ImportWarningsCount = ImportWarningList.Length;

            TotalActionsCount = totalActionsCount;
        }

        /// <summary>
        /// When Message is null only the Title is sent; otherwise Title and Message are joined by a
        /// line break.
        /// </summary>
        private static string[] GetTelemetryMessages(IEnumerable<Warning> warnings)
            => warnings
                .Select(e => e.Message == null ? e.Title : e.Title + Environment.NewLine + e.Message)
                .ToArray();

        private void SetModelStatistics(IRestClient client)
        {
            var messages = client.GetValidationMessages(true);

            ModelErrorList = GetTelemetryMessages(messages, ValidationMessageType.Error);
            ModelErrorsCount = ModelErrorList.Length;

            ModelWarningList = GetTelemetryMessages(messages, ValidationMessageType.Warning);
            ModelWarningsCount = ModelWarningList.Length;

            // These counts come from enumerating the client's collections. Structures is
            // enumerated again below to compute the maxima.
            ActionsCount = client.Actions.Count();
            StructuresCount = client.Structures.Count();
            StaticEntitiesCount = client.StaticEntities.Count();

            // Checking Any first keeps Max from throwing on an empty sequence; with no structures
            // both maxima stay 0.
            if (client.Structures.Any())
            {
                // GetStructureNestingLevels gives every structure an entry in the dictionary, so
                // this maximum covers all of them.
                MaxNestingOfStructureAttributes = GetStructureNestingLevels(client).Values.Max();
                MaxNumberOfStructureAttributes = client.Structures.Max(s => s.Attributes.Count());
            }
        }

        private void SetMethodsInformation(IRestClient client)
        {
            MethodsInformation = new List<MethodInformation>();
            // The list is created before the null check, so the event always reports a list, which
            // is empty for a null client.
            if (client == null)
            {
                return;
            }
            foreach (var action in client.Actions)
            {
                var inputsList = new List<ParameterInformation>(action.InputParameters.Select(input => new ParameterInformation(input.Name, input, input.ContentType, input.InputPlacement.ToString())));
                var outputsList = new List<ParameterInformation>(action.OutputParameters.Select(output => new ParameterInformation(output.Name, output, output.OutputPlacement.ToString())));
                var methodInfo = new MethodInformation()
                {
                    MethodKey = action.ObjectKey.SerializeToString(true),
                    RequestFormat = action.RequestFormat.ToString(),
                    ResponseFormat = action.ResponseFormat.ToString(),
                    HttpMethod = action.HTTPMethod.ToString(),
                    Inputs = inputsList,
                    Outputs = outputsList
                };

                MethodsInformation.Add(methodInfo);
            }
        }

        /// <summary>
        /// Only messages of the requested type are kept, each formatted as Message, then a colon
        /// and a space, then Detail. The two calls therefore split one list into errors and
        /// warnings, and messages of any other type go into neither.
        /// </summary>
        private static string[] GetTelemetryMessages(IEnumerable<IValidationMessage> messages, ValidationMessageType messageType)
            => messages
                .Where(m => m.Type == messageType)
                .Select(m => m.Message + ": " + m.Detail)
                .ToArray();

        // Gets the maximum nesting level for each structure in the integration
        internal static IDictionary<IStructure, int> GetStructureNestingLevels(IRestClient client)
        {
            // The dictionary is shared across all structures, so levels computed while recursing
            // from one structure are reused for the others.
            var result = new Dictionary<IStructure, int>();
            foreach (var structure in client.Structures)
            {
                GetNestingLevel(structure, result);
            }
            return result;
        }

        // Gets the maximum nesting level of a structure while also filling the dictionary with the max nesting levels of other structures that appear during the way
        // This recursive solution is enough as we don't have structures with high nesting.
        private static int GetNestingLevel(
            IStructure structure,
            IDictionary<IStructure, int> knownNestingLevels)
        {
            // Without recursion prevention, we would be vulnerable to stack overflow crashes due to infinite recursion
            // (even in the case of not allowing circular structure dependencies, this might be an issue).
            // max-nesting each detected structure as it is seen, we avoid infinite recursion
            if (knownNestingLevels.TryGetValue(structure, out var knownMaxNestingLevel))
            {
                // return the known max-nesting level for this structure
                return knownMaxNestingLevel;
            }
            // create a dummy entry to avoid infinite recursion
            knownNestingLevels[structure] = 0;

            // The placeholder 0 already stored becomes the final level for a structure with no
            // attributes.
            if (structure.Attributes.IsEmpty())
            {
                return 0;
            }

            // Each attribute is cast to IAttributeSignature to reach its data type, and the
            // deepest attribute sets the level. For example, if A has an attribute of structure B
            // and B has only text attributes, B is 0 and A is 1. In a cycle from A to B and back
            // to A, the inner A hits its placeholder 0, so B is 1 and A is 2.
            var maxNestingLevel = structure.Attributes.Max(attr => GetInnerNestingLevel(((IAttributeSignature)attr).DataType, knownNestingLevels));
            // This overwrites the placeholder so that later lookups get the real level.
            knownNestingLevels[structure] = maxNestingLevel;
            return maxNestingLevel;
        }

        private static int GetInnerNestingLevel(
            ITypeSignature innerType,
            IDictionary<IStructure, int> knownNestingLevels)
        {
            switch (innerType)
            {
                // A named structure adds one level on top of its own nesting.
                case IStructure namedStructure:
                    return 1 + GetNestingLevel(namedStructure, knownNestingLevels);
                case IAnonymousStructure anonStructure:
                    // Anonymous structures and lists pass through the inner level without adding
                    // one. An anonymous structure with no attributes has nesting 0.
                    return anonStructure.Attributes.Select(attr => GetInnerNestingLevel(attr.DataType, knownNestingLevels)).DefaultIfEmpty(0).Max();
                // A list adds no level: a list of B counts the same as B itself, so an attribute
                // of that type gives 1 plus B's level.
                case IListType list:
                    return GetInnerNestingLevel(list.ElementType, knownNestingLevels);
                // Any other type, such as a primitive, contributes 0.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The parser's feature counters are copied one to one, with no further computation.
        /// </summary>
        private void SetSpecificFeatureStatistics(SwaggerParserStatistics statistics)
        {
            ElementsWithMultipleTypesCount = statistics.ElementsWithMultipleTypesCount;
            ElementsWithMultipleTypesAssumedAsTextCount = statistics.ElementsWithMultipleTypesAssumedAsTextCount;
            ParametersUnderPathCount = statistics.ParametersUnderPathCount;
            ServerEndpointsCount = statistics.ServerEndpointsCount;
            UsagesOfAllOfCount = statistics.UsagesOfAllOfCount;
        }
    }
}
