using System.Globalization;
using System.Resources;

namespace BridaNia.RuntimeCommon {

    public static class ResourceUtils {

        /// <summary>
        /// The resource string for the current UI culture (falling back to the neutral resources);
        /// null when the resource set has no such name.
        /// </summary>
        public static string GetString(string name, ResourceManager resourceManager) {
            return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }
    }
}
