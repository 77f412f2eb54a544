using ServiceStudio.PluginAPI;
using ServiceStudio.Plugins.Templates.Common.Model;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace ServiceStudio.Plugins.Templates.Common
{
    /// <summary>
    /// General service that contains functions for fetching templates bundles from the server.
    /// </summary>
    internal class TemplatesService
    {
        private const string LOG_COMPONENT_NAME = "Templates Service";

        /// <summary>
        /// This function calls the methods to retrieve the list of available templates bundles
        /// </summary>
        /// <param name="connection">The server connection</param>
        /// <param name="pluginId">The plugin ID that is passed for filtering on the server side</param>
        /// <returns>List of TemplatesBundleKey objects representing the templates bundles available on the server</returns>
        public virtual IEnumerable<TemplatesBundleKey> GetTemplatesBundlesList(ServerConnection connection, string pluginId)
        {
            Log("Retrieving list of available bundles");
            // The plugin id is passed to the server, which filters the result by it.
            var serverTemplatesList = connection.GetTemplatesBundlesList(pluginId);

            // Lazy projection: the bundle keys are rebuilt on each enumeration of the result.
            return serverTemplatesList.Select(template => new TemplatesBundleKey
            {
                Hash = template.Hash,
                Key = template.Key,
                UseCase = template.UseCase
            });
        }

        /// <summary>
        /// This function calls the service layer methods to retrieve a specific templates bundle in the form of a Model.TemplatesBundle object
        /// </summary>
        /// <param name="connection">The server connection</param>
        /// <param name="templateKey">The key of the templates bundle</param>
        /// <param name="pluginId">The plugin ID that is passed for filtering on the server side</param>
        /// <returns>An object describing the templates bundle that will be used internally by the plugin and serialized into the hard disk if the user decides to download it</returns>
        [Obsolete("Please use async version", false)]
        public virtual Model.TemplatesBundle GetTemplatesModule(ServerConnection connection, string templateKey, string pluginId)
        {
            // The log includes the host name and user name of the connection.
            Log($"Retrieving information for bundle with key '{templateKey}' from server '{connection.HostName}' using user '{connection.UserName}'");
            PluginAPI.Model.Templates.TemplatesBundle templatesModule = connection.GetTemplatesModule(templateKey, pluginId);

            return new Model.TemplatesBundle
            {
                Hash = templatesModule.Hash,
                Key = templatesModule.Key,
                ESpace = templatesModule.ESpace,
            };
        }
        
        /// <summary>
        /// Async version of GetTemplatesModule
        /// Calls the service layer methods to retrieve a specific templates bundle in the form of a Model.TemplatesBundle object
        /// </summary>
        /// <param name="connection">The server connection</param>
        /// <param name="templateKey">The key of the templates bundle</param>
        /// <param name="pluginId">The plugin ID that is passed for filtering on the server side</param>
        /// <returns>An object describing the templates bundle that will be used internally by the plugin and serialized into the hard disk if the user decides to download it</returns>
        public virtual async Task<Model.TemplatesBundle> GetTemplatesModuleAsync(ServerConnection connection, string templateKey, string pluginId)
        {
            Log($"Retrieving information for bundle with key '{templateKey}' from server '{connection.HostName}' using user '{connection.UserName}'");
            // ConfigureAwait(false) means the code after this await may run off the calling
            // context, so it must not touch UI state.
            var templatesModule = await connection.GetTemplatesModuleAsync(templateKey, pluginId).ConfigureAwait(false);

            return new Model.TemplatesBundle
            {
                Hash = templatesModule.Hash,
                Key = templatesModule.Key,
                ESpace = templatesModule.ESpace,
            };
        }

        private static void Log(string message)
        {
            TemplatesHelper.Log(LOG_COMPONENT_NAME, message);
        }

    }
}
