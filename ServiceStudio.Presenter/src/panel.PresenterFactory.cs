/*
 * Declares lookups that return HTML element representations from an id, a parent id with a class
 * name, or a name.
 */
using ServiceStudio.View;
using System.Collections.Generic;

internal interface IHtmlElementProvider {
    IHtmlElementRepresentation GetHtmlElement(string id);

    IEnumerable<IHtmlElementRepresentation> GetHtmlElementCollection(string parentId, string className);

    IEnumerable<IHtmlElementRepresentation> GetHtmlElementCollectionByName(string name);
}
