/*
 * Exposes a read-only Visible property typed AbstractExpression rather than a plain boolean.
 */
using ServiceStudio.Expressions;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithVisibility
    {
        AbstractExpression Visible { get; }
    }
}
