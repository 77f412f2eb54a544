/*
 * Builds a short English sentence describing a simple database aggregate, or returns an empty
 * string when the aggregate falls outside the supported shape. Generate first checks that shape:
 * one or two entity sources, at most one filter and one sort, and no calculated, aggregate or
 * group-by attributes. It then builds the sources phrase and the ordering phrase. For a single
 * filter it tries three equality patterns in turn: attribute equals variable, attribute equals
 * boolean literal, and attribute equals text literal. Every method is static and stateless, and
 * the phrases are joined with single spaces through PrefixIfNotEmpty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Expressions;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;
using BinaryOperator = BridaNia.Model.Implementation.Expressions.BinaryOperator;
using IDataSource = ServiceStudio.Model.Interfaces.IDataSource;

namespace ServiceStudio.AI.Model.NaturalLanguage
{
    public static class DataSetSentenceGenerator
    {
        /// <summary>
        /// Compared against the operator of the filter's root; all three filter patterns require
        /// this operator.
        /// </summary>
        private const BinaryOperator EqualsOperator = (BinaryOperator)5;

        public static string Generate(IDatabaseAggregate agg)
        {
            // The aggregate must be both an AbstractDataSet and an AbstractQuery, otherwise the
            // cast throws InvalidCastException.
            IEnumerable<AbstractEntity> sources = ((AbstractQuery)(AbstractDataSet)agg).EntitiesUsedInQuery;
            int numOfSources = sources.Count();
            int numOfFilters = agg.Filters.Count();
            int numOfSorts = agg.Sorts.Count();
            // Rejecting unsupported shapes here lets the helpers below assume one or two sources
            // and at most one sort.
            if (!IsDataSetValidForSentenceGeneration(agg, numOfSources, numOfFilters, numOfSorts))
                return String.Empty;

            // Get a sentence for the SOURCES
            string sourcesSentence = TryGetSentenceForSources(sources);
            
            // Get a sentence for the ORDER BY
            string orderSentence = TryGetSentenceForOrderBy(agg.Sorts).PrefixIfNotEmpty(" ");
            
            // Check what type of filter we have (if any)
            if (numOfFilters == 1)
            {
                // Single matches the count of one checked above. Only a top-level equality whose
                // two sides are not themselves binary operations passes.
                if (TryGetEqualsPattern(agg.Filters.Single().Condition.Root, out BinaryOperation op))
                {
                    // Check for "where var equals Attr"
                    if (TryGetAttributeEqualsVariablePattern(op, out AbstractAttribute filterAttr, out ScopeEntry entry)
                        && TryGetSentenceForFilterByVariable(numOfSources, numOfSorts, entry, filterAttr, out string filterByVarSentence))
                    {
                        // For example, sources "Get Order", filter phrase "by X" and sort phrase "
                        // ordered by Date" give "Get Order by X ordered by Date".
                        return sourcesSentence + filterByVarSentence.PrefixIfNotEmpty(" ") + orderSentence;
                    }

                    // Check for "where Attr equals true"
                    if (TryGetAttributeEqualsBoolPattern(op, out string boolAttrName, out string attrEntityName, out bool? boolValue)
                        && TryGetSentenceForFilterByBoolean(sources, boolAttrName, attrEntityName, boolValue, out string boolFilterSentence))
                    {
                        // The boolean sentence already includes its own wording for the sources,
                        // so sourcesSentence is not used here.
                        return boolFilterSentence + orderSentence;
                    }
                
                    // Check for "where Attr equals "Text""
                    if (TryGetAttributeEqualsTextPattern(op, out string textAttrName, out string textValue))
                    {
                        return $"{sourcesSentence} where {textAttrName} equals \"{textValue}\"{orderSentence}";
                    }
                }

                // A filter that matches none of the patterns yields no sentence, so the filter is
                // never left out of the description.
                return String.Empty;
            }
            
            // If we got this far, then the filter is empty, so we can generate a sentence with the sources and orderby
            return sourcesSentence + orderSentence;
        }

        /// <summary>
        /// One source gives "Get Name". Two sources are sorted by name so that the output does not
        /// depend on source order: B and A give "Get A and B". Any other count gives an empty
        /// string.
        /// </summary>
        private static string TryGetSentenceForSources(IEnumerable<AbstractEntity> sources)
        {
            int numOfSources = sources.Count();
            if (numOfSources == 1)
                return "Get " + sources.Single().Name;
            
            // Count = 2
            if (numOfSources == 2)
            {
                var orderedSources = sources.OrderBy(s => s.Name);
                return $"Get {orderedSources.ElementAt(0).Name} and {orderedSources.ElementAt(1).Name}";
            }

            return String.Empty;
        }

        private static bool TryGetSentenceForFilterByVariable(int numOfSources, int numOfSorts, ScopeEntry entry,
            AbstractAttribute filterAttr, out string filterByVarSentence)
        {
            // When there is one source and the attribute is that entity's identifier, the short
            // form "by Var" is used. Otherwise the result is "where Attr equals Var".
            if(numOfSorts <= 1)
            {
                if (numOfSources == 1 && filterAttr is AbstractEntityAttribute a && a.IsIdentifierAttribute)
                {
                    filterByVarSentence = "by " + entry.FullName;
                    return true;
                }
                if (numOfSources <= 2)
                {
                    filterByVarSentence = "where " + filterAttr.Name + " equals " + entry.FullName;
                    return true;
                }
            }
            
            filterByVarSentence = null;
            return false;
        }

        private static bool TryGetSentenceForFilterByBoolean(IEnumerable<AbstractEntity> sources, string boolFilterAttrName, string filterEntityName,
            bool? boolValue, out string filterSentence)
        {
            // A null boolean value fails the pattern, and Generate then moves on to the text
            // pattern.
            if(TryGetSourcesSentenceForFilterByBoolean(sources, filterEntityName, out string sourcesSentence) && boolValue is not null)
            {
                // A true value places the attribute name before the sources, as in "Get IsActive
                // User". A false value gives "Get User where IsActive equals False", because the
                // bool? is formatted as "False".
                if(boolValue.Value)
                {
                    filterSentence = "Get " + boolFilterAttrName + " " + sourcesSentence;
                    return true;
                }
                filterSentence = $"Get {sourcesSentence} where {boolFilterAttrName} equals {boolValue}";
                return true;
            }
            
            filterSentence = null;
            return false;
        }

        private static bool TryGetSourcesSentenceForFilterByBoolean(IEnumerable<AbstractEntity> sources, string filterEntityName, out string sourcesSentence)
        {
            int numOfSources = sources.Count();
            if (numOfSources == 1)
            {
                // A null entity name becomes an empty string.
                sourcesSentence = sources.Single().Name ?? "";
                return true;
            }

            if (numOfSources == 2)
            {
                // With two sources, the entity that owns the filtered attribute is named first.
                // For example, sources Order and Customer with a filter on Customer give "Customer
                // and Order".
                var remaining = sources.Where(s => s.Name != filterEntityName);
                sourcesSentence = filterEntityName + " and " + remaining.First().Name;
                return true;
            }
            
            sourcesSentence = null;
            return false;
        }

        private static string TryGetSentenceForOrderBy(ISequence<ISort> sorts)
        {
            if (sorts.Count() == 1)
            {
                // The cast assumes the single sort is an AttributeSort; any other sort kind
                // throws. A descending sort gives, for example, "ordered by Name descending",
                // while an ascending sort adds no suffix.
                AttributeSort sortExpression = (AttributeSort)sorts.Single();
                var descending = sortExpression.Sort == Sort.Descending ? " descending" : "";
                return "ordered by " + sortExpression.GetOriginalObject().Name + descending;
            }

            return String.Empty;
        }

        /// <summary>
        /// Requiring non-binary sides rejects compound conditions such as an equality combined with
        /// another comparison.
        /// </summary>
        private static bool TryGetEqualsPattern(IExpressionElement filterExpression, out BinaryOperation op)
        {
            // Check for binary "Equals"
            if (filterExpression is BinaryOperation o 
                && o.Operator.Equals(EqualsOperator)
                && o.RightSide is not BinaryOperation && o.LeftSide is not BinaryOperation)
            {
                op = o;
                return true;
            }
            op = null;
            return false;
        }

        private static bool TryGetAttributeEqualsBoolPattern(BinaryOperation op, out string attrName, out string attrEntityName, out bool? boolValue)
        {
            // The attribute must be on the left and the literal on the right; the reversed form
            // does not match. The parent entity name is later used to decide which source is named
            // first.
            if (op.LeftSide.TryGetAttribute() is AbstractAttribute a && op.RightSide is BooleanLiteral b && op.Operator == EqualsOperator)
            {
                attrName = a.Name;
                attrEntityName = a.GetParent().Name;
                boolValue = b.AsBooleanLiteral();
                return true;
            }

            attrName = null;
            attrEntityName = null;
            boolValue = null;
            return false;
        }

        private static bool TryGetAttributeEqualsTextPattern(BinaryOperation op, out string attrName, out string textValue)
        {
            if (op.LeftSide.TryGetAttribute() is AbstractAttribute a && op.RightSide is TextLiteral t && op.Operator == EqualsOperator)
            {
                attrName = a.Name;
                textValue = t.AsTextLiteral();
                return true;
            }

            attrName = null;
            textValue = null;
            return false;
        }
        
        private static bool TryGetAttributeEqualsVariablePattern(BinaryOperation op, out AbstractAttribute attribute, out ScopeEntry variableEntry)
        {
            // The attribute is extracted whatever the right side holds. The variable is resolved
            // by looking up the identifier text in the owning expression's scope, and both must be
            // found for the pattern to match.
            attribute = op.LeftSide.TryGetAttribute();
            if (op.RightSide is IdentifierPart rightIdentifier)
                variableEntry = op.OwnerExpression.Scope.Lookup(rightIdentifier.GetText(), false);
            else
                variableEntry = null;
            return attribute is not null && variableEntry is not null;
        }
        
        private static bool IsDataSetValidForSentenceGeneration(IDatabaseAggregate agg, 
            int numOfSources, int numOfFilters, int numOfSorts)
        {
            // These conditions mirror the limits the sentence helpers can express: source, filter
            // and sort counts, plus no computed or grouped columns. Every table source must also
            // be an entity.
            return numOfSources <= 2 && numOfSources > 0 && numOfFilters <= 1 && numOfSorts <= 1
              && agg.CalculatedAttributes.Count() == 0
              && agg.AggregateAttributes.Count() == 0
              && agg.GroupByAttributes.Count() == 0
              && GetAllDataSetSources(agg).All(src => src is AbstractEntity);
        }

        /// <summary>
        /// Returns all of the data source subjects in the given dataset
        /// </summary>
        private static IEnumerable<IDataSource> GetAllDataSetSources(IDatabaseAggregate agg)
        {
            // A dataset without a table has no sources. All over an empty sequence is true, so
            // that check passes in this case.
            AbstractDataSet ds = (AbstractDataSet)agg;
            if (ds.Table == null)
                return Enumerable.Empty<IDataSource>();

            // Only AddSource operations contribute sources; other table operations are ignored.
            return ds.Table.TableOperations.OfType<AddSource>().Select(op => op.Source);
        }
    }
}
