/*
 * Lets callers ask whether a StringBuilder holds no characters.
 */
using System.Text;

namespace BridaNia.FrameworkExtensions {

    public static class StringBuilderExtensions {

        public static bool IsEmpty(this StringBuilder builder) {
            // A null builder throws here instead of counting as empty.
            return builder.Length == 0;
        }
    }
}
