/*
 * Caches remote-engine predictions, keyed by a SHA-1 hash of each request's JSON, so requests with
 * equal contents share one entry. It sets the cache size to 20. For troubleshooting telemetry it
 * reports the target object and the property descriptor.
 */
using ServiceStudio.Plugin.PropertiesSmartAssistant.Engine;
using ServiceStudio.Plugins.AI.Common.Cache;
using ServiceStudio.PluginAPI.Telemetry;
using System.Security.Cryptography;
using System.Text;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Cache;

internal class PredictionsCache(ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry, string eventEmitterNameForTelemetry, TelemetryParameters? engineSpecificTelemetryParameters = null) : AbstractSuggestionsCache<RemoteEngine.Request, string, RemoteEngine.Reply.Prediction>(telemetry, eventEmitterNameForTelemetry, engineSpecificTelemetryParameters)
{
    #region Protected Overrides

    protected override int CacheSize => 20;

    protected override TelemetryParameters? GetContextForTroubleshooting(RemoteEngine.Request? context)
    {
        // A null request attaches no troubleshooting context at all.
        if (context == null)
        {
            return null;
        }

        return new TelemetryParameters
        {
            { "targetObject", context.ObjectInEdition},
            { "targetPropertyDescriptor",context.PropertyDescriptor}
        };
    }


    /// <summary>
    /// Any field that changes the serialized JSON changes the key. That is why RemoteEngine blanks
    /// volatile fields before it passes a request here.
    /// </summary>
    protected override string? GetKey(RemoteEngine.Request applicableType)
    {
        byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(applicableType)));
        StringBuilder sb = new(hash.Length * 2);

        foreach (byte b in hash)
        {
            // Each hash byte becomes two uppercase hex digits. For example, 0x0A gives "0A", so
            // the 20-byte SHA-1 hash yields a 40-character key.
            sb.Append(b.ToString("X2"));
        }

        return sb.ToString();
    }

    #endregion
}
