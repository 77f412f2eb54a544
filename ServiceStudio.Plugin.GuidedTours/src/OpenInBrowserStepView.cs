/*
 * Hosts a script-based view for the open-in-browser step, handing its ViewHost base the generated
 * script path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class OpenInBrowserStepView: ViewHost, IOpenInBrowserStepView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/OpenInBrowserStep.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "OpenInBrowserStep.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected OpenInBrowserStepView Owner { get; }

        public Properties(OpenInBrowserStepView owner)
        {
            this.Owner = owner;
        }


    }
}
}
