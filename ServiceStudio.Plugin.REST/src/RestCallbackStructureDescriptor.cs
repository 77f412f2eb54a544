/*
 * Describes the structure that REST callbacks use for their input and output arguments; its parent
 * descriptor is RestClientDescriptor. Instances are read-only, can't be copied or pasted, and
 * declare no built-in properties. The static ValidateRestCallbackStructureUsage lets other
 * descriptors reject any typed object whose data type is one of these reserved structures.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Services;

namespace ServiceStudio.Plugin.REST;


[CustomServiceStudioObject(Description="Structure used in input and output arguments of REST API Callbacks.", HasAddCommand=false)]
[CustomObject("{44739A40-748D-4E8C-9ADF-3CD7A6D48441}")]
internal sealed class RestCallbackStructureDescriptor : CustomStructureDescriptor<RestCallbackStructureDescriptor, RestClientDescriptor>
{

	/// <summary>
	/// obj must implement both ICustomObjectWithType and IModelObjectWithName, or one of the casts
	/// below throws InvalidCastException.
	/// </summary>
	public static void ValidateRestCallbackStructureUsage(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
	{
		// The as cast gives null for types that are not custom structures, and those objects pass
		// without an error.
		ICustomStructure structure = ((ICustomObjectWithType)obj).Type as ICustomStructure;
		// Reference comparison with the singleton descriptor picks out only structures described
		// by this class.
		if(structure != null && structure.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance)
		{
			// Example: a variable named Req typed with callback structure Body gets the error
			// "Data Type of 'Req' can't be 'Body' because it is reserved for REST API Callbacks."
			validationMessageCreator.CreateErrorMessage("Invalid Data Type", string.Format("Data Type of '{0}' can't be '{1}' because it is reserved for REST API Callbacks.", ((IModelObjectWithName)obj).Name,((IModelObjectWithName)structure).Name), null);
		}
	}

	public override bool IsReadOnly(ICustomObject obj)
	{
		return true;
	}
	/// <summary>
	/// Copy and paste is turned off for every instance.
	/// </summary>
	public override bool AllowsCopyPaste()
	{
		return false;
	}

	public override string GetHelpUrl(ICustomObject obj)
	{
		return "30055";
	}

	protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
	{
		// An empty sequence, so the structure has no built-in properties of its own.
		yield break;
	}

	public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
	{

		// Updates that arrive before the object is initialized are ignored.
		if (!obj.IsInitialized)
		{
			return;
		}

		IRestCallbackStructure thisObj = (IRestCallbackStructure)obj;

		switch (property.Name)
		{
		}
	}

	public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
	{
		IRestCallbackStructure thisObj = (IRestCallbackStructure)obj;

		switch (property.Name)
		{
		}
	}

	private string GetHelpUrl(IRestCallbackStructure obj)
	{
		// The cast selects the public ICustomObject override; without it, this overload would call
		// itself.
		return GetHelpUrl((ICustomObject)obj);
	}

	private string GetHelpUrlForProperties(IRestCallbackStructure obj, string propertyName)
	{
		return base.GetHelpUrlForProperties(obj, propertyName);
	}

	public override Type ConcreteInterfaceType
	{
		get
		{
			return typeof(IRestCallbackStructure);
		}
	}

	public override Type ConcreteClassType
	{
		get
		{
			return typeof(RestCallbackStructure);
		}
	}

	public override string GetESpaceTab()
	{
		return RestCallbackStructure.Kind.Instance.ESpaceTreeTab;
	}
}
