/*
 * Adds an "Open Documentation" command to REST services. The command is shown only when the
 * service's ShowDocumentation property is Yes. Running it opens the service's URL, on the current
 * server, in a browser.
 */
namespace ServiceStudio.Plugin.RESTService.Commands
{
    using System;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Model.Integration;
    using ServiceStudio.Plugin.RESTService.Enumerations;

    [CustomCommand(DisplayName = "Open Documentation", Icon = "HelpMenuGrey.ico", GroupOrder = 10f)]
    internal class OpenDocumentation : CustomServiceCommand<OpenDocumentation, RestServiceDescriptor>
    {
        /// <summary>
        /// The target is cast to ICustomService. A value of No, or the enum default of 0, hides the
        /// command.
        /// </summary>
        protected override bool IsVisible(ICustomCommandTarget target)
        {
            return RestServiceDescriptor.ShowDocumentationProperty.GetValue((ICustomService)target) == ShowDocumentation.Yes;
        }

        protected override CustomCommandResult InnerExecute(ICustomService target, CustomCommandArgs args)
        {        
            ServiceStudio.PluginAPI.ServerConnection serverConnection = args.Workspace.ServerConnection;

            if (serverConnection != null)
            {
                var url = (RestServiceDescriptor.URLProperty.GetValue(target) ?? string.Empty).Trim().TrimStart('/');

                args.Workspace.OpenInBrowser(new Uri(serverConnection.Protocol + "://" + serverConnection.HostName + "/" + url));
            }

            // An empty result is returned whether or not a browser was opened.
            return new CustomCommandResult();
        }
    }

}
