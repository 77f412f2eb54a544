/*
 * Helpers for remote engines. They read the product version from the running assembly's file and
 * build random lowercase hex ids from one shared Random.
 */
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ServiceStudio.Plugins.AI.Common.Engine;

public static class RemoteEngineUtils
{
    private static readonly Random RandomGenerator = new Random();

    public static string GetProductVersion()
    {
        return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
    }

    public static string GenerateHexIdentifier(int numBytes)
    {
        var randomBytes = new byte[numBytes];
        RandomGenerator.NextBytes(randomBytes);
        // Two characters per byte, so 8 bytes give 16 characters.
        return string.Concat(Array.ConvertAll(randomBytes, (x) => x.ToString("x2")));
    }
}
