using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;

namespace ServiceStudio.Plugin.RESTService;

[CustomObject("{CA3F9A03-8DB4-4ED6-86E3-CEE1E9447CAA}"), CustomServiceStudioObject(
	HasDependentChilds = true,
	DisplayName = "REST API Method",
	Description = "Method of an exposed REST API.",
	DefaultName = "RESTAPIMethod")]
internal sealed class RestServiceActionDescriptor :
	CustomActionFlowDescriptor<RestServiceActionDescriptor, RestServiceDescriptor>
{
	public static readonly StringProperty URLProperty = new StringProperty(
		"URL",
		"URL",
		description: "Relative URL where the method is made available.",
		defaultValue: "",
		formatString: "#default#");

	public static readonly StringProperty URLPathProperty = new StringProperty(
		"URL Path",
		"URL Path",
		description:
		"Customized URL for the method. Use it in order to follow RESTful principles identified by your organization.",
		defaultValue: "",
		formatString: "#default#");

	public static readonly EnumProperty<HTTPMethod> HTTPMethodProperty = new EnumProperty<HTTPMethod>(
		"HTTPMethod",
		"HTTP Method",
		defaultValue: HTTPMethod.GET,
		description: "HTTP verb to access this method.",
		predefinedValues: new EnumProperty<HTTPMethod>.Values
		{
			{ HTTPMethod.GET, "GET" },
			{ HTTPMethod.PUT, "PUT" },
			{ HTTPMethod.POST, "POST" },
			{ HTTPMethod.DELETE, "DELETE" },
			{ HTTPMethod.PATCH, "PATCH" },
		},
		supportsValue: delegate (ICustomObject obj, HTTPMethod value)
		{
			bool isSupported = true;
			SupportsHTTPMethodValue(obj as IRestServiceAction, value, ref isSupported);
			return isSupported;
		});

	private const string HELPID_REST_API_OR_METHOD = "17224";
	private const string HELPID_REST_API_METHOD_PROPERTY = "17226";
	private const string InvalidUrlHelpUrl = "17215";
	private const string InvalidPropertyValueHelpUrl = "2020";
	private const string InvalidUrlPath = "Invalid URL Path";
	private const string InvalidPropertyValue = "Invalid Property Value";
	private const string AlphanumPattern = @"[a-zA-Z0-9";

	#region validation expressions
	/// <summary>
	/// Accepts a string only if every '{' is closed by a '}' before any other brace. For example
	/// "/a/{id}/b" passes, while "/a/{id" and "/a/{x{y}" fail.
	/// </summary>
	private static Regex UriRegexMatchingBraces = new Regex(@"^([^{}]|{[^}]*})*$", RegexOptions.CultureInvariant);
	private static Regex UriRegexBracesContent = new Regex(@"{(?<name>[^}]*)}", RegexOptions.CultureInvariant);
	private static Regex UriRegexAllowedParams = new Regex(@"[a-zA-Z0-9_]+", RegexOptions.CultureInvariant);
	private static Regex UriRegexAllowedURL = new Regex(@"[a-zA-Z0-9_/{}]+", RegexOptions.CultureInvariant);
	private static Regex UriRegexAllowedURLWithHyphen = new Regex(@"[a-zA-Z0-9_/{}-]+", RegexOptions.CultureInvariant);
	/// <summary>
	/// Matches runs of characters that are not allowed in a header name. Any match is an error, and
	/// every character of every run is reported.
	/// </summary>
	private static Regex UriRegexAllowedHeader = new Regex(@"[^a-zA-Z0-9_\!\#\$\%\&\*\+\-\.\~\|\^]+", RegexOptions.CultureInvariant);
	#endregion

	#region Error messages
	private static string UP_MustStartWith = "'{0}' property must start with '/'.";
	private static string UP_MisMatchingBracets = "Mismatching braces in property '{0}' of the '{1}' REST API method.";
	private static string UP_EmptyBraces = "Empty braces found in property '{0}' of the '{1}' REST API method. Put a parameter name or delete braces.";
	private static string UP_InvalidParamName = "Invalid parameter name '{0}' in property '{1}' of the '{2}' REST API method. It can only have alphanumeric characters.";
	private static string UP_MissingParameter = "Parameter '{0}' in property '{1}' must be an input parameter of the '{2}' REST API method.";
	private static string UP_WrongPlacement = "Parameter '{0}' of the '{1}' REST API method must be received in the URL to be used in property '{2}'.";
	private static string UP_DuplicateParam = "Use parameter '{0}' only once in property '{1}' of the '{2}' REST API method.";
	private static string UP_DuplicateServiceName = "Use a different path as '{0}' is already used in property '{1}' of another REST API method.";
	private static string UP_InvalidURLChars = "Invalid URL characters in property '{0}' of the '{1}' REST API method.";
	private static string UP_DuplicateSlash = "Missing path or parameter between '//' in property '{0}' of the '{1}' REST API method.";
	private static string UP_ConsecutiveParam = "Consecutive parameters must be separated in property '{0}' of the '{1}' REST API method.";
	private static string UP_MandatoryParam = "Parameter '{0}' in property '{1}' must be a mandatory input parameter in the '{2}' REST API method.";
	private static string UP_InvalidHeaderName = "Character{0} {1} {2} invalid in the '{3}' property when the {4} parameter is {5} in the header.";
	#endregion

	private static void SupportsHTTPMethodValue(IRestServiceAction obj, HTTPMethod value, ref bool isSupported)
	{
		switch (value)
		{
			case HTTPMethod.PATCH:
				// PATCH is offered only when the model feature allows it in the current context.
				// Every other verb is always offered.
				isSupported = ModelFeatures.PATCHMethod.CanBeUsedInServiceStudio(obj.GetContext());
				break;

			//To avoid Code Smells like: Sonar error: cs:S131 - Sonar wants a "default" case on this switch
			default:
				isSupported = true;
				break;
		}
	}

	protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
	{
		yield return URLProperty;
		yield return URLPathProperty;
		yield return HTTPMethodProperty;
	}
	public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
	{
		// we need to be sure that the object is initialized
		if (!obj.IsInitialized)
			return;

		var restAction = (IRestServiceAction)obj;

		switch (property.Name)
		{
			case "URL":
				break;

			case "URL Path":
				OnURLPathPropertyUpdated(restAction, (string)value, reason);
				break;

			case "HTTPMethod":
				break;
		}
	}

	public sealed override void ValidateProperty(ICustomObject obj, Property property, object value,
		IValidationMessageCreator validationMessageCreator)
	{
		var restAction = (IRestServiceAction)obj;

		switch (property.Name)
		{
			case "URL":
				break;

			case "URL Path":
				ValidateURLPathProperty(restAction, (string)value, validationMessageCreator);
				break;

			case "HTTPMethod":
				ValidateHTTPMethodProperty(restAction, (HTTPMethod)value, validationMessageCreator);
				break;
		}
	}

	private void OnURLPathPropertyUpdated(IRestServiceAction obj, string value, UpdateReason reason)
	{
		//If the object is being cloned, skip this since the URL Path should have already been cloned too.
		if (reason == UpdateReason.ObjectCloned)
			return;

		//If the Rest Method Name is not empty
		if (!obj.Name.IsEmpty())
		{
			//If the URL Path value is empty, update it to the default one
			if (value.IsEmpty() || URLPathProperty.DefaultValue == value)
			{
				UpdateURLPathProperty(obj, obj.Name);
			}
		}

		//Save the Full URL in the "URL" property
		UpdateFullURLPathProperty(obj);
	}

	private void ValidateURLPathProperty(IRestServiceAction obj, string value,
		IValidationMessageCreator validationMessageCreator)
	{
		var action = (ICustomActionFlow)obj;

		//Get the correct value of the URL Path
		var urlpath = URLPathProperty.GetValue(action);

		InnerValidateURLPathProperty(action, urlpath, validationMessageCreator);
	}

	private void ValidateHTTPMethodProperty(IRestServiceAction obj, HTTPMethod value,
		IValidationMessageCreator validationMessageCreator)
	{
		if (value == HTTPMethod.GET)
		{
			// A GET method may not receive any input in the body. Any count above zero is an
			// error.
			if (obj.InputParameters.Count(param => RestServiceActionInputDescriptor.ReceiveInProperty.GetValue(param) == ReceiveIn.Body) > 0)
			{
				validationMessageCreator.CreateErrorMessage("Invalid HTTP Method",
					$"{obj.Name} is a GET method and cannot have input parameters with '{RestServiceActionInputDescriptor.ReceiveInProperty.DisplayName}' property set to '{RestServiceActionInputDescriptor.ReceiveInProperty.GetDisplayValueFor(ReceiveIn.Body)}'. Change the method or remove the input parameter.",
					HELPID_REST_API_METHOD_PROPERTY);
			}
		}
	}

	private string GetHelpUrl(IRestServiceAction obj)
	{
		return GetHelpUrl((ICustomObject)obj);
	}

	private string GetHelpUrlForProperties(IRestServiceAction obj, string propertyName)
	{
		return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
	}

	public override Type ConcreteInterfaceType
	{
		get { return typeof(IRestServiceAction); }
	}

	public override Type ConcreteClassType
	{
		get { return typeof(RestServiceAction); }
	}

	public override string GetESpaceTab()
	{
		return RestServiceAction.Kind.Instance.ESpaceTreeTab;
	}

	/// <summary>
	/// Returns <c>true</c> if <paramref name="property"/> is not editable for the given object, i.e.
	/// the properties grid will display the property as not editable. <br/>
	///
	/// This method will be called in response to any query from the IDE
	/// for read-only status of a property. For performance
	/// reasons, you should avoid storing temporary state in this method,
	/// and should instead compute it directly from the current state of
	/// the object.
	/// </summary>
	/// <param name="property">The property that should be checked.</param>
	/// <param name="obj">
	/// The object on which the property will be set. This will be an
	/// instance or subclass of this descriptor's 
	/// <see cref="CustomObjectDescriptor.ConcreteInterfaceType"/>.</param>
	/// <returns>
	/// 	<c>true</c> if the property should be read-only in the properties grid, <c>false</c> otherwise.
	/// </returns>
	public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
	{
		// Only the full URL is read-only, since it is always derived from the service URL and the
		// path.
		return property == URLProperty;
	}

	private string GetDefaultURLPath(string actionName)
	{
		return "/" + actionName;
	}

	private void UpdateURLPathProperty(IRestServiceAction obj, string name)
	{
		obj.URLPath = "/" + name;
	}

	private void UpdateFullURLPathProperty(IRestServiceAction obj)
	{
		// The full URL is the service URL, one "/", then the path with its leading slashes
		// removed. For example, service URL "/rest/API" and path "/Orders/{id}" give
		// "/rest/API/Orders/{id}". An empty path leaves a trailing "/".
		obj.URL = string.Format("{0}/{1}", ((IRestService)obj.Parent).URL, (obj.URLPath ?? String.Empty).Trim().TrimStart('/'));
	}

	public override void OnBeforeNameChange(ICustomObject obj, string oldName, string newName)
	{
		base.OnBeforeNameChange(obj, oldName, newName);

		var actionObj = (IRestServiceAction)obj;

		var urlPath = actionObj.URLPath;
		if (!String.IsNullOrEmpty(urlPath))
		{
			// A path still equal to the default "/" + old name follows the rename wholesale. Any
			// other path keeps its shape and only exact token matches are replaced.
			if (actionObj.URLPath == GetDefaultURLPath(oldName))
			{
				UpdateURLPathProperty(actionObj, newName);
			}
			else
			{
				// The character class is completed here as "[a-zA-Z0-9_]+". Only whole path
				// segments or placeholder names equal to the old name are renamed, with a
				// case-sensitive comparison. For example, renaming "Get" to "Fetch" turns
				// "/Get/{Get}" into "/Fetch/{Fetch}" but leaves "/GetAll" unchanged.
				var result = Regex.Replace(urlPath, AlphanumPattern + "_]+", m => (m.Value == oldName) ? newName : m.Value);
				if (urlPath != result)
				{
					URLPathProperty.SetValue(obj, result);
				}
			}
		}

		// The full URL is recomputed even when the path is unchanged or empty, so it always
		// reflects the current path.
		UpdateFullURLPathProperty(actionObj);
	}

	public override void Initialize(ICustomObject obj)
	{
		base.Initialize(obj);

		var actionObj = (IRestServiceAction)obj;

		// Initialize always overwrites the path with "/" + name, whatever value it held before.
		UpdateURLPathProperty(actionObj, actionObj.Name);
		UpdateFullURLPathProperty(actionObj);
	}

	private void InnerValidateURLPathProperty(ICustomActionFlow action, string urlpath, IValidationMessageCreator validationMessageCreator)
	{
		// Infer the correct regex to use based in canBeUsedInServiceStudio()
		var isValidURLPath = UriRegexAllowedURL;
		if (ModelFeatures.RestURLPathWithHyphens.CanBeUsedInServiceStudio(action.GetContext()))
		{
			isValidURLPath = UriRegexAllowedURLWithHyphen;
		}

		if (urlpath != null)
		{
			//Using a virtual path?
			if (!urlpath.Trim().StartsWith(@"/"))
			{
				validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
					StringUtils.F(UP_MustStartWith, URLPathProperty.DisplayName), InvalidUrlHelpUrl);
			}
			//Mismatching brackets?
			else if (!UriRegexMatchingBraces.IsMatch(urlpath))
			{
				validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
					StringUtils.F(UP_MisMatchingBracets, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
			}
			//Using chars that not supported in URLs?
			else if (!urlpath.Equals(isValidURLPath.Match(urlpath).Value))
			{
				validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
					StringUtils.F(UP_InvalidURLChars, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
			}
			//Using duplicated slashes ("//")?
			else if (urlpath.Contains(@"//"))
			{
				validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
					StringUtils.F(UP_DuplicateSlash, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
			}
			//Using consecutive parameters?
			else if (urlpath.Contains(@"}{"))
			{
				validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
					StringUtils.F(UP_ConsecutiveParam, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
			}
			else
			{
				ValidateURLPathClashes(action, validationMessageCreator);
				ValidateParamsURLPath(action, urlpath, validationMessageCreator);
			}
		}
	}

	private void ValidateURLPathClashes(ICustomActionFlow action, IValidationMessageCreator validationMessageCreator)
	{
		// Checking for clashes is same as below
		var actionHTTPMethod = HTTPMethodProperty.GetValue(action);
		var actionURLPath = GetURLPathPropertyForComparisation(action);
		// The count includes this action itself, so a clash means more than one match. Only
		// sibling methods with the same HTTP verb and the same normalized path are counted.
		if (((ICustomService)action.GetParent()).ActionFlows.Count(m => m.GetCustomObjectDescriptor() == RestServiceActionDescriptor.Instance &&
													   HTTPMethodProperty.GetValue(m) == actionHTTPMethod &&
													   actionURLPath == GetURLPathPropertyForComparisation(m)) > 1)
		{
			validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
				StringUtils.F(UP_DuplicateServiceName, URLPathProperty.GetValue(action), URLPathProperty.DisplayName), InvalidUrlHelpUrl);
		}
	}

	//Returns the URL Path of the method in a normalized form, so that paths of methods can be compared.
	private string GetURLPathPropertyForComparisation(ICustomActionFlow action)
	{
		// Get the URLPath and replaces {*} parts with %#%
		var urlpath = URLPathProperty.GetValue(action) ?? String.Empty;
		// Placeholder names are ignored, so "/Users/{id}/" and "/users/{Name}" both become
		// "/users/%#%" and clash.
		urlpath = UriRegexBracesContent.Replace(urlpath, "%#%");

		// Lower the comparison string and Remove bar at end
		return urlpath.ToLowerInvariant()
			.TrimEnd('/');

	}

	//Validates if params are valid
	private void ValidateParamsURLPath(ICustomActionFlow action, string urlPath, IValidationMessageCreator validationMessageCreator)
	{
		// Input names are keyed case-insensitively, so placeholders match inputs regardless of
		// case. ToDictionary throws if two inputs differ only by case.
		var actionInputs = action.InputParameters.ToDictionary(input => input.Name.ToLowerInvariant());
		var urlparams = new HashSet<string>();

		foreach (Match m in UriRegexBracesContent.Matches(urlPath))
		{
			var param = m.Groups["name"].Value;
			var comparedParam = param.ToLowerInvariant();

			// An empty "{}" is reported but not added to the seen set, so repeated empty braces
			// each produce an error and never a duplicate error.
			if (comparedParam.Length == 0)
			{
				validationMessageCreator.CreateErrorMessage(InvalidUrlPath, StringUtils.F(UP_EmptyBraces, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
			}
			else if (!urlparams.Contains(comparedParam))
			{
				if (!actionInputs.ContainsKey(comparedParam))
				{
					//Does urlparams contain bad named parameters - alphanum only
					if (!param.Equals(UriRegexAllowedParams.Match(param).Value))
					{
						validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
						StringUtils.F(UP_InvalidParamName, param, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
					}
					//Does urlparams contain a parameter that has not been defined as an input of the method?
					else
					{
						validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
							StringUtils.F(UP_MissingParameter, param, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
					}
				}
				//Does urlparams contain a declared input in the method thats not received in the URL?
				else
				{
					var actionInput = actionInputs[comparedParam];

					if (RestServiceActionInputDescriptor.ReceiveInProperty.GetValue(actionInput) != ReceiveIn.URL)
					{
						validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
						StringUtils.F(UP_WrongPlacement, param, action.Name, URLPathProperty.DisplayName), InvalidUrlHelpUrl);
					}
					else if (!((BridaNia.Model.IInputParameter)actionInput).IsMandatory)
					{
						validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
						StringUtils.F(UP_MandatoryParam, param, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
					}

				}

				// The name is recorded even after a placement or mandatory error, so a later
				// repeat is reported only as a duplicate.
				urlparams.Add(comparedParam);

			}
			//Urlparams contains duplicated parameters?
			else
			{
				validationMessageCreator.CreateErrorMessage(InvalidUrlPath,
						StringUtils.F(UP_DuplicateParam, param, URLPathProperty.DisplayName, action.Name), InvalidUrlHelpUrl);
			}
		}
	}

	internal static void ValidateHeaderName(string headerName, bool isInput, IValidationMessageCreator validationMessageCreator)
	{
		// A null or empty header name produces no error.
		if (string.IsNullOrEmpty(headerName))
		{
			return;
		}

		var matchCollection = UriRegexAllowedHeader.Matches(headerName);
		var restrictedChars = new List<char>();

		if (matchCollection.Count > 0)
		{
			foreach (var match in matchCollection)
			{
				foreach (var matchedChar in ((Match)match).Value.ToCharArray())
				{
					restrictedChars.Add(matchedChar);
				}
			}

			var charIs = restrictedChars.Count > 1 ? "s" : "";
			var areIs = restrictedChars.Count > 1 ? "are" : "is";
			var parameter = isInput ? RestServiceActionInputDescriptor.ReceiveAsProperty.DisplayName : RestServiceActionOutputDescriptor.SendAsProperty.DisplayName;
			var inputOutput = isInput ? "input" : "output";
			var sentReceived = isInput ? "sent" : "received";

			var charSequence = new StringBuilder();
			foreach (var restrictedChar in restrictedChars)
			{
				charSequence.Append(" " + restrictedChar);
			}

			validationMessageCreator.CreateErrorMessage(InvalidPropertyValue,
				StringUtils.F(UP_InvalidHeaderName, charIs, charSequence.Remove(0, 1).ToString(), areIs, parameter, inputOutput, sentReceived),
				InvalidPropertyValueHelpUrl);
		}
	}

	/// <summary>
	/// Gets the help URL for the object instance <paramref name="obj"/> to be shown in the properties grid. It
	/// may depend on the state of the object, e.g. on the value of one of its properties. For
	/// instance, a custom object type that implements diferent possible behavior may show a
	/// different URL according to the selected behavior. 
	/// </summary>
	/// <returns>The help URL for the object in its current state.</returns>
	public override string GetHelpUrl(ICustomObject obj)
	{
		return HELPID_REST_API_OR_METHOD;
	}

	/// <summary>
	/// Gets the help URL to be shown for the properties grid when one of the properties of
	/// the object instance <paramref name="obj"/> is selected. It may depend on the property name and on the state 
	/// of the object. For instance, a custom object type that implements diferent possible behavior may show a
	/// different URL according to the selected behavior. 
	/// </summary>
	/// <param name="propertyName">Name of the property.</param>
	public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
	{
		return HELPID_REST_API_METHOD_PROPERTY;
	}
}
