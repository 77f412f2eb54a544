/*
 * Sends identity-service telemetry for three things: operation failures, round-trip timings of
 * login-related fetches, and login dialog error messages. Each entry point packs its arguments
 * into a private context object. That object's parameterless send method is handed to
 * Safe.Action(...).ExecuteWithSilentErrorHandling, along with a label from BuildEventLabel and
 * ExceptionType.Telemetry. Every event ends in SendTelemetry, which stamps the event type under
 * "SSEvent" and posts it as a generic "Identity Service" statistic.
 */
using System;
using System.Collections.Generic;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Identity;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using IdentityService = BridaNia.Communication.Identity.Identity.IdentityService;

class IdentityServiceTelemetry {
	internal const string IdentityServiceLabel = "IdentityService";
	internal const string RoundTripTimeMetricName = "Total round trip time";
	internal const string SendingTelemetryLabel = "SendingTelemetry";
	internal const string SuccessLabel = "Success";
	internal const string EnvironmentSupportsIdentityLabel = "Environment supports Identity Service";
	internal const string IsServerApiHealthyLabel = "Is Server API Healthy";
	internal const string MessageDefinitionIdLabel = "MessageDefinitionId";
	internal const string LoginErrorExclusionCauseLabel = "LoginErrorExclusionCause";
	internal const string CancelledByUserLabel = "CancelledByUser";

	internal static void ReportIdentityServiceException(IdentityServiceException exception) {
		ReportOperationFailure(exception.OperationType, exception);
	}

	/// <summary>
	/// Holds the failure details as fields so that SendOperationFailureTelemetry can be passed as a
	/// parameterless delegate.
	/// </summary>
	private sealed class ExceptionReportContext {
		public IdentityService.OperationFailType OperationType;
		public Exception Exception;

		internal void SendOperationFailureTelemetry() {
			// The keys come from nameof, so they read "OperationType", "Message", "StackTrace" and
			// "InnerException". The inner exception object goes in as a value, and its message is
			// sent separately. That message is null when there is no inner exception.
			SendTelemetry(IdentityServiceTelemetryEventType.IdentityServiceOperation, new TelemetryParameters { { nameof(OperationType), OperationType.ToString() }, { nameof(Exception.Message), Exception.Message }, { nameof(Exception.StackTrace), Exception.StackTrace }, { nameof(Exception.InnerException), Exception.InnerException }, { "InnerExceptionMessage", Exception.InnerException?.Message } });
		}
	}

	internal static void ReportOperationFailure(IdentityService.OperationFailType failType, Exception exception) {
		ExceptionReportContext context = new ExceptionReportContext();
		context.OperationType = failType;
		context.Exception = exception;
		Safe.Action(context.SendOperationFailureTelemetry).ExecuteWithSilentErrorHandling(BuildEventLabel(IdentityServiceTelemetryEventType.IdentityServiceOperation, true), ExceptionType.Telemetry, default, default);
	}

	/// <summary>
	/// The keys are "cancelledByUser", lower-case as nameof yields it, and
	/// "IsExternalAuthentication".
	/// </summary>
	internal static void TrackStartLoginRoundTrip(bool success, bool cancelledByUser, DateTime startTime, bool isExternalAuthentication) {
		TrackRoundTrip(IdentityServiceTelemetryEventType.StartLoginProcessRoundTripTime, startTime, success, new TelemetryParameters { { nameof(cancelledByUser), cancelledByUser }, { "IsExternalAuthentication", isExternalAuthentication } });
	}

	internal static void TrackServerApiHealthRoundTrip(bool success, bool isServerApiHealthy, DateTime startTime) {
		TrackRoundTrip(IdentityServiceTelemetryEventType.FetchServerAPIHealthStatusRoundTripTime, startTime, success, new TelemetryParameters { { nameof(isServerApiHealthy), isServerApiHealthy } });
	}

	internal static void TrackEnvironmentSupportRoundTrip(bool success, bool environmentSupportsIdentity, DateTime startTime) {
		TrackRoundTrip(IdentityServiceTelemetryEventType.FetchEnvironmentSupportForIdentityServiceRoundTripTime, startTime, success, new TelemetryParameters { { nameof(environmentSupportsIdentity), environmentSupportsIdentity } });
	}

	internal static void TrackIdentityServiceUrlRoundTrip(string url, DateTime startTime) {
		// Success here is derived from the result rather than passed in. A null, empty or
		// whitespace-only URL counts as a failed fetch.
		TrackRoundTrip(IdentityServiceTelemetryEventType.FetchIdentityServiceUrlRoundTripTime, startTime, !string.IsNullOrWhiteSpace(url));
	}

	internal static void TrackIdentityServiceConfigurationRoundTrip(OpenIdConfiguration configuration, DateTime startTime) {
		// A null configuration is reported as a failed fetch.
		TrackRoundTrip(IdentityServiceTelemetryEventType.FetchIdentityServiceConfigurationRoundTripTime, startTime, configuration != null);
	}

	internal static void TrackIdentityServiceTenantRoundTrip(string tenant, DateTime startTime) {
		// A tenant that is null, empty or whitespace is reported as a failed fetch.
		TrackRoundTrip(IdentityServiceTelemetryEventType.FetchIdentityServiceTenantRoundTripTime, startTime, !string.IsNullOrWhiteSpace(tenant));
	}

	internal static void TrackLoginDialogError(string message, LoginStage stage) {
		SendTelemetry(IdentityServiceTelemetryEventType.DisplayLoginDialogErrorMessage, new TelemetryParameters { { nameof(message), message }, { nameof(stage), stage } });
	}

	/// <summary>
	/// Captures the timing arguments so that SendRoundTripDuration can run as a parameterless
	/// delegate under the silent error handler.
	/// </summary>
	private sealed class RoundTripTimeContext {
		public DateTime StartTime;
		public bool Success;
		public TelemetryParameters ExtraParameters;
		public IdentityServiceTelemetryEventType EventType;

		internal void SendRoundTripDuration() {
			// The duration is measured when the event is sent, against DateTime.Now, so callers
			// should take startTime from DateTime.Now too. For example, a start at 10:00:00.0 and
			// a send at 10:00:02.5 give 2.5.
			double totalSeconds = (DateTime.Now - StartTime).TotalSeconds;
			TelemetryParameters telemetryParameters = new TelemetryParameters { { "TotalRoundTripTime", totalSeconds }, { nameof(Success), Success } };
			// ExtraParameters is null for the URL, configuration and tenant fetches, which carry
			// only the timing and success flag.
			if (ExtraParameters != null) {
				telemetryParameters.AddRange(ExtraParameters);
			}
			SendTelemetry(EventType, telemetryParameters);
		}
	}

	private static void TrackRoundTrip(IdentityServiceTelemetryEventType eventType, DateTime startTime, bool success, TelemetryParameters extraParameters = null) {
		RoundTripTimeContext context = new RoundTripTimeContext();
		context.StartTime = startTime;
		context.Success = success;
		context.ExtraParameters = extraParameters;
		context.EventType = eventType;
		Safe.Action(context.SendRoundTripDuration).ExecuteWithSilentErrorHandling(BuildEventLabel(context.EventType, true), ExceptionType.Telemetry, default, default);
	}

	/// <summary>
	/// The alias makes nameof(IdentityService) yield "IdentityService". For
	/// FetchIdentityServiceTenantRoundTripTime with isRoundTrip true, the label is "IdentityService
	/// - Round trip time event - FetchIdentityServiceTenantRoundTripTime". With isRoundTrip false
	/// it is "IdentityService - FetchIdentityServiceTenantRoundTripTime".
	/// </summary>
	internal static string BuildEventLabel(IdentityServiceTelemetryEventType eventType, bool isRoundTrip = false) {
		return $"{nameof(IdentityService)}{(isRoundTrip ? " - Round trip time event" : string.Empty)} - {eventType}";
	}

	private static void SendTelemetry(IdentityServiceTelemetryEventType eventType, TelemetryParameters parameters) {
		// This adds to the caller's parameter collection itself, so every event carries the enum
		// name, such as "LogOut", under "SSEvent".
		parameters.Add("SSEvent", eventType.ToString());
		SSTelemetry.Statistics.Generic("Identity Service", parameters, null, null);
	}

	/// <summary>
	/// Event names reach telemetry through ToString, both in "SSEvent" and in the labels, so
	/// renaming a member changes the reported data.
	/// </summary>
	internal enum IdentityServiceTelemetryEventType {
		IdentityServiceOperation = 0,
		OpenExternalAuthPage = 1,
		HandleExternalAuthorizationRedirect = 2,
		DisplayLoginDialog = 3,
		DisplayLoginErrorMessage = 4,
		FinalizeLogin = 5,
		GetMruLoginByHostInfo = 6,
		LogOut = 7,
		StartLoginProcessRoundTripTime = 8,
		FetchServerAPIHealthStatusRoundTripTime = 9,
		FetchEnvironmentSupportForIdentityServiceRoundTripTime = 10,
		FetchIdentityServiceUrlRoundTripTime = 11,
		FetchIdentityServiceConfigurationRoundTripTime = 12,
		FetchIdentityServiceTenantRoundTripTime = 13,
		DisplayLoginDialogErrorMessage = 14,
	}
}
