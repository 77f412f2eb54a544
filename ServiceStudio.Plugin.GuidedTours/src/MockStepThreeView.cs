/*
 * Hosts a script-based view, handing its ViewHost base the generated MockStepThree script path,
 * its module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class MockStepThreeView: ViewHost, IMockStepThreeView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/MockStepThree.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "MockStepThree.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected MockStepThreeView Owner { get; }

        public Properties(MockStepThreeView owner)
        {
            this.Owner = owner;
        }


    }
}
}
