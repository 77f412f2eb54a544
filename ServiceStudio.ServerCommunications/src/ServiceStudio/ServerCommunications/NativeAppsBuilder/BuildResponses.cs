/*
 * Classes that Newtonsoft.Json fills from build-related replies: creating and finishing builds,
 * build status, mobile platforms, build types, configurations, error types, errors, and the
 * results of updating configurations and of updating or deleting errors. Reply-level properties
 * bind to camelCase keys through JsonProperty, while nested item classes mostly bind by their
 * property names. Array properties start as empty arrays, so a reply that omits the key yields an
 * empty array rather than null.
 */
using System;
using Newtonsoft.Json;

namespace ServiceStudio.ServerCommunications.NativeAppsBuilder
{
	public class CreateBuildResponse
	{
		/// <summary>
		/// Success is a plain bool here, so a missing key reads as false.
		/// </summary>
		[JsonProperty("success")]
		public bool Success { get; set; }
	}

	public class BuildStatusResponse
	{
		[JsonProperty("applicationServerType")]
		public string ApplicationServerType { get; set; }

		[JsonProperty("buildStatusList")]
		public BuildStatus[] BuildStatusList { get; set; } = new BuildStatus[0];

		[JsonProperty("errorMessage")]
		public string ErrorMessage { get; set; }
	}

	public class BuildStatus
	{
		/// <summary>
		/// No attributes in this class, so each member binds to a JSON key matching its property
		/// name.
		/// </summary>
		public int Platform { get; set; }
		public int Status { get; set; }
		public string Details { get; set; }
		public int CurrentBuildTime { get; set; }
		public int BuildAverageTime { get; set; }
		public int Percentage { get; set; }
		/// <summary>
		/// Nullable, so a missing or null timestamp stays null rather than becoming
		/// DateTime.MinValue.
		/// </summary>
		public DateTime? LastBuildOn { get; set; }
		public string LastBuildBy { get; set; }
		public string VersionNumber { get; set; }

		public long BuildId { get; set; }
		public string Code { get; set; }
	}

	public class GetMobilePlatformsResponse
	{
		[JsonProperty("mobilePlatforms")]
		public MobilePlatform[] Platforms { get; set; } = new MobilePlatform[0];
	}

	public class MobilePlatform
	{
		public int Id { get; set; }
		public string Label { get; set; }
		public string FileExtension { get; set; }
		/// <summary>
		/// The underscore key cannot match IsActive by name, so the attribute binds it explicitly.
		/// </summary>
		[JsonProperty("Is_Active")]
		public bool IsActive { get; set; }
	}

	public class GetBuildTypesResponse
	{
		[JsonProperty("androidBuildTypes")]
		public BuildType[] AndroidBuildTypes { get; set; } = new BuildType[0];

		[JsonProperty("iOSBuildTypes")]
		public BuildType[] IOSBuildTypes { get; set; } = new BuildType[0];
	}

	public class BuildType
	{
		public string Id { get; set; }
		public string Label { get; set; }
		public int Order { get; set; }
		[JsonProperty("Is_Active")]
		public bool IsActive { get; set; }
	}

	public class GetConfigurationsResponse
	{
		[JsonProperty("mobileConfigurations")]
		public BuildConfigurations MobileConfigurations { get; set; }
		[JsonProperty("errorMessage")]
		public string ErrorMessage { get; set; }
		/// <summary>
		/// Nullable, so callers can tell an omitted flag (null) from an explicit false.
		/// </summary>
		[JsonProperty("success")]
		public bool? Success { get; set; }
	}

	public class ErrorType
	{
		public string Id { get; set; }
		public string Label { get; set; }
		public int Order { get; set; }
		[JsonProperty("Is_Active")]
		public bool IsActive { get; set; }
	}

	public class GetErrorTypesResponse
	{
		[JsonProperty("errorInfoTypes")]
		public ErrorType[] ErrorInfoTypes { get; set; } = new ErrorType[0];
	}

	public class GetErrorsResponse
	{
		[JsonProperty("errorsAndInfo")]
		public BuildError[] Errors { get; set; } = new BuildError[0];
		/// <summary>
		/// Dismissed entries arrive in their own array beside errorsAndInfo; both default to empty.
		/// </summary>
		[JsonProperty("dismissedErrorsOrInfo")]
		public DismissedBuildError[] DismissedErrorsOrInfo { get; set; } = new DismissedBuildError[0];
	}

	public class BuildError
	{
		public long Id { get; set; }
		public int ErrorInfoType { get; set; }
		public string ErrorMessage { get; set; }
		public string AppKey { get; set; }
		public int BuildId { get; set; }
		public string Code { get; set; }
	}

	public class DismissedBuildError
	{
		public long Id { get; set; }
		public long ErrorsAndInfoId { get; set; }
		public string Username { get; set; }
	}

	public class FinishBuildResponse
	{
		[JsonProperty("errorMessage")]
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Null when the reply omits the flag.
		/// </summary>
		[JsonProperty("showFirstBuildPopup")]
		public bool? ShowFirstBuildPopup { get; set; }

		[JsonProperty("success")]
		public bool? Success { get; set; }
	}

	public class UpdateConfigurationsResponse
	{
		[JsonProperty("success")]
		public bool? Success { get; set; }
	}

	public class UpdateErrorsResponse
	{
		[JsonProperty("success")]
		public bool? Success { get; set; }
		[JsonProperty("errorMessage")]
		public string ErrorMessage { get; set; }
	}

	public class DeleteErrorsResponse
	{
		[JsonProperty("success")]
		public bool? Success { get; set; }
	}
}
