/*
 * Pairs a selector with its property block and an index, and forwards property access to a cache
 * that parses the block lazily. Equality and the hash code use Index alone, so two definitions
 * that share an index compare equal even when their selectors differ.
 */
namespace ServiceStudio.Model.HtmlModel {

    public sealed class CssStyleDefinition {
        public readonly CssSelector Selector;
        public readonly int Index;
        readonly CssPropertyDictionaryCache PropertiesCache;

        public CssStyleDefinition(CssSelector selector, CssPropertyDictionaryCache propertiesCache, int index) {
            Selector = selector;
            Index = index;
            PropertiesCache = propertiesCache;
        }

        public override int GetHashCode() {
            return Index;
        }

        public CssPropertyDictionary GetCssProperties() {
            return PropertiesCache.GetCssProperties();
        }

        /// <summary>
        /// Returns the original text until GetCssProperties has parsed it, and a re-serialized form
        /// after that.
        /// </summary>
        public string RawCssProperties {
            get {
                return PropertiesCache.Properties;
            }
        }

        public override bool Equals(object obj) {
            var definition = obj as CssStyleDefinition;
            return definition != null && Index == definition.Index;
        }

        public override string ToString() {
            return Selector.ToString();
        }
    }
}
