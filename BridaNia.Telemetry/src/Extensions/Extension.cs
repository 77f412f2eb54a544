/*
 * Base for envelope extensions: each subclass passes its ExtensionType, kept in lowercase as
 * ExtType, which the message uses as the extension's key. TryComputeAll runs a batch of extension
 * builders, and a builder that throws yields a FailedExtension describing the exception rather
 * than stopping the others.
 */
using System;
using System.Linq;

using Newtonsoft.Json;

using BridaNia.Telemetry.Events;

namespace BridaNia.Telemetry.Extensions
{
    public abstract class Extension
    {
        [JsonIgnore]
        internal string ExtType;

        protected Extension(ExtensionType type)
        {
            ExtType = type.ToString().ToLowerInvariant();
        }

        private class FailedExtension : Extension
        {
            [JsonProperty("class")]
            public string Class;
            [JsonProperty("msg")]
            public string Message;
            [JsonProperty("stack")]
            public TelemetryStackLine[] Stack;

            public FailedExtension(Exception exc) : base(ExtensionType.FailedExtension)
            {
                Class = exc.GetType().FullName;
                Message = exc.Message;
                Stack = TelemetryBaseError.BuildStackTrace(exc);
            }
        }

        public static Extension TryGetExtension(Func<Extension> getter)
        {
            try
            {
                return getter();
            }
            catch (Exception e)
            {
                try
                {
                    return new FailedExtension(e);
                }
                catch
                {
                    // If even describing the exception fails, null is returned; the message
                    // constructor drops null entries.
                    return null;
                }
            }
        }

        public static Extension[] TryComputeAll(params Func<Extension>[] extensionGetters)
        {
            // The result keeps the input order and length, one entry per getter.
            return extensionGetters.Select(TryGetExtension).ToArray();
        }
    }
}
