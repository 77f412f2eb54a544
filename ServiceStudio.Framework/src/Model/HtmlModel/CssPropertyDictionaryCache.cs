/*
 * Holds a property block either as raw CSS text or as a parsed dictionary. The text is parsed only
 * when the dictionary is first requested; after that the text is dropped and the dictionary is
 * reused.
 */
namespace ServiceStudio.Model.HtmlModel {
    using System.Linq;
    using BridaNia.RuntimeCommon;

    public class CssPropertyDictionaryCache {
        private string definitions;
        private CssPropertyDictionary cssProperties;


        public CssPropertyDictionaryCache(string definitions) {
            this.definitions = definitions;
        }

        public CssPropertyDictionaryCache(CssPropertyDictionary cssProperties) {
            this.cssProperties = cssProperties;
        }

        public CssPropertyDictionary GetCssProperties() {
            if (cssProperties == null) {
                cssProperties = CssParser.GetCssPropertyDefinitions(definitions);
                // Clearing the text makes Properties switch to serializing the dictionary.
                definitions = null;
            }
            return cssProperties;
        }

        public string Properties {
            get {
                // While unparsed, the raw text is returned untouched. Afterwards each pair is
                // written as key:value; with no separator, so color=red and top=0 give
                // "color:red;top:0;" in dictionary order.
                return definitions ?? cssProperties.Select(p => p.Key + ":" + p.Value + ";").StrCat("");
            }
        }
    }
}
