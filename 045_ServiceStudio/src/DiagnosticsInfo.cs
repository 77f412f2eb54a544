using System.Collections.Generic;

/// <summary>
/// Holds an event name and its string properties.
/// </summary>
internal class DiagnosticsInfo
{
    public string EventName { get; set; }
    public Dictionary<string, string> EventProperties { get; set; }
}
