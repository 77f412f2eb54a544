#nullable enable
namespace BridaNia.Communication.Identity.Identity.IdentityService
{
	/// <summary>
	/// None comes first, so it is the default value 0: an unset OperationFailType reads as success.
	/// The values are implicit. A member inserted anywhere but the end renumbers every member after
	/// it wherever the numbers are stored or compared.
	/// </summary>
	public enum OperationFailType
    {
        None, //Success
        FailedToRenewAccessToken, //General error while trying to renew access token
        RefreshTokenExpired, //Could not renew access token because refresh token is expired
        RenewAccessTokenPreValidationFailed, //Possible to renew the access token but caller doesn't have permissions to perform the operation (with the current saved access token)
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
        InvalidIdentityServiceConfiguration,
        // chosen: the tree holds no value for this
        AuthorizationRequestNotFound,
        CanRecycleWindow,
        CheckEnvironmentSupport,
        CheckPlatformHealth,
        CodeChallengeMethodNotSupported,
        ExternalAuthenticationProviderEnvironment,
        ExternalAuthorization,
        FailedLogin,
        Login,
        Logout,
        OpenIdConfigurationUnavailable,
        Proxy,
        RefreshToken,
        ScopeNotSupported,
        SolutionNotChecked,
        TokenExchange,
        Unspecified,
        UnsupportedVersion
    }
}
