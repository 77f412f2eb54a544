/*
 * Hosts a script-based view for the interface tab step, handing its ViewHost base the generated
 * script path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class InterfaceTabStepView: ViewHost, IInterfaceTabStepView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/InterfaceTabStep.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "InterfaceTabStep.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected InterfaceTabStepView Owner { get; }

        public Properties(InterfaceTabStepView owner)
        {
            this.Owner = owner;
        }


    }
}
}
