/// <summary>
/// Query-string parameter names and a colon separator for login URLs, kept as constants so readers
/// and writers share one spelling.
/// </summary>
internal class LoginQueryKeys
{
    internal const string StateParam = "state";
    internal const string ScopeParam = "scope";
    internal const string EnvParam = "env";
    internal const string Separator = ":";
    internal const string ChangeEnvironmentParam = "changeEnvironment";
    internal const string OriginalEnvParam = "originalEnv";
    internal const string CodeParam = "code";
}
