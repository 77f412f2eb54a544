/*
 * Maps each TranslationBehavior value to a label for display.
 */
using System;

namespace BridaNia.MetaModel.Enumerations {

    public static class TranslationBehaviorExtensions {
        public static string DisplayName(this TranslationBehavior value) {
            switch (value) {
                case TranslationBehavior.Undefined:
                    return "Not Defined";
                case TranslationBehavior.Translate:
                    return "Translate";
                case TranslationBehavior.DontTranslate:
                    return "Don't Translate";
                default:
                    // Any value outside the three cases throws, including an integer cast to the
                    // enum.
                    throw new InvalidOperationException("There's a case missing in this switch: " + value);
            }
        }
    }
}
