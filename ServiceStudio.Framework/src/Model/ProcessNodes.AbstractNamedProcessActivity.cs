/*
 * Adds the scope lookups shared by named process activities. The cache registers an ActivityId
 * entry on top of the inherited entries. The scope entry files itself under the Locals folder of
 * the scope tree and appends runtime properties after the inherited children. Both nested classes
 * reach their activity through a typed Owner cast, and subclasses call these overrides through
 * base so that the entries build up level by level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Scope;


namespace ServiceStudio.Model {
	public static partial class ProcessNodes {
		#pragma warning disable 1591
		public abstract partial class AbstractNamedProcessActivity : AbstractProcessActivity, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription {
			protected partial class AbstractNamedProcessActivityScopeCache : AbstractProcessActivityScopeCache {
				/// <summary>
				/// The cast holds for caches built through this class's constructor, which accepts
				/// only an AbstractNamedProcessActivity.
				/// </summary>
				private AbstractNamedProcessActivity Owner {
					get { return (AbstractNamedProcessActivity)this.owner; }
				}
				#region Constructors

				public AbstractNamedProcessActivityScopeCache(AbstractNamedProcessActivity owner)
					: base(owner) {

				}

				#endregion

				/// <summary>
				/// Calls base first, so the inherited entries are registered before ActivityId.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
					// The entry is found by plain name lookup, not as a function, and is built by
					// a factory that receives the lookup's parent and context. The last argument
					// passes on the owning eSpace's setting for duplicate scope entries.
					Add("ActivityId", ScopeLookupKind.NotFunction, new Func<ScopeEntry, AbstractObject, ScopeEntry>((parent, context) => {
						// The type is handed over as a delegate, so GetActivityIdType is not
						// called here; the delegate keeps the lookup context for when the type is
						// needed.
						return new RuntimeProperty(null, context, "ActivityId", true, () => Owner.GetActivityIdType(context));
					}), Owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);
				}
			}
			protected partial class AbstractNamedProcessActivityScopeEntry : AbstractProcessActivityScopeEntry {
				private AbstractNamedProcessActivity Owner {
					get { return (AbstractNamedProcessActivity)this.OwnerObject; }
				}
				#region Constructors

				public AbstractNamedProcessActivityScopeEntry(ScopeEntry parent, AbstractObject context, AbstractNamedProcessActivity owner)
					: base(parent, context, owner) {
				}
				#endregion
				public override string ScopeTreeFolder {
					get { return "Locals"; }
				}
				/// <summary>
				/// Activity's entry calls this through base and then adds ClosedInstant. Its
				/// children are therefore the inherited children, then these runtime properties,
				/// then ClosedInstant.
				/// </summary>
				protected override IEnumerable<ScopeEntry> GetChildren() {
					return base.GetChildren().Concat(GetRuntimeProperties());
				}
			}
		}
		#pragma warning restore 1591
	}
}
