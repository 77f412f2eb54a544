/*
 * Adds "Add Dynamic _URL" to WebExternalSite objects. It creates a ConstantDBInputParameter on the
 * site with "URL" as its second argument and selects it, reporting that parameter's kind as its
 * object kind.
 */
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;


namespace ServiceStudio.Commands.NewRuntime
{
    public static class WebExternalSiteCommands
    {
        public sealed class AddDynamicURL : NewObjectChildCommand<AddDynamicURL, WebExternalSite>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get => AbstractConstantDBInputParameterKind<ConstantDBInputParameter.Kind>.Instance;
            }

            protected override string GetDisplayName(WebExternalSite target, IPresenter targetPresenter)
            {
                return "Add Dynamic _URL";
            }

            protected override CommandResult InnerExecute(WebExternalSite target)
            {
                return CommandResult.SelectNew(new ConstantDBInputParameter(target, "URL"));
            }
        }
    }
}
