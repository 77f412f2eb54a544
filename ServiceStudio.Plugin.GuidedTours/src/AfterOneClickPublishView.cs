/*
 * Hosts a script-based view by handing its ViewHost base the generated script path, the module
 * name and an empty native object name, and supplies a Properties object bound to this view.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class AfterOneClickPublishView: ViewHost, IAfterOneClickPublishView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/AfterOneClickPublish.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "AfterOneClickPublish.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call makes a new Properties object whose owner is this view.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected AfterOneClickPublishView Owner { get; }

        public Properties(AfterOneClickPublishView owner)
        {
            this.Owner = owner;
        }


    }
}
}
