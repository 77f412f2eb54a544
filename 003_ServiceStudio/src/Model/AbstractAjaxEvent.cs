using System.Collections.Generic;
using ServiceStudio.Diagnostics;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Utils;
using ServiceStudio.Forms;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Compiler;
using ServiceStudio.Undo;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.UIGeneration.Flows;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Serialization.PersistenceInformation;
using ServiceStudio.Model.PropertyDescriptors.V1;
using ServiceStudio.PluginAPI.CodeGeneration._AbstractLanguage;
using ServiceStudio.PluginAPI.Compiler.Lifetime;
using ServiceStudio.Properties;
using ServiceStudio.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Serialization.PersistenceInformation.Normalized;
using ServiceStudio.Services.Indexer;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.MetaModel.ValidationRules;
using ServiceStudio.Model.Definitions;
using ServiceStudio.Model.Provenance.Actions;
using ServiceStudio.Model.Provenance.Flows.Actions;
using ServiceStudio.Utils._EnumExtensions;
using ServiceStudio.Import;
using C5;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.Resources.ModelResources;

namespace ServiceStudio.Model
{
	public static partial class WebWidgetEvents
	{
		public abstract partial class AbstractAjaxEvent : AbstractBuiltinWebWidgetEvent, IReferer {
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
