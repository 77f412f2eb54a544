/*
 * Walks an expression and repoints every element whose implicit parameter is fromParam so that it
 * refers to toParam instead.
 */
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Searches for a Image Parameter reference and replaces it by another one.
    /// </summary>
    sealed internal partial class ReplaceImplicitParametersVisitor : ExpressionElementVisitor
    {
        internal DataSetImplicitParameter toParam;
        internal DataSetImplicitParameter fromParam;
        public ReplaceImplicitParametersVisitor(DataSetImplicitParameter fromParam, DataSetImplicitParameter toParam)
        {
            this.fromParam = fromParam;
            this.toParam = toParam;
        }

        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            var currentImplicitParameterReference = element.ImplicitParameter;

            // Elements without an implicit parameter reference are skipped, as are those referring
            // to any other parameter.
            if (currentImplicitParameterReference != null && currentImplicitParameterReference.Parameter == fromParam)
            {
                // Each match gets its own new reference object; the old reference object is not
                // modified.
                element.ImplicitParameter = new ImplicitParameterReference(toParam);
            }

            // Traversal control is left to the base handler, so the walk continues into children.
            return base.OnEnterExpressionElement(element);
        }
    }
}
