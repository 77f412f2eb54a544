/*
 * Describes the REST API custom object: its property definitions, how edits to them are applied
 * and validated, and how its URLs and authentication callback stay in step with the model. Base
 * URL and full URL are derived rather than typed. Initialize, a rename of the API and a rename of
 * its module each rebuild them through UpdateBaseURLProperty and UpdateFullBaseURLProperty, which
 * also rewrite the URL of every method. OnPropertyUpdate sends edits by property name to handlers,
 * and a change of Authentication creates, reshapes or deletes one OnAuthentication callback flow.
 * OnBeforeCreate refuses creation on servers older than MIN_REQUIRED_VERSION.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.CrashAPI;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.RESTService;

[CustomObject("{9F44791A-E900-407D-A301-AFEFDD493291}")]
[CustomServiceStudioObject(
    DisplayName = "REST API",
    Description = "API exposing methods to allow other systems to retrieve or manipulate information through REST.",
    AddCommandDisplayName = "Expose REST API",
    DefaultName = "RESTAPI",
    CommandsGroupOrder = 8,
    CommandsInGroupOrder = 7,
    HasDependentProperties = true,
    HasDependentChilds = true,
    Icon = "rest-expose.ico"
    )]
internal sealed class RestServiceDescriptor : CustomServiceDescriptor<RestServiceDescriptor>
{
    #region Properties

    /// <summary>
    /// Shared by both URL builders, so the base URL and the full URL both use this segment. For an
    /// API named Orders, the base URL is "/rest/Orders".
    /// </summary>
    internal const string BaseURLPrefix = "/rest";

    public static readonly StringProperty BaseURLProperty = new StringProperty(
        "Base URL",
        "Base URL",
        null,
        "The base URL of all methods of the REST API.",
        false,
        "",
        BaseURLPrefix);

    /// <summary>
    /// Holds the module-qualified address of the API. It is read-only in the editor and is written
    /// only by UpdateFullBaseURLProperty.
    /// </summary>
    public static readonly StringProperty URLProperty = new StringProperty(
        "URL",
        "URL",
        null,
        "Base URL of all REST API methods.",
        false,
        "",
        formatString: "#default#",
        isReadOnly: true);

    /// <summary>
    /// Defaults to SSL. ValidateHttpSecurityProperty warns when it is None, and PropertyIsVisible
    /// hides it when the owning module enforces HTTPS.
    /// </summary>
    public static readonly EnumProperty<HttpSecurity> HttpSecurityProperty = new EnumProperty<HttpSecurity>(
        "HttpSecurity",
        "HTTP Security",
        HttpSecurity.SSL,
        "Security level required for HTTP requests. Can be overridden by the security level set in the environment or infrastructure.",
        "Security",
        true,
        false,
        new EnumProperty<HttpSecurity>.Values {
            { HttpSecurity.None, "None" },
            { HttpSecurity.SSL, "SSL/TLS" }
        },
        (obj, value) => true);

    /// <summary>
    /// Drives the OnAuthentication callback flow. OnAuthenticationPropertyUpdated deletes the flow
    /// for None and creates or reshapes it for Basic and Custom.
    /// </summary>
    public static readonly EnumProperty<Authentication> AuthenticationProperty = new EnumProperty<Authentication>(
        "Authentication",
        "Authentication",
        Authentication.None,
        "Required authentication in HTTP requests. The callback action OnAuthentication is made available to implement Basic or Custom authentication.",
        "Security",
        true,
        false,
        new EnumProperty<Authentication>.Values {
            { Authentication.None, "None" },
            { Authentication.Basic, "Basic" },
            { Authentication.Custom, "Custom" }
        },
        (obj, value) => true);

    public static readonly EnumProperty<InternalAccess> InternalAccessProperty = new EnumProperty<InternalAccess>(
        "InternalAccess",
        "Internal Access Only",
        InternalAccess.No,
        "Only users with access to the internal network can access the Web Service.",
        "Security",
        true,
        false,
        new EnumProperty<InternalAccess>.Values {
            { InternalAccess.Yes, "Yes" },
            { InternalAccess.No, "No" }
        },
        (obj, value) => true);

    public static readonly EnumProperty<ShowDocumentation> ShowDocumentationProperty = new EnumProperty<ShowDocumentation>(
        "ShowDocumentation",
        "Documentation",
        ShowDocumentation.No,
        "Set to Yes to automatically generate a documentation page at the REST API base URL.",
        "Advanced",
        true,
        false,
        new EnumProperty<ShowDocumentation>.Values {
            { ShowDocumentation.Yes, "Yes" },
            { ShowDocumentation.No, "No" }
        },
        (obj, value) => true);

    public static readonly EnumProperty<CrossSiteRequests> CrossSiteRequestsProperty = new EnumProperty<CrossSiteRequests>(
        "CrossSiteRequests",
        "Cross-Site Requests",
        CrossSiteRequests.Restrict,
        "TBD",
        "Advanced",
        false,
        false,
        new EnumProperty<CrossSiteRequests>.Values {
            { CrossSiteRequests.Restrict, "Restrict" },
            { CrossSiteRequests.Allow, "Allow" }
        },
        (obj, value) => true);

    public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>(
        "DefaultValueBehavior",
        "Send Default Values",
        DefaultValueBehavior.DontSend,
        "Send the input parameter value in the response payload if it is holding its default value.",
        "Advanced",
        true,
        false,
        new EnumProperty<DefaultValueBehavior>.Values {
            { DefaultValueBehavior.Send, "Yes" },
            { DefaultValueBehavior.DontSend, "No" }
        },
        (obj, value) => true);

    /// <summary>
    /// Gated by the model feature passed last. Its visibility also depends on a workspace feature
    /// flag checked in PropertyIsVisible, and OnInteroperabilityPropertyUpdated asks for
    /// confirmation before Yes is kept.
    /// </summary>
    public static readonly EnumProperty<Interoperability> InteroperabilityProperty = new EnumProperty<Interoperability>(
    "Interoperability",
    "API Consumer",
    Interoperability.No,
    "Defines the consumer of this REST API. Selecting ODC ensures all methods count as 0 application objects (AOs).",
    "Advanced",
    true,
    false,
    new EnumProperty<Interoperability>.Values {
        { Interoperability.No, "External system or other" },
        { Interoperability.Yes, "ODC" }
    },
    (obj, value) => true,
    ModelFeatures.RestServiceInteroperability);

    /// <summary>
    /// Minimum Version that Native REST API will work
    /// </summary>
    internal static readonly Version MIN_REQUIRED_VERSION = new(9, 0, 1, 0);

    /// <summary>
    /// Not part of GetBasePropertyDefinitions. GetPropertyDefinitions appends it together with the
    /// On Response property, after the base definitions.
    /// </summary>
    internal static readonly RestServiceCallbackActionFlowDescriptor.CallbackReferenceProperty OnRequestCallbackProperty = new RestServiceCallbackActionFlowDescriptor.CallbackReferenceProperty(
        "OnRequestCallback",
        "On Request",
        "The action to customize the request before it reaches the REST API methods.",
        "Advanced",
        true,
        new[] { CallbackType.OnRequest });

    internal static readonly RestServiceCallbackActionFlowDescriptor.CallbackReferenceProperty OnResponseCallbackProperty = new RestServiceCallbackActionFlowDescriptor.CallbackReferenceProperty(
        "OnResponseCallback",
        "On Response",
        "The action to customize the response before sending it.",
        "Advanced",
        true,
        new[] { CallbackType.OnResponse });

    #endregion Properties

    #region Help Ids

    /// <summary>
    /// Returned by GetHelpUrl for the object and used as the help id of the "must have at least one
    /// method" error.
    /// </summary>
    private const string HELPID_REST_API_OR_METHOD = "17224";
    /// <summary>
    /// Returned for every property by GetHelpUrlForProperties and used by the insecure HTTP
    /// warning.
    /// </summary>
    private const string HELPID_REST_API_SERVICE_PROPERTY = "17225";

    #endregion Help Ids

    #region Constants

    /// <summary>
    /// The documentation page is served at the API base URL, so a method whose URL path normalizes
    /// to this value would collide with it.
    /// </summary>
    private const string SwaggetURLPath = "/";
    /// <summary>
    /// The {0} placeholder is filled twice with the display name of the method's URL path property.
    /// </summary>
    private const string UP_SwaggerPathConflit = "You are trying to define a REST API with an '{0}' that conflicts with the documentation path. Either remove the documentation or change the '{0}' property value.";
    /// <summary>
    /// Written into the auth flow description on switching to Basic. Switching to Custom removes it
    /// again only when the description still matches this text.
    /// </summary>
    private const string BasicAuthAutoDescripion = "Basic Authentication is required for all requests.";
    private const string InvalidPropertyValue = "Invalid Property Value";
    private const string InvalidUrlHelpUrl = "17215";
    #endregion Constants

    protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
    {
        yield return BaseURLProperty;
        yield return URLProperty;
        yield return HttpSecurityProperty;
        yield return AuthenticationProperty;
        yield return InternalAccessProperty; 
        yield return ShowDocumentationProperty;
        yield return CrossSiteRequestsProperty;
        yield return DefaultValueBehaviorProperty;
        yield return InteroperabilityProperty;
    }
    
    /// <summary>
    /// Updates that arrive before the object is initialized are ignored. Initialize computes the
    /// URLs itself, so nothing is lost for them. Dispatch is by the property's Name, so the cases
    /// must match the first constructor argument of each property, such as "Base URL", and not its
    /// display name.
    /// </summary>
    public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
    {
        if (!obj.IsInitialized) return;

        IRestService instance = (IRestService)obj;
        switch (property.Name)
        {
            case "Base URL":
                OnBaseURLPropertyUpdated(instance, (string)value, reason);
                break;
            case "URL":
                OnURLPropertyUpdated(instance, (string)value, reason);
                break;
            case "Authentication":
                OnAuthenticationPropertyUpdated(instance, (Authentication)value, reason);
                break;
            case "Interoperability":
                OnInteroperabilityPropertyUpdated(instance, (Interoperability)value, reason);
                break;
        }
    }

    /// <summary>
    /// Only two properties have per-value validation here. The object-wide check that the API has
    /// at least one method lives in Validate.
    /// </summary>
    public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
    {
        IRestService instance = (IRestService)obj;
        switch (property.Name)
        {
            case "HttpSecurity":
                ValidateHttpSecurityProperty(instance, (HttpSecurity)value, validationMessageCreator);
                break;
            case "ShowDocumentation":
                ValidateShowDocumentationProperty(instance, (ShowDocumentation)value, validationMessageCreator);
                break;
        }
    }

    /// <summary>
    /// Rename-triggered updates are skipped because OnBeforeNameChange already rebuilds the URL
    /// from the new name. When the value is reset to the property's default and the API has a name,
    /// the derived value "/rest/&lt;name&gt;" is written back instead of the default.
    /// </summary>
    void OnBaseURLPropertyUpdated(IRestService obj, string value, UpdateReason reason)
    {
        if (reason == UpdateReason.Renamed) return;
        
        if (BaseURLProperty.DefaultValue == value &&
            !string.IsNullOrEmpty(obj.Name))
        {
            UpdateBaseURLProperty(obj, obj.Name);
        }
    }

    /// <summary>
    /// Same pattern as the base URL handler, but rebuilding the module-qualified URL and every
    /// method URL through UpdateFullBaseURLProperty.
    /// </summary>
    void OnURLPropertyUpdated(IRestService obj, string value, UpdateReason reason)
    {
        if (reason == UpdateReason.Renamed) return;

        if (URLProperty.DefaultValue == value && 
            !string.IsNullOrEmpty(obj.Name))
        {
            UpdateFullBaseURLProperty(obj, obj.Name);
        }
    }

    void ValidateHttpSecurityProperty(IRestService obj, HttpSecurity value, IValidationMessageCreator validationMessageCreator)
    {
        // Only None triggers the warning. The message names the API and the SSL/TLS display value
        // as the remedy.
        if (value == HttpSecurity.None)
        {
            validationMessageCreator.CreateWarningMessage("Unsecure REST API", "Data in " + obj.Name +
                " is vulnerable. For a secure communication, set the '" +
                HttpSecurityProperty.DisplayName + "' property to '" + HttpSecurityProperty.GetDisplayValueFor(HttpSecurity.SSL) + "'.",
                HELPID_REST_API_SERVICE_PROPERTY);
        }
    }

    /// <summary>
    /// Reads the authentication value from the object, not from the value argument. It only acts
    /// when the object is also an ICustomService, since callback flows are reached through that
    /// interface.
    /// </summary>
    void OnAuthenticationPropertyUpdated(IRestService obj, Authentication value, UpdateReason reason)
    {
        if (reason == UpdateReason.Renamed) return;


        if (obj is ICustomService webService)
        {
            switch (obj.Authentication)
            {
                case Authentication.None:
                    DeleteAuthenticationFlow(webService);
                    break;
                case Authentication.Custom:
                    {
                        // Custom authentication takes no fixed inputs, so every input parameter of
                        // the reused or new flow is removed.
                        var authFlow = CreateOrReuseAuthenticationFlow(webService, AuthenticationCallbackType.Custom);
                        GenerateCustomAuthSignature(authFlow);

                        RestServiceAuthenticationFlowDescriptor.AuthenticationCallbackTypeProperty
                            .SetValue(authFlow, AuthenticationCallbackType.Custom);

                        // Clears the description only when it still holds the automatic Basic
                        // text, compared case-insensitively, so a description written by the user
                        // survives the switch.
                        if (string.Equals(BasicAuthAutoDescripion, authFlow.Description, StringComparison.OrdinalIgnoreCase))
                        {
                            authFlow.Description = string.Empty;
                        }
                        break;
                    }
                case Authentication.Basic:
                    {
                        // Basic reshapes the flow to exactly the Username and Password inputs and
                        // fills in the description only when it is empty.
                        var authFlow = CreateOrReuseAuthenticationFlow(webService, AuthenticationCallbackType.Basic);
                        GenerateBasicAuthSignature(authFlow);

                        RestServiceAuthenticationFlowDescriptor.AuthenticationCallbackTypeProperty
                            .SetValue(authFlow, AuthenticationCallbackType.Basic);

                        if (String.IsNullOrEmpty(authFlow.Description))
                        {
                            authFlow.Description = BasicAuthAutoDescripion;
                        }
                        break;
                    }
                default:
                    // Reached for any Authentication value without a case, so a new enum member
                    // needs a branch here.
                    throw new NotImplementedException("The callback type '" + obj.Authentication.ToString() + "' is missing.");
            }
        }

    }


    /// <summary>
    /// Checks the object's current ShowDocumentation rather than the value argument. The break
    /// reports one error however many methods conflict.
    /// </summary>
    void ValidateShowDocumentationProperty(IRestService obj, ShowDocumentation value, IValidationMessageCreator validationMessageCreator)
    {
        // Only validate in case "Show Documentation" is set to "Yes"
        if (obj.ShowDocumentation == ShowDocumentation.Yes)
        {
            // Only method flows made by the REST method descriptor are checked. Paths are compared
            // after GetActionFlowURLPath normalizes them, so "/ " with trailing whitespace also
            // matches "/".
            foreach (var action in obj.ActionFlows.Where(f => f.GetCustomObjectDescriptor() == RestServiceActionDescriptor.Instance).Where(m => GetActionFlowURLPath(m) == SwaggetURLPath))
            {
                validationMessageCreator.CreateErrorMessage(InvalidPropertyValue, StringUtils.F(UP_SwaggerPathConflit,
                    RestServiceActionDescriptor.URLPathProperty.DisplayName), InvalidUrlHelpUrl); 
                break;
            }
        }
    }

    private void OnInteroperabilityPropertyUpdated(IRestService obj, Interoperability value, UpdateReason reason)
    {
        // Runs only when the value becomes Yes. If the user picks Cancel, which maps to No, the
        // property is set back to No. Any other dialog result leaves Yes in place, and no reason
        // check is done here.
        if (value == Interoperability.Yes &&
            WorkspaceProvider.WorkspaceOperations.ShowMessage(
                PluginProvider.GetContext(obj),
                "Confirm ODC API consumer for " + obj.Name,
                "By selecting ODC, you agree to restrict this API usage exclusively to BridaNia Developer Cloud. All methods will count as 0 application objects (AOs).",
                DialogMessageType.Warning,
                new[] { new MessageButton(MessageButtonResult.Yes, "Confirm"), new MessageButton(MessageButtonResult.No, "Cancel") }) == MessageButtonResult.No)
        {
            obj.Interoperability = Interoperability.No;
        }
    }


	string GetHelpUrl(IRestService obj)
	{
		return GetHelpUrl((ICustomObject)obj);
	}

    string GetHelpUrlForProperties(IRestService obj, string propertyName)
	{
		return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
	}

    /// <summary>
    /// The casts to IRestService throughout this class rely on the objects being of this interface
    /// type.
    /// </summary>
    public override Type ConcreteInterfaceType
    {
        get { return typeof(IRestService); }
    }

    public override Type ConcreteClassType
    {
        get { return typeof(RestService); }
    }

    public override string GetESpaceTab()
    {
        return RestService.Kind.Instance.ESpaceTreeTab;
    }

    public override string GetParentFolder()
    {
        return "REST";
    }

    public override string GetParentFolderIcon()
    {
        return GetImageResourceName("rest.ico");
    }

    /// <summary>
    /// Base definitions come first, and the two callback references are appended after them.
    /// </summary>
    protected override IEnumerable<Property> GetPropertyDefinitions()
    {
        foreach (var property in base.GetPropertyDefinitions())
        {
            yield return property;
        }

        yield return OnRequestCallbackProperty;
        yield return OnResponseCallbackProperty;
    }

    /// <summary>
    /// Both URL properties are derived from the names of the API and its module, so neither can be
    /// edited. Every other property stays editable.
    /// </summary>
    public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
    {
        if (property == BaseURLProperty)
            return true;

        if (property == URLProperty)
            return true;

        return false;
    }


    /// <summary>
    /// For name Orders this gives "/rest/Orders". The separator is added here, so the name must not
    /// start with "/".
    /// </summary>
    private void UpdateBaseURLProperty(IRestService obj, string name)
    {
        obj.BaseURL = BaseURLPrefix + "/" + name;
    }

    /// <summary>
    /// eSpaceName overrides the current module name. OnBeforeEspaceNameChanged needs this because
    /// the module still has its old name at that point. For module Shop and API Orders the full URL
    /// is "/Shop/rest/Orders", and every method URL is then rebuilt from it.
    /// </summary>
    private void UpdateFullBaseURLProperty(IRestService obj, string name, string? eSpaceName = null)
    {
	    string fullBaseURL = string.Format("/{0}{1}/{2}", eSpaceName ?? obj.GetESpace().Name, BaseURLPrefix, name);
	    obj.URL = fullBaseURL;
        // Only flows made by the REST method descriptor get a URL. Other action flows are left
        // untouched.
        foreach (var method in ((ICustomService)obj).ActionFlows.Where(f => f.GetCustomObjectDescriptor() == RestServiceActionDescriptor.Instance))
        {
            string? customUrlPath = RestServiceActionDescriptor.URLPathProperty.GetValue(method);

            // A method with a URL path gets the full API URL plus that path. For example,
            // "/Shop/rest/Orders" with "/items" gives "/Shop/rest/Orders/items". A method with no
            // path gets the full API URL plus "/" and its own name.
            if (customUrlPath != null)
            {
                RestServiceActionDescriptor.URLProperty.SetValue(method, 
                    string.Format("{0}{1}", fullBaseURL, customUrlPath.ToString()));
            }
            else
            {
	            RestServiceActionDescriptor.URLProperty.SetValue(method, string.Format("{0}/{1}",
		            fullBaseURL, method.Name));
            }
        }
    }
    /// <summary>
    /// Both URLs are built from newName instead of obj.Name, because this runs before the new name
    /// is stored.
    /// </summary>
    public override void OnBeforeNameChange(ICustomObject obj, string oldName, string newName)
    {
        base.OnBeforeNameChange(obj, oldName, newName); // Need this so that the Name property set seems to happen after this code here

        IRestService instance = (IRestService)obj;
        UpdateBaseURLProperty(instance, newName);
        UpdateFullBaseURLProperty(instance, newName);
    }
    
    /// <summary>
    /// Sets the derived URLs once the object exists. OnPropertyUpdate ignores updates made before
    /// initialization.
    /// </summary>
    public override void Initialize(ICustomObject obj)
    {
        base.Initialize(obj);
        IRestService instance = (IRestService)obj;
        UpdateBaseURLProperty(instance, obj.Name);
        UpdateFullBaseURLProperty(instance, obj.Name);
	}

    public override void OnBeforeCreate(ICustomObject parent, CreateCustomObjectDelegate createObject, CustomEventArgs e, IESpace espace)
    {
        var serverConnector = e.Workspace.ServerConnection;
        if (serverConnector != null && serverConnector.Version < RestServiceDescriptor.MIN_REQUIRED_VERSION)
        {
            string message = "Exposing REST APIs is not available in the environment you are connected to." +
                      $"\nThis feature is available in environments with version {RestServiceDescriptor.MIN_REQUIRED_VERSION}." +
                      " or later.\n\nPlease contact the administrator of this environment.";
            e.Workspace.ShowMessage("Unavailable Feature", message, DialogMessageType.Error);
            e.Handled = true;
            return;
        }
        base.OnBeforeCreate(parent, createObject, e, espace);
    }
    /// <summary>
    /// Counts every action flow, not only REST method flows, when checking that the API is not
    /// empty.
    /// </summary>
    public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
    {
        base.Validate(obj, validationMessageCreator);

        // Check if the REST API contains methods
        if (!((ICustomService)obj).ActionFlows.Any())
        {
            validationMessageCreator.CreateErrorMessage("Invalid REST API", 
                obj.Name + " must have at least one method.", HELPID_REST_API_OR_METHOD);
        }

    }

    /// <summary>
    /// The Interoperability property's visibility depends only on the workspace feature flag. HTTP
    /// Security is hidden when the owning module enforces HTTPS. Every other property is visible.
    /// </summary>
    public override bool PropertyIsVisible(ICustomObject obj, Property property)
    {
        if (property.IsOneOf(InteroperabilityProperty))
        {
            return WorkspaceProvider.Features.IsFeatureEnabled("f891255b-ea72-5e52-95bd-873686b66732");
        }
        return !((IModelObject)obj).GetOwnerEspace().EnforceHTTPS || !property.IsOneOf(HttpSecurityProperty);
    }

    /// <summary>
    /// Normalizes a method's URL path for comparison. It returns empty for a null flow or a missing
    /// path, lowercases with the invariant culture and trims only trailing whitespace. For example,
    /// "/Docs " becomes "/docs".
    /// </summary>
    private string GetActionFlowURLPath(ICustomActionFlow action)
    {
        if (action == null) return string.Empty;
        string? path = RestServiceActionDescriptor.URLPathProperty.GetValue(action);
        return path != null ? path.ToString().ToLowerInvariant().TrimEnd() : string.Empty;
    }

    /// <summary>
    /// At most one auth flow is kept: an existing one with a non-None type is reused as is. A new
    /// flow is created under a type-specific name such as "OnAuthentication__Basic", then renamed
    /// to "OnAuthentication". Its empty body is replaced through Safe.Action with silent error
    /// handling, so a failure there does not stop creation, and finally its callback type is set.
    /// </summary>
    private static ICustomActionFlow CreateOrReuseAuthenticationFlow(ICustomService service, AuthenticationCallbackType authType)
    {
        ICustomActionFlow actionFlow = GetAuthenticationFlow(service);

        if (actionFlow == null)
        {
            actionFlow = service.CreateCallbackFlow(string.Format("{0}__{1}", GetAuthenticationCallbackName(), authType.ToString()), RestServiceAuthenticationFlowDescriptor.Instance);
            actionFlow.Name = GetAuthenticationCallbackName();
            Safe.Action(() => ReplaceEndNodeWithRaiseExceptionIfAuthenticationNotDefined(actionFlow)).ExecuteWithSilentErrorHandling(nameof(RestServiceDescriptor));
            RestServiceAuthenticationFlowDescriptor.AuthenticationCallbackTypeProperty.SetValue(actionFlow, authType);
        }

        return actionFlow;
    }

    /// <summary>
    /// First throws when the flow has no end node or the end node has no incoming connector, which
    /// is why the caller wraps this call. The body is rewritten only when the end node connects
    /// straight to the start node, so a flow that already has logic is left alone.
    /// </summary>
    private static void ReplaceEndNodeWithRaiseExceptionIfAuthenticationNotDefined(ICustomActionFlow flow)
    {
        var action = (IAction)flow;

        // delete the end node and create a raise exception node.
        var endNode = action.Nodes.OfType<IEndNode>().First();
        var connector = endNode.IncomingConnectors.First();
        var source = connector.Source;

        if (source is IStartNode)
        {
            // create raise exception node after the start node
            var raiseNode = action.CreateNode<IRaiseExceptionNode>().Below(source);

            // The existing connector is retargeted instead of making a new one, and the raise node
            // takes the end node's position before that node is deleted.
            connector.Target = raiseNode;

            raiseNode.HorizontalPosition = endNode.HorizontalPosition;
            raiseNode.VerticalPosition = endNode.VerticalPosition;

            endNode.Delete();

            // The message is set as an expression, hence the embedded quotes. The module's
            // invalid-login exception is raised.
            raiseNode.SetExceptionMessage("\"OnAuthentication action not implemented\"");
            raiseNode.Exception = (IException)((IObjectSignature)flow).GetESpace().InvalidLoginException;
        }
    }

    /// <summary>
    /// Returns the first callback flow of the authentication descriptor whose type is not None, or
    /// null when there is none. Both creation and deletion find the flow this way.
    /// </summary>
    private static ICustomActionFlow GetAuthenticationFlow(ICustomService service)
    {
        foreach (var action in service.CallbackFlows.Where(action => action.GetCustomObjectDescriptor() == RestServiceAuthenticationFlowDescriptor.Instance))
        {
            if (RestServiceAuthenticationFlowDescriptor.AuthenticationCallbackTypeProperty.GetValue(action) != AuthenticationCallbackType.None)
            {
                return action;
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing when no authentication flow exists, so switching to None repeatedly is
    /// harmless.
    /// </summary>
    private void DeleteAuthenticationFlow(ICustomService service)
    {
        var action = GetAuthenticationFlow(service);
        if (action != null)
        {
            ((BridaNia.Model.IObjectSignature)action).Delete();
        }
    }
    private static string GetAuthenticationCallbackName()
    {
        return "OnAuthentication";
    }

    /// <summary>
    /// Brings the inputs to exactly Username and Password. Missing ones are created, and existing
    /// ones keep their settings.
    /// </summary>
    private void GenerateBasicAuthSignature(ICustomActionFlow authFlow)
    {
        // input parameters that are required for Basic Authentication
        string[] requiredParameters = { "Username", "Password" };

        // add the parameters if they don't exist
        foreach (var paramName in requiredParameters)
        {
            if (!authFlow.InputParameters.Any(p => p.Name == paramName))
            {
                authFlow.CreateActionInput(paramName, RestServiceAuthenticationFlowInputDescriptor.Instance);
            }
        }

        // remove all the input parameters that are not in the 'requiredParameters'
        authFlow.InputParameters.Where(p => !requiredParameters.Contains(p.Name)).ToArray().Apply(p => ((BridaNia.Model.IObjectSignature)p).Delete());
    }

    private void GenerateCustomAuthSignature(ICustomActionFlow authFlow)
    {
        ClearAuthFlowInputParameters(authFlow);
    }

    /// <summary>
    /// Names are snapshotted first. Each pass then deletes the first remaining parameter with that
    /// name, so duplicate names are also removed, one per pass.
    /// </summary>
    private void ClearAuthFlowInputParameters(ICustomActionFlow authFlow)
    {
        var allParamKeys = authFlow.InputParameters.Select(p => p.Name).ToArray();
        foreach (string paramKey in allParamKeys)
        {
            ((BridaNia.Model.IObjectSignature)authFlow.InputParameters.First(p => p.Name == paramKey)).Delete();
        }
    }

	/// <summary>
	/// The help id is the same for every REST API object, whatever obj is.
	/// </summary>
	public override string GetHelpUrl(ICustomObject obj)
	{
		return HELPID_REST_API_OR_METHOD;
	}
	
	public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
	{
		return HELPID_REST_API_SERVICE_PROPERTY;
	}

    /// <summary>
    /// Passes the new module name explicitly because the module's Name still holds oldName during
    /// this hook. The API's own name is unchanged, so only the full URL and the method URLs are
    /// rebuilt.
    /// </summary>
    public override void OnBeforeEspaceNameChanged(ICustomObject obj, string oldName, string newName)
    {
        base.OnBeforeEspaceNameChanged(obj, oldName, newName);

        IRestService instance = (IRestService)obj;
        UpdateFullBaseURLProperty(instance, obj.Name, newName);
    }
}
