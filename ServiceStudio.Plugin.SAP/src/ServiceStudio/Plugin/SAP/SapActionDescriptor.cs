/*
 * Describes an imported SAP remote function as a custom object that sits under a SAP client, with
 * a name, description and group name that are all read-only. Creation never builds an action
 * directly: it checks that SAP is enabled, fills a UIContext from the parent client's connection
 * settings plus a JSON list of the function names already imported, stores that context and the
 * command result on the parent descriptor, and then opens the client editor. Deleting an action
 * prunes the parent client's structures by the deleted function's name. Copy-paste is refused, and
 * the concrete interface and class types tie these objects to ISapAction and SapAction.
 */
using ServiceStudio.Plugin.SAP.UI;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.SAP
{
    [CustomServiceStudioObject(HasDependentProperties = true, HasDependentChilds = true, DisplayName = "SAP Remote Function", Description = "Imported SAP remote function used to retrieve data.", AddCommandDisplayName = "Add SAP Remote Functions...")]
    [CustomObject("{D6D23B86-11C9-452C-869E-FCECBEDFC0A0}")]
    public class SapActionDescriptor : CustomActionDescriptor<SapActionDescriptor, SapClientDescriptor>
    {
        private const string MSG_NO_SAP_ENABLED = "17253";
        /// <summary>
        /// The value of this property identifies the function: it is the name handed to
        /// PruneUnusedStructures on delete and the name collected into FunctionsAlreadyAdded for
        /// the dialog.
        /// </summary>
        public static readonly StringProperty FunctionNameProperty = new StringProperty("Name", "plugin.sap.property.functionName.description", null, "FunctionName", true, "", "", true, false, true, null);
        public static readonly StringProperty FunctionDescriptionProperty = new StringProperty("Description", "plugin.sap.property.functionDescription.description", null, "FunctionDescription", false, "", "", false, false, true, null);
        public static readonly StringProperty GroupNameProperty = new StringProperty("Group Name", "plugin.sap.property.groupName.description", null, "GroupName", false, "", "", false, false, false, null);


        /// <summary>
        /// Returns true whatever the object or property, so none of the three properties can be
        /// edited through the property grid.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return true;
        }

        /// <summary>
        /// Both paths set Handled, and this method creates no object itself; when SAP is not
        /// enabled it stops before touching the parent descriptor.
        /// </summary>
        public override void OnBeforeCreate(ICustomObject parent, CreateCustomObjectDelegate createObject, CustomEventArgs e, IESpace espace)
        {
            if (!SapApiGateway.CheckSAPEnabled(e.Workspace))
            {
                e.Handled = true;
                return;
            }

            // Every connection setting of the parent client is copied into the dialog context, so
            // the dialog opens prefilled; an unset numeric property is read as its declared
            // default.
            Parent.UiContext = CreateSapUiContext((ICustomClient)parent);
            // The context and the command result are both stored on the parent descriptor before
            // HandleEdit runs, so they are in place when the editor opens.
            Parent.CommandResult = e.Result;
            // The editor opened is the one for the parent client, not for a single action.
            ObjectEditor.For<ISapClient>().HandleEdit(e.Workspace, parent);
            e.Handled = true;
        }

        public override void OnBeforeDelete(ICustomObject obj)
        {
            // The base handling runs first; the function name is then read from the action being
            // deleted and passed with its parent client, so pruning targets that client only.
            base.OnBeforeDelete(obj);
            ISapAction sapAction = (ISapAction)obj;
            SapApiGateway.PruneUnusedStructures((ICustomClient)((IModelObject)sapAction).GetParent(), FunctionNameProperty.GetValue((ICustomObject)sapAction));
        }

        /// <summary>
        /// Returning false keeps actions out of copy-paste, so an action only comes into being
        /// through the creation path above.
        /// </summary>
        public override bool AllowsCopyPaste()
        {
            return false;
        }

        /// <summary>
        /// The same fixed help page is returned for every object, whatever is passed in.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "https://www.bridania.com/forge/component-overview/1665/sap";
        }

        /// <summary>
        /// The property name is ignored, so every property shares one help page.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "https://success.bridania.com//Documentation/Integration/SAP/";
        }

        private UIContext CreateSapUiContext(ICustomClient client)
        {
            UIContext result = new UIContext
            {
                ConfigConnection = true,
                AppServerHost = SapClientDescriptor.AppServerHostProperty.GetValue(client),
                AliasUser = SapClientDescriptor.AliasUserProperty.GetValue(client),
                Codepage = SapClientDescriptor.CodepageProperty.GetValue(client),
                IdleCheckTime = SapClientDescriptor.IdleCheckTimeProperty.GetValue(client) ?? SapClientDescriptor.IdleCheckTimeProperty.DefaultValue.Value,
                InstanceNumber = SapClientDescriptor.InstanceNumberProperty.GetValue(client),
                Language = SapClientDescriptor.LanguageProperty.GetValue(client),
                MaxPoolWaitTime = SapClientDescriptor.MaxPoolWaitTimeProperty.GetValue(client) ?? SapClientDescriptor.MaxPoolWaitTimeProperty.DefaultValue.Value,
                Password = SapClientDescriptor.PasswordProperty.GetValue(client),
                PeakLimit = SapClientDescriptor.PeakLimitProperty.GetValue(client) ?? SapClientDescriptor.PeakLimitProperty.DefaultValue.Value,
                PoolIdleTimeout = SapClientDescriptor.PoolIdleTimeoutProperty.GetValue(client) ?? SapClientDescriptor.PoolIdleTimeoutProperty.DefaultValue.Value,
                PoolSize = SapClientDescriptor.PoolSizeProperty.GetValue(client) ?? SapClientDescriptor.PoolSizeProperty.DefaultValue.Value,
                SAPRouter = SapClientDescriptor.SAPRouterProperty.GetValue(client),
                SapSSOTicket = SapClientDescriptor.SAPSSOTicketProperty.GetValue(client),
                SystemId = SapClientDescriptor.SystemIdProperty.GetValue(client),
                User = SapClientDescriptor.UserProperty.GetValue(client),
                Client = SapClientDescriptor.ClientProperty.GetValue(client),
                FunctionsAlreadyAdded =
                    client.Actions.Any()
                    ? JsonConvert.SerializeObject(client.Actions
                        .Select(f => FunctionNameProperty.GetValue(f))
                        .ToArray())
                    : "[]"
            };

            return result;
        }


        /// <summary>
        /// The yield order sets the order of the three property definitions, and the sealed
        /// override keeps subclasses from changing it.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return FunctionNameProperty;
            yield return FunctionDescriptionProperty;
            yield return GroupNameProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {

            // Updates to an object that is not yet initialized return at once, before the cast to
            // ISapAction.
            if (!obj.IsInitialized)
            {
                return;
            }

            ISapAction sapAction = (ISapAction)obj;
            switch (property.Name)
            {
                case "FunctionName":
                    break;
                case "FunctionDescription":
                    break;
                default:
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            ISapAction sapAction = (ISapAction)obj;
            switch (property.Name)
            {
                case "FunctionName":
                    break;
                case "FunctionDescription":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The casts to ISapAction in OnBeforeDelete and elsewhere rely on objects of this
        /// descriptor exposing this interface.
        /// </summary>
        public override System.Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapAction);
            }
        }

        public override System.Type ConcreteClassType
        {
            get { return typeof(SapAction); }
        }

        /// <summary>
        /// The tab is taken from the SapAction.Kind singleton, so every action shows in that same
        /// tree tab.
        /// </summary>
        public override string GetESpaceTab()
        {
            return SapAction.Kind.Instance.ESpaceTreeTab;
        }
    }
}
