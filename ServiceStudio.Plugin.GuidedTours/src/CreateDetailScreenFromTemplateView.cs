/*
 * Hosts a script-based view, giving its ViewHost base the generated CreateDetailScreenFromTemplate
 * script path, its module name and an empty native object name, and supplies a Properties object.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.GuidedTours
{
public class CreateDetailScreenFromTemplateView: ViewHost, ICreateDetailScreenFromTemplateView
{
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/CreateDetailScreenFromTemplate.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return ""; }
    }
    protected override string ModuleName
    {
        get { return "CreateDetailScreenFromTemplate.view"; }
    }

    protected override object CreateNativeObject()
    {
        // Each call returns a new Properties object that keeps this view as its owner.
        return new Properties(this);
    }

    private class Properties: IProperties
    {
        protected CreateDetailScreenFromTemplateView Owner { get; }

        public Properties(CreateDetailScreenFromTemplateView owner)
        {
            this.Owner = owner;
        }


    }
}
}
