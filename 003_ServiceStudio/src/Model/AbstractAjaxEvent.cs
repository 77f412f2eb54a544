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
        public abstract global::ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEventKind AbstractAjaxEventKind { get; }
			protected class AbstractAjaxEventScopeCache : AbstractBuiltinWebWidgetEventScopeCache {
				private AbstractAjaxEvent Owner => (AbstractAjaxEvent)owner;

				public AbstractAjaxEventScopeCache(AbstractAjaxEvent owner) : base(owner) { }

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

				public AbstractAjaxEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractAjaxEvent owner) : base(parent, context, owner) { }
			}
			/// <summary>
			/// Only the previous name of a broken destination is reported; when no previous value
			/// exists the sequence is empty.
			/// </summary>
			IEnumerable<string> IReferer.PreviousNamesUsedInReference {
				get {
					if (PreviousDestinationValue != null) {
						yield return PreviousDestinationValue.PreviousName;
					}
				}
			}
			
			/// <summary>
			/// The base referees come first and the destination comes last, and only when it is
			/// set.
			/// </summary>
			public IEnumerable<AbstractObject> Referees {
				get {
					foreach (var referee in base.Referees) {
						yield return referee;
					}
					if (_destination != null)
						yield return _destination.AsAbstractObject;
				}
			}
		}
	}
}
