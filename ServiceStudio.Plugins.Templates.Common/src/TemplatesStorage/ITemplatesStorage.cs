/*
 * Declares the storage contract for server template lists, looked up by hostname, and for template
 * bundles, looked up by bundle key. It also holds constants naming the templates folders and
 * database files. The contract extends IDisposable, so callers dispose an implementation when they
 * are done with it.
 */
global using System;
global using static System.FormattableString;
using System.Collections.Generic;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugins.Templates.Common.TemplatesStorage {
    /// <summary>
    /// Has no access modifier, so it is internal and only code in this assembly can implement or
    /// use it.
    /// </summary>
    interface ITemplatesStorage : IDisposable {
        ServerTemplates GetServerTemplates(string hostname);
        void UpdateOrInsertServerTemplates(ServerTemplates serverTemplates);
        IList<TemplatesBundle> GetTemplateBundles(IEnumerable<TemplatesBundleKey> bundleKeys);
        void UpdateOrInsertTemplateBundles(IEnumerable<TemplatesBundle> bundles);
        void UpdateOrInsertTemplateBundle(TemplatesBundle bundle);
        void DeleteTemplateBundle(TemplatesBundleKey key);
        void DeleteUnusedTemplates();
        IEnumerable<ServerTemplates> GetAllServers();
        IEnumerable<TemplatesBundle> GetAllTemplateBundles();
        void DeleteServerTemplates(string hostname);
    }

    public static class StorageConstants {
        public const string TemplatesFolder = "Templates";
        public const string TemplatesModulesFolder = "Modules";
        public const string SqlTemplatesDbName = "Templates.sqlite";
        public const string LiteDBTemplatesDBName = "Templates.db";
        public const string DeletingUnusedTemplate = "Deleting unused templates";
    }
}
