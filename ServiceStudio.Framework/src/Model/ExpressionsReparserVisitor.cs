/*
 * Singleton visitor that reparses each expression it reaches and then stops there, except object
 * expressions, which it passes through so their children are still visited.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model;

namespace ServiceStudio.Model {
    public sealed class ExpressionsReparserVisitor : RecursiveVisitor {
        private ExpressionsReparserVisitor() { }

        public static readonly ExpressionsReparserVisitor Instance = new ExpressionsReparserVisitor();

        public override VisitorResult OnEnter(AbstractExpression obj)
        {
            // Object expressions are not reparsed themselves; Continue lets the visitor reach the
            // expressions below them.
            if (obj is AbstractObjectExpression)
                return VisitorResult.Continue;

            obj.Reparse();

            // Children are skipped once the outer expression is reparsed, so nested expressions
            // are not reparsed a second time.
            return VisitorResult.SkipChildren;
        }
    }
}
