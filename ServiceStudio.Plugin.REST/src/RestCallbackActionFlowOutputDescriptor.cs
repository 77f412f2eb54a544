/*
 * Describes the output parameter of a REST callback action flow, in the same way the input
 * descriptor does. It names the backing interface and class, the tree tab and a fixed help
 * identifier, and it declares one built-in property, DefaultValue. Every instance is read-only.
 * IsAllowedIn admits the parameter only into an OnBeforeRequest or OnAfterResponse flow that has
 * no outputs yet, so such a flow holds at most one output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Services;

namespace ServiceStudio.Plugin.REST;

[CustomServiceStudioObject(DisplayName="Output Parameter", Description="Output parameter of a consumed REST API Callback action.", HasAddCommand=false)]
[CustomObject("{EAAD1784-0B26-432B-BE7E-F4099D8FE0D4}")]
internal sealed class RestCallbackActionFlowOutputDescriptor : CustomActionOutputDescriptor<RestCallbackActionFlowOutputDescriptor, RestCallbackActionFlowDescriptor>
{

	/// <summary>
	/// The result is the same for every object passed in.
	/// </summary>
	public override bool IsReadOnly(ICustomObject obj)
	{
		return true;
	}

	public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties)
	{

		// When target properties can't be read, the callback type and output count can't be
		// checked, so placement is allowed.
		if (!canReadTargetProperties)
		{
			return true;
		}

		if (target is ICustomActionFlow customActionFlow)
		{
			CallbackType callbackType = RestCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(customActionFlow);
			if (callbackType == CallbackType.OnBeforeRequest || callbackType == CallbackType.OnAfterResponse)
			{
				// Example: an OnBeforeRequest flow with no outputs gives a count of 0 and accepts
				// the output. A second output would see 1 and be refused.
				return customActionFlow.OutputParameters.Count() == 0;
			}
		}
		// Targets that are not custom action flows, and flows with other callback types, are
		// rejected.
		return false;
	}

	public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "", true);

	public override string GetHelpUrl(ICustomObject obj)
	{
		return "30054";
	}

	protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
	{
		yield return DefaultValueProperty;
	}

	public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
	{

		// Updates made before the object is initialized are ignored.
		if (!obj.IsInitialized)
		{
			return;
		}

		// The cast throws InvalidCastException if obj is not an IRestCallbackActionFlowOutput.
		IRestCallbackActionFlowOutput thisObj = (IRestCallbackActionFlowOutput)obj;

		switch (property.Name)
		{
			case "DefaultValue":
			{
				break;
			}
		}
	}

	public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
	{
		IRestCallbackActionFlowOutput thisObj = (IRestCallbackActionFlowOutput)obj;

		switch (property.Name)
		{
			case "DefaultValue":
			{
				break;
			}
		}
	}

	private string GetHelpUrl(IRestCallbackActionFlowOutput obj)
	{
		// Casting to ICustomObject selects the public override; without the cast, this overload
		// would call itself.
		return GetHelpUrl((ICustomObject)obj);
	}

	private string GetHelpUrlForProperties(IRestCallbackActionFlowOutput obj, string propertyName)
	{
		return base.GetHelpUrlForProperties(obj, propertyName);
	}

	public override Type ConcreteInterfaceType
	{
		get
		{
			return typeof(IRestCallbackActionFlowOutput);
		}
	}

	public override Type ConcreteClassType
	{
		get
		{
			return typeof(RestCallbackActionFlowOutput);
		}
	}

	public override string GetESpaceTab()
	{
		return RestCallbackActionFlowOutput.Kind.Instance.ESpaceTreeTab;
	}
}
