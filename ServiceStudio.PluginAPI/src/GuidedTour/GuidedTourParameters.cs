using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.GuidedTour {
    /// <summary>
    /// Class that contains the parameters to send to the GuidedTour.
    /// Should be used to store the parameters passed to a GuidedTour and to pass them around if needed.
    /// </summary>
    public class GuidedTourParameters {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public GuidedTourParameters() {
            // Always starts with an empty dictionary. The property has no setter, so callers fill
            // the dictionary rather than replace it.
            Parameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// Dictionary with the parameters keys and values
        /// </summary>
        public Dictionary<string, object> Parameters { get; }
    }
}
