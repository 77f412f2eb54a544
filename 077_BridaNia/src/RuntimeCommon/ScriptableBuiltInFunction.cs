using System;
using System.Globalization;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Built-in functions of the platform's expression language that the model evaluates itself.
    /// </summary>
    public static class ScriptableBuiltInFunction {

        /// <summary>
        /// The number written in the text (invariant culture, e.g. "3.9", "-12", "1e3"); 0 when the
        /// text is not a number, as the built-in function does.
        /// </summary>
        public static decimal TextToDecimal(string text) {
            return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value) ? value : 0m;
        }

        /// <summary>
        /// The null value of a date, time or date time: #1900-01-01#.
        /// </summary>
        public static DateTime NullDate() {
            return new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// The null value of an integer or long integer identifier.
        /// </summary>
        public static int NullIdentifier() {
            return 0;
        }

        /// <summary>
        /// The null value of a text identifier.
        /// </summary>
        public static string NullTextIdentifier() {
            return string.Empty;
        }
    }
}
