/*
 * Scope cache created by RecordLiteralExpression.CreateTopLevelScopeEntriesCache. It adds only the
 * base class entries, and Owner casts the stored owner back to the expression.
 */
namespace ServiceStudio.Expressions
{
    partial class RecordLiteralExpression
    {
        partial class RecordLiteralExpressionScopeCache : AbstractObjectExpressionScopeCache
        {
            RecordLiteralExpression Owner => (RecordLiteralExpression)owner;

            public RecordLiteralExpressionScopeCache(RecordLiteralExpression owner)
                : base(owner)
            {

            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
    }
}
