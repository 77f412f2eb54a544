/*
 * Maps the XML tag names of SQL expression elements to their ElementKinds values, and back again.
 */
namespace ServiceStudio.SQLExpressions.SQLElements
{
    using System.Collections.Generic;

    public static class SQLConverter
    {
        public static readonly IDictionary<string, ElementKinds> SQLTagToKind = new Dictionary<string, ElementKinds> 
        { 
            {"Attribute", ElementKinds.AttributeKind },
            {"Entity", ElementKinds.EntityKind},
            {"Parameter", ElementKinds.ParameterKind},
            {"Unbound", ElementKinds.UnboundKind},
            {"Text", ElementKinds.TextKind}
        };

        /// <summary>
        /// This is the inverse of SQLTagToKind. A new kind must be added to both maps to keep them
        /// inverse; ParameterElement.TagName indexes this map and would throw for a missing kind.
        /// </summary>
        public static readonly IDictionary<ElementKinds, string> SQLExpressionKindToTag = new Dictionary<ElementKinds, string> 
        { 
            {ElementKinds.AttributeKind, "Attribute" },
            {ElementKinds.EntityKind, "Entity"},
            {ElementKinds.ParameterKind, "Parameter"},
            {ElementKinds.UnboundKind, "Unbound"},
            {ElementKinds.TextKind, "Text" }
        };
    }
}
