/*
 * Hosts a script-based view, handing its ViewHost base the generated OpenInBrowser script path,
 * its module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class OpenInBrowserView: ViewHost, IOpenInBrowserView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/OpenInBrowser.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "OpenInBrowser.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected OpenInBrowserView Owner { get; }

        public Properties(OpenInBrowserView owner)
        {
            this.Owner = owner;
        }


    }
}
}
