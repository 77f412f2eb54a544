/*
 * Describes a SAP connection custom object for the modeling host. It declares static property
 * definitions for the connection target, credentials, pool tuning and default-value behavior, plus
 * three callback flow references. On creation, OnBeforeCreate builds a UIContext from property
 * defaults overlaid with the last saved configuration JSON from workspace settings, stores it in
 * UiContext, and then hands creation to the ISapClient editor. Properties from the base definition
 * list are reported read-only except DefaultValueBehaviorProperty. Validation adds an error when
 * the client defines no actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServiceStudio.Plugin.SAP.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.SAP
{
	/// <summary>
	/// Display metadata and command ordering for the add command; the second attribute gives this
	/// descriptor a fixed identifier string, so it must stay unchanged for the kind to keep the
	/// same identity.
	/// </summary>
	[CustomServiceStudioObject(
		AddCommandDisplayName = "Consume SAP Remote Functions (BAPI)",
		DefaultName = "SAPConnection",
		DisplayName="SAP (BAPI) Connection",
		Description = "Defines a connection to a SAP (BAPI) system.",
		CommandsGroupOrder = 8,
		CommandsInGroupOrder = 8,
		HasDependentProperties=true,
		HasDependentChilds=true,

		Icon = "SAP.ico",
		IconSupportsHighContrast = false)]
	[BridaNia.Model.Plugins.CustomObject("{5F662C9F-4ABD-4B70-97DD-CDBC45BB8BE1}")]
	public class SapClientDescriptor : CustomClientDescriptor<SapClientDescriptor>
	{
		#region consts

		internal static readonly Version PluginVersion = new Version(9, 0, 1, 18);
		
		private const string SapClientDescriptorMigratedFromCSharpCreatorVersion = "30084";
		private const string SapNetSystemIdDefaultValueExceedsMaximumVersion = "17252";
		private const string NofServiceCompatibilityVersion = "17255";
		
		/// <summary>
		/// Settings key under which GetLastConfiguration looks up the JSON of the last used
		/// connection values.
		/// </summary>
		internal const string LastConfigKey = "SapLastConfig";
        public const string LicenseAcknowledgeServersKey = "SapRFCLicenseAcknowledgeServers";
        #endregion consts
		#region fields

		/// <summary>
		/// Backing field for UiContext, filled by OnBeforeCreate just before the editor's
		/// HandleCreate runs.
		/// </summary>
		private UIContext m_initialContext;
		/// <summary>
		/// Backing field for CommandResult; this class only stores and returns it.
		/// </summary>
		private CustomCommandResult m_commandResult;
		
		#endregion fields

        #region callback descriptors
        /// <summary>
        /// Each callback flow property is bound to exactly one CallbackType, and
        /// GetPropertyDefinitions appends all three after the base properties.
        /// </summary>
        internal static readonly SapCallbackActionFlowDescriptor.CallbackFlowReferenceProperty BeforeConnectionFlow = new SapCallbackActionFlowDescriptor.CallbackFlowReferenceProperty(
            name: "Actions.OnBeforeConnection.Label",
            displayName: "Actions.OnBeforeConnection.Label",
            description: "Actions.OnBeforeConnection.Description",
            callbackTypes: new[] { CallbackType.OnBeforeConnection });

        internal static readonly SapCallbackActionFlowDescriptor.CallbackFlowReferenceProperty BeforeCallFlow = new SapCallbackActionFlowDescriptor.CallbackFlowReferenceProperty(
            name: "Actions.OnBeforeCall.Label",
            displayName: "Actions.OnBeforeCall.Label",
            description: "Actions.OnBeforeCall.Description",
            callbackTypes: new[] { CallbackType.OnBeforeCall });

        internal static readonly SapCallbackActionFlowDescriptor.CallbackFlowReferenceProperty AfterCallFlow = new SapCallbackActionFlowDescriptor.CallbackFlowReferenceProperty(
            name: "Actions.OnAfterCall.Label",
            displayName: "Actions.OnAfterCall.Label",
            description: "Actions.OnAfterCall.Description",
            callbackTypes: new[] { CallbackType.OnAfterCall });
        #endregion callback descriptors

        #region public properties

        /// <summary>
        /// Name and displayName share one resource key; mandatory with an empty default, so a new
        /// object starts blank unless the saved configuration supplies a host.
        /// </summary>
        public static readonly StringProperty AppServerHostProperty = new StringProperty(
            name: "Properties.AppServerHost.Name",
            displayName: "Properties.AppServerHost.Name",
            description: "Properties.AppServerHost.Description",
            mandatory: true,
            defaultValue: "",
            isReadOnly: false);

        public static readonly StringProperty SystemIdProperty = new StringProperty(
            name: "Properties.SystemId.Name",
            displayName: "Properties.SystemId.Name",
            description: "Properties.SystemId.Description",
            mandatory: true,
            defaultValue: "",
            isReadOnly: false);

        public static readonly StringProperty InstanceNumberProperty = new StringProperty(
            name: "Properties.InstanceNumber.Name",
            displayName: "Properties.InstanceNumber.Name",
            description: "Properties.InstanceNumber.Description",
            mandatory: true,
            defaultValue: "",
            isReadOnly: false);

        /// <summary>
        /// Mandatory like the host, with an empty default; GetLastConfiguration may overwrite it
        /// from the saved JSON.
        /// </summary>
        public static readonly StringProperty SAPRouterProperty = new StringProperty(
            name: "Properties.SAPRouter.Name",
            displayName: "Properties.SAPRouter.Name",
            description: "Properties.SAPRouter.Description",
            mandatory: true,
            defaultValue: "",
            isReadOnly: false);

        /// <summary>
        /// The default is "000", but GetLastConfiguration sets Client to an empty string instead of
        /// this default, so a new object without saved settings gets an empty client.
        /// </summary>
        public static readonly StringProperty ClientProperty = new StringProperty(
            name: "Properties.Client.Name",
            displayName: "Properties.Client.Name",
            description: "Properties.Client.Name",
            mandatory: true,
            defaultValue: "000",
            isReadOnly: false);
        
        /// <summary>
        /// Optional; its description reuses the name resource key, and the saved configuration
        /// never supplies it, so new objects always get the empty default.
        /// </summary>
        public static readonly StringProperty CodepageProperty = new StringProperty(
            name: "Properties.Codepage.Name",
            displayName: "Properties.Codepage.Name",
            description: "Properties.Codepage.Name",
            mandatory: false,
            defaultValue: "",
            isReadOnly: false);

        public static readonly StringProperty LanguageProperty = new StringProperty(
            name: "Properties.Language.Name",
            displayName: "Properties.Language.Name",
            description: "Properties.Language.Name",
            mandatory: true,
            defaultValue: "",
            isReadOnly: false);

        public static readonly StringProperty AliasUserProperty = new StringProperty(
            name: "Properties.AliasUser.Name",
            displayName: "Properties.AliasUser.Name",
            description: "Properties.AliasUser.Description",
            mandatory: false,
            defaultValue: "",
            isReadOnly: false);

        public static readonly StringProperty UserProperty = new StringProperty(
            name: "Properties.User.Name",
            displayName: "Properties.User.Name",
            description: "Properties.User.Description",
            mandatory: true,
            defaultValue: "",
            isReadOnly: false);

        /// <summary>
        /// Declared read-only and optional; GetLastConfiguration copies only its default and never
        /// reads a password from the saved JSON.
        /// </summary>
        public static readonly StringProperty PasswordProperty = new StringProperty(
            name: "Properties.Password.Name",
            displayName: "Properties.Password.Name",
            description: "Properties.Password.Name",
            mandatory: false,
            defaultValue: "",
            isReadOnly: true);

        public static readonly StringProperty SAPSSOTicketProperty = new StringProperty(
            name: "Properties.SAPSSOTicket.Name",
            displayName: "Properties.SAPSSOTicket.Name",
            description: "Properties.SAPSSOTicket.Description",
            mandatory: false,
            defaultValue: "",
            isReadOnly: false);

        /// <summary>
        /// Pool size and peak limit both default to 10 and refuse values below 1.
        /// </summary>
        public static readonly IntegerProperty PoolSizeProperty = new IntegerProperty(
            name: "Properties.PoolSize.Name",
            displayName: "Properties.PoolSize.Name",
            description: "Properties.PoolSize.Description",
            mandatory: false,
            defaultValue: 10,
            minValue: 1,
            maxValue: Int32.MaxValue);

		public static readonly IntegerProperty PeakLimitProperty = new IntegerProperty(
            name: "Properties.PeakLimit.Name",
            displayName: "Properties.PeakLimit.Name",
            description: "Properties.PeakLimit.Description",
            mandatory: false,
            defaultValue: 10,
            minValue: 1,
            maxValue: Int32.MaxValue);
        
        /// <summary>
        /// The three timing properties accept 0 as a minimum, unlike the pool counts; defaults are
        /// 600000, 3600000 and 60000.
        /// </summary>
        public static readonly IntegerProperty IdleCheckTimeProperty = new IntegerProperty(
            name: "Properties.IdleCheckTime.Name",
            displayName: "Properties.IdleCheckTime.Name",
            description: "Properties.IdleCheckTime.Description",
            mandatory: false,
            defaultValue: 600000,
            minValue: 0,
            maxValue: Int32.MaxValue);

		public static readonly IntegerProperty PoolIdleTimeoutProperty = new IntegerProperty(
            name: "Properties.PoolIdleTimeout.Name",
            displayName: "Properties.PoolIdleTimeout.Name",
            description: "Properties.PoolIdleTimeout.Description",
            mandatory: false,
            defaultValue: 3600000,
            minValue: 0,
            maxValue: Int32.MaxValue);
		
		public static readonly IntegerProperty MaxPoolWaitTimeProperty = new IntegerProperty(
            name: "Properties.MaxPoolWaitTime.Name",
            displayName: "Properties.MaxPoolWaitTime.Name",
            description: "Properties.MaxPoolWaitTime.Description",
            mandatory: false,
            defaultValue: 60000,
            minValue: 0,
            maxValue: Int32.MaxValue);

        /// <summary>
        /// supportsValue returns true for every value, so both predefined choices are always
        /// offered; Send is the default.
        /// </summary>
        public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>(
            name: "Properties.DefaultValueBehavior.Name",
            displayName: "Properties.DefaultValueBehavior.Name",
            defaultValue: DefaultValueBehavior.Send,
            description: "Properties.DefaultValueBehavior.Description",
            predefinedValues: new EnumProperty<DefaultValueBehavior>.Values
            {
                { DefaultValueBehavior.Send, "Properties.DefaultValueBehavior.Send" },
                { DefaultValueBehavior.DontSend, "Properties.DefaultValueBehavior.DontSend" }
            },
            supportsValue: (obj, value) => true);
            
        #endregion public properties
		#region public

		/// <summary>
		/// The setter is internal, so only code in this assembly can replace the creation context.
		/// </summary>
		public UIContext UiContext
		{
			get
			{
				return m_initialContext;
			}

			internal set
			{
				m_initialContext = value;
			}
		}

		public CustomCommandResult CommandResult
		{
			get
			{
				return m_commandResult;
			}

			set
			{
				m_commandResult = value;
			}
		}

		/// <summary>
		/// Groups every object of this kind under the fixed folder name "SAP".
		/// </summary>
		public override string GetParentFolder()
		{
			return "SAP";
		}
		#region private

		/// <summary>
		/// Builds the creation context in two stages: first every field from its property default,
		/// then seven fields overlaid from saved settings. The integer defaults are nullable, so
		/// "?? throw" turns a missing default into an InvalidOperationException instead of a silent
		/// zero. Fields the JSON never holds (Password, Codepage, AliasUser, SSO ticket, pool
		/// values) always keep their defaults.
		/// </summary>
		UIContext GetLastConfiguration()
		{
			UIContext lastContext = new UIContext
			{
				AppServerHost = AppServerHostProperty.DefaultValue,
				AliasUser = AliasUserProperty.DefaultValue,
				Codepage = CodepageProperty.DefaultValue,
				IdleCheckTime = IdleCheckTimeProperty.DefaultValue ?? throw new InvalidOperationException(),
				InstanceNumber = InstanceNumberProperty.DefaultValue,
				Language = LanguageProperty.DefaultValue,
				MaxPoolWaitTime = MaxPoolWaitTimeProperty.DefaultValue  ?? throw new InvalidOperationException(),
				Password = PasswordProperty.DefaultValue,
				PeakLimit = PeakLimitProperty.DefaultValue  ?? throw new InvalidOperationException(),
				PoolIdleTimeout = PoolIdleTimeoutProperty.DefaultValue  ?? throw new InvalidOperationException(),
				PoolSize = PoolSizeProperty.DefaultValue  ?? throw new InvalidOperationException(),
				SAPRouter = SAPRouterProperty.DefaultValue,
				SapSSOTicket = SAPSSOTicketProperty.DefaultValue,
				SystemId = SystemIdProperty.DefaultValue,
				User = UserProperty.DefaultValue,
				Client = ""
            };
            
            // The lookup is keyed both by this descriptor instance and by LastConfigKey; a null or
            // empty result skips the overlay and returns pure defaults.
            string lastConfigJson3 = WorkspaceProvider.Settings.GetSetting(this, LastConfigKey);
			
			if (!string.IsNullOrEmpty(lastConfigJson3))
			{
                // Each of the seven keys must be present with a non-null value: JObject.Property
                // returns null for a missing key and a JSON null has a null Value, and either
                // makes the chain throw. For example, {"Client":100,...} becomes the string "100"
                // through ToString, while Password stays "".
                JObject JSonSerialized = JsonConvert.DeserializeObject<JObject>(lastConfigJson3);
                lastContext.AppServerHost = ((JValue)JSonSerialized.Property("AppServerHost").Value).Value.ToString();
                lastContext.InstanceNumber = ((JValue)JSonSerialized.Property("InstanceNumber").Value).Value.ToString();
                lastContext.Language = ((JValue)JSonSerialized.Property("Language").Value).Value.ToString();
                lastContext.SAPRouter = ((JValue)JSonSerialized.Property("SAPRouter").Value).Value.ToString();
                lastContext.SystemId = ((JValue)JSonSerialized.Property("SystemId").Value).Value.ToString();
                lastContext.User = ((JValue)JSonSerialized.Property("User").Value).Value.ToString();
                lastContext.Client = ((JValue)JSonSerialized.Property("Client").Value).Value.ToString();
            }
            return lastContext;
        }
		#endregion private
		
		/// <summary>
		/// Loads an embedded resource of the executing assembly into a byte array; returns null
		/// when no resource has that name.
		/// </summary>
		private static byte[] GetFileBytes(string fileManifestResourceName)
		{
			byte[] bytes;

			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fileManifestResourceName))
			{
				if (stream == null)
					return null;

				// The buffer is sized from stream.Length, and ReadExactly either fills all of it
				// or throws EndOfStreamException, so a partially read array is never returned.
				bytes = new byte[stream.Length];
				stream.ReadExactly(bytes, 0, bytes.Length);
			}

			return bytes;
		}

		#endregion public
        #region protected

        /// <summary>
        /// UiContext is assigned before HandleCreate, so the context seeded from defaults and saved
        /// settings is in place when the ISapClient editor creates the object; marking the event
        /// handled follows the editor's own creation.
        /// </summary>
        public override void OnBeforeCreate(ICustomObject parent, CreateCustomObjectDelegate createObject, CustomEventArgs e, IESpace espace)
        {
            UIContext lastContext = GetLastConfiguration();

            UiContext = lastContext;
            ObjectEditor.For<ISapClient>().HandleCreate(e.Workspace, parent, e, espace, createObject);

            e.Handled = true;
        }

        /// <summary>
        /// A property is read-only when base.GetPropertyDefinitions contains it and it is not
        /// DefaultValueBehaviorProperty. The base list is consulted, not this class's override, so
        /// the three callback flows are judged only by whether the base list includes them.
        /// Contains enumerates that list on every call.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return property != DefaultValueBehaviorProperty && base.GetPropertyDefinitions().Contains(property);
        }
        
        /// <summary>
        /// Yields the base list unchanged, then the three callback flows in a fixed order: before
        /// connection, before call, after call.
        /// </summary>
        protected override IEnumerable<Property> GetPropertyDefinitions()
        {
            foreach (Property property in base.GetPropertyDefinitions())
                yield return property;
            yield return BeforeConnectionFlow;
            yield return BeforeCallFlow;
            yield return AfterCallFlow;
        }

        /// <summary>
        /// Base validation runs first, then the client's actions are checked. The cast assumes obj
        /// is an ISapClient; any other object throws InvalidCastException. The error is tied to the
        /// "PROP_SAPBAPIClient_Actions" property key and names the client.
        /// </summary>
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);

            if (!((ISapClient)obj).Actions.Any())
            {
                validationMessageCreator.CreateErrorMessage("SAPBAPISystemNeedsActions", String.Format("Client '{0}' needs to define at least 1 action to call a SAP function.", obj.Name), "PROP_SAPBAPIClient_Actions");
            }
        }

        /// <summary>
        /// Returns one fixed help address regardless of which object is passed.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "https://docs.example/forge/component-overview/939/sap-rfc-bapi-connector";
		}

        /// <summary>
        /// Returns the same fixed address for every property name; propertyName is ignored.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "https://docs.example/Documentation/11/Extending_Your_Apps/Connect_your_App_to_SAP#step-4";
        }

        /// <summary>
        /// Sealed, so subclasses cannot change the connection property set; the order of the yields
        /// is the order in which callers enumerate the properties.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return AppServerHostProperty;
            yield return SystemIdProperty;
            yield return InstanceNumberProperty;
            yield return SAPRouterProperty;
			yield return ClientProperty;
			yield return CodepageProperty;
			yield return LanguageProperty;
            yield return AliasUserProperty;
            yield return UserProperty;
            yield return PasswordProperty;
            yield return SAPSSOTicketProperty;
			yield return PoolSizeProperty;
			yield return PeakLimitProperty;
			yield return IdleCheckTimeProperty;
			yield return PoolIdleTimeoutProperty;
			yield return MaxPoolWaitTimeProperty;
            yield return DefaultValueBehaviorProperty;
        }
        
        /// <summary>
        /// Intentionally empty and sealed: property updates trigger no side effects here, and
        /// subclasses cannot add any.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, Object value, UpdateReason reason)
        {
        }

        /// <summary>
        /// Empty and sealed, so per-property checks add no messages here; only Validate reports
        /// errors for this kind.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, Object value, IValidationMessageCreator validationMessageCreator)
        {
        }
#endregion protected
#region locally defined functions

        /// <summary>
        /// Casts the client to ICustomObject and reuses GetHelpUrl, so it yields the same fixed
        /// address.
        /// </summary>
        string GetHelpUrlForValue(ISapClient client)
        {
            return GetHelpUrl((ICustomObject)client);
        }

        /// <summary>
        /// Same cast-and-forward as above, delegating to GetHelpUrlForProperties with the property
        /// name passed through.
        /// </summary>
        string GetHelpUrlForPropertiesForValue(ISapClient client, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)client, propertyName);
        }

#endregion locally defined functions
#region overrides

        /// <summary>
        /// Binds this descriptor to ISapClient and SapClient; the tab is read from SapClient's Kind
        /// singleton, not stored here.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(ISapClient);
        public override Type ConcreteClassType => typeof(SapClient);
        public override string GetESpaceTab() => SapClient.Kind.Instance.ESpaceTreeTab;
#endregion overrides
	}
}
