/*
 * Read-only abstraction over an HTML element covering its id, tag name, attribute lookup, content
 * and child enumeration, which can be filtered by tag name.
 */
using System.Collections.Generic;

namespace ServiceStudio.View;

public interface IHtmlElementRepresentation
{
    string Id { get; }

    string TagName { get; }

    string GetAttributeValue(string attributeName);

    string GetContent();

    IEnumerable<IHtmlElementRepresentation> GetChildElements();

    IEnumerable<IHtmlElementRepresentation> GetChildElementsByTagName(string tagName);
}
