using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// This is a Type-Id translation post-load operation.
    /// </summary>
    /// <remarks>
    /// This Visitor synchronizes in place, ('trackChanges' parameter is false),  the object references,
    /// (events, record types and structures), of an ExpressionTree. If 'trackChanges' parameter is true,
    /// then we also track the possible changes of these references.
    /// </remarks>    
    sealed internal partial class SynchronizeReferencesVisitor : ReferenceExpressionElementVisitor
    {
        internal ParsedExpression ownerExpression;
        public SynchronizeReferencesVisitor(ParsedExpression ownerExpression, bool trackChanges)
        {
            this.ownerExpression = ownerExpression;
            this.trackChanges = trackChanges;
        }

        private readonly bool trackChanges;

        /// <summary>
        /// Referers are registered only when changes are tracked; an in-place load sync skips them.
        /// </summary>
        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            // Check if element has a DataSetImplicitParameter reference
            var implicitParameter = element.ImplicitParameter;
            if (trackChanges && implicitParameter != null && implicitParameter.Parameter != null)
            {
                    implicitParameter.Parameter.AddReferer(ownerExpression);
            }           

            return base.OnEnterExpressionElement(element);
        }

        public override VisitorResult OnEnterReferenceExpressionElement(ReferenceExpressionElement element)
        {
            // Every reference element is reassigned through the owner expression, so references
            // are re-resolved after load.
            ownerExpression.SetReference(element, element.Reference, trackChanges);
            
            return base.OnEnterReferenceExpressionElement(element);
        }
    }
}
