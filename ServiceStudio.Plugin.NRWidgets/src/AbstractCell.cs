/*
 * Shared static hooks for a cell widget: copy-paste is refused, and deleting the cell removes its
 * whole column from the grandparent table records widget.
 */
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using BridaNia.Model;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugin.NRWidgets
{
    abstract class AbstractCell 
    {
        public static bool AllowsCopyPaste()
        {
            return false;
        }

        public static void OnDelete(ICustomObject obj)
        {
            ICustomWidget widget = obj as ICustomWidget;
            if (widget != null)
            {
                // A deleted object that is not an ICustomWidget is ignored; otherwise the parent's
                // parent is cast to ICustomWidget and used as the table whose column is dropped.
                ICustomWidget tableEx = (ICustomWidget)widget.GetParent().GetParent();
                WidgetFactory.GetWidgetDescriptor<ITableRecordsWidgetDescriptor>().DeleteColumn(tableEx, widget);
            }
        }
    }
}
