/*
 * Reads enumerations from XML Schema types. A type counts as an enumeration only when it is a
 * simple type defined by a restriction with at least one enumeration facet. A facet's
 * documentation is collected from its annotation into one trimmed string.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WebReferences
{
  public static class XmlSchemaExtensions
  {
    public static bool IsEnumerateType(this XmlSchemaType schemaElement)
      => !GetEnumerateValues(schemaElement).IsEmpty();

    public static IEnumerable<XmlSchemaEnumerationFacet> GetEnumerateValues(this XmlSchemaType schemaElement)
    {
      // The method is a lazy iterator. Complex, list and union types yield no facets.
      if (schemaElement is XmlSchemaSimpleType simpleType &&
          simpleType.Content is XmlSchemaSimpleTypeRestriction restriction)
      {
        foreach (XmlSchemaObject obj in restriction.Facets)
        {
          if (obj is XmlSchemaEnumerationFacet facet)
            yield return facet;
        }
      }
    }

    public static string TryGetDocumentation(this XmlSchemaEnumerationFacet facet)
    {
      var annotation = string.Empty;
      if (facet != null && facet.Annotation != null)
      {
        foreach (var item in facet.Annotation.Items)
        {
          if (item is XmlSchemaDocumentation doc && doc.Markup != null)
          {
            foreach (System.Xml.XmlNode node in doc.Markup)
            {
              // The texts of all documentation nodes are joined without a separator. A null facet
              // or annotation gives an empty string.
              annotation += node.InnerText.Trim().RemoveNewLines();
            }
          }
        }
      }
      return annotation.Trim();
    }
  }
}
