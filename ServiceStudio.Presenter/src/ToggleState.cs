/// <summary>
/// What a request over the instance pipe asks for: a ping (may this instance take the arguments?) or running them.
/// </summary>
internal enum ToggleState
{
    Ping = 0,
    PerformAction = 1,
}

/// <summary>
/// The answer of an instance to a pipe request. NotHandled is 0, so a zeroed value means the request was not taken.
/// </summary>
internal enum ResolutionChoice
{
    NotHandled = 0,
    Handled = 1,
    Unsupported = 2,
}
