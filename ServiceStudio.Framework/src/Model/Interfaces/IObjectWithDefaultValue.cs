/*
 * Typed object exposing a default-value expression, which is set from a string.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithDefaultValue : IObject
    {
        void SetDefaultValue(string value);
        AbstractType Type { get; }
        ServiceStudio.Expressions.AbstractExpression DefaultValue { get; }
    }
}
