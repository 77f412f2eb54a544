/*
 * Hosts a script-based view, handing its ViewHost base the generated MockStepTwo script path, its
 * module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class MockStepTwoView: ViewHost, IMockStepTwoView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/MockStepTwo.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "MockStepTwo.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected MockStepTwoView Owner { get; }

        public Properties(MockStepTwoView owner)
        {
            this.Owner = owner;
        }


    }
}
}
