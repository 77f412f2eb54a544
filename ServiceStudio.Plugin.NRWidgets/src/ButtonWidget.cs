/*
 * Declares the model contract for a button widget. The read-only signature exposes confirmation
 * message, enabled and style expressions, an IsDefault flag, child widgets and extended
 * properties. The editable interface adds setters, a name, a visibility expression, an OnClick
 * built-in event, and factories for children, extended properties and events.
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

	public interface IButtonSignature : BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature , BridaNia.Model.UI.IWidgetSignature , BridaNia.Model.IObjectSignature
	{
		BridaNia.Model.IExpression ConfirmationMessage
		{
    		get;
		}
		BridaNia.Model.IExpression Enabled
		{
    		get;
		}
		/// <summary>
		/// IsDefault is a plain Boolean rather than an expression, so it holds a fixed value
		/// instead of a formula.
		/// </summary>
		System.Boolean IsDefault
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
    public interface IButton : IButtonSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget
	{
		BridaNia.Model.IExpression ConfirmationMessage
		{
			get;
		}
		new void SetConfirmationMessage(System.String value);
		BridaNia.Model.IExpression Enabled
		{
			get;
		}
		new void SetEnabled(System.String value);
		new void SetEnabled(System.Boolean value);
		/// <summary>
		/// Unlike the expression members, IsDefault gets a direct setter instead of a SetX method.
		/// </summary>
		System.Boolean IsDefault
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
		new BridaNia.Model.UI.Mobile.Events.IBuiltinEvent OnClick
		{ 
			get;
		}
		new T CreateWidget<T>(System.String name = null, BridaNia.Model.IKey key = null) where T : BridaNia.Model.UI.Mobile.Widgets.IMobileWidget;
		/// <summary>
		/// Visible is exposed here as an expression settable from text, although the signature
		/// declares no visibility member.
		/// </summary>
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
