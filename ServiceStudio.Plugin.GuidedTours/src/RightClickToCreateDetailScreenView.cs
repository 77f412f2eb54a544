/*
 * Hosts the right-click detail-screen view under the native object name
 * RightClickToCreateDetailScreen, and passes the detail link copy to its ViewHost base as a keyed
 * value, along with the script path and module name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.GuidedTours
{
public class RightClickToCreateDetailScreenView: ViewHost, IRightClickToCreateDetailScreenView
{
    public string DetailLinkCopy { get; set; }
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/RightClickToCreateDetailScreen.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return "RightClickToCreateDetailScreen"; }
    }
    protected override string ModuleName
    {
        get { return "RightClickToCreateDetailScreen.view"; }
    }

    protected override object CreateNativeObject()
    {
        return new Properties(this);
    }

    protected override KeyValuePair<string, object>[] PropertiesValues
    {
        get
        {
            // A new one-entry array is built on every read, so it carries whatever DetailLinkCopy
            // holds at that moment, and null if it was never set. The key stays the fixed literal
            // detailLinkCopy even if the property is renamed.
            return new[]
            {
            new KeyValuePair<string, object>("detailLinkCopy", this.DetailLinkCopy)
            };
        }
    }

    private class Properties: IProperties
    {
        protected RightClickToCreateDetailScreenView Owner { get; }

        public Properties(RightClickToCreateDetailScreenView owner)
        {
            this.Owner = owner;
        }


    }
}
}
