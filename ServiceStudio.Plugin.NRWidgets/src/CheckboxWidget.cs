/*
 * Declares the model contract for a checkbox bound to a variable. The read-only signature exposes
 * variable, enabled and style expressions and extended properties. The editable interface adds
 * setters, a name, an OnChange built-in event, and factories for extended properties and events.
 */
using BridaNia.Model;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.NRWidgets
{

	public interface ICheckboxSignature : BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature , BridaNia.Model.UI.IWidgetSignature , BridaNia.Model.IObjectSignature
	{
		BridaNia.Model.IExpression Variable
		{
    		get;
		}
		BridaNia.Model.IExpression Enabled
		{
    		get;
		}
		BridaNia.Model.IExpression Style
		{
    		get;
		}
		System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> ExtendedProperties
		{
    		get;
		}
	}
    /// <summary>
    /// Unlike the button and container interfaces here, this one has no child widgets and no
    /// CreateWidget method. Enabled accepts either an expression string or a Boolean.
    /// </summary>
    public interface ICheckbox : ICheckboxSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget
	{
		BridaNia.Model.IExpression Variable
		{
			get;
		}
		new void SetVariable(System.String value);
		BridaNia.Model.IExpression Enabled
		{
			get;
		}
		new void SetEnabled(System.String value);
		new void SetEnabled(System.Boolean value);
		BridaNia.Model.IExpression Style
		{
			get;
		}
		new void SetStyle(System.String value);
		System.String Name
		{
		   	get;
            set;
		}
		new BridaNia.Model.UI.Mobile.Events.IBuiltinEvent OnChange
		{ 
			get;
		}
		new BridaNia.Model.IExtendedProperty CreateExtendedProperty();
		new BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> ExtendedProperties { get; }
		new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
		new BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }
	}
}
