using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Scope;
using ServiceStudio.Model;
using ServiceStudio.Merge.LCS;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// When this visitor visits an identifier that refers to a calculated attribute, groupby attribute, or aggregate, the visitor automatically expands the formula.
    /// If you don't need to expand the formulas, you should use the GenerateTextVisitor.
    /// </summary>
    internal class GenerateExpandedTextVisitor : GenerateTextVisitor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenerateExpandedTextVisitor"/> class.
        /// </summary>
        /// <param name="ownerScope">Scope of owner.</param>
        public GenerateExpandedTextVisitor(ScopeEntryRoot ownerScope) : this(ownerScope, false) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenerateExpandedTextVisitor"/> class.
        /// </summary>
        /// <param name="ownerScope">Scope of owner.</param>
        /// <param name="trimFormatting">If set to <c>true</c> the formatting tags will be trimmed and not included in the generated text.</param>
        public GenerateExpandedTextVisitor(ScopeEntryRoot ownerScope, bool trimFormatting) : base(ownerScope, trimFormatting, false, LCSStringMinimumDetailLevel.Character, false, false) { }

        /// <summary>
        /// Called when enter for a identifier.
        /// </summary>
        /// <param name="element">The visited element.</param>
        /// <returns>
        /// The visitor result.
        /// </returns>
        public override VisitorResult OnEnter(Identifier element)
        {
            // The formula is written in place of the name. When the formula is missing, the plain
            // identifier text is written.
            if (element.ReferedObject is CalculatedAttribute)
            {
                CalculatedAttribute calc = element.ReferedObject as CalculatedAttribute;
                if (calc.Value != null && calc.Value.RootExpressionElement != null)
                {
                    // This visitor recurses, so identifiers inside the formula are expanded as
                    // well.
                    calc.Value.RootExpressionElement.Accept(this);
                    // Children are skipped so the identifier's own text is not written a second
                    // time.
                    return VisitorResult.SkipChildren;
                }
                else
                {
                    return base.OnEnter(element);
                }
            }
            else if (element.ReferedObject is GroupByAttribute)
            {
                // A group-by field is written as the expression it groups on.
                GroupByAttribute group = element.ReferedObject as GroupByAttribute;
                if (group.OriginalAttribute != null && group.OriginalAttribute.RootExpressionElement != null)
                {
                    group.OriginalAttribute.RootExpressionElement.Accept(this);
                    return VisitorResult.SkipChildren;
                }
                else
                {
                    return base.OnEnter(element);
                }
            }
            else if (element.ReferedObject is AggregateAttribute)
            {
                AggregateAttribute aggregate = element.ReferedObject as AggregateAttribute;
                if (aggregate.OriginalAttribute != null && aggregate.OriginalAttribute.RootExpressionElement != null)
                {
                    // Written as the aggregation display name followed by "@(" and then the
                    // expanded source expression and ")". A sum of a field whose expression is "A
                    // + B" gives the display name then "@(A + B)".
                    Append(aggregate.AggregationType.DisplayName());
                    Append("@");
                    Append("(");
                    aggregate.OriginalAttribute.RootExpressionElement.Accept(this);
                    Append(")");
                    return VisitorResult.SkipChildren;
                }
                else
                {
                    // Without a source expression the aggregate keeps its plain name.
                    return base.OnEnter(element);
                }
            }
            else
            {
                return base.OnEnter(element);
            }
        }
    }
}
