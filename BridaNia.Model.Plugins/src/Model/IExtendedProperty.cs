/*
 * A runtime-typed property that also has an attribute name and a value expression.
 */
namespace BridaNia.Model.Plugins.Model
{
    public interface IExtendedProperty: IExpressionProperty
    {
        string AttributeName { get; }
        IExpression ValueExpression { get; }
    }
}
