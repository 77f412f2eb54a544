/*
 * Hosts a script-based view for the using-accelerators step, handing its ViewHost base the
 * generated script path, the module name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class UsingAcceleratorsView: ViewHost, IUsingAcceleratorsView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/UsingAccelerators.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "UsingAccelerators.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call builds a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected UsingAcceleratorsView Owner { get; }

        public Properties(UsingAcceleratorsView owner)
        {
            this.Owner = owner;
        }


    }
}
}
