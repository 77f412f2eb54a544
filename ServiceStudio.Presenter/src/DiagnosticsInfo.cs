using System.Collections.Generic;

/// <summary>
/// Holds a presenter's name and its string properties.
/// </summary>
internal class DiagnosticsInfo
{
    public string Name { get; set; }
    public Dictionary<string, string> Properties { get; set; }

    /// <summary>The presenter type the state describes: its name.</summary>
    public string TypeName => Name;
}
