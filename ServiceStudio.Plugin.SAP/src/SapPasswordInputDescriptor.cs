/*
 * Describes the password input parameter of SAP remote-function actions as a custom object that
 * cannot be added by command and cannot be edited, and takes its help link from the plugin's
 * message resources.
 */
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.UIControlsHelper;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.Plugin.SAP.Enumerations;
using ServiceStudio.Plugin.SAP.Utils;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using TextWriter = System.IO.TextWriter;

[CustomObject("{A249DE0C-8FDF-4BEC-9B2A-FFD658D8F1A7}")]
[CustomServiceStudioObject(HasAddCommand = false, HasDependentProperties = true,
    Description = "Input parameter for the SAP password. This parameter is added automatically by Service Studio to every SAP remote function when Dynamic Login is added to the SAP Connection.")]
class SapPasswordInputDescriptor : CustomActionInputDescriptor<SapPasswordInputDescriptor, SapActionDescriptor>
{
    /// <summary>
    /// Returns true for every object, so the password parameter can never be edited in place,
    /// whatever its owning action.
    /// </summary>
    public override bool IsReadOnly(ICustomObject obj)
    {
        return true;
    }

    /// <summary>
    /// The help link is a fixed message entry, the same for every instance.
    /// </summary>
    public override string GetHelpUrl(ICustomObject obj)
    {
        return Messages
            .UrlRemoteFunctionSapClientDynamicLoginPasswordInput;
    }
}
