/*
 * Declares the model contract for a container widget. The read-only signature exposes Align, the
 * VisibleWasExpression and Animate flags, a style expression, child widgets and extended
 * properties. The editable interface makes those flags settable and adds a name, a Visible
 * expression, and factories for children, extended properties and events.
 */
using BridaNia.Model;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.NRWidgets
{

	/// <summary>
	/// Align is the plugin's own enumeration from the Enumerations namespace, not an expression.
	/// </summary>
	public interface IContainerSignature : BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature , BridaNia.Model.UI.IWidgetSignature , BridaNia.Model.IObjectSignature
	{
		Align Align
		{
    		get;
		}
		System.Boolean VisibleWasExpression
		{
    		get;
		}
		System.Boolean Animate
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
    public interface IContainer : IContainerSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget
	{
		new Align Align
		{
			 get;
		   	 set;
		}
		/// <summary>
		/// VisibleWasExpression is a separate Boolean from the Visible expression below; this
		/// interface exposes and sets them independently.
		/// </summary>
		new System.Boolean VisibleWasExpression
		{
		   	get;
            set;
		}
		new System.Boolean Animate
		{
			 get;
		   	 set;
		}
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
		new T CreateWidget<T>(System.String name = null, BridaNia.Model.IKey key = null) where T : BridaNia.Model.UI.Mobile.Widgets.IMobileWidget;
		new BridaNia.Model.IExpression Visible
		{
			get;
		}
		new void SetVisible(System.String text);
		new BridaNia.Model.IExtendedProperty CreateExtendedProperty();
		new BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> ExtendedProperties { get; }
		new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
		new BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }
	}
}
