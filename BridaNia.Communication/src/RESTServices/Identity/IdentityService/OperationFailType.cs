/*
 * Failure reasons for identity-service, token, login, platform and authorization-cache operations.
 */
namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
	public enum OperationFailType
	{
		/// <summary>
		/// None is the first member, so it is the zero value and the default of any uninitialized
		/// OperationFailType.
		/// </summary>
		None,
		FailedToRenewAccessToken,
		RefreshTokenExpired,
		RenewAccessTokenPreValidationFailed,
		FailedToFetchServerIdentityTokens,
		FailedToFetchServerIdentityTokensForDebug,
		FailedToFetchIdentityServiceConfiguration,
		FailedToCheckIfIsPhoenixLogin,
		FailedToFetchEnvironmentTenant,
		FailedToFetchEnvironmentHandshakeProperties,
		FailedToFetchAuthorizationRequestCache,
		RequiredAuthorizationScopesNotAvailable,
		RequiredCodeChallengeNotAvailable,
		InvalidTenantValue,
		InvalidLoginInfoType,
		InvalidAuthorizationCommandLineParameters,
		FailedToCheckServerApiHealthStatus,
		FailedToParseTokenPayload,
		FailedToLoginIntoPlatform,
		ProblemCheckingProcessRecycleConditions,
		ProblemLoadingAuthorizationRequestsCacheFromDisk,
		ProblemSavingAuthorizationRequestsCacheToDisk,
		MissingAccessToken,
		/// <summary>
		/// Members take implicit sequential values, so inserting one mid-list renumbers all later
		/// members and breaks any stored or cast integers.
		/// </summary>
		InvalidIdentityServiceConfiguration,
	}
}
