/*
 * Hosts a script-based view for the continuation of screen creation, handing its ViewHost base the
 * generated script path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class CreateScreensContinuationView: ViewHost, ICreateScreensContinuationView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/CreateScreensContinuation.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "CreateScreensContinuation.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected CreateScreensContinuationView Owner { get; }

        public Properties(CreateScreensContinuationView owner)
        {
            this.Owner = owner;
        }


    }
}
}
