/// <summary>
/// Read-write login settings: an auto-login switch and an integer retry count.
/// </summary>
internal interface ILoginPreferences
{
    bool IsAutoLoginEnabled { get; set; }
    int RetryCount { get; set; }
}
