// Enumerations of the model API: the values of the model enum of the same name, which the
// implementations convert by name.

namespace BridaNia.Model.UI {
    public enum ImageFormat {
        None,
        PNG,
        Unknown,
    }
}
