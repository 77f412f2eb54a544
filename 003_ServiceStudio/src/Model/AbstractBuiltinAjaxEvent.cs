using ServiceStudio.DataModels;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Utils;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Documentation.References;
using ServiceStudio.Model.Provenance.Actions;
using BridaNia.Model.UI.Web.WebBlocks;
using BridaNia.Metamodel.ServiceStudio.Model.Resources.ModelResources;
using ServiceStudio.UIGeneration.Flows;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Serialization.PersistenceInformation;
using ServiceStudio.Model.PropertyDescriptors.V1;
using ServiceStudio.PluginAPI.CodeGeneration._AbstractLanguage;
using ServiceStudio.PluginAPI.Compiler.Lifetime;
using ServiceStudio.Properties;
using ServiceStudio.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Serialization.PersistenceInformation.Normalized;
using ServiceStudio.Services.Indexer;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.MetaModel.ValidationRules;
using ServiceStudio.Undo;
using ServiceStudio.Model.Definitions;
using ServiceStudio.Model.Provenance.Flows.Actions;
using ServiceStudio.Model.Resources.ModelResources;
using ServiceStudio.Utils._EnumExtensions;
using ServiceStudio.Import;
using C5;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model {
	public static partial class WebWidgetEvents {
		/// <summary>
		/// This is the shared base for built-in ajax events such as OnChange and OnNotify; nested
		/// scope types form the matching base layer.
		/// </summary>
		public abstract class AbstractBuiltinAjaxEvent : AbstractAjaxEvent {

			protected class AbstractBuiltinAjaxEventScopeCache : AbstractAjaxEventScopeCache {
				private AbstractBuiltinAjaxEvent Owner => (AbstractBuiltinAjaxEvent)owner;

				public AbstractBuiltinAjaxEventScopeCache(AbstractBuiltinAjaxEvent owner) : base(owner) { }

				/// <summary>
				/// This pass-through keeps the override chain intact so subclasses can rely on
				/// base.AddEntries reaching every ancestor.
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
				/// The typed owner view matches the constructor parameter, so the cast cannot fail
				/// for entries built here.
				/// </summary>
				private AbstractBuiltinAjaxEvent Owner => (AbstractBuiltinAjaxEvent)OwnerObject;

				public AbstractBuiltinAjaxEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractBuiltinAjaxEvent owner) : base(parent, context, owner) { }
			}
		}
	}
}
