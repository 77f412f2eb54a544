/*
 * Provides the scope cache and scope entry types for process activities, sitting between the
 * generic node versions and the named-activity ones. Neither adds an entry or child of its own.
 * The cache override only forwards to the node cache, and the entry only forwards its constructor.
 * Subclasses that call base.AddEntries() or the base constructor get the node behaviour plus only
 * their own additions.
 */
using ServiceStudio.Scope;


namespace ServiceStudio.Model {
	public static partial class ProcessNodes {
		#pragma warning disable 1591
		public abstract partial class AbstractProcessActivity : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking {
			protected class AbstractProcessActivityScopeCache : AbstractNodeScopeCache {
				/// <summary>
				/// The cast holds for caches built through the constructor, which accepts only an
				/// AbstractProcessActivity.
				/// </summary>
				private AbstractProcessActivity Owner {
					get { return (AbstractProcessActivity)this.owner; }
				}
				#region Constructors

				public AbstractProcessActivityScopeCache(AbstractProcessActivity owner)
					: base(owner) {

				}

				#endregion

				/// <summary>
				/// Kept as a pass-through so that derived caches calling base.AddEntries() still
				/// reach the node-level entries.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}
			/// <summary>
			/// Protected, so only activity node classes can derive their scope entries from it.
			/// </summary>
			protected class AbstractProcessActivityScopeEntry : AbstractNodeScopeEntry {
				private AbstractProcessActivity Owner {
					get { return (AbstractProcessActivity)this.OwnerObject; }
				}
				#region Constructors

				public AbstractProcessActivityScopeEntry(ScopeEntry parent, AbstractObject context, AbstractProcessActivity owner)
					: base(parent, context, owner) {
				}
				#endregion
			}
		}
		#pragma warning restore 1591
	}
}
