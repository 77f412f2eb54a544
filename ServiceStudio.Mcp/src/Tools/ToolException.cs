/*
 * MCP exception carrying a machine-readable error code beside its readable message.
 */
using ModelContextProtocol;

namespace ServiceStudio.Mcp.Tools;

public sealed class ToolException : McpException
{
    public ToolException(string code, string message)
        : base(message)
    {
        Code = code;
    }

    public string Code { get; }
}
