/*
 * Serves property suggestions for Assign nodes. It validates the (object, property descriptor,
 * iteration) context and builds a request from the node's enclosing action flow. It then answers
 * from a PredictionsCache, calling the remote service through the base engine only when the cache
 * produces a fresh value. Fresh results have their value confidences adjusted by category before
 * they are cached. Each successful HTTP response can update threshold settings from its headers,
 * and those settings steer that adjustment. Telemetry for cache misses and for processed
 * predictions is sent with errors handled silently.
 */
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Plugin.PropertiesSmartAssistant.Cache;
using ServiceStudio.Plugins.AI.Common.Engine;
using ServiceStudio.Plugins.AI.Common.Engine.QueryGrabber;
using ServiceStudio.Plugins.AI.Common.Engine.StateManager;
using ServiceStudio.Plugins.AI.Common.Engine.Statician;
using ServiceStudio.Plugins.AI.Common.Telemetry;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Telemetry;
using static ServiceStudio.Plugin.PropertiesSmartAssistant.Telemetry.Telemetry;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Engine;

internal class RemoteEngine : AbstractRemoteEngine<Tuple<AbstractObject, PropertyDescriptor, long>, RemoteEngine.Request, RemoteEngine.Reply, RemoteEngine.Reply.Prediction>
{

    #region Constants

    private const string DevServerEndpoint = "https://qa.ai.propsuggest.example/properties-suggestions/";
    private const string ProdServerEndpoint = "https://api.propsuggest.example/ai/properties-suggestions/";

    private const string SettingsGuidString = "B39CEF1A-0D16-4E70-82D7-0BD6E94A5FAE";

    /// <summary>
    /// Event name used by SendCacheMissTelemetry each time the cache needs a fresh value.
    /// </summary>
    private const string CacheMissEventName = "PredictionsCacheMiss";

    #endregion

    #region Fields & Properties
    /// <summary>
    /// One cache per engine instance, created in the constructor. Its keys come from requests
    /// cleaned by GetRequestDataForCacheKey.
    /// </summary>
    private readonly PredictionsCache cache;


    /// <summary>
    /// Each name serves twice: as the HTTP response header that is read, and as the setting name
    /// passed to UpdateSetting.
    /// </summary>
    private static readonly string[] ConfigsToUpdate =
    [
        "AI.Cutoff.Variable",
        "AI.Cutoff.Value",
        "AI.Assign.ValuePredictions.AdjustConfidence",
        "AI.Assign.ValuePredictions.VariablesCategoryConfidenceThreshold",
        "AI.Assign.ValuePredictions.IncorrectCategoryPenalty"
    ];

    /// <summary>
    /// The debug custom endpoint wins unless it is null, empty or the literal text "null". For
    /// example, a value of "null" falls back to the production endpoint.
    /// </summary>
    protected sealed override string RemoteServiceBaseAddress =>
        !Settings.Settings.Debug_CustomEndpoint.IsOneOf(null, string.Empty, "null")
            ? Settings.Settings.Debug_CustomEndpoint
            : ProdServerEndpoint;

    protected override string SettingsBagGuidString => SettingsGuidString;

    protected override string EventEmitterNameForTelemetry => "PropertySuggestions";

    protected override bool ShouldTraceRequest => false;

    protected override bool ShouldLogErrorResponses => false;

    /// <summary>
    /// When ModelVersionInAPI is "v2", the base relative URI gets "?impl=v2" appended. A blank or
    /// whitespace-only version leaves the URI unchanged.
    /// </summary>
    protected override string RemoteServiceRelativeUri
    {
        get
        {
            string remoteServiceRelativeUri = base.RemoteServiceRelativeUri;
            string modelVersionInAPI = Settings.Settings.ModelVersionInAPI;

            if (!string.IsNullOrWhiteSpace(modelVersionInAPI))
            {
                remoteServiceRelativeUri += "?impl=" + modelVersionInAPI;
            }
            return remoteServiceRelativeUri;
        }
    }

    #endregion

    /// <summary>
    /// Subscribing UpdateThresholdSettings means every successful remote response may rewrite the
    /// confidence thresholds used by later adjustments.
    /// </summary>
    public RemoteEngine(ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry, IStatician statician, IStateManager? stateManager = null) : base(telemetry, statician, stateManager, new(Settings.Settings.Debug_NeverDisable, new PropertiesSmartAssistantOperationalTelemetryParameters()))
    {
        cache = new(telemetry, nameof(RemoteEngine), new PropertiesSmartAssistantOperationalTelemetryParameters());
        RemoteServiceResponseSuccessful += UpdateThresholdSettings;
    }

    #region Abstract Overrides

    /// <summary>
    /// Only Assign nodes that are loaded, not disabled and have at least one incoming link are
    /// accepted; any other object is rejected.
    /// </summary>
    protected override bool ContextIsValid(Tuple<AbstractObject, PropertyDescriptor, long> context)
        => context.Item1 is Assign obj
            && obj.IsLoaded
            && !obj.IsDisabled
            && !obj.InLinks.IsNullOrEmpty();

    /// <summary>
    /// The iteration number is dropped here. It reaches only the troubleshooting telemetry built by
    /// GetInternalContextForTroubleshooting.
    /// </summary>
    protected override Request GetRequestData(Tuple<AbstractObject, PropertyDescriptor, long> context)
    {
        (AbstractObject obj, PropertyDescriptor prop, _) = context;

        return InnerGetRequestData(obj, prop);
    }

    /// <summary>
    /// A null context or an unloaded object yields an empty parameter set. Otherwise the
    /// null-conditionals let missing module or kind data become null entries instead of throwing.
    /// </summary>
    public override TelemetryParameters GetFeatureContextForTroubleshooting(Tuple<AbstractObject, PropertyDescriptor, long> context)
    {
        if (context == null || !context.Item1.IsLoaded)
        {
            return new PropertiesSmartAssistantOperationalTelemetryParameters();
        }

        return new PropertiesSmartAssistantOperationalTelemetryParameters
            {
                {"moduleName", context.Item1?.OwnerESpace?.Name},
                {"moduleType", context.Item1?.OwnerESpace?.ESpaceType.ToString()},
                {"targetObjectName", context.Item1?.DisplayName},
                {"targetObjectKind", context.Item1?.AbstractObjectKind?.DisplayName},
                {"targetPropertyDescriptor", context.Item2?.DisplayName}
            };
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The object's parent must be an IActionFlow, or the cast throws. A null property descriptor
    /// becomes an empty name.
    /// </summary>
    private static Request InnerGetRequestData(AbstractObject obj, PropertyDescriptor prop) => new()
    {
        ObjectInEdition = obj.Key.ToString(),
        PropertyDescriptor = prop?.Name ?? string.Empty,
        FlowData = new ActionFlows(Settings.Settings.Debug_CollectBothInferenceAndTrainingObjects, Settings.Settings.Debug_CollectIncompleteAssignments).GetFlowInfo(string.Empty, (IActionFlow)obj.GetParent())
    };

    /// <summary>
    /// Gets the request data for use in cache key generation.
    /// This method cleans the request data to remove dynamic properties that should not affect cache keys.
    /// </summary>
    /// <param name="context">The context containing the object, property descriptor, and iteration number.</param>
    /// <returns>Clean request data suitable for hashing, or null if request data cannot be generated.</returns>
    protected Request? GetRequestDataForCacheKey(Tuple<AbstractObject, PropertyDescriptor, long> context)
    {
        Request? request;

        // If the model's collections change while the flow data is being gathered, the payload is
        // logged and discarded. Other exceptions propagate to the caller.
        try
        {
            request = GetRequestData(context);
        }
        catch (C5.CollectionModifiedException collectionModifiedException)
        {
            Providers.Instance.GetGeneralLogger().LogException(collectionModifiedException, "Payload Discarded", ExceptionType.ServiceStudio);

            return null;
        }

        // CleanUpForCacheUse mutates this request in place. It blanks PropertyDescriptor and each
        // node's display name and position. Requests that differ only in those fields therefore
        // hash to the same cache key.
        return request.CleanUpForCacheUse();
    }

    /// <summary>
    /// The log line falls back to "unknown" for a missing model version and 0 for missing
    /// predictions. The returned predictions may be null.
    /// </summary>
    protected override IEnumerable<Reply.Prediction>? ProcessPredictions(Tuple<AbstractObject, PropertyDescriptor, long> context, Action<string> logOperation, Reply serverResponse)
    {
        logOperation?.Invoke($"Service called: {serverResponse?.ModelVersion ?? "unknown"} model returned {serverResponse?.Predictions?.Length ?? 0} predictions");

        SendPredictionsTelemetry(context, serverResponse?.ModelVersion, serverResponse?.Predictions);

        return serverResponse?.Predictions;
    }

    #endregion

    #region HttpResponse-driven Setting Updates Private Methods

    private static void UpdateThresholdSettings(System.Net.Http.HttpResponseMessage response)
    {
        // Without a response there are no headers to read, so nothing is updated.
        if (response == null)
        {
            return;
        }

        // Checking headers for tresholds
        foreach (string configName in ConfigsToUpdate)
        {
            // Headers that are absent, or whose value resolves to null, leave the existing setting
            // untouched.
            if (response.Headers.TryGetValues(configName, out IEnumerable<string>? configValue))
            {
                string? config = configValue.FirstIfSingleOrDefault();

                if (config != null)
                {
                    Settings.Settings.Instance.UpdateSetting(configName, config);
                }
            }
        }
    }

    #endregion

    #region Override

    /// <summary>
    /// A prepare call counts as a cache request start (prefetch). Any other call counts as an
    /// urgent cache access, because the caller is waiting on it. Both then take the same cached
    /// path.
    /// </summary>
    public Task<Results<RemoteEngine.Reply.Prediction>> GetSuggestions(Tuple<AbstractObject, PropertyDescriptor, long> context, Action<string> logOperation, IWorkspace workspace, bool isPrepare)
    {
        if (isPrepare)
        {
            statician.RegisterNewCacheRequestStart();
        }
        else
        {
            // This function call is blocking UI, so a cache prompt was requested
            statician.RegisterNewUrgentCacheAccess();
        }

        return this.GetSuggestions(context, logOperation, workspace);
    }

    /// <summary>Get suggestions using the cache.</summary>
    /// <param name="context">The context containing the object, property descriptor, and iteration number.</param>
    /// <param name="logOperation">Callback used to log the operations performed.</param>
    /// <param name="workspace">The workspace is required so changes can be Undone/Redone</param>
    public override async Task<Results<RemoteEngine.Reply.Prediction>> GetSuggestions(Tuple<AbstractObject, PropertyDescriptor, long> context, Action<string> logOperation, IWorkspace workspace)
    {
        Request? request = GetRequestDataForCacheKey(context);

        // When request data could not be built, a failure result is returned and nothing is
        // cached.
        if (request is null)
        {
            return Results.Failure<Reply.Prediction>(null);
        }

        // This is the producer handed to the cache for this key. Each run sends cache-miss
        // telemetry, fetches through the base engine and adjusts every prediction before
        // returning.
        async Task<Results<Reply.Prediction>?> GetSuggestions()
        {
            SendCacheMissTelemetry(context);

            Results<Reply.Prediction>? returnObj = await base.GetSuggestions(context, logOperation, workspace);
            // This runs only when the setting is enabled and no Variable-category value beats the
            // threshold. Values outside the ideal category are then multiplied by 1 − penalty; for
            // example, a penalty of 0.3 turns 0.8 into 0.56. The ideal category is Expression when
            // the variable-category confidence is exactly 0, otherwise Variable. Unknown (0) is
            // never penalized, because HasFlag(0) is always true.
            returnObj?.Apply(pred => pred.AdjustValueConfidenceByCategory());
            return returnObj;
        }

        return await cache.AddIfMissing(request, GetSuggestions);
    }

    /// <summary>
    /// The iteration number is wrapped in a one-element "extraInfo" array so it can be merged into
    /// other telemetry parameters.
    /// </summary>
    private TelemetryParameters GetInternalContextForTroubleshooting(Tuple<AbstractObject, PropertyDescriptor, long> context)
    {
        return new TelemetryParameters
        {
            { "extraInfo", new TelemetryParameters[]
                {
                    new ()
                    {
                        {"iteration", context.Item3},
                    }
                }
            }
        };
    }

    /// <summary>
    /// Here oracleId is the reply's model version. The event records the flow and edited object by
    /// tag and key, together with the full predictions array.
    /// </summary>
    private void SendPredictionsTelemetry(Tuple<AbstractObject, PropertyDescriptor, long> context, string? oracleId, IEnumerable<RemoteEngine.Reply.Prediction?>? predictions)
    {
        Safe.Action(() =>
        {
            (AbstractObject objectInEdition, PropertyDescriptor? propertyInEdition, _) = context;

            telemetry.Event(Events.EngineExecution.ToString(), "PropertySuggestions", new PropertiesSmartAssistantFunctionalTelemetryParameters()
            {
                { "engine", EngineNameForTelemetry },
                { "modelId", oracleId },
                { "flow", objectInEdition.GetParent().TagName },
                { "flowKey", objectInEdition.GetParent().Key.ToString() },
                { "objectInEditionName", objectInEdition.TagName },
                { "objectInEditionKey", objectInEdition.Key.ToString() },
                { "propertyInEditionName", propertyInEdition?.ToString() },
                { "predicted", predictions?.ToArray() },
            }.Merge(GetInternalContextForTroubleshooting(context)));
        })
        .ExecuteWithSilentErrorHandling("PropertySuggestions failed to send predictions telemetry", ExceptionType.ServiceStudio);
    }

    private void SendCacheMissTelemetry(Tuple<AbstractObject, PropertyDescriptor, long> context)
    {
        Safe.Action(() =>
        {
            TelemetryParameters featureContext = GetFeatureContextForTroubleshooting(context);
            TelemetryParameters internalContext = GetInternalContextForTroubleshooting(context);

            // The feature context (module, object, property) and the internal context (iteration)
            // are merged into one cache-miss event.
            telemetry.Event(CacheMissEventName, "PropertySuggestions", featureContext.Merge(internalContext));
        })
        .ExecuteWithSilentErrorHandling("PropertySuggestions failed to send cache miss telemetry", ExceptionType.ServiceStudio);
    }

    #endregion

    #region Request and Reply Definitions

    /// <summary>
    /// This object is serialized twice: as the remote payload under these snake_case JSON names,
    /// and by PredictionsCache.GetKey to build cache keys.
    /// </summary>
    internal class Request
    {
        [Newtonsoft.Json.JsonProperty("object_in_edition")]
        public string ObjectInEdition;

        [Newtonsoft.Json.JsonProperty("property_descriptor")]
        public string PropertyDescriptor;

        [Newtonsoft.Json.JsonProperty("flow_data")]
        public IFlowData FlowData;
    }

    internal class Reply
    {
        [Newtonsoft.Json.JsonProperty("modelVersion")]
        public string ModelVersion;

        [Newtonsoft.Json.JsonProperty("predictions")]
        public Prediction[] Predictions;

        public class Prediction
        {
            [Newtonsoft.Json.JsonProperty("varKey")]
            public string Variable;

            [Newtonsoft.Json.JsonProperty("varConfidence")]
            public double Confidence;

            [Newtonsoft.Json.JsonProperty("valuePredictions")]
            public ValuePrediction[] ValuePredictions;

            /// <summary>
            /// Only its comparison with 0 matters in AdjustValueConfidenceByCategory: a value of 0
            /// makes Expression the ideal category.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("valueIsVariableCategoryConfidence")]
            public double ValuePredictionsAreVariableCategoryConfidence;
        }

        public class ValuePrediction
        {
            [Newtonsoft.Json.JsonProperty("value")]
            public string Value;

            [Newtonsoft.Json.JsonProperty("valueConfidence")]
            public double Confidence;

            [Newtonsoft.Json.JsonProperty("valueCategory")]
            public ValueCategory Category;
        }

        /// <summary>
        /// Flags let one category stand for a set. For example, Expression is 2+4+8+16+32 = 62, so
        /// Expression.HasFlag(SimpleString) is true and Expression.HasFlag(Variable) is false.
        /// </summary>
        [System.Flags]
        public enum ValueCategory
        {
            Unknown = 0,
            Variable = 1,
            BuiltInFunction = 1 << 1,
            SingleSelfVarIncrement = 1 << 2,
            SimpleString = 1 << 3,
            SimpleNumber = 1 << 4,
            SimpleBoolean = 1 << 5,
            Expression = BuiltInFunction | SingleSelfVarIncrement | SimpleString | SimpleNumber | SimpleBoolean
        }
    }

    #endregion
}
