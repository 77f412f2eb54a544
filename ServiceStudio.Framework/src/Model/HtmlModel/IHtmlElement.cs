/*
 * Exposes an element's HTML tag and its CSS classes as a string array.
 */
namespace ServiceStudio.Model.HtmlModel
{
    public interface IHtmlElement
    {
        string HtmlTag { get; }
        string[] CssClasses { get; }
    }
}
