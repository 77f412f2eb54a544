/*
 * Answers CSS queries for an HTML element context: its property dictionary, one property's value
 * or string, whether a value exists, the properties it would have with one extra class, and
 * whether it behaves as a block.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.HtmlModel
{
    public interface IHtmlContextProvider
    {
        /// <summary>
        /// A C# optional parameter default is compiled into each call site, so callers that omit
        /// includeInherited pass false.
        /// </summary>
        CssPropertyDictionaryWithSource GetCssProperties(IHtmlElementContext element, bool includeInherited = false);

        string GetCssPropertyValue(IHtmlElementContext context, CssProperty property);

        CssPropertyValue GetCssProperty(IHtmlElementContext context, CssProperty property, bool includeInherited = false);

        CssPropertyDictionaryWithSource GetCssPropertiesIfClassApplied(
            IHtmlElementContext element, 
            string cssClass);

        bool HasCssPropertyValue(IHtmlElementContext context, CssProperty property);

        bool BehavesAsBlock(IHtmlElementContext context);
    }
}
