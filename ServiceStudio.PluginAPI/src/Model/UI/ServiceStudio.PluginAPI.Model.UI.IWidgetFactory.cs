/*
 * Resolves custom widget descriptors, either by descriptor type or by a data TypeKind for a
 * destination node, and creates widgets under a parent that holds widgets. Creation comes as
 * generic, explicit-descriptor and TypeKind overloads, each taking an optional index in the
 * parent, plus built-in widget creation and descriptor registration.
 */
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface IWidgetFactory
    {
        WidgetDescriptor GetWidgetDescriptor<WidgetDescriptor>() where WidgetDescriptor : ICustomWidgetDescriptor;

        ICustomWidgetDescriptor GetWidgetDescriptorForType(TypeKind typeKind, IContentNode destination, bool forEdit = false);

        ICustomWidget CreateWidget<WidgetDescriptor>(IObjectWithWidgets parent, int? indexInParent = null) where WidgetDescriptor : ICustomWidgetDescriptor;

        /// <summary>
        /// Same as the overload above, but also returns the descriptor instance through the out
        /// parameter.
        /// </summary>
        ICustomWidget CreateWidget<WidgetDescriptor>(IObjectWithWidgets parent, out WidgetDescriptor descriptor, int? indexInParent = null) where WidgetDescriptor : ICustomWidgetDescriptor;

        ICustomWidget CreateWidget(IObjectWithWidgets parent, ICustomWidgetDescriptor descriptor, int? indexInParent = null);

        ICustomWidget CreateWidgetForType(IObjectWithWidgets parent, TypeKind typeKind, IContentNode destination, bool forEdit = false, int? indexInParent = null);

        WidgetType CreateBuiltinWidget<WidgetType>(IObjectWithWidgets parent) where WidgetType : IWidget;

        void RegisterImplementation<WidgetDescriptor>(WidgetDescriptor widgetDescriptor) where WidgetDescriptor : ICustomWidgetDescriptor;
    }
}
