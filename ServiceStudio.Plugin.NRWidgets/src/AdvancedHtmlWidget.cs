/*
 * Declares the model contract for a widget with a tag and content. It has two parts: a read-only
 * signature exposing Tag, Content and ExtendedProperties, and an editable interface that adds a
 * settable tag, a name, and factory methods for content, extended properties and events.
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

	/// <summary>
	/// Read-only view: Tag, Content and ExtendedProperties can be queried here but not changed.
	/// </summary>
	public interface IAdvancedHtmlSignature : BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature , BridaNia.Model.UI.IWidgetSignature , BridaNia.Model.IObjectSignature
	{
		System.String Tag
		{
    		get;
		}
		BridaNia.Model.UI.Mobile.IContentSignature Content
		{
    		get;
		}
		System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> ExtendedProperties
		{
    		get;
		}
	}
    /// <summary>
    /// Members marked new re-declare signature members so that editable model types (IContent,
    /// ISequence) replace the read-only ones seen through the signature.
    /// </summary>
    public interface IAdvancedHtml : IAdvancedHtmlSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget
	{
		new System.String Tag
		{
    		get;
    		set;
		}
		System.String Name
		{
		   	get;
            set;
		}
		new BridaNia.Model.UI.Mobile.IContent Content
		{
    		get;
		}
		new void CreateContent();
		new BridaNia.Model.IExtendedProperty CreateExtendedProperty();
		new BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> ExtendedProperties { get; }
		new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
		new BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }
	}
}
