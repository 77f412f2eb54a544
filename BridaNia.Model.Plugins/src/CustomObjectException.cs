using BridaNia.Model.Plugins;
using System;
using System.Runtime.Serialization;

namespace BridaNia.Model.Plugins
{
    // Indicates the base exception of custom object exceptions; these are
    // exceptions that should result in some side-effects.
    public class CustomObjectException : Exception
    {
        protected CustomObjectException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public CustomObjectException(string message) : base(message) { }
        public CustomObjectException(string message, Exception innerEx) : base(message, innerEx) { }
    }

    // Normally similar to a CustomObjectException, but triggered whenever
    // one cannot locate a concrete type from an abstract type. For example, 
    // a Widget that relies on a provider, or a SmartWidget relying on a provider
    // for its presentation.
    public class MissingPluginException : CustomObjectException
    {
        /// <summary>
        /// Key of the provider that could not be resolved; stored as given, so it may be null.
        /// </summary>
        public object ProviderKey { get; private set; }

        /// <summary>
        /// Carries the missing provider's key so callers can report which plugin was absent.
        /// </summary>
        public MissingPluginException(object providerKey, string message) : base(message)
        {
            this.ProviderKey = providerKey;
        }
    }
}
