/*
 * Holds a single settable text message describing a validation outcome.
 */
namespace ServiceStudio.PluginAPI.Templates {
#pragma warning disable 1591
    public class ValidationResult {
        public string Message { get; set; }
    }
#pragma warning restore 1591
}
