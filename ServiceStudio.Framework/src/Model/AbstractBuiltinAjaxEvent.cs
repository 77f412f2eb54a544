/*
 * Gives built-in Ajax events a base scope cache and a base scope entry. Each adds a private Owner
 * property that casts the owner held by its base class back to AbstractBuiltinAjaxEvent, so
 * event-specific members can be reached without repeating the cast.
 */
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using C5;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model {
	public static partial class WebWidgetEvents {
		public abstract partial class AbstractBuiltinAjaxEvent : AbstractAjaxEvent {

			protected class AbstractBuiltinAjaxEventScopeCache : AbstractAjaxEventScopeCache {
				private AbstractBuiltinAjaxEvent Owner => (AbstractBuiltinAjaxEvent)owner;

				public AbstractBuiltinAjaxEventScopeCache(AbstractBuiltinAjaxEvent owner) : base(owner) { }

				/// <summary>
				/// Adds nothing beyond the inherited entries. Subclasses that override it keep
				/// those entries by calling base.AddEntries first.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			/// <summary>
			/// Base class for OnChange and OnNotify Scope Entries
			/// </summary>
			protected class AbstractBuiltinAjaxEventScopeEntry : AbstractAjaxEventScopeEntry {
				/// <summary>
				/// The constructor only accepts an AbstractBuiltinAjaxEvent owner and passes it on
				/// to the base, so this cast matches entries built through it.
				/// </summary>
				private AbstractBuiltinAjaxEvent Owner => (AbstractBuiltinAjaxEvent)OwnerObject;

				public AbstractBuiltinAjaxEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractBuiltinAjaxEvent owner) : base(parent, context, owner) { }
			}
		}
	}
}
