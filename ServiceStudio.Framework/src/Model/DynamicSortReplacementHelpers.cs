/*
 * Finds entity and attribute references inside the text literals of a parsed sort expression and
 * maps them to new names. A single regex finds forms such as "{Product}.[Code]" or "Product.Code".
 * Each match is rebuilt into the braced form "{Product}" / "[Code]" and then looked up in a
 * mapping dictionary through one of two delegates, one that maps by entity and one that maps by
 * entity plus attribute. The result is keyed by the raw matched text, so callers can apply it with
 * plain string replacement. A separate method only checks whether a list-sort expression names
 * certain entities and an action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;

namespace ServiceStudio.Model
{
    public class DynamicSortReplacementHelpers
    {
        private const string Attribute = "attr";
        private const string Entity = "ent";
        private static readonly string IgnoreWhiteSpaces = @"[\s]*";

        /// <summary>
        /// The entity part allows an optional "{", then captures every character up to whitespace
        /// or "}", then allows an optional "}". The braces are optional, so a bare "Product" also
        /// matches.
        /// </summary>
        private static readonly string DynamicEntity = @"(\{" + IgnoreWhiteSpaces + ")?(?<" + Entity + @">[^\s\}]*)" + IgnoreWhiteSpaces + @"\}?";
        private static readonly string DynamicAttr = @"\[?" + IgnoreWhiteSpaces + @"(?<" + Attribute + @">[^\s\]]*)(" + IgnoreWhiteSpaces + @"\])?";
        /// <summary>
        /// Whitespace is allowed around the dot, so "{ Product } . [ Code ]" matches with ent
        /// "Product" and attr "Code".
        /// </summary>
        private static readonly Regex EntityAttributeRegex = new Regex(DynamicEntity + IgnoreWhiteSpaces + @"\." + IgnoreWhiteSpaces + DynamicAttr);
        /// <summary>
        /// The key is the braced entity, for example "{Product}". On a hit, the mapped entity is
        /// joined to the braced attribute, so "{Product}" mapped to "{SmartProduct}" with "[Code]"
        /// gives "{SmartProduct}.[Code]".
        /// </summary>
        private static readonly TryGetReplacement<string> MapEntityFunc = (Dictionary<string, string> mappings, string oldEntity, string attr, out string newValue) =>
        {
            newValue = null;
            if (mappings.TryGetValue(oldEntity, out var mappedEntity))
            {
                newValue = mappedEntity + "." + attr;
            }

            return newValue != null;
        };
        /// <summary>
        /// Looks up the entity and attribute together, for example "{Product}.[Code1]", and returns
        /// the mapped full name as it is.
        /// </summary>
        private static readonly TryGetReplacement<string> MapAttributeFunc = (Dictionary<string, string> mappings, string oldEntity, string oldAttr, out string newValue) => mappings.TryGetValue(oldEntity + "." + oldAttr, out newValue);

        private delegate bool TryGetReplacement<T>(
            Dictionary<string, string> mappings,
            string oldEntity,
            string oldAttr,
            out T newValue);

        public static string BuildFullAttributeDynamicString(string entity, string attribute)
        {
            return BuildEntityDynamicString(entity) + "." + BuildAttributeDynamicString(attribute);
        }

        public static string BuildEntityDynamicString(string entity)
        {
            return "{" + entity + "}";
        }

        public static string BuildAttributeDynamicString(string attribute)
        {
            return "[" + attribute + "]";
        }

        private static bool TryGetDynamicEntityAttribute(
            Match match,
            Dictionary<string, string> mappings,
            TryGetReplacement<string> mapFunc,
            out string newValue)
        {
            newValue = null;
            if (match.Groups[Entity].Success && match.Groups[Attribute].Success)
            {
                // The captured names are rebuilt into braced form before lookup. That way
                // "Product.Code" and "{Product}.[Code]" both look up "{Product}" and "[Code]", so
                // mapping keys must use the braced form.
                return mapFunc(mappings, BuildEntityDynamicString(match.Groups[Entity].Value), BuildAttributeDynamicString(match.Groups[Attribute].Value), out newValue);
            }
            return newValue != null;
        }

        private static Dictionary<string, string> GetAllReplacementsByMatch(string value, Dictionary<string, string> mappings, TryGetReplacement<string> mapFunc)
        {
            var replacements = new Dictionary<string, string>();
            // Every match in the literal is checked, and a match that has no mapping is skipped.
            var matches = EntityAttributeRegex.Matches(value);
            foreach (var match in matches.OfType<Match>())
            {
                if (TryGetDynamicEntityAttribute(match, mappings, mapFunc, out string newValue))
                {
                    // The same matched text may appear twice in one literal; it maps to the same
                    // value both times.
                    replacements[match.Value] = newValue;
                }
            }

            return replacements;
        }

        /// <summary>
        /// Only text literal elements are searched, and null or empty literals are dropped, so
        /// names written outside string literals are never matched.
        /// </summary>
        private static IEnumerable<string> GetExpressionTextLiterals(ParsedExpression expr) =>
            expr.ExpressionElements.OfType<TextLiteral>().Select(l => l.Value).Where(v => !v.IsNullOrEmpty());
        
        private static Dictionary<string, string> InnerGetReplacementsInDynamicSort(ParsedExpression expr, Dictionary<string, string> mappings, bool isAttrMappings = false)
        {
            var replacements = new Dictionary<string, string>();
            // isAttrMappings selects the lookup: by entity plus attribute when true, by entity
            // alone when false.
            var mapFunc = isAttrMappings ? MapAttributeFunc : MapEntityFunc;
            // Two literals may contain the same matched text; it maps to the same value both times.
            GetExpressionTextLiterals(expr).Apply(v =>
            {
                replacements.AddRangeReplacing(GetAllReplacementsByMatch(v, mappings, mapFunc));
            });
            return replacements;
        }

        // e.g Find the entity "{Product}" in the sort - Entity.[Code] and replaces "{Product}" by "{SmartProduct}"
        public static Dictionary<string, string> GetReplacementsInDynamicSort(ParsedExpression expr, Dictionary<string, HashSet<string>> entityNamesMapping)
        {
            // Keeps only entities with exactly one target name; an entity that maps to two or more
            // candidates is dropped and so is never replaced.
            var singleEntityMappings = entityNamesMapping.Where(m => m.Value.IsSingle()).ToDictionary(m => m.Key, m => m.Value.Single());
            return InnerGetReplacementsInDynamicSort(expr, singleEntityMappings);
        }

        // e.g Find the attribute "{Product}.[Code1]" in the sort - {Product}.[Code1]+[Code2] and replaces "{Product}.[Code1]" by "{Product}.[NewCode]"
        public static Dictionary<string, string> GetReplacementsInDynamicSort(ParsedExpression expr, Dictionary<string, string> fullAttrNamesMappings)
        {
            return InnerGetReplacementsInDynamicSort(expr, fullAttrNamesMappings, isAttrMappings: true);
        }

        // e.g Find the entity "{Product}" in the sort - Entity.[Code] and replaces by "{SmartProduct}" then find the attribute "{SmartProduct}.[Code1]" in the sort - {Product}.[Code1]+[Code2] and replaces "{Product}.[Code1]" by "{SmartProduct}.NewCode"
        public static Dictionary<string, string> GetReplacementsInDynamicSort(ParsedExpression expr,
            string oldEntity,
            string newEntity,
            Dictionary<string, string> attributeNamesMapping)
        {
            // Builds full keys from bare names: oldEntity "Product", newEntity "SmartProduct" and
            // {"Code1": "NewCode"} give "{Product}.[Code1]" -> "{SmartProduct}.[NewCode]".
            var fullAttributeNamesMapping = attributeNamesMapping.ToDictionary(e => BuildFullAttributeDynamicString(oldEntity, e.Key), e =>
                BuildFullAttributeDynamicString(newEntity, e.Value));

            return InnerGetReplacementsInDynamicSort(expr, fullAttributeNamesMapping, isAttrMappings: true);
        }

        // Sort logic sample - "{Product}.[Code1] + IF (Product.[Code2], {Product}.[Code2], {Product}.[NewCode2])"
        public static Func<AbstractExpression, string> GetReplacementsInDynamicSortFunc(
            string oldEntity,
            string newEntity,
            Dictionary<string, string> attributesMapping)
        {
            return (expr) =>
            {
                // Any expression that is not a ParsedExpression returns null, and so does one with
                // no replacements; null means there is nothing to change.
                if (expr is ParsedExpression parsedExpr)
                {
                    var replacements = GetReplacementsInDynamicSort(parsedExpr,
                        oldEntity,
                        newEntity,
                        attributesMapping);

                    if (!replacements.IsEmpty())
                    {
                        var newText = expr.GetText();
                        foreach (var exactReplacement in replacements)
                        {
                            // Each key is replaced everywhere in the whole expression text, not
                            // only in the literals, and the keys are applied one after another in
                            // dictionary enumeration order.
                            newText = newText.Replace(exactReplacement.Key, exactReplacement.Value);
                        }
                        return newText;
                    }
                }

                return null;
            };
        }

        /// <summary>
        /// Reports whether the expression's literals reference any of oldEntityNames and whether
        /// those references can be collected. The names are compared against the unbraced captured
        /// entity, for example "Product".
        /// </summary>
        public static bool TryGetReplacementsInListSortColumnGetOrderBy(ParsedExpression expr,
            string actionName,
            IEnumerable<string> oldEntityNames,
            out bool hasMatches,
            out HashSet<string> replacements)
        {
            hasMatches = false;
            replacements = new HashSet<string>();

            // This is a plain substring test on the full expression text.
            var containsActionName = expr.GetText().Contains(actionName);

            foreach (var v in GetExpressionTextLiterals(expr))
            {
                var matches = EntityAttributeRegex.Matches(v).OfType<Match>().Where(m => m.Groups[Entity].Success
                                                     && m.Groups[Attribute].Success
                                                     && oldEntityNames.Contains(m.Groups[Entity].Value));

                if (!matches.IsEmpty())
                {
                    hasMatches = true;

                    if (!containsActionName)
                    {
                        // A reference was found but the action name is absent, so the method stops
                        // with hasMatches true, an empty replacements set and a result of false.
                        return false;
                    }

                    // Collects the raw matched texts; the set drops duplicate occurrences.
                    replacements.AddRange(matches.Select(m => m.Value));
                }
            }
            return !replacements.IsEmpty();
        }
    }
}
