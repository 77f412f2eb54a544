/*
 * Carries a model-features editor's state: a list of features plus a warning flag and the current
 * filter text. Each feature has an id and name, a status on each of two sides, a feature-toggle
 * override flag and an enabled flag.
 */
namespace ServiceStudio.View
{
    public struct ModelFeatureInfo {
        public string id { get; set; }
        public string name { get; set; }
        public Status serviceStudioStatus { get; set; }
        public bool overridenByFeatureToggle { get; set; }
        public Status serverStatus { get; set; }
        public bool enabled { get; set; }
    }

    public struct ModelFeaturesEditorViewState {
        public ModelFeatureInfo[] modelFeatures { get; set; }
        public bool shouldShowWarning { get; set; }
        public string filterText { get; set; }
    }
}
