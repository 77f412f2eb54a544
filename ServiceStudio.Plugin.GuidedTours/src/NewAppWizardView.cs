/*
 * Hosts the new-app wizard view by giving its ViewHost base the generated script path, the module
 * name and an empty native object name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class NewAppWizardView: ViewHost, INewAppWizardView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/NewAppWizard.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "NewAppWizard.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected NewAppWizardView Owner { get; }

        public Properties(NewAppWizardView owner)
        {
            this.Owner = owner;
        }


    }
}
}
