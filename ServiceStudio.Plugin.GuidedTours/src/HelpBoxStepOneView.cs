/*
 * Hosts a script-based view for the first help box step, handing its ViewHost base the generated
 * script path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class HelpBoxStepOneView: ViewHost, IHelpBoxStepOneView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/HelpBoxStepOne.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "HelpBoxStepOne.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected HelpBoxStepOneView Owner { get; }

        public Properties(HelpBoxStepOneView owner)
        {
            this.Owner = owner;
        }


    }
}
}
