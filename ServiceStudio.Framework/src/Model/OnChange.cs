/*
 * Declares the OnChange built-in Ajax event, which can be created under a top-level widget with a
 * parent edit record and validation, or under a radio button. It reuses the shared built-in Ajax
 * scope types and hands them out through AsScopeEntry and CreateTopLevelScopeEntriesCache.
 */
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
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

		/// <summary>
        /// OnChange buit-in event
        /// </summary>
	    public sealed partial class OnChange : AbstractBuiltinAjaxEvent, BridaNia.Model.UI.Web.Events.IBuiltinEvent, BridaNia.Model.UI.Web.Events.IOnChange {
	        /// <summary>
	        /// OnChange Scope Entry
	        /// </summary>
	        private sealed partial class OnChangeScopeEntry : AbstractBuiltinAjaxEventScopeEntry {
	        }

	        private sealed partial class OnChangeScopeCache : AbstractBuiltinAjaxEventScopeCache {
	        }

		    /// <summary>
		    /// Both typed constructors cast the parent to IParent&lt;OnChange&gt; and forward to
		    /// the API constructor. The cast fails at runtime if the widget type does not implement
		    /// that interface.
		    /// </summary>
		    public OnChange(WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation parent) : this((IParent<OnChange>)parent) { }

			public OnChange(WebWidgets.RadioButton parent) : this((IParent<OnChange>)parent) { }
			[ModelAPIConstructor]
			public OnChange(IParent<OnChange> parent) : base(parent.AsAbstractObject) {
				// OnAfterInit runs while the write lock is held, and the finally block releases
				// the lock even when OnAfterInit throws.
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			private OnChange(ObjectKey key) : base(key) { }

			/// See <see cref="ISSDeserializable"/>	
			public OnChange(IUndoDeserializer reader) : base(reader) { }

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				// Builds a fresh entry on every call rather than reusing one.
				return new OnChangeScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
	            return new OnChangeScopeCache(this);
	        }
		}
	}
}
