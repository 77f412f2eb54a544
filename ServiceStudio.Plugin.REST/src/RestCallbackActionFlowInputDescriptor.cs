/*
 * Describes the input parameter of a REST callback action flow. It tells the model which interface
 * and class back the parameter, which tree tab shows it and which help identifier it uses. It
 * declares two built-in properties, and every instance is read-only. IsAllowedIn lets the
 * parameter into a flow only when the callback type is OnBeforeRequest or OnAfterResponse and the
 * flow has no input yet, so such a flow can hold at most one.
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

[CustomServiceStudioObject(DisplayName="Input Parameter", Description="Input parameter of a consumed REST API Callback action.", HasAddCommand=false)]
[CustomObject("{26A5CB87-7A79-46E9-A95C-DED8677CB9AC}")]
internal sealed class RestCallbackActionFlowInputDescriptor : CustomActionInputDescriptor<RestCallbackActionFlowInputDescriptor, RestCallbackActionFlowDescriptor>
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

		// When target properties can't be read, neither the callback type nor the parameter count
		// can be checked, so placement is allowed.
		if (!canReadTargetProperties)
		{
			return true;
		}

		if (target is ICustomActionFlow customActionFlow)
		{
			CallbackType callbackType = RestCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(customActionFlow);
			if (callbackType == CallbackType.OnBeforeRequest || callbackType == CallbackType.OnAfterResponse)
			{
				// Example: an OnAfterResponse flow that already has one input gives a count of 1,
				// so this returns false.
				return customActionFlow.InputParameters.Count() == 0;
			}
		}
		// A target that isn't a custom action flow is rejected, and so is a flow with any other
		// callback type.
		return false;
	}

	private string GetHelpUrl(IRestCallbackActionFlowInput obj)
	{
		// The cast sends the call to the public ICustomObject override. Without it, the call would
		// bind to this overload and recurse without end.
		return GetHelpUrl((ICustomObject)obj);
	}

	private string GetHelpUrlForProperties(IRestCallbackActionFlowInput obj, string propertyName)
	{
		return base.GetHelpUrlForProperties(obj, propertyName);
	}

	public override Type ConcreteInterfaceType
	{
		get
		{
			return typeof(IRestCallbackActionFlowInput);
		}
	}

	public override Type ConcreteClassType
	{
		get
		{
			return typeof(RestCallbackActionFlowInput);
		}
	}

	public override string GetESpaceTab()
	{
		return RestCallbackActionFlowInput.Kind.Instance.ESpaceTreeTab;
	}

	public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true);

	public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "", true);

	public override string GetHelpUrl(ICustomObject obj)
	{
		return "30053";
	}

	/// <summary>
	/// Yields IsMandatory and then DefaultValue, the two fields declared above.
	/// </summary>
	protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
	{
		yield return IsMandatoryProperty;
		yield return DefaultValueProperty;
	}

	public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
	{

		// Updates that arrive before the object is initialized are ignored.
		if (!obj.IsInitialized)
		{
			return;
		}

		// The cast throws InvalidCastException if obj does not implement
		// IRestCallbackActionFlowInput.
		IRestCallbackActionFlowInput thisObj = (IRestCallbackActionFlowInput)obj;

		switch (property.Name)
		{
			case "IsMandatory":
			{
				break;
			}
			case "DefaultValue":
			{
				break;
			}
		}
	}

	public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
	{
		// Unlike OnPropertyUpdate, this cast runs without first checking whether the object is
		// initialized.
		IRestCallbackActionFlowInput thisObj = (IRestCallbackActionFlowInput)obj;

		switch (property.Name)
		{
			case "IsMandatory":
			{
				break;
			}
			case "DefaultValue":
			{
				break;
			}
		}
	}
}
