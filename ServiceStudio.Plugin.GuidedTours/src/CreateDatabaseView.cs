/*
 * Hosts a script-based view for the database step, handing its ViewHost base the generated script
 * path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class CreateDatabaseView: ViewHost, ICreateDatabaseView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/CreateDatabase.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "CreateDatabase.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected CreateDatabaseView Owner { get; }

        public Properties(CreateDatabaseView owner)
        {
            this.Owner = owner;
        }


    }
}
}
