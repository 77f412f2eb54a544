/*
 * View backed by a browser that looks up HTML elements by id, by tag and class, or by selector,
 * and raises events on resize and context change.
 */
using System.Collections.Generic;

namespace ServiceStudio.View
{
    public interface IViewWithBrowser
    {
        IHtmlElementRepresentation GetElementById(string htmlId);
        IEnumerable<IHtmlElementRepresentation> GetElementsByClassName(string tagName, string className);
        IEnumerable<IHtmlElementRepresentation> GetElementsBySelector(string selector);

        event System.Action ContentResized;
        event System.Action ContextChanged;
    }
}
