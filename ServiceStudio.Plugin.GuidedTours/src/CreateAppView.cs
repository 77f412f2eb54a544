/*
 * Hosts a script-based view, giving its ViewHost base the generated CreateApp script path, its
 * module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class CreateAppView: ViewHost, ICreateAppView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/CreateApp.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "CreateApp.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected CreateAppView Owner { get; }

        public Properties(CreateAppView owner)
        {
            this.Owner = owner;
        }


    }
}
}
