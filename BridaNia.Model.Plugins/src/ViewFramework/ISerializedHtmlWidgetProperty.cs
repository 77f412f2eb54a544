/*
 * A serialized widget property value that also carries an HTML binding expression.
 */
using BridaNia.CodeGeneration;
using BridaNia.Model.Plugins.UI;

namespace BridaNia.Model.Plugins.ViewFramework
{
    public interface ISerializedHtmlWidgetProperty : ISerializedWidgetProperty
    {
        Expression BindingExpression { get; }
    }
}
