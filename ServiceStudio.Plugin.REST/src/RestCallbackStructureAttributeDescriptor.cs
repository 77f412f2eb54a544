/*
 * Describes an attribute of the structures used in REST callback arguments. It names the backing
 * interface and class, the tree tab and a fixed help identifier. Every instance is read-only, and
 * it declares no built-in properties of its own. Because of that, OnPropertyUpdate and
 * ValidateProperty do no more than check initialization and cast the object.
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

[CustomServiceStudioObject(DisplayName="Attribute", Description="Attribute belonging to a structure used in input and output arguments of REST API Callbacks.", HasAddCommand=false)]
[CustomObject("{39B35589-91EE-4046-B2F4-890269B0B53C}")]
internal sealed class RestCallbackStructureAttributeDescriptor : CustomStructureAttributeDescriptor<RestCallbackStructureAttributeDescriptor, RestCallbackStructureDescriptor>
{

	/// <summary>
	/// The result is the same for every object passed in.
	/// </summary>
	public override bool IsReadOnly(ICustomObject obj)
	{
		return true;
	}
	
	public override string GetHelpUrl(ICustomObject obj)
	{
		return "30056";
	}

	protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
	{
		// An empty sequence, so the attribute adds no built-in properties.
		yield break;
	}

	public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
	{

		// Updates made before the object is initialized are ignored.
		if (!obj.IsInitialized)
		{
			return;
		}

		// The cast throws InvalidCastException if obj is not an IRestCallbackStructureAttribute.
		IRestCallbackStructureAttribute thisObj = (IRestCallbackStructureAttribute)obj;

		switch (property.Name)
		{
		}
	}

	public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
	{
		IRestCallbackStructureAttribute thisObj = (IRestCallbackStructureAttribute)obj;

		switch (property.Name)
		{
		}
	}

	private string GetHelpUrl(IRestCallbackStructureAttribute obj)
	{
		// The cast makes the call bind to the public ICustomObject override rather than to this
		// overload, which would recurse.
		return GetHelpUrl((ICustomObject)obj);
	}

	private string GetHelpUrlForProperties(IRestCallbackStructureAttribute obj, string propertyName)
	{
		return base.GetHelpUrlForProperties(obj, propertyName);
	}

	public override Type ConcreteInterfaceType
	{
		get
		{
			return typeof(IRestCallbackStructureAttribute);
		}
	}

	public override Type ConcreteClassType
	{
		get
		{
			return typeof(RestCallbackStructureAttribute);
		}
	}

	public override string GetESpaceTab()
	{
		// The tab comes from the shared Kind instance of the concrete class, not from the object.
		return RestCallbackStructureAttribute.Kind.Instance.ESpaceTreeTab;
	}
}
