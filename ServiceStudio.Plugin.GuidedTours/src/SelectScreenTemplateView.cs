/*
 * Hosts the screen template selection view under the native object name SelectScreenTemplate, and
 * hands the chosen template name to its ViewHost base as a keyed value, along with the script path
 * and module name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.GuidedTours
{
public class SelectScreenTemplateView: ViewHost, ISelectScreenTemplateView
{
    public string TemplateName { get; set; }
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/SelectScreenTemplate.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return "SelectScreenTemplate"; }
    }
    protected override string ModuleName
    {
        get { return "SelectScreenTemplate.view"; }
    }

    protected override object CreateNativeObject()
    {
        return new Properties(this);
    }

    protected override KeyValuePair<string, object>[] PropertiesValues
    {
        get
        {
            // Each read builds a new one-entry array from the current TemplateName, passing null
            // if it is unset. The key templateName is a literal that does not follow the property
            // name.
            return new[]
            {
            new KeyValuePair<string, object>("templateName", this.TemplateName)
            };
        }
    }

    private class Properties: IProperties
    {
        protected SelectScreenTemplateView Owner { get; }

        public Properties(SelectScreenTemplateView owner)
        {
            this.Owner = owner;
        }


    }
}
}
