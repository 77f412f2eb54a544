/*
 * Hosts the drag-and-drop widget view, handing its ViewHost base the generated script path, the
 * module name, a native object name, and the widget type, the widget text and the target name as
 * keyed values.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.GuidedTours
{
public class DragDropWidgetView: ViewHost, IDragDropWidgetView
{
    public string WidgetType { get; set; }
    public string WidgetText { get; set; }
    public string TargetName { get; set; }
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/DragDropWidget.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return "CreateDetailScreenFromTemplate"; }
    }
    protected override string ModuleName
    {
        get { return "DragDropWidget.view"; }
    }

    protected override object CreateNativeObject()
    {
        return new Properties(this);
    }

    protected override KeyValuePair<string, object>[] PropertiesValues
    {
        get
        {
            // Each read builds a new three-entry array from the current property values, so
            // setting a property after construction still takes effect. The keys are fixed
            // literals independent of the property names, and any unset string is passed as null.
            return new[]
            {
            new KeyValuePair<string, object>("widgetType", this.WidgetType), 
            new KeyValuePair<string, object>("widgetText", this.WidgetText), 
            new KeyValuePair<string, object>("targetName", this.TargetName)
            };
        }
    }

    private class Properties: IProperties
    {
        protected DragDropWidgetView Owner { get; }

        public Properties(DragDropWidgetView owner)
        {
            this.Owner = owner;
        }


    }
}
}
