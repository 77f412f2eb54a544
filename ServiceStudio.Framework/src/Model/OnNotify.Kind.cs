/*
 * Defines how the model describes the OnNotify widget event. It supplies the event's tag, display
 * and doc names, its signature index and software unit class. It builds an OnNotify instance from
 * a key whether the object is loaded or created during a merge. It admits the event under exactly
 * one parent kind.
 */
using System.Runtime.CompilerServices;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;

using System.ComponentModel;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Properties;
namespace ServiceStudio.Model
{
	public static partial class WebWidgetEvents
	{
		
		public sealed partial class OnNotify : WebWidgetEvents.AbstractBuiltinAjaxEvent, IOnNotify
		{
			public sealed partial class Kind : WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnNotify.Kind>
			{
				public override string TagName {
					get {
						return "WebWidgetEvents.OnNotify";
					}
				}
				
				
				public override string DisplayName {
					get {
						return "On Notify";
					}
				}
				
				
				public override bool ExcludeFromAutoDoc {
					get {
						return true;
					}
				}
				
				
				/// <summary>
				/// Loading and merging both yield an OnNotify, so the two creation paths never
				/// produce different types.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new WebWidgetEvents.OnNotify(key);
				}
				
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new WebWidgetEvents.OnNotify(key);
				}
				
				
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					// After the base check, a reference comparison admits only the
					// WebBlockInstance kind instance. Any other parent kind, including subclasses,
					// is rejected.
					return (base.BaseIsAllowedInKind(parentKind) && (parentKind == WebWidgets.AbstractWebBlockInstanceKind<WebWidgets.WebBlockInstance.Kind>.Instance));
				}
				
				
				public override LocalKeyValue SignatureElementIndex {
					get {
						return ((LocalKeyValue)(119));
					}
				}
				
				
				public override string DocName {
					get {
						return "OnNotify";
					}
				}
				
				
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get {
						return ((SoftwareUnitClass)(458));
					}
				}
			}
		}
	}
}
