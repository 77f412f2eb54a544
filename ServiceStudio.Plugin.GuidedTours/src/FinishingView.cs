/*
 * Hosts a script-based view for the finishing step, giving its ViewHost base the generated script
 * path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class FinishingView: ViewHost, IFinishingView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/Finishing.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "Finishing.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object that holds this view.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected FinishingView Owner { get; }

        public Properties(FinishingView owner)
        {
            this.Owner = owner;
        }


    }
}
}
