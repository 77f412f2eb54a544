/*
 * Renders an expression as text in the context of a web block instance widget.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;

internal interface IExpressionTextFormatter
{
    string FormatExpression(AbstractExpression expression, IWebBlockInstanceWidget webBlockInstance);
}
