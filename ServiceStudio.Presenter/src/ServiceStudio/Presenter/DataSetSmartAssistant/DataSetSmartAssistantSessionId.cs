namespace ServiceStudio.Presenter.DataSetSmartAssistant
{
    using System;

    /// <summary>
    /// Unified Id for the DataSet Smart Assistant, it's composed of an NLRequestId for the embedded API and the keys of the DataSet aggregate and its module
    /// </summary>
    public sealed class DataSetSmartAssistantSessionId
    {
        /// <summary>
        /// One shared generator for all instances; a fresh Random per call could repeat values when
        /// created in quick succession.
        /// </summary>
        private static readonly Random rng = new Random();
        /// <summary>
        /// Generates a simple random string
        /// This Id generation is not very rigorous should not be used outside of this context
        /// </summary>
        /// <returns>A random string</returns>
        private static string GenerateRequestId()
        {
            var bytes = new byte[16];

            rng.NextBytes(bytes);

            // Each byte becomes two uppercase hex digits, so the id is always 32 characters, e.g.
            // byte 0x0A gives "0A".
            return string.Concat(Array.ConvertAll(bytes, x => x.ToString("X2")));
        }

        public DataSetSmartAssistantSessionId(string aggregateKey, string moduleKey)
        {
            AggregateKey = aggregateKey;
            ModuleKey = moduleKey;
            // A new request id is drawn per instance, so two sessions for the same aggregate and
            // module still get distinct ids.
            NLRequestId = GenerateRequestId();
        }

        public string AggregateKey
        {
            get;
        }

        public string ModuleKey
        {
            get;
        }
        
        public string NLRequestId
        {
            get;
        }
    }
}
