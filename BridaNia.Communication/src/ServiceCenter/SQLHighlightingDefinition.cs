/*
 * Word lists for SQL syntax highlighting: keywords, functions, operators and data types.
 */
namespace BridaNia.Communication.ServiceCenter;

public struct SQLHighlightingDefinition
{
    public string[] Keywords;

    public string[] Functions;

    public string[] Operators;

    public string[] DataTypes;
}
