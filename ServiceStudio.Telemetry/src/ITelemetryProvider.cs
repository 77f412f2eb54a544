using BridaNia.Telemetry;
using BridaNia.Telemetry.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace ServiceStudio.Telemetry {
    /// <summary>
    /// <para>An interface to be used when providing configuration details to the Telemetry API. If any of the methods return null, it is assumed that the feature won't work or won't be enabled. Returning an empty Dictionary, for example, should be used instead for no items to be added.</para>
    /// </summary>
    public interface ITelemetryProvider {
        /// <summary>
        /// This is the HTTP client to be used by telemetry to send the events.
        /// </summary>
        HttpClient HttpClient { get; }

        /// <summary>
        /// A public read-only array with all the activation codes this machine has access to.<br/>
        /// Telemetry will reject events if there are non-allowed characters used in the activation codes, or if there are too many activation codes.
        /// </summary>
        /// <returns>An array of all activation codes this machine has access to or throws error if fails</returns>
        /// <exception cref="Exception">If is unable to find or read the activation codes</exception>
        string[] GetAllActivationCodes();

        /// <summary>
        /// A public read-only array with all the serial numbers this machine has access to.<br/>
        /// Telemetry will reject events if there are non-allowed characters used in the serial numbers, or if there are too many serial numbers.
        /// </summary>
        /// <returns>An array of all serial numbers this machine has access to or throws error if fails</returns>
        /// <exception cref="Exception">If is unable to find or read the serial numbers</exception>
        string[] GetAllSerialNumbers();

        /// <summary>
        /// <para>Returns details about the platform server context if it is available at the time of GetPlatformServerContext() being called; otherwise returns null.</para>
        /// </summary>
        /// <returns>A PlatformServerContext object or null if PlatformServerContext is not available.</returns>
        PlatformServerContext GetPlatformServerContext();

        /// <summary>
        /// Returns details about the Service Studio context.
        /// </summary>
        /// <returns>A ServiceStudioContext object.</returns>
        ServiceStudioContext GetServiceStudioContext();

        /// <summary>
        /// Returns details about Feature Toggles if avaliable
        /// </summary>
        /// <returns>A dictionary containing feature toggles names and their value.</returns>
        IDictionary<string, string> GetFeatureToggles();

        /// <summary>
        /// Returns user info if logged in or null if not.
        /// </summary>
        /// <returns>The UserInfo object with user details or null if not logged in</returns>
        UserInfo GetUserInfo();
        /// <summary>
        /// Returns the screen info with resolution, DPI, etc of the monitors running the app.
        /// </summary>
        /// <returns>A Display object</returns>
        Display GetViewProperties();

        /// <summary>
        /// Returns some operating system version
        /// </summary>
        /// <returns>An OperatingSystemInfo object</returns>
        OperatingSystemInfo GetOperatingSystemInfo();

        /// <summary>
        /// <para>Return True if telemetry is enabled and can call for the task to execute.</para> 
        /// <para> Return False if we don't want to allow this user to send Telemetry.</para>
        /// </summary>
        /// <returns>A Bool.</returns>
        bool IsTelemetryEnabled { get; }

        /// <summary>
        /// <para> Returns if DebugMode is on and user is able to set new break points.</para> 
        /// <para> By default it should return false.</para>
        /// <returns>By default it should return False.</returns>
        /// </summary>
        bool DebugModeDenied { get; }

        /// <summary>
        /// Overrides the endpoint URL that should be used when flushing events. This is useful when one needs to test telemetry.
        /// </summary>
        /// <returns>String url or null for the dispatcher to fetch it from R10</returns>
        string EndpointUrlOverride { get; }

        /// <summary>
        /// <para> Gets the size of the messages buffer.</para>
        /// <para> This value is used to determine how many telemetry messages (as opposed to telemetry events) will be buffered before an automatic flush is triggered.</para>
        ///  <para>Each TelemetryEvent represents a telemetry message; it is up to TelemetryBulkEvent to NOT create a telemetry message for each and every occurrence of an event, but instead create and buffer up a single message to represent all of them.</para>
        ///  <para>See TelemetryBulkEvent's documentation for more details.</para> 
        /// <returns>NULL if the provider doesn't want to use a custom messages buffer size (in which case TelemetryConfiguration.DefaultBufferSize will be used).</returns>
        /// </summary>
        int? TelemetryMessagesBufferSize { get; }


        /// <summary>
        /// <para>Used to access the user settings of Service Studio.</para>
        /// <returns>A UserSettings object with all the user settings at the moment.</returns>
        /// </summary>
        UserSettings UserSettings { get; }

        /// <summary>
        /// Returns the max number of retries will be attempted if the telemetry event can't be sended.
        /// </summary>
        int MaxRetriesAllowed { get; }

        /// <summary>
        /// Returns the seed in seconds to used to calculate the exponential backoff when retrying to send an event.
        /// 2^seed*retryNumber
        /// </summary>
        int ExponentialBackoffSeedForRetrying { get; }
    }
}
