/*
 * Represents a selector group whose elements are joined with ", " into a string that is computed
 * once and cached. Equality and hashing both use that string, so two selectors built from
 * different element objects are equal when they print the same.
 */
namespace ServiceStudio.Model.HtmlModel {
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;

    public sealed class CssSelector {
        private readonly IEnumerable<CssSelectorElement> elements;

        /// <summary>
        /// Filled on the first ToString call and reused afterwards by Equals and GetHashCode.
        /// </summary>
        private string toStringCache;

        public IEnumerable<CssSelectorElement> Elements {
            get {
                return elements;
            }
        }

        public CssSelector(params CssSelectorElement[] selectorElements) {
            elements = selectorElements.AndCheckNotEmpty();
        }

        public CssSelector(IEnumerable<CssSelectorElement> selectorElements) {
            elements = selectorElements.AndCheckNotEmpty();
        }

        public override string ToString() {
            if (toStringCache == null) {
                toStringCache = elements.StrCat(", ");
            }
            return toStringCache;
        }

        public override bool Equals(object obj) {
            var selector = obj as CssSelector;
            return selector != null && ToString() == selector.ToString();
        }

        public override int GetHashCode() {
            return ToString().GetHashCode();
        }
    }
}
