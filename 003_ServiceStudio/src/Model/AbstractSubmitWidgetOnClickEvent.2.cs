using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Utils;
using ServiceStudio.Forms;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Compiler;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.UIGeneration.Flows;
using ServiceStudio.UIGeneration.WidgetsBuiltIn;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Serialization.PersistenceInformation;
using ServiceStudio.Model.PropertyDescriptors.V1;
using ServiceStudio.Model.Provenance;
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
using ServiceStudio.Model.Definitions;
using ServiceStudio.Model.Provenance.Actions;
using ServiceStudio.Model.Provenance.Flows.Actions;
using ServiceStudio.Utils._EnumExtensions;
using ServiceStudio.Import;
using ServiceStudio.Model.Resources.ModelResources;
using C5;
using ServiceStudio.PluginAPI.Commands;


namespace ServiceStudio.Model {
	public static partial class WebWidgetEvents {
	    public abstract partial class AbstractSubmitWidgetOnClickEvent : AbstractBuiltinWebWidgetEvent, IReferer {
	        /// <summary>
	        /// This is the scope cache base for submit-click events; it mirrors the ajax hierarchy
	        /// but derives directly from the web widget event cache.
	        /// </summary>
	        protected class AbstractSubmitWidgetOnClickEventScopeCache : AbstractBuiltinWebWidgetEventScopeCache {
	            private AbstractSubmitWidgetOnClickEvent Owner => (AbstractSubmitWidgetOnClickEvent)owner;

	            public AbstractSubmitWidgetOnClickEventScopeCache(AbstractSubmitWidgetOnClickEvent owner) : base(owner) { }

	            /// <summary>
	            /// Subclasses must call this so that the base widget-event entries are still added.
	            /// </summary>
	            protected override void AddEntries() {
	                base.AddEntries();
	            }
	        }

	        /// <summary>
	        /// The entry takes an AbstractSubmitWidgetOnClickEvent owner, which keeps the Owner
	        /// cast valid.
	        /// </summary>
	        protected class AbstractSubmitWidgetOnClickEventScopeEntry : AbstractBuiltinWebWidgetEventScopeEntry {
	            private AbstractSubmitWidgetOnClickEvent Owner => (AbstractSubmitWidgetOnClickEvent)OwnerObject;

	            public AbstractSubmitWidgetOnClickEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSubmitWidgetOnClickEvent owner) : base(parent, context, owner) { }
	        }
        }
	}
}
