/*
 * Scope entry returned by RecordLiteralExpression.AsScopeEntry. It passes the parent, the context
 * and the owner to the base, and Owner casts OwnerObject back to the expression.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Scope;

namespace ServiceStudio.Expressions
{
    partial class RecordLiteralExpression
    {
        partial class RecordLiteralExpressionScopeEntry : AbstractObjectExpressionScopeEntry
        {
            RecordLiteralExpression Owner => (RecordLiteralExpression)OwnerObject;

            public RecordLiteralExpressionScopeEntry(ScopeEntry parent, ServiceStudio.Model.AbstractObject context, RecordLiteralExpression owner)
                : base(parent, context, owner) { }
        }
    }
}
