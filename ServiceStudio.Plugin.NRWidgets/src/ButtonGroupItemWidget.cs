/*
 * Declares the model contract for one button group item. The read-only signature exposes value,
 * enabled and style expressions, child widgets and extended properties. The editable interface
 * adds a name, setters and factories. Expressions are set either from text or from typed values,
 * through paired SetX overloads.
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

	public interface IButtonGroupItemSignature : BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature , BridaNia.Model.UI.IWidgetSignature , BridaNia.Model.IObjectSignature
	{
		BridaNia.Model.IExpression Value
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
    /// Editable view; members marked new hide same-named members of the inherited mobile widget or
    /// signature interfaces and return editable types such as IMobileWidget and ISequence.
    /// </summary>
    public interface IButtonGroupItem : IButtonGroupItemSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget
	{
		System.String Name
		{
		   	get;
            set;
		}
		BridaNia.Model.IExpression Value
		{
			get;
		}
		/// <summary>
		/// Value has two setters: this string overload, and the object overload below, which is
		/// marked new.
		/// </summary>
		void SetValue(System.String value);
		new void SetValue(System.Object value);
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
		new System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> Widgets
		{
			get;
		}
		/// <summary>
		/// Creates a child widget of type T, which must be a mobile widget; name and key are
		/// optional and default to null.
		/// </summary>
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
