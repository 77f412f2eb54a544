using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Mcp
{
    /// <summary>
    /// Spawns the OML sidecar and reads its result. Process-level or unrecoverable failures throw
    /// (host unavailable, host crash, malformed host output) so they reach the agent as MCP tool errors
    /// rather than being smuggled through a success envelope. The recoverable failure of a protocol op
    /// (actual OML code reject) rides inside the success path instead
    /// (<c>{"op":"&lt;verb&gt;","success":false,"phase":"oml","errors":...}</c> etc)
    /// </summary>
    public interface IProcessWrapper
    {
        // Last arg defaults false so callers get the invocation without code execution by default
        Task<JsonElement> InvokeAsync(string verb, IReadOnlyDictionary<string, object> args, TimeSpan timeout, CancellationToken cancellationToken = default, bool enableCodeExec = false);
    }
}
