/*
 * Declares the abstract base for AJAX widget events, which also implements IReferer, along with a
 * scope cache and a scope entry nested inside it and typed to that owner. Neither nested class
 * adds behaviour of its own, so scope lookups fall through to the built-in web widget event layer.
 */
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using C5;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
	public static partial class WebWidgetEvents
	{
		public abstract partial class AbstractAjaxEvent : AbstractBuiltinWebWidgetEvent, IReferer {
        /// <summary>
        /// Each concrete event reports its kind through this property.
        /// </summary>
        public abstract global::ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEventKind AbstractAjaxEventKind { get; }
			protected class AbstractAjaxEventScopeCache : AbstractBuiltinWebWidgetEventScopeCache {
				private AbstractAjaxEvent Owner => (AbstractAjaxEvent)owner;

				public AbstractAjaxEventScopeCache(AbstractAjaxEvent owner) : base(owner) { }

				/// <summary>
				/// Calling base keeps the entries registered by every ancestor cache; this layer
				/// adds none of its own.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			/// <summary>
			/// Base class for OnChange and OnNotify Scope Entries
			/// </summary>
			protected class AbstractAjaxEventScopeEntry : AbstractBuiltinWebWidgetEventScopeEntry {
				/// <summary>
				/// The cast is valid because the constructor only accepts an AbstractAjaxEvent
				/// owner.
				/// </summary>
				private AbstractAjaxEvent Owner => (AbstractAjaxEvent)OwnerObject;

				/// <summary>
				/// All three arguments pass through to the base entry unchanged.
				/// </summary>
				public AbstractAjaxEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractAjaxEvent owner) : base(parent, context, owner) { }
			}
		}
	}
}
