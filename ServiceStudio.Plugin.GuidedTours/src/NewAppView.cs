/*
 * Hosts the new-app view by giving its ViewHost base the generated script path, the module name
 * and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class NewAppView: ViewHost, INewAppView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/NewApp.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "NewApp.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected NewAppView Owner { get; }

        public Properties(NewAppView owner)
        {
            this.Owner = owner;
        }


    }
}
}
