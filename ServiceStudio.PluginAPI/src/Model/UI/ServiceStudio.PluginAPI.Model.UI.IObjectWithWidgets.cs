using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// For objects that support WIDGETS aggregation
    /// </summary>
    public interface IObjectWithWidgets : IModelObject
    {
        /// <summary>
        /// Creates a informational custom widget based on the descriptor and add it as a widget to the screen.
        /// </summary>
        ICustomWidget CreateWidget(CustomObjectDescriptor customObjectDescriptor);

        /// <summary>
        /// Create a widget and associate it somewhere in the application tree
        /// </summary>
        WidgetType CreateWidget<WidgetType>() where WidgetType : IWidget;

        /// <summary>
        /// Get the widgets
        /// </summary>
        IEnumerable<IWidget> Widgets { get; }

        /// <summary>
        /// Get the widget in the provided index in the widget's collection
        /// </summary>
        /// <param name="index">Index of the widget</param>
        IWidget GetChildAtIndex(int index);
    }
}
