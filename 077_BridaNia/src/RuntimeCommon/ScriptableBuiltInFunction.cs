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
    }
}
