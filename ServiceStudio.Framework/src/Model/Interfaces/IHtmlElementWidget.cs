/*
 * Describes an HTML element widget that fills a CSS property dictionary from its own properties,
 * both direct and inherited.
 */
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model.Interfaces
{
    public interface IHtmlElementWidget : IContentObject, IWidget, IHtmlElement
    {
        /// <summary>
        /// Writes into the dictionary passed in rather than returning a new one.
        /// </summary>
        void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary);
        void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary);
    }
}
