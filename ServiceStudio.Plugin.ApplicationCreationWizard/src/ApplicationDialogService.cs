/*
 * Lists a server's application templates by handing the request to the given connection. The class
 * holds no state, and ListTemplates is virtual, so a subclass can replace how templates are
 * obtained.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.ApplicationCreationWizard.Model;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.ApplicationCreationWizard
{
    internal class ApplicationDialogService
    {
        #region REST Services URLs

        private const string ServiceBaseUrl = "TemplateManager/rest/TemplateServices/";
        private const string GetListTemplatesEndpoint = ServiceBaseUrl + "Apps_ListTemplates";

        #endregion

        public virtual IEnumerable<ApplicationTemplateInfo> ListTemplates(ServerConnection connection)
        {
            return connection.GetAppsTemplates();
        }
    }
}
