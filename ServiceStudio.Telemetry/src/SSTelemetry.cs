/*
 * Collects Service Studio telemetry events and passes them to the BridaNia telemetry client
 * through a replaceable sender held by one static instance. Until Initialize runs, that instance
 * uses a sender that only queues each call as a deferred action. Initialize builds the real client
 * from the provider, swaps in a live sender, sends the session-start event and then replays the
 * queue into the new sender. The nested static classes build each event inside a factory delegate
 * and hand it to Instance.Sender, so the event is created only when a sender runs it. The live
 * sender wraps each send in SafeExecute, adds tracing activity ids to dictionary custom data and
 * attaches extension blocks for errors. Dispose sends the session-stop event before disposing the
 * sender, and the live sender's Dispose flushes the client.
 */
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using BridaNia.Telemetry.Extensions;
using ServiceStudio.CrashAPI;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Telemetry.Events;
using ServiceStudio.Telemetry.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Telemetry
{
    public partial class SSTelemetry : IDisposable
    {
        #region Constants
        internal const Channel TelemetryChannel = Channel.Telemetry;
        #endregion // Constants

        #region Fields
        /// <summary>
        /// Shared by every instance; when tracing is attached, its level decides whether
        /// OnTraceTelemetry writes the full serialization or the compact line.
        /// </summary>
        private static readonly TraceSwitch telemetryTraceSwitch = new OSTraceSwitch("Telemetry", string.Empty);
        /// <summary>
        /// Client created by InitializeOnlineTelemetry; it stays null until Initialize runs, and
        /// Dispose and the trace start/stop methods dereference it.
        /// </summary>
        private BridaNia.Telemetry.Telemetry telemetry;
        /// <summary>
        /// Re-entry flag for SafeExecute, changed only through InterlockedUtils; while one call
        /// holds it, a nested telemetry call takes the plain try/catch path instead of the guarded
        /// one.
        /// </summary>
        private int isExecutingTelemetry;

        /// <summary>
        /// Cache filled by GetOSInfo on first use, so the provider is asked for OS details once per
        /// instance.
        /// </summary>
        private BridaNia.Telemetry.Extensions.TelemetryOS osInfo = null;
        #endregion // Fields

        #region Events
        /// <summary>
        /// Raised for every message the client publishes, with the compact log line as the first
        /// argument and the full serialization as the second.
        /// </summary>
        public event Action<String, String> MessagePublished;

        #region Static Properties
        /// <summary>
        /// Created eagerly with the buffering constructor, so events raised before Initialize are
        /// queued rather than dropped; a derived class can replace it through the protected setter.
        /// </summary>
        public static SSTelemetry Instance { get; protected set; } = new SSTelemetry();
        #endregion // Static Properties

        #region Events

        /// <summary>
        /// Raised at the end of Initialize, after the buffered events have been replayed into the
        /// new sender.
        /// </summary>
        public static event TelemetryInitializedHandler TelemetryInitialized;
        /// <summary>
        /// Raised by LogOperation for UI events and non-generic system events, with a title and the
        /// event's public field values.
        /// </summary>
        public static event LoggedOperationHandler LoggedOperation;

        public delegate void TelemetryInitializedHandler();
        #endregion // Events

        #region Delegates
        public delegate void LoggedOperationHandler(string title, Dictionary<string, object> extraLogInfo);
        #endregion //Delegates

        #endregion // Events

        #region Properties
        /// <summary>
        /// Source of context, settings and client configuration; it is null until Initialize, so
        /// the Get helpers and the session-start event depend on Initialize having run first.
        /// </summary>
        public ITelemetryProvider TelemetryProvider { get; protected set; }

        /// <summary>
        /// Starts as the buffering sender and is replaced in InitializeOnlineTelemetry; Initialize
        /// reads the old value before that, so its queue can still be replayed.
        /// </summary>
        internal ITelemetrySender Sender { get; private set; }

        /// <summary>
        /// Supplies the current activity whose ids WithTracingMetadata copies into dictionary
        /// custom data; a null tracer means no activity fields are added.
        /// </summary>
        protected ITracer Tracer { get; private set; }
        #endregion // Properties

        #region Constructor and destructor
        /// <summary>
        /// The default instance queues every call in a BufferedTelemetrySender until Initialize
        /// supplies a sender that actually sends.
        /// </summary>
        protected SSTelemetry()
        : this(new BufferedTelemetrySender())
        {
        }

        /// <summary>
        /// Lets a derived class choose the first sender; Initialize replays it later only if it
        /// implements IBufferedTelemetrySender.
        /// </summary>
        protected SSTelemetry(ITelemetrySender sender)
        {
            Sender = sender;
        }
        #endregion // Constructor and destructor
        
        #region Initialization Methods

        /// <summary>
        /// Passes a null sender, so InitializeOnlineTelemetry creates a TelemetrySender bound to
        /// the new client.
        /// </summary>
        public static SSTelemetry Initialize(ITelemetryProvider telemetryProvider, ITracer tracer)
            => Initialize(telemetryProvider, tracer, null);

        public static SSTelemetry Initialize(ITelemetryProvider telemetryProvider, ITracer tracer, ITelemetrySender sender)
        {
            // Captured before InitializeOnlineTelemetry overwrites Sender, so events queued during
            // startup can still be reached afterwards.
            ITelemetrySender currentSender = Instance.Sender;

            Instance.Tracer = tracer;
            // Must run before SessionStart, whose event factory reads TelemetryProvider and whose
            // Notify goes through the new Sender.
            Instance.InitializeOnlineTelemetry(telemetryProvider, sender);
            // Runs before the queue is replayed, so the session-start event is sent ahead of
            // events that were buffered earlier.
            SessionState.SessionStart();

            // True only on the first Initialize; a second call finds the live sender captured here
            // and replays nothing.
            if (currentSender is IBufferedTelemetrySender bufferedTelemetrySender)
            {
                // Queued actions are replayed against the new sender in the order they were
                // queued; their event factories run only now.
                bufferedTelemetrySender.DispatchBufferedTelemetryEvents(Instance.Sender);
            }

            TelemetryInitialized?.Invoke();

            return Instance;
        }
        

        private void InitializeOnlineTelemetry(ITelemetryProvider telemetryProvider, ITelemetrySender sender)
        {
            TelemetryProvider = telemetryProvider;

            // The context is read once here for the client's fixed settings; GetSSContext reads it
            // again on each send.
            ServiceStudioContext serviceStudioContext = telemetryProvider.GetServiceStudioContext();
            // Every setting comes from the provider; the activation-code and serial-number sources
            // are passed as method groups rather than their current values.
            telemetry = new BridaNia.Telemetry.Telemetry(
                Component.ServiceStudio,
                serviceStudioContext.ServiceStudioVersion,
                telemetryProvider.IsTelemetryEnabled,
                serviceStudioContext.InstallerId,
                telemetryProvider.GetAllActivationCodes,
                telemetryProvider.GetAllSerialNumbers,
                serviceStudioContext.SessionId,
                telemetryProvider.EndpointUrlOverride,
                telemetryProvider.TelemetryMessagesBufferSize,
                telemetryProvider.HttpClient,
                telemetryProvider.MaxRetriesAllowed,
                telemetryProvider.ExponentialBackoffSeedForRetrying);
            
            // A sender supplied by the caller is used as is; otherwise a TelemetrySender bound to
            // the new client is created.
            Sender = sender ?? new TelemetrySender(telemetry);
            // Publishing feeds this instance's MessagePublished event; Dispose removes this
            // handler again.
            telemetry.MessagePublished += OnTelemetryPublished;
            // When the client stops retrying a publish, OnMaxPublishRetriesReached schedules a
            // delayed report through the normal pipeline.
            telemetry.MaxPublishRetriesReached += OnMaxPublishRetriesReached;
        }
        #endregion // Initialization Methods

        #region Handlers
        /// <summary>
        /// Attached to the client only between StartTracingTelemetryEvents and
        /// StopTracingTelemetryEvents.
        /// </summary>
        private static void OnTraceTelemetry(TelemetryGenericMessage msg)
        {
            // Verbose tracing writes the event type plus the full serialization; any lower level
            // writes only the compact line.
            if (telemetryTraceSwitch.TraceVerbose)
            {
                telemetryTraceSwitch.WriteLine(msg.EventType + " " + msg.Serialize());
            }
            else
            {
                telemetryTraceSwitch.WriteLine(GetCompactLog(msg));
            }
        }

        private static string GetCompactLog(TelemetryGenericMessage msg)
        {
            // Builds the quoted event type, then the serialized domain part, then a comma and the
            // serialized custom part only when Custom is non-null; with Custom null the line ends
            // after the domain part.
            return $"\"{msg.EventType}\", {msg.SerializeDomain()}{(msg.Custom != null ? ", " + msg.SerializeCustom() : "")}";
        }

        private void OnTelemetryPublished(TelemetryGenericMessage msg)
        {
            // Subscribers get both forms, so each can choose between the short line and the full
            // payload.
            MessagePublished?.Invoke(GetCompactLog(msg), msg.Serialize());
        }

        private static void OnMaxPublishRetriesReached(Exception exception)
        {
            // The 10-second wait and the report run inside the delegate given to the task runner,
            // not in the handler that the client invokes.
            TaskRunnerProvider.Instance.Run(
                () =>
                {
                    Thread.Sleep(TimeSpan.FromSeconds(10));
                    var ssEvent = "TelemetryWasNotSent";
                    // The exception text is the only parameter; a null exception gives a null
                    // value under the key exception.
                    var telemetryParameters = new TelemetryParameters()
                    {
                        { "exception" , exception?.ToString() },
                    };
                    // Sent as a Generic system event through the usual sender, so it is never
                    // written to the operations log.
                    SystemEvent.Generic(ssEvent, null, null, null, telemetryParameters);
                });
        }
        #endregion // Handlers

        #region Public methods

        /// <summary>
        /// Ignores both arguments and returns Sandbox, so every send and upload in this class
        /// targets that environment.
        /// </summary>
        private APIEnvironment GetEnvironment(TelemetryEvent telemetryEvent = null, bool sendToProduction = false)
        {
            return APIEnvironment.Sandbox;
        }

        /// <summary>
        /// Built on each call, so the feature toggles and context reflect the provider's state at
        /// send time.
        /// </summary>
        private TelemetryServiceStudioContext GetSSContext()
        {
            var serviceStudioContext = TelemetryProvider.GetServiceStudioContext();

            return new TelemetryServiceStudioContext
                       {
                           ServiceStudioVersion = serviceStudioContext.ServiceStudioVersion,
                           InstallerId = serviceStudioContext.InstallerId,
                           ServiceStudioId = serviceStudioContext.ServiceStudioId,
                           Revision = serviceStudioContext.Revision,
                           FeatureToggles = TelemetryProvider.GetFeatureToggles()
                       };
        }

        private BridaNia.Telemetry.Extensions.TelemetryOS GetOSInfo()
        {
            // Filled once per instance; later calls return the cached object even if the provider
            // would now report differently.
            if (osInfo == null)
            {
                var operatingSystemInfo = TelemetryProvider.GetOperatingSystemInfo();
                osInfo = new BridaNia.Telemetry.Extensions.TelemetryOS(
                    operatingSystemInfo.Name,
                    operatingSystemInfo.Version,
                    operatingSystemInfo.Build,
                    operatingSystemInfo.IsServer);
            }
            return osInfo;
        }

        /// <summary>
        /// Uses the client library's shared device object; the provider is not consulted.
        /// </summary>
        private BridaNia.Telemetry.Extensions.TelemetryDevice GetDeviceInfo() => BridaNia.Telemetry.Extensions.TelemetryDevice.Instance;

        private TelemetryDisplay GetDisplayInfo()
        {
            // Copies the provider's view properties into a fresh extension on each call; only
            // error events and their extension lists call it.
            var display = TelemetryProvider.GetViewProperties();
            return new TelemetryDisplay
                       {
                           PrimaryScreenResolution = display.PrimaryScreenResolution,
                           SecondScreenResolution = display.SecondScreenResolution,
                           ThirdScreenResolution = display.ThirdScreenResolution,
                           DPIX = display.DPIX,
                           DPIY = display.DPIY,
                           NumberOfScreens = display.NumberOfScreens
                       };
        }

        private BridaNia.Telemetry.Extensions.TelemetryPlatformServerContext GetPSContext()
        {
            // Reads the provider again on each call, so the extension matches the current
            // connection.
            var platformServerContext = TelemetryProvider.GetPlatformServerContext();

            // PlatformServer keeps only the first space-separated token of the trimmed version
            // text, e.g. " 1.2 build-7 " becomes "1.2"; a null version stays null.
            return new BridaNia.Telemetry.Extensions.TelemetryPlatformServerContext
                {
                    PlatformServer = platformServerContext.PlatformServerVersion?.Trim().SafeSplit(' ').FirstOrDefault(),
                    ActivationCode = platformServerContext.ActivationCode,
                    IPP = platformServerContext.IPP,
                    LicenseType = platformServerContext.LicenseType,
                    LicenseEdition = platformServerContext.LicenseEdition,
                    Sandbox = platformServerContext.Sandbox,
                    ApplicationServer = platformServerContext.ApplicationServer,
                    ApplicationServerVersion = platformServerContext.ApplicationServerVersion,
                    DatabaseProvider = platformServerContext.DB,
                    Protocol = platformServerContext.Protocol,
                    Serial = platformServerContext.Serial
                };
        }

        private UserInfo GetUserInfo()
        {
            return TelemetryProvider.GetUserInfo();
        }

        private BridaNia.Telemetry.Extensions.TelemetryESpaceInfo GetESpaceType(SegmentationKind? eSpaceType)
        {
            // A null segmentation kind becomes an empty string, so the extension always carries a
            // non-null value.
            return new BridaNia.Telemetry.Extensions.TelemetryESpaceInfo { ESpaceType = eSpaceType?.ToString() ?? string.Empty };
        }

        #endregion // Public methods

        #region Private methods
        /// <summary>
        /// Adds the current activity's Id, ParentId and formatted TraceId to dictionary custom data
        /// before the event is sent.
        /// </summary>
        private object WithTracingMetadata(object custom)
        {
            // Null custom starts a new dictionary; a Dictionary<string, object> is used as is, so
            // the caller's own dictionary gains the Activity keys; any other type gives null here
            // and receives no activity fields.
            var customMetadata = custom == null ? new Dictionary<string, object>() : custom as Dictionary<string, object>;
            var activity = Tracer?.CurrentActivity;

            // Both a current activity and a dictionary are needed; otherwise custom passes through
            // without tracing data.
            if (activity != null && customMetadata != null)
            {
                customMetadata["Activity_Id"] = activity.Id;
                customMetadata["Activity_ParentId"] = activity.ParentId;
                customMetadata["Activity_TraceId"] = activity.TraceId.ToLogInfo();
            }

            // A dictionary with entries is returned; otherwise the original custom is returned, so
            // null in with no current activity comes back as null rather than as an empty
            // dictionary.
            if (!customMetadata.IsNullOrEmpty())
                return customMetadata;
            
            return custom;
        }

        /// <summary>
        /// Chooses between two error-handling paths for one telemetry step and returns the step's
        /// result or a default.
        /// </summary>
        private TResult SafeExecute<TResult>(Func<TResult> action)
        {
            // The guarded path needs features loaded, the LogTelemetryCrashes toggle on and the
            // re-entry flag free; a call made while another holds the flag goes to the plain path
            // below.
            if (FeaturesProvider.IsInitialized && FeaturesProvider.Values.LogTelemetryCrashes && InterlockedUtils.TryEnterCriticalSection(ref isExecutingTelemetry))
            {
                try
                {
                    // Failures on this path go to Safe.Function's silent error handling under the
                    // label "Error in telemetry".
                    return Safe.Function(action)
                               .ExecuteWithSilentErrorHandling("Error in telemetry");
                }
                finally
                {
                    // Released in finally, so an exception cannot leave the flag held and push
                    // every later call onto the plain path.
                    InterlockedUtils.ExitCriticalSection(ref isExecutingTelemetry);
                }
            }

            // Plain path: any exception is swallowed and the default is returned, which is
            // Guid.Empty for sends and a null task for uploads.
            try
            {
                return action();
            }
            catch
            {
                return default(TResult);
            }
        }

        public void Dispose()
        {
            // The session-stop event is sent first, while Sender can still send; Sender.Dispose
            // then flushes the live client.
            SessionState.SessionEnd();
            Sender.Dispose();
            // Detaching both handlers stops the disposed instance from raising MessagePublished or
            // tracing later messages.
            telemetry.MessagePublished -= OnTelemetryPublished;
            StopTracingTelemetryEvents();
        }

        /// <summary>
        /// True only when features are loaded, for every UI event and for every system event except
        /// Generic; commands, statistics and other event types are never logged.
        /// </summary>
        private static bool IncludeInOperationsLog(TelemetryEvent evt) => FeaturesProvider.IsInitialized &&
            (evt is TelemetryUIEvent ||
             evt is TelemetrySystemEvent systemEvent && systemEvent.Type != SystemEventType.Generic);

        private static void LogOperation(TelemetryEvent evt)
        {
            if (!IncludeInOperationsLog(evt))
                return;

            // Reflection runs on the runtime type, so fields declared on derived event classes are
            // included.
            var eventType = evt.GetType();
            // Reads a public field named Type; a missing field or a null value gives the title
            // "TE-Unknown", while a UI event whose Type is WindowOpened gives "TE-WindowOpened".
            var title = $@"TE-{eventType.GetField("Type")?.GetValue(evt) ?? "Unknown"}";
            // Collects every other public field by name and value; properties are not read, so
            // data exposed only through properties does not appear here.
            var extraLogInfo = eventType.GetFields()
                                  .Where(f => f.Name != nameof(TelemetrySystemEvent.Type))
                                  .ToDictionary(p => p.Name, p => p.GetValue(evt));

            // Nothing is raised when there are no subscribers; the event has already been built,
            // so this costs only the reflection above.
            LoggedOperation?.Invoke(title, extraLogInfo);
        }

        /// <summary>
        /// Adds the trace writer to the client's publish event; with C# events, calling this twice
        /// attaches it twice.
        /// </summary>
        public void StartTracingTelemetryEvents() => telemetry.MessagePublished += OnTraceTelemetry;

        public void StopTracingTelemetryEvents() => telemetry.MessagePublished -= OnTraceTelemetry;

        #endregion // Private methods

        /// <summary>
        /// Sender used before Initialize: each method queues a closure that repeats the same call
        /// on a later sender and returns an empty result immediately.
        /// </summary>
        internal class BufferedTelemetrySender : IBufferedTelemetrySender
        {
            /// <summary>
            /// First-in first-out queue of deferred calls with no size limit; it is drained only by
            /// DispatchBufferedTelemetryEvents.
            /// </summary>
            private readonly Queue<Action<ITelemetrySender>> bufferedTelemetryEvents = new Queue<Action<ITelemetrySender>>();

            void IBufferedTelemetrySender.DispatchBufferedTelemetryEvents(ITelemetrySender sender)
            {
                // Loops on Count rather than enumerating, so actions added while dispatch is
                // running, before the queue empties, are also run.
                while (bufferedTelemetryEvents.Count > 0)
                {
                    bufferedTelemetryEvents.Dequeue()(sender);
                }
            }

            public BridaNia.Telemetry.Telemetry Telemetry { get; }
            /// <summary>
            /// The event factory, ids and options are captured in the closure; the factory runs
            /// only when the queued call reaches the real sender.
            /// </summary>
            public Guid Notify<T>(Func<T> getTelemetryEvent, Guid? relatedEventId = null, object custom = null, bool sendToProduction = false, Extension[] extensions = null) where T : TelemetryEvent
            {
                bufferedTelemetryEvents.Enqueue(sender => sender.Notify(getTelemetryEvent, relatedEventId, custom, sendToProduction, extensions));
                // Returns Guid.Empty because no event id exists until the call is replayed.
                return default;
            }

            public Guid NotifyError<T>(Func<T> getTelemetryEvent, Guid? relatedEventId = null, object custom = null, bool sendToProduction = false, SegmentationKind? eSpaceType = null)
                where T : TelemetryEvent, ITelemetryErrorEvent
            {
                // The eSpace kind is captured with the call, so the replayed error gets the same
                // extension as an immediate send.
                bufferedTelemetryEvents.Enqueue(sender => sender.NotifyError(getTelemetryEvent, relatedEventId, custom, sendToProduction, eSpaceType));
                return default;
            }

            public Task<string> UploadFile(Guid relatedEventId, byte[] file, string filename, bool sendToProduction = false)
            {
                // An async lambda stored as an Action, so dispatch starts the upload without
                // awaiting it; a failure is turned into a TelemetryError and passed to this
                // buffer's own NotifyError, which queues it.
                bufferedTelemetryEvents.Enqueue(async sender =>
                {
                    try
                    {
                        await sender.UploadFile(relatedEventId, file, filename, sendToProduction);
                    }
                    catch (Exception ex)
                    {
                        NotifyError(() => new TelemetryError(ex));
                    }
                });
                // Callers get an empty string at once; the URL produced when the upload is
                // replayed is not returned to them.
                return Task.FromResult(string.Empty);
            }

            public Guid NotifyBulk<T>(Func<ITelemetryBulkEvent<T>> getTelemetryEvent, string category, Guid? relatedEventId = null, object custom = null, bool sendToProduction = false) where T : TelemetryEvent, ITelemetryBulkEvent<T>
            {
                // The category travels with the closure, so bulk grouping is kept when the call is
                // replayed.
                bufferedTelemetryEvents.Enqueue(sender => sender.NotifyBulk(getTelemetryEvent, category, relatedEventId, custom, sendToProduction));
                return default;
            }


            public void Dispose()
            {
                // nothing to do
            }
        }

        /// <summary>
        /// Live sender: each call builds the event inside SafeExecute, attaches tracing ids and
        /// sends it through the bound client with the environment from GetEnvironment.
        /// </summary>
        private class TelemetrySender : ITelemetrySender
        {
            public BridaNia.Telemetry.Telemetry Telemetry { get; }

            public TelemetrySender(BridaNia.Telemetry.Telemetry telemetry)
            {
                Telemetry = telemetry;
            }

            public Guid Notify<T>(Func<T> getTelemetryEvent, Guid? relatedEventId = null, object custom = null, bool sendToProduction = false, Extension[] extensions = null)
                where T : TelemetryEvent =>
                Instance.SafeExecute(() =>
                {
                    var telemetryEvent = getTelemetryEvent();
                    // Logged before sending, so the operations log receives the event even when
                    // the client call then throws.
                    LogOperation(telemetryEvent);
                    var effectiveCustom = Instance.WithTracingMetadata(custom);
                    // The client's returned id becomes the caller's result; on failure SafeExecute
                    // supplies Guid.Empty instead.
                    return Telemetry.Notify(telemetryEvent, Instance.GetEnvironment(telemetryEvent,sendToProduction), Component.ServiceStudio, relatedEventId, extensions, effectiveCustom);
                });

            /// <summary>
            /// Error events skip the operations log and carry the full set of extension blocks.
            /// </summary>
            public Guid NotifyError<T>(Func<T> getTelemetryEvent, Guid? relatedEventId = null, object custom = null, bool sendToProduction = false, SegmentationKind? eSpaceType = null)
                where T : TelemetryEvent, ITelemetryErrorEvent =>
                Instance.SafeExecute(() =>
                {
                    var telemetryEvent = getTelemetryEvent();
                    var effectiveCustom = Instance.WithTracingMetadata(custom);
	                // Extension.TryComputeAll evaluates the six providers here, at send time,
	                // including the eSpace kind captured from the call.
	                return Telemetry.Notify(
		                telemetryEvent,
		                Instance.GetEnvironment(telemetryEvent, sendToProduction),
		                Component.ServiceStudio,
		                relatedEventId,
		                Extension.TryComputeAll(new Func<Extension>[]
		                    {
                                Instance.GetDeviceInfo,
                                Instance.GetDisplayInfo,
                                Instance.GetOSInfo,
                                Instance.GetSSContext,
                                Instance.GetPSContext,
                                () => Instance.GetESpaceType(eSpaceType)
                            }),
		                effectiveCustom
	                );
                });

            public async Task<string> UploadFile(Guid relatedEventId, byte[] file, string filename, bool sendToProduction = false)
            {
                // SafeExecute gives null when starting the upload throws; that null is passed back
                // instead of being awaited, and exceptions from the awaited task itself are not
                // caught in this method.
                var uploadTask = Instance.SafeExecute(() => Telemetry.UploadFile(relatedEventId, file, filename, Instance.GetEnvironment(null, sendToProduction)));
                if (uploadTask == null)
                {
                    return null;
                }
                return await uploadTask;
            }

            public Guid NotifyBulk<T>(Func<ITelemetryBulkEvent<T>> getTelemetryEvent, string category, Guid? relatedEventId = null, object custom = null, bool sendToProduction = false)
                where T : TelemetryEvent, ITelemetryBulkEvent<T> =>
                Instance.SafeExecute(() =>
                {
                    var telemetryEvent = getTelemetryEvent();
                    // Casts the bulk interface back to the concrete event type; a mismatch throws
                    // inside SafeExecute and the call returns Guid.Empty.
                    var bulkEvent = (T)telemetryEvent;
                    LogOperation(bulkEvent);
                    var effectiveCustom = Instance.WithTracingMetadata(custom);
                    // Bulk events carry the category and tracing metadata but no extensions.
                    return Telemetry.NotifyBulk(telemetryEvent, category, Instance.GetEnvironment(bulkEvent, sendToProduction), Component.ServiceStudio, relatedEventId, null, effectiveCustom);
                });

            public void Dispose()
            {
                // Flushes the client so messages still pending are pushed out when the owning
                // instance is disposed.
                Telemetry.Flush();
            }
        }

        #region UIEvent
        /// <summary>
        /// Window-level UI events; every TelemetryUIEvent goes to the operations log when features
        /// are loaded.
        /// </summary>
        public static class UIEvent
        {
            private const string DoNotUseWarning = "Do not call this method, use the telemetry properties instead";

            [Obsolete(DoNotUseWarning)]
            public static void ContextMenuOpened(string window, string interfaceArea, string label)
                => SendMetrics(UIEventType.ContextMenuOpened, window, interfaceArea, label);

            [Obsolete(DoNotUseWarning)]
            public static void WindowOpened(string window, string label)
                => SendMetrics(UIEventType.WindowOpened, window, label: label);

            [Obsolete(DoNotUseWarning)]
            public static void WindowClosed(string window, string label)
                => SendMetrics(UIEventType.WindowClosed, window, label: label);

            [Obsolete(DoNotUseWarning)]
            public static void Show(string window, string interfaceArea, string label = null)
                => SendMetrics(UIEventType.Show, window, interfaceArea, label: label);

            [Obsolete(DoNotUseWarning)]
            public static void Hide(string window, string interfaceArea, string label = null)
                => SendMetrics(UIEventType.Hide, window, interfaceArea, label: label);

            private static void SendMetrics(
                UIEventType type,
                string window,
                string interfaceArea = null,
                string label = null)
            {
                // Does nothing when Instance is null; otherwise the event is sent or, before
                // Initialize, queued.
                SSTelemetry.Instance?.Sender.Notify(() => new TelemetryUIEvent
                {
                    Type = type,
                    Window = window,
                    InterfaceArea = interfaceArea,
                    Label = label
                });
            }
        }

        /// <summary>
        /// Mouse, keyboard, scroll and drag-and-drop interactions, each sent as a
        /// TelemetryUserInteraction whose Context field holds the interaction's extra detail.
        /// </summary>
        public static class UserInteraction
        {
            private const string DoNotUseWarning = "Do not call this method, use the telemetry properties instead";

            /// <summary>
            /// The modifier keys are sent as the event's Context.
            /// </summary>
            [Obsolete(DoNotUseWarning)]
            public static void LeftClick(string window, string interfaceArea, string targetType, string label,
                                         string modifierKeys, string plugin = null, TelemetryParameters custom = null)
                => SendMetrics(InteractionType.LeftClick, window, interfaceArea, targetType, label, context: modifierKeys, plugin: plugin, custom: custom);

            [Obsolete(DoNotUseWarning)]
            public static void RightClick(string window, string interfaceArea, string targetType, string label,
                                         string modifierKeys, string plugin = null, TelemetryParameters custom = null)
                => SendMetrics(InteractionType.RightClick, window, interfaceArea, targetType, label, context: modifierKeys, plugin: plugin, custom: custom);

            [Obsolete(DoNotUseWarning)]
            public static void DoubleClick(string window,
                                  string interfaceArea,
                                  string targetType,
                                  string label,
                                  string plugin = null, TelemetryParameters custom = null)
                => SendMetrics(InteractionType.DoubleClick, window, interfaceArea, targetType, label, plugin: plugin, custom: custom);

            /// <summary>
            /// The pressed key is passed positionally into the context parameter, so it travels in
            /// Context like the modifier keys of clicks.
            /// </summary>
            [Obsolete(DoNotUseWarning)]
            public static void KeyPress(string window,
                           string interfaceArea,
                           string targetType,
                           string label,
                           string key,
                           string plugin = null, TelemetryParameters custom = null)
                => SendMetrics(InteractionType.KeyPress, window, interfaceArea, targetType, label, key, plugin: plugin, custom: custom);

            [Obsolete(DoNotUseWarning)]
            public static void TextInput(string window,
                                string interfaceArea,
                                string targetType,
                                string label,
                                string plugin = null, TelemetryParameters custom = null)
                => SendMetrics(InteractionType.TextInput, window, interfaceArea, targetType, label, plugin: plugin, custom: custom);

            [Obsolete(DoNotUseWarning)]
            public static void Scroll(string window,
                         string interfaceArea,
                         string plugin = null, TelemetryParameters custom = null) => SendMetrics(InteractionType.Scroll, window, interfaceArea, plugin: plugin, custom: custom);


            /// <summary>
            /// Shared by every drag in the process; Interlocked.Increment gives each Drag a
            /// distinct id until the int wraps round to negative values.
            /// </summary>
            private static volatile int eventCounter = 0;

            [Obsolete(DoNotUseWarning)]
            public static int Drag(string sourceWindow,
                                   string sourceInterfaceArea,
                                   string sourceTargetType,
                                   string sourceTargetLabel,
                                   string plugin = null, TelemetryParameters custom = null)
            {
                // The first Drag returns 1, and a Drop given that 1 sends RelatedEvent "1",
                // linking the two events.
                var dragEventId = Interlocked.Increment(ref eventCounter);
                SendMetrics(InteractionType.Drag, sourceWindow, sourceInterfaceArea, sourceTargetType, sourceTargetLabel, relatedEvent: dragEventId.ToString(), plugin: plugin, custom: custom);
                return dragEventId;
            }

            /// <summary>
            /// Sent with InteractionType.Drag as well; the drop is told apart by its Context of
            /// "ok" or "failed" and joined to its drag through RelatedEvent.
            /// </summary>
            [Obsolete(DoNotUseWarning)]
            public static void Drop(string dropWindow,
                                    string dropInterfaceArea,
                                    string dropTargetType,
                                    string dropTargetLabel,
                                    bool succeeded,
                                    int dragEventId,
                                    string plugin = null, TelemetryParameters custom = null)
                => SendMetrics(InteractionType.Drag, dropWindow, dropInterfaceArea, dropTargetType, dropTargetLabel, context: succeeded ? "ok" : "failed", relatedEvent: dragEventId.ToString(), plugin: plugin, custom: custom);

            private static void SendMetrics(InteractionType type,
                                   string window,
                                   string interfaceArea,
                                   string targetType = null,
                                   string label = null,
                                   string context = null,
                                   string relatedEvent = null,
                                   string plugin = null, TelemetryParameters custom = null)
            {
                // Custom parameters become the send's custom data, and WithTracingMetadata adds
                // tracing ids only when they are a Dictionary<string, object>.
                SSTelemetry.Instance?.Sender.Notify(
                    () => new TelemetryUserInteraction()
                    {
                        Window = window,
                        Type = type,
                        InterfaceArea = interfaceArea,
                        TargetLabel = label,
                        TargetType = targetType,
                        Context = context,
                        RelatedEvent = relatedEvent,
                        Plugin = plugin,
                    },
                    custom: custom);
            }
        }

        /// <summary>
        /// Command events; most go out as single TelemetryCommand events, while property changes
        /// use the bulk path with a category.
        /// </summary>
        public static class Command
        {
            public static void AutoAssign()
            {
                SendMetrics(description: "Auto Assign");
            }

            public static void Export(string description, string target, string source)
            {
                // The description gains the prefix "Export ", so an export of "Module" is sent as
                // "Export Module".
                SendMetrics(description: $"Export {description}", source: source, target: target);
            }

            public static void General(string description,
                          string commandName = "",
                          string commandTarget = "",
                          string targetPresenter = "",
                          string type = "",
                          TimeSpan? duration = null,
                          string[] resultObjects = null,
                          ITelemetryParameters extraInfo = null)
            {
                // Empty strings, not nulls, are the defaults for the command fields; the extra
                // information becomes custom data.
                SendMetrics(description: description,
                            name: commandName,
                            target: commandTarget,
                            presenter: targetPresenter,
                            type: type,
                            duration: duration,
                            resultObjects: resultObjects,
                            parameters: extraInfo);
            }

            public static void Help(string source, string target)
            {
                // Source and target identify where help was opened and which topic, under the
                // fixed description ShowHelpTopic.
                SendMetrics(description: "ShowHelpTopic", source: source, target: target);
            }

            public static void ChangeProperty(string category, string displayName, string objInEdition, string propertyName, string propertyType,
                                              ITelemetryParameters extraInfo = null)
            {
                // displayName becomes the Description and the command Name is fixed to
                // "rec.ChangeProp"; presenter is always empty and the category groups the bulk
                // events.
                SendMetricsBulk(
                    category,
                    displayName,
                    "rec.ChangeProp",
                    source: objInEdition,
                    target: propertyName,
                    presenter: string.Empty,
                    type: propertyType,
                    parameters: extraInfo);
            }

            public static void ChangeMultipleObjectsProperty(string category, string displayName, string objsInEdition, string propertyName, string propertyType,
                                              ITelemetryParameters extraInfo = null)
            {
                // Same shape as ChangeProperty, but the Name is "rec.MultipleChangeProp" and
                // Source holds the text describing all edited objects.
                SendMetricsBulk(
                    category,
                    displayName,
                    "rec.MultipleChangeProp",
                    source: objsInEdition,
                    target: propertyName,
                    presenter: string.Empty,
                    type: propertyType,
                    parameters: extraInfo);
            }

            public static void Undo(string description, Guid targetCommandRepeatId)
            {
                // Target holds the GUID text of the command being undone, so the undo can be
                // joined to that command.
                SendMetrics(description: description, name: "Undo", target: targetCommandRepeatId.ToString());
            }

            public static void Redo(string description, Guid targetCommandRepeatId)
            {
                // Same shape as Undo, with Name "Redo".
                SendMetrics(description: description, name: "Redo", target: targetCommandRepeatId.ToString());
            }

            /// <summary>
            /// Bulk variant of SendMetrics; the category is passed to NotifyBulk and the event type
            /// is fixed to TelemetryBulkCommand.
            /// </summary>
            private static void SendMetricsBulk(string category,
                                        string description,
                                        string name = "",
                                        string source = "",
                                        string target = "",
                                        string presenter = "",
                                        string type = "",
                                        TimeSpan? duration = null,
                                        string[] resultObjects = null,
                                        object parameters = null)
            {
                Instance?.Sender.NotifyBulk<TelemetryBulkCommand>(
                    () => new TelemetryBulkCommand
                    {
                        Description = description,
                        Name = name,
                        Source = source,
                        Target = target,
                        Presenter = presenter,
                        Type = type,
                        DurationMilliseconds = (duration.HasValue ? (int)duration.Value.TotalMilliseconds : (int?)null),
                        ResultObjects = resultObjects
                    },
                    category,
                    custom: parameters);
            }

            private static void SendMetrics(string description,
                                            string name = "",
                                            string source = "",
                                            string target = "",
                                            string presenter = "",
                                            string type = "",
                                            TimeSpan? duration = null,
                                            string[] resultObjects = null,
                                            object parameters = null)
            {
                // DurationMilliseconds is truncated to whole milliseconds, e.g. 1.5009 seconds
                // becomes 1500; no duration gives null.
                Instance?.Sender.Notify(
                    () => new TelemetryCommand
                    {
                        Description = description,
                        Name = name,
                        Source = source,
                        Target = target,
                        Presenter = presenter,
                        Type = type,
                        DurationMilliseconds = (duration.HasValue ? (int)duration.Value.TotalMilliseconds : (int?)null),
                        ResultObjects = resultObjects
                    },
                    custom: parameters);
            }
        }

        #endregion // UIEvent

        #region Error
        /// <summary>
        /// Builds crash reports whose stack lines merge frames parsed from the message, frames
        /// parsed from the raw trace and frames built by the client library.
        /// </summary>
        public static class Error
        {
            private static readonly Regex StackInExceptionMsgRegex = new Regex(@"at\s+(?<method>[^\s]+?)\s*(\((?<location>[^\s]*?)?(:(?<line>\d+)?)?(:(?<column>\d+)?)?\)|$)", RegexOptions.Compiled);

            // This is a fallback for the other regular expression, StackInExceptionMsgRegex
            private static readonly Regex StackInExceptionStackTraceRegex = new Regex(@"at\s*(?<method>.*?)(\sin\s(?<location>[^\s]+):line\s(?<line>\d+)\s?(?<column>\d+)?|$)", RegexOptions.Compiled);

            /// <summary>
            /// Returns the id of the sent error, or Guid.Empty while sends are still buffered or
            /// when SafeExecute absorbs a failure.
            /// </summary>
            public static Guid Crash(Exception exception,
                                     bool isUnrecoverable = false,
                                     string exceptionScope = "",
                                     SegmentationKind? eSpaceType = null,
                                     string crashExperience = "",
                                     Dictionary<string, object> extraParameters = null)
            {
                var customDictionary = new Dictionary<string, object>();
                // Starts with the flattened inner-exception chain as custom entries added through
                // Add.
                TelemetryError.GetFlatInnerExceptionChainCustomProperty(exception)
                              .Apply(pair => customDictionary.Add(pair.Key, pair.Value));

                if (extraParameters != null)
                {
                    // Indexer assignment lets caller-supplied parameters override chain entries
                    // with the same key instead of throwing.
                    extraParameters.Apply(param =>
                    {
                        customDictionary[param.Key] = param.Value;
                    });
                }

                // The error is built inside the factory, so under the buffering sender stack
                // parsing waits until replay; Instance is dereferenced without a null check here,
                // unlike most other helpers.
                return SSTelemetry.Instance.Sender
										  .NotifyError(() => GetTelemetryError(exception, isUnrecoverable, exceptionScope, crashExperience), custom: customDictionary, eSpaceType: eSpaceType);
            }

            internal static TelemetryError GetTelemetryError(Exception exception, bool isUnrecoverable, string exceptionScope, string crashExperience)
            {
                // Frames produced by the client library from the exception; these always come last
                // in the combined list.
                var stackLines = TelemetryBaseError.BuildStackTrace(exception);

                var fromMsgStackLines = new List<TelemetryStackLine>();
                // Message lines starting with "at " are parsed with the message regex, which
                // covers stacks embedded in message text.
                if(exception.Message != null)
                {
                    var lines = ExtractStackLines(exception.Message);

                    foreach(var line in lines)
                    {
                        if (IsValidStackLine(line, StackInExceptionMsgRegex, out var stackLine))
                        {
                            fromMsgStackLines.Add(stackLine);
                        }
                    }
                }

                if (exception.StackTrace != null)
                {
                    var stackRelatedLines = ExtractStackLines(exception.StackTrace);
                    // Sets how many leading StackTrace lines to parse: all of them when the
                    // library produced a single frame named "none", otherwise the surplus over its
                    // frame count; 5 lines against 3 library frames parses the first 2, and a zero
                    // or negative count makes Take yield nothing.
                    var interval = stackLines.Length == 1 && stackLines[0].Filename.Equals("none") ? stackRelatedLines.Length
                                                                                                   : stackRelatedLines.Length - stackLines.Length;

                    foreach (var line in stackRelatedLines.Take(interval))
                    {
                        if (IsValidStackLine(line, StackInExceptionStackTraceRegex, out var stackLine))
                        {
                            fromMsgStackLines.Add(stackLine);
                        }
                    }
                }

                // The combined order is message frames, then the parsed leading trace frames, then
                // the library's frames.
                return new TelemetryError(exception,
                    isUnrecoverable: isUnrecoverable,
                    stackLines: fromMsgStackLines.Concat(stackLines).ToArray(),
                    scope: exceptionScope,
                    experience: crashExperience);
            }

            private static string[] ExtractStackLines(string stringWithStack)
            {
                // Splits on the platform newline only, drops empty lines and keeps lines whose
                // trimmed text starts with "at "; text using another newline sequence stays one
                // line, and kept lines retain their indentation.
                return stringWithStack.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                                      .Where(l => l.Trim().StartsWith("at "))
                                      .ToArray();
            }

            private static bool IsValidStackLine(string stackLineToProcess, Regex regexToUse, out TelemetryStackLine newStackLine)
            {
                // Match may start anywhere in the line, so the indentation before "at" is skipped.
                var match = regexToUse.Match(stackLineToProcess);

                if (!match.Success)
                {
                    // A line that does not match is dropped by the caller rather than added as an
                    // empty frame.
                    newStackLine = null;
                    return false;
                }

                // Groups that took no part in the match yield empty strings, which become empty
                // text or zero below.
                var method = match.Groups["method"].Value;
                var location = match.Groups["location"].Value;
                var line = match.Groups["line"].Value;
                var column = match.Groups["column"].Value;

                // int.Parse only sees digit runs captured by the regex; a run too long for int
                // throws OverflowException to the caller.
                newStackLine = new TelemetryStackLine
                {
                  Method = method.IsNullOrEmpty() ? string.Empty : method.Trim(),
                  Filename = location.IsNullOrEmpty() ? string.Empty : location.Trim(),
                  LineNumber = line.IsNullOrEmpty() ? 0 : int.Parse(line),
                  ColumnNumber = column.IsNullOrEmpty() ? 0 : int.Parse(column)
                };

                return true;
            }
        }
        #endregion // Error

        #region FeatureTogglesChanged
        public static class FeatureTogglesChanged
        {
            public static void Send(IDictionary<string, bool> featureToggles)
            {
                // The toggles dictionary is handed to the event when its factory runs, so under
                // the buffering sender later changes to it before replay are what gets sent.
                SSTelemetry.Instance?.Sender.Notify(() => new TelemetryFeatureTogglesChanged(featureToggles));
            }
        }
        #endregion // FeatureTogglesChanged

        #region Statistics
        /// <summary>
        /// Named statistics sent as TelemetryStatistics events with a parameter set as the payload.
        /// </summary>
        public static class Statistics
        {
            /// <summary>
            /// Name of the parameter that carries the event of a generic statistic.
            /// </summary>
            public const string Event = "Event";

            public static void Generic(string name, ITelemetryParameters statistics = null, string description = null, ITelemetryParameters custom = null)
            {
                // The statistics go in the event body, while custom goes to the send's custom
                // data.
                SendMetrics(name, description, statistics, custom);
            }

            public static void Duration(string name, TimeSpan duration, string description = null)
            {
                // Stores seconds under the key Duration, e.g. 1500 ms gives 1.5;
                // DurationMilliseconds uses the same key with 1500, so the unit depends on which
                // method sent it.
                SendMetrics(name, description, new TelemetryParameters
                {
                    {"Duration", duration.TotalSeconds}
                });
            }

            public static void DurationMilliseconds(string name, TimeSpan duration, string description = null)
            {
                SendMetrics(name, description, new TelemetryParameters
                {
                    {"Duration", duration.TotalMilliseconds}
                });
            }            

            private static void SendMetrics(string name,
                                    string description = null,
                                    ITelemetryParameters statistics = null,
                                    ITelemetryParameters custom = null)
            {
                // The description falls back to the name when none is given.
                Instance?.Sender.Notify(
                    () => new TelemetryStatistics<ITelemetryParameters>
                    {
                        Description = description ?? name,
                        Name = name,
                        Statistics = statistics
                    },
                    custom: custom);
            }
        }
        #endregion // Statistics

        #region UserFeedback
        public static class UserFeedback
        {
            public static Guid SendMetrics(TelemetryUserFeedbackParams telemetryUserFeedbackParams)
            {
                // The parameters object itself is the event: the factory writes the current user's
                // email and username onto it when the sender runs, and its RelatedEvtId links the
                // feedback; the OS and eSpace extensions are computed at the call, before the
                // factory runs.
                return Instance.Sender.Notify<TelemetryUserFeedback>(
                    () =>
                    {
                        var userInfo = Instance.GetUserInfo();
                        telemetryUserFeedbackParams.Email = userInfo.Email;
                        telemetryUserFeedbackParams.Username = userInfo.Username;
                        return telemetryUserFeedbackParams;
                    },
                    telemetryUserFeedbackParams.RelatedEvtId,
                    extensions: Extension.TryComputeAll(new Func<Extension>[]
                                {
                                    Instance.GetOSInfo,
                                    () => Instance.GetESpaceType(telemetryUserFeedbackParams.ESpaceType)
                                }));
            }
        }
        #endregion // UserFeedback

        #region FileUpload
        public static class FileUpload
        {
            public static async Task SendMetrics(
                Guid relatedEventId,
                byte[] file,
                string filename,
                string description = "")
            {
                // A faulted upload gives a null URL, and under the buffering sender the URL is an
                // empty string; the file event below is still sent with that value.
                var downloadUrl = await Instance?.Sender.UploadFile(relatedEventId, file, filename).ContinueWith(
                    t =>
                    {
                        if (t.IsFaulted) return null;
                        return t.Result;
                    });

                // Tied to relatedEventId, so the file record joins the event it was uploaded for.
                Instance?.Sender.Notify(() =>
                    TelemetryFileUpload.CreateFromFileName(downloadUrl,
                                                           filename,
                                                           description),
                                            relatedEventId);
            }
        }
        #endregion // FileUpload

        #region Hang

        public static class Hang
        {
            /// <summary>
            /// Sends an error event marking the hang with this id as recovered.
            /// </summary>
            public static void Resurrected(Guid hangId) =>
                Instance?.Sender.NotifyError(
                    () => new TelemetryHang()
                    {
                        HasResurrected = true,
                        HangId = hangId.ToString()
                    });

            /// <summary>
            /// A null or false isSnapshot gives HasResurrected false and Snapshot false; true gives
            /// HasResurrected null and Snapshot true.
            /// </summary>
            public static void Hanged(Guid? hangId,
                                      string reason,
                                      Events.ThreadInfo[] threadInfos,
                                      bool? isProcessRunningElevated = null,
                                      bool? isSnapshot = null) =>
                Instance?.Sender.NotifyError(
                    () => new TelemetryHang()
                    {
                        HasResurrected = isSnapshot != true ? false : null,
                        HangId = hangId?.ToString(),
                        Reason = reason,
                        ThreadInfos = threadInfos,
                        IsProcessRunningElevated = isProcessRunningElevated,
                        Snapshot = isSnapshot ?? false
                    });
        }

        #endregion // Hang

        #region Login Server
        public static class LoginEnvironment
        {
            public static void Login(
                IExtendedLoginInfo loginInfo,
                bool success,
                bool isSecureConnection,
                TimeSpan loginDuration,
                Func<IDictionary<string, string>> getRawFeaturesValues,
                string error = "")
            {
                // Duration is whole milliseconds; Hostname is null when the login info has no host
                // info; the platform-server extension is computed at the call.
                Instance?.Sender.Notify(() => new TelemetryLoginEnvironment
                {
                    Success = success,
                    Duration = (int)loginDuration.TotalMilliseconds,
                    ErrorMessage = error,
                    IsSecure = isSecureConnection,
                    Hostname = loginInfo.HostInfo?.GetCompleteHostName(),
                    Username = loginInfo.UserName
                }, extensions: Extension.TryComputeAll(new Func<Extension>[] { Instance.GetPSContext }));

                // A failed login stops here, so features are reloaded only after a successful one.
                if (!success)
                {
                    return;
                }

                // The continuation runs whether or not the reload succeeded, and reports only when
                // at least one raw feature value is non-null; the report carries the Service
                // Studio context.
                FeaturesProvider.ReloadAsync().ContinueWith(_ =>
                {
                    var rawFeaturesValues = getRawFeaturesValues?.Invoke();
                    if (rawFeaturesValues != null && rawFeaturesValues.Values.Any(feature => feature != null))
                    {
                        SystemEvent.Generic("Feature Toggles Loaded", "LoginEnvironment", sendSSContext: true);
                    }
                });
            }
        }
        #endregion //Login Server

        #region MergeOperation
        public static class MergeOperation
        {
            public static void SendMetrics(Func<TelemetryMergeOperation> mergeOperation, ITelemetryParameters custom = null)
            {
                // The caller's factory is passed straight through, so the merge event is built
                // only when the sender runs it.
                Instance?.Sender.Notify(mergeOperation, custom: custom);
            }
        }
        #endregion // MergeOperation

        #region SessionState

        public static class SessionState
        {
            /// <summary>
            /// Process-wide timestamp; each SessionStart overwrites it and SessionEnd measures from
            /// the last value written.
            /// </summary>
            private static DateTime sessionStart;

            public static void SessionStart()
            {
                sessionStart = DateTime.UtcNow;
                // The factory reads provider state through Instance, so Initialize must have set
                // TelemetryProvider before it runs; the architecture fields come from
                // RuntimeInformation.
                Instance?.Sender.Notify(
                    () => new TelemetrySessionState
                {
                    Status = SessionStatus.Start,
                    ServiceStudioId = SSTelemetry.Instance.TelemetryProvider.GetServiceStudioContext().ServiceStudioId,
                    DebugModeDenied = SSTelemetry.Instance.TelemetryProvider.DebugModeDenied,
                    AppliedTheme = SSTelemetry.Instance.TelemetryProvider.UserSettings.AppliedTheme,
                    RequestedTheme = SSTelemetry.Instance.TelemetryProvider.UserSettings.RequestedTheme,
                    UserAutoUpdateEnabled = SSTelemetry.Instance.TelemetryProvider.UserSettings.AutoUpdateEnable,
                    Architecture = RuntimeInformation.OSArchitecture.ToString(),
                    ProcessArchitecture = RuntimeInformation.ProcessArchitecture.ToString(),
                    OSDescription = RuntimeInformation.OSDescription
                },
                extensions: Extension.TryComputeAll(new Func<Extension>[] { Instance.GetOSInfo }));
            }

            public static void SessionEnd()
            {
                // The stop event carries only the status and the elapsed seconds.
                SendMetrics(status: SessionStatus.Stop);
            }

            private static void SendMetrics(SessionStatus status)
            {
                // Whole seconds, truncated: a session that lasted 90.9 seconds reports 90.
                var duration = DateTime.UtcNow - sessionStart;
                Instance?.Sender.Notify(() => new TelemetrySessionState { Status = status, DurationSeconds = (int)duration.TotalSeconds });
            }
        }
        #endregion
        #region SystemEvent
        /// <summary>
        /// System events; every type except Generic goes to the operations log, and parameters of
        /// any shape become the send's custom data.
        /// </summary>
        public static class SystemEvent
        {
            public static void Generic(string label, string source = null, string target = null, string context = null, ITelemetryParameters parameters = null, bool sendSSContext = false)
            {
                // Only Generic exposes sendSSContext, so only generic events can carry the Service
                // Studio context.
                SendMetrics(type: SystemEventType.Generic, label: label, source: source, target: target, context: context, parameters: parameters, sendSSContext: sendSSContext);
            }

            public static void PluginEvent(string pluginId, string label, string eventEmitter, IDictionary<string, object> parameters)
            {
                // The plugin id is sent as Context and the emitter as Source.
                SendMetrics(type: SystemEventType.PluginEvent, label: label, source: eventEmitter, context: pluginId, parameters: parameters);
            }

            public static void Create(string label, string context = null, params ITelemetryParameters[] parameters)
            {
                // The params array itself becomes the custom object; its elements are not merged
                // into one parameter set.
                SendMetrics(type: SystemEventType.Create, label: label, context: context, parameters: parameters);
            }

            public static void Change(string label, string source = null, string target = null, string context = null, ITelemetryParameters parameters = null)
            {
                SendMetrics(type: SystemEventType.Change, label: label, source: source, target: target, context: context, parameters: parameters);
            }

            public static void Delete(string label, string context = null, params ITelemetryParameters[] parameters)
            {
                SendMetrics(type: SystemEventType.Delete, label: label, context: context, parameters: parameters);
            }

            public static void Open(string label, string context = null, params string[] parameters)
            {
                // The string array is passed as custom data as is; it is not a dictionary, so no
                // tracing ids are added to it.
                SendMetrics(type: SystemEventType.Open, label: label, context: context, parameters: parameters);
            }

            public static void Open(string label, ITelemetryParameters parameters)
            {
                SendMetrics(type: SystemEventType.Open, label: label, parameters: parameters);
            }

            public static void Select(string label, string source = null, string target = null, string context = null, ITelemetryParameters parameters = null)
            {
                SendMetrics(type: SystemEventType.Select, label: label, source: source, target: target, context: context, parameters: parameters);
            }

            public static void Select(string label, string source = null, string target = null, string context = null, params string[] parameters)
            {
                SendMetrics(type: SystemEventType.Select, label: label, source: source, target: target, context: context, parameters: parameters);
            }

            public static void Refresh(string label)
            {
                SendMetrics(type: SystemEventType.Refresh, label: label);
            }

            public static void Debugger(string action, string target = null, ITelemetryParameters parameters = null)
            {
                // The action name is sent as the label.
                SendMetrics(type: SystemEventType.Debugger, label: action, target: target, parameters: parameters);
            }

            public static void Search(string label, string source = null, string target = null, string context = null)
            {
                SendMetrics(type: SystemEventType.Search, label: label, source: source, target: target, context: context);
            }

            private static void SendMetrics(SystemEventType type, string label, string source = null, string target = null, string context = null,
                object parameters = null, bool sendSSContext = false)
            {
                // When sendSSContext is set, the Service Studio context extension is computed at
                // the call; tracing ids are added only when parameters is a Dictionary<string,
                // object>.
                Instance?.Sender.Notify(
                    () => new TelemetrySystemEvent() {Type = type, Label = label, Source = source, Target = target, Context = context},
                    custom: parameters,
                    extensions: sendSSContext ? Extension.TryComputeAll(new Func<Extension>[] { Instance.GetSSContext }) : null);
            }
        }

        #endregion
    }
}
