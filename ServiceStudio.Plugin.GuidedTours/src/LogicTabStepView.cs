/*
 * Hosts a script-based view for the logic tab step, handing its ViewHost base the generated script
 * path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class LogicTabStepView: ViewHost, ILogicTabStepView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/LogicTabStep.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "LogicTabStep.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected LogicTabStepView Owner { get; }

        public Properties(LogicTabStepView owner)
        {
            this.Owner = owner;
        }


    }
}
}
