/*
 * Describes a button widget through a content placeholder, a click event and a boolean enabled
 * expression property. It also sets the click handler for a given widget.
 */
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    public interface IButtonWidgetDescriptor : IWidgetWithChildrenDescriptor
    {
        Placeholder ContentPlaceholder { get; }

        Event OnClickEvent { get; }

        ExpressionProperty<bool> EnabledProperty { get; }

        void SetOnClickHandler(ICustomWidget widget, IEventHandlerTarget handler);
    }
}
