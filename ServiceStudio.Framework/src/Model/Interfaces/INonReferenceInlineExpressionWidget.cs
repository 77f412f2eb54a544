/*
 * Inline expression widget with an expression Value, where new redeclares the inherited Example.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface INonReferenceInlineExpressionWidget : IInlineExpressionWidget
    {
        new string Example { get; set; }

        global::ServiceStudio.Expressions.AbstractExpression Value { get; }
    }
}
