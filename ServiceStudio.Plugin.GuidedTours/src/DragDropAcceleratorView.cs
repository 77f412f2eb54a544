/*
 * Hosts the drag-and-drop accelerator view under the native object name DragDropAccelerator, and
 * passes the accelerator name and order to its ViewHost base as keyed values, along with the
 * script path and module name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.GuidedTours
{
public class DragDropAcceleratorView: ViewHost, IDragDropAcceleratorView
{
    public string AcceleratorName { get; set; }
    public AcceleratorOrder AcceleratorOrder { get; set; }
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/DragDropAccelerator.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return "DragDropAccelerator"; }
    }
    protected override string ModuleName
    {
        get { return "DragDropAccelerator.view"; }
    }

    protected override object CreateNativeObject()
    {
        return new Properties(this);
    }

    protected override KeyValuePair<string, object>[] PropertiesValues
    {
        get
        {
            // The array is rebuilt on every read, so later changes to the two properties show up
            // on the next read. The key strings are literals that stay the same if the properties
            // are renamed. AcceleratorOrder is passed as its own value, not converted to text.
            return new[]
            {
            new KeyValuePair<string, object>("acceleratorName", this.AcceleratorName), 
            new KeyValuePair<string, object>("acceleratorOrder", this.AcceleratorOrder)
            };
        }
    }

    private class Properties: IProperties
    {
        protected DragDropAcceleratorView Owner { get; }

        public Properties(DragDropAcceleratorView owner)
        {
            this.Owner = owner;
        }


    }
}
}
