// Stand-in for the OML sidecar of the MCP server (ServiceStudio.Mcp ProcessWrapper): the real host program loads the
// module snapshot and answers the tools' verbs; it is not in the tree and is not rebuilt here. This stand-in speaks the
// same protocol (one JSON request {"op","args","enableCodeExec"} on standard input, one JSON reply on standard output,
// exit code 0) and answers every verb with the recoverable failure shape, naming the verb and the snapshot it was given,
// so that the tools, the server and their error paths run end to end.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace OmlSidecar
{
    internal static class Program
    {
        private static int Main()
        {
            string input = Console.In.ReadToEnd();
            JsonNode request;
            try
            {
                request = JsonNode.Parse(input);
            }
            catch (JsonException e)
            {
                Console.Error.WriteLine("The request is not JSON: " + e.Message);
                return 2;
            }

            string op = request?["op"]?.GetValue<string>();
            if (string.IsNullOrEmpty(op))
            {
                Console.Error.WriteLine("The request names no \"op\".");
                return 2;
            }

            string omlPath = request["args"]?["omlPath"]?.GetValue<string>();
            var reply = new JsonObject
            {
                ["op"] = op,
                ["success"] = false,
                ["phase"] = "host",
                ["errors"] = new JsonArray(
                    $"This build has no OML tool host: '{op}' cannot read the module snapshot"
                    + (omlPath == null ? "." : $" '{Path.GetFileName(omlPath)}'" + (File.Exists(omlPath) ? "." : ", which does not exist."))),
            };
            Console.Out.Write(reply.ToJsonString());
            return 0;
        }
    }
}
