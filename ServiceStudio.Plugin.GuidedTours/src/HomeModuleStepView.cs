/*
 * Hosts a script-based view for the home module step, handing its ViewHost base the generated
 * script path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class HomeModuleStepView: ViewHost, IHomeModuleStepView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/HomeModuleStep.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "HomeModuleStep.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected HomeModuleStepView Owner { get; }

        public Properties(HomeModuleStepView owner)
        {
            this.Owner = owner;
        }


    }
}
}
