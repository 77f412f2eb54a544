/*
 * Supplies the base scope cache and base scope entry for submit-widget OnClick events, layered on
 * the built-in web widget event versions. Each adds a private Owner property that casts the base's
 * owner to AbstractSubmitWidgetOnClickEvent.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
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
using ServiceStudio.Import;
using C5;
using ServiceStudio.PluginAPI.Commands;


namespace ServiceStudio.Model {
	public static partial class WebWidgetEvents {
	    public abstract partial class AbstractSubmitWidgetOnClickEvent : AbstractBuiltinWebWidgetEvent, IReferer {
	        protected class AbstractSubmitWidgetOnClickEventScopeCache : AbstractBuiltinWebWidgetEventScopeCache {
	            private AbstractSubmitWidgetOnClickEvent Owner => (AbstractSubmitWidgetOnClickEvent)owner;

	            public AbstractSubmitWidgetOnClickEventScopeCache(AbstractSubmitWidgetOnClickEvent owner) : base(owner) { }

	            /// <summary>
	            /// Keeps the inherited entries unchanged, so this cache lists exactly what the
	            /// built-in web widget event cache lists.
	            /// </summary>
	            protected override void AddEntries() {
	                base.AddEntries();
	            }
	        }

	        protected class AbstractSubmitWidgetOnClickEventScopeEntry : AbstractBuiltinWebWidgetEventScopeEntry {
	            /// <summary>
	            /// Casts OwnerObject. The typed constructor below hands this owner to the base, so
	            /// the cast matches entries built through it.
	            /// </summary>
	            private AbstractSubmitWidgetOnClickEvent Owner => (AbstractSubmitWidgetOnClickEvent)OwnerObject;

	            public AbstractSubmitWidgetOnClickEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSubmitWidgetOnClickEvent owner) : base(parent, context, owner) { }
	        }
        }
	}
}
