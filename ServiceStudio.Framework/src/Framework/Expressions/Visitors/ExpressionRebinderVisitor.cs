using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Framework.Expressions.Visitors
{
    /// <summary>
    /// This class traverses the parsed expressions of all expression properties (ParsedExpression) of all elements in a tree and rebinds identifiers to elements.
    /// </summary>
    internal sealed class ExpressionRebinderVisitor : RecursiveVisitor
    {
        /// <summary>
        /// Gets the singleton instance of this class.
        /// </summary>
        public static readonly ExpressionRebinderVisitor Instance = new ExpressionRebinderVisitor();

        private ExpressionRebinderVisitor()
        {
        }

        /// <summary>
        /// Rebinding with null resolves identifiers again from scratch. Children are skipped
        /// because the parsed expression is the leaf of interest.
        /// </summary>
        public override VisitorResult OnEnter(ParsedExpression obj)
        {
            obj.Rebind(null);
            return VisitorResult.SkipChildren;
        }
    }
}
