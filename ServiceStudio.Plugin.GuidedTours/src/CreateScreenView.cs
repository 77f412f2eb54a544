/*
 * Hosts a script-based view, handing its ViewHost base the generated CreateScreen script path, its
 * module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class CreateScreenView: ViewHost, ICreateScreenView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/CreateScreen.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "CreateScreen.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object, and that object keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected CreateScreenView Owner { get; }

        public Properties(CreateScreenView owner)
        {
            this.Owner = owner;
        }


    }
}
}
