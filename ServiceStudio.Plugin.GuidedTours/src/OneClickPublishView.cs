/*
 * Hosts a script-based view for the one-click publish step, giving its ViewHost base the generated
 * script path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class OneClickPublishView: ViewHost, IOneClickPublishView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/OneClickPublish.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "OneClickPublish.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected OneClickPublishView Owner { get; }

        public Properties(OneClickPublishView owner)
        {
            this.Owner = owner;
        }


    }
}
}
