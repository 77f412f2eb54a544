namespace BridaNia.Model {
    /// <summary>
    /// Settings a program hands to the model API when it runs the model without the IDE
    /// (ModelAPIRuntimeImplementation.Init in ServiceStudio.Framework).
    /// </summary>
    public sealed class Configuration {

        /// <summary>
        /// The developer the modules are edited as (the runtime's GetDeveloperId); null when not given.
        /// </summary>
        public string DeveloperId { get; set; }
    }
}
