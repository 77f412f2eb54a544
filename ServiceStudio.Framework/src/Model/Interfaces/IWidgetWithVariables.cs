/*
 * GetVariables returns an enumerable of AbstractExpression items; the interface has no base type.
 */
using System.Collections.Generic;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithVariables
    {
        IEnumerable<AbstractExpression> GetVariables();
    }
}
