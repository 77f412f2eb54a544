/*
 * Turns a raw default-value string into the expression text for a given type kind, returning an
 * empty string when no expression can be built. GetDefaultValue filters out null or empty input
 * and then delegates to GetDefaultValueExpressionText. That method quotes text, normalizes
 * booleans, passes numbers through, resolves entity-like kinds to a static-record reference, and
 * reformats parsed dates. Type kinds without a case fall through to an empty result.
 */
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ServiceStudio.IntegrationPlugins.Utils
{
    public static class DefaultValuesUtils
    {
        /// <summary>
        /// Prefix of the record reference built for entity, user and record kinds, giving
        /// Entities.&lt;EntityName&gt;.&lt;RecordName&gt;.
        /// </summary>
        public static readonly string EntitiesHandler = "Entities";

        /// <summary>
        /// Format patterns without zero padding, wrapped in # signs; for example, Time input
        /// 07:05:09 becomes #7:5:9#.
        /// </summary>
        private static readonly Dictionary<TypeKind, string> typeKindToDateFormat = new Dictionary<TypeKind, string>
        {
            { TypeKind.Date, "#yyyy-M-d#" },
            { TypeKind.DateTime, "#yyyy-M-d H:m:s#" },
            { TypeKind.Time, "#H:m:s#" },
        };

        /// <summary>
        /// An empty or null defaultValue short-circuits to an empty string, so the expression
        /// builder only ever receives non-empty input from here.
        /// </summary>
        public static string GetDefaultValue(string defaultValue, TypeKind typeKind, ICustomObjectWithType attr)
        {
            string defaultExpressionText = string.Empty;

            if (!string.IsNullOrEmpty(defaultValue))
            {
                string newDefaultValue = GetDefaultValueExpressionText(defaultValue, typeKind, attr);
                if (!string.IsNullOrEmpty(newDefaultValue))
                {
                    defaultExpressionText = newDefaultValue;
                }
            }

            return defaultExpressionText;
        }

        public static string GetDefaultValueExpressionText(string defaultValue, TypeKind typeKind, ICustomObjectWithType attr)
        {
            string defaultExpressionText = string.Empty;

            switch (typeKind)
            {
                case TypeKind.Text:
                    // Text is wrapped in quotes, like Phone below.
                    defaultExpressionText = "\"" + defaultValue + "\"";
                    break;
                case TypeKind.Phone:
                    defaultExpressionText = "\"" + defaultValue + "\"";
                    break;
                case TypeKind.Boolean:
                    // XmlConvert accepts true, false, 1 or 0 and throws FormatException otherwise;
                    // bool.ToString then yields True or False, so "1" becomes "True".
                    defaultExpressionText = System.Xml.XmlConvert.ToBoolean(defaultValue.ToLower()).ToString();
                    break;
                case TypeKind.Number:
                case TypeKind.Integer:
                case TypeKind.LongInteger:
                    defaultExpressionText = defaultValue;
                    break;
                case TypeKind.Entity:
                case TypeKind.User:
                case TypeKind.Record:
                    {
                        // The parent of the attribute's type is checked below to see whether it is
                        // a custom entity with static records.
                        IModelObject parent = ((IModelObject)((IModelObjectWithType)attr).Type)?.GetParent();
                        if (parent != null && parent is ICustomEntity)
                        {
                            ICustomEntity entity = (ICustomEntity)parent;
                            if (entity != null && entity.Identifier != null)
                            {
                                // The identifier value is matched as written for Long Integer
                                // identifiers and compared with quotes added otherwise, so default
                                // abc matches a stored "abc". First throws if a record has no
                                // value for the identifier attribute.
                                var attributeValue = entity.StaticRecords.FirstOrDefault(rec => rec.AttributeValues.First(v => v.Attribute == entity.Identifier).Value == (entity.Identifier.Type?.TypeKind == TypeKind.LongInteger ? defaultValue : "\"" + defaultValue + "\""));
                                if (attributeValue != null) defaultExpressionText = $"{EntitiesHandler}.{entity.Name}.{attributeValue.Name}";
                            }
                        }
                    }
                    break;
                case TypeKind.Date:
                case TypeKind.DateTime:
                case TypeKind.Time:
                    // Input that fails to parse leaves the result empty.
                    if (System.DateTime.TryParse(defaultValue, out System.DateTime time))
                    {
                        // An explicit offset or UTC marker makes TryParse return local time, so it
                        // is shifted to UTC before formatting. Other inputs are formatted exactly
                        // as parsed.
                        if (time.Kind == System.DateTimeKind.Local) time = time.ToUniversalTime();
                        defaultExpressionText = time.ToString(typeKindToDateFormat[typeKind]);
                    }

                    break;
            }

            return defaultExpressionText;
        }
    }
}
