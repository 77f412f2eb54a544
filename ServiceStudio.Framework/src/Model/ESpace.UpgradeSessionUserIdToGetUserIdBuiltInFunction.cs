/*
 * Produces the text of an expression by passing its scope and root element to
 * GetExpressionElementText, going through a two-step wrapper that always passes false as the third
 * argument.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        private static partial class UpgradeSessionUserIdToGetUserIdBuiltInFunction
        {
            private static string ReplaceUserIdReferences(AbstractExpression exp)
            {
                // Starting from the root element renders the whole expression, resolved within the
                // expression's own scope.
                return GetExpressionElementTextReplacing(exp.Scope, exp.RootExpressionElement);
            }

            private static string GetExpressionElementTextReplacing(ScopeEntryRoot ownerScope, ExpressionElement element)
            {
                return GetExpressionElementText(ownerScope, element, false);
            }

        }
    }
}
