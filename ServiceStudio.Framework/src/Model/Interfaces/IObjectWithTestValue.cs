/*
 * Exposes an object's test value as an expression, together with the property descriptor that
 * describes it.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTestValue : IObject
    {
        PropertyDescriptor TestValuePropertyDescriptor { get; }
        ServiceStudio.Expressions.AbstractExpression TestValue { get; }
    }
}
