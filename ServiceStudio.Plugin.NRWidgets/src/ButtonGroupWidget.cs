/*
 * Declares the model contract for a button group bound to a variable. The read-only signature
 * exposes variable, mandatory, enabled and style expressions, child widgets and extended
 * properties. The editable interface adds setters, a name, an OnChange built-in event, and
 * factories for children, extended properties and events.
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

	public interface IButtonGroupSignature : BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature , BridaNia.Model.UI.IWidgetSignature , BridaNia.Model.IObjectSignature
	{
		BridaNia.Model.IExpression Variable
		{
    		get;
		}
		BridaNia.Model.IExpression Mandatory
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
		System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> Widgets
		{
    		get;
		}
		System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> ExtendedProperties
		{
    		get;
		}
	}
    /// <summary>
    /// Mandatory and Enabled each accept a raw expression string or a Boolean; Variable and Style
    /// take only strings.
    /// </summary>
    public interface IButtonGroup : IButtonGroupSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget
	{
		BridaNia.Model.IExpression Variable
		{
			get;
		}
		new void SetVariable(System.String value);
		BridaNia.Model.IExpression Mandatory
		{
			get;
		}
		new void SetMandatory(System.String value);
		new void SetMandatory(System.Boolean value);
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
		new System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> Widgets
		{
			get;
		}
		/// <summary>
		/// OnChange is a built-in event exposed read-only, separate from the Events sequence that
		/// CreateEvent fills.
		/// </summary>
		new BridaNia.Model.UI.Mobile.Events.IBuiltinEvent OnChange
		{ 
			get;
		}
		/// <summary>
		/// Creates a child widget of type T, constrained to mobile widgets; name and key default to
		/// null.
		/// </summary>
		new T CreateWidget<T>(System.String name = null, BridaNia.Model.IKey key = null) where T : BridaNia.Model.UI.Mobile.Widgets.IMobileWidget;
		new BridaNia.Model.IExtendedProperty CreateExtendedProperty();
		new BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> ExtendedProperties { get; }
		new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
		new BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }
	}
}
