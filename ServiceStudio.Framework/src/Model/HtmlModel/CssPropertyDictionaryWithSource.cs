/*
 * Maps CSS property names to values that carry their origin, and adds a ContainsKey that takes a
 * CssProperty through ToHtml.
 */
namespace ServiceStudio.Model.HtmlModel {
    using System.Collections.Generic;

    public class CssPropertyDictionaryWithSource : Dictionary<string, CssPropertyValue> {
        public bool ContainsKey(CssProperty property) {
            return ContainsKey(property.ToHtml());
        }
    }
}
