/*
 * Enums, a delegate and interfaces for services the host offers plugins: dialog message kinds,
 * feedback sources, process handles, the resources directory, server communication and settings.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using ServiceStudio.PluginAPI.ApplicationCreationWizard.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Templates;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Info and Information are separate values and do not compare equal.
    /// </summary>
    public enum DialogMessageType
    {
        Info,
        Warning,
        Error,
        // chosen: the tree holds no value for this
        Information,
        // Used by the SOAP plugin (ServiceStudio.Plugin.SOAP) for a confirmation. // chosen: the tree holds no value for this
        Question
    }

    /// <summary>
    /// ScreenTemplates shares the underlying value of CreateScreenFromTemplateDialog, so the two
    /// are indistinguishable at run time.
    /// </summary>
    public enum CSATFeedbackSource
    {
        CreateScreenFromTemplateDialog,
        CreateEmailFromTemplateDialog,
        /// <summary>
        /// The screen and email template picker: reported as the screen-template dialog.
        /// </summary>
        ScreenTemplates = CreateScreenFromTemplateDialog
    }

    public delegate ICustomObject CreateCustomObjectDelegate();
       
    public interface IComponentInfo
    {
        string SessionId{get;}
        string InstallerId{get;}
    }

    public interface IProcessHandle
    {
        int ProcessId { get; }
        IntPtr WindowHandle { get; }
    }

    public interface IResourcesProvider
    {
        string GetResourcesDirectory();
    }

    public interface IServerCommunicationsProvider
    {
        ServerConnection GetServerConnection();
        IEnumerable<ApplicationTemplateInfo> GetAppsTemplates();
        string GetSecretForWebServiceRequest();
        void RenewSecretForWebServiceRequest();
        int GetMaximumRenewSecretAttempts();
        bool CanModelFeatureBeUsedInServer(string modelFeatureId);
        IEnumerable<TemplatesBundleKey> GetTemplatesBundlesList(string pluginId = null);
        /// <summary>
        /// Marked obsolete; callers get a compiler warning and should use GetTemplatesModuleAsync.
        /// </summary>
        [Obsolete("Please use async version")]
        TemplatesBundle GetTemplatesModule(string templateKey, string pluginId = null);
        Task<TemplatesBundle> GetTemplatesModuleAsync(string templateKey, string pluginId = null);
    }

    public interface ISettingsProvider
    {
        /// <summary>
        /// Settings are string values keyed by owner plus setting name; the owner is given either
        /// as a descriptor or as a Guid.
        /// </summary>
        void SetSetting(CustomObjectDescriptor settingOwner, string settingName, string value);
        string GetSetting(CustomObjectDescriptor settingOwner, string settingName);
        void SetSetting(Guid settingsOwnerGuid, string settingName, string value);
        string GetSetting(Guid settingOwnerGuid, string settingName);
        bool DisabledCommunications { get; }
        bool IsFeedbackDisabled { get; }
        bool AllowProtectedModuleCommands { get; }
        int LongOperationsTimeoutInSeconds { get; }
        ICredentials ProxyCredentials { get; }
    }
}
