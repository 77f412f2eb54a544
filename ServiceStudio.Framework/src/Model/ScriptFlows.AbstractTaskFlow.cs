/*
 * Adds a task flow layer between script action flows and concrete tasks and closes the kind chain
 * the same way: subclasses give AbstractTaskFlowKind, which the sealed
 * AbstractScriptActionFlowKind returns. It also raises the child collection view generation when
 * the graph changes.
 */
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
	public static partial class ScriptFlows {

		[UsedImplicitly]
		public abstract partial class AbstractTaskFlow : AbstractScriptActionFlow {

			public abstract AbstractTaskFlowKind AbstractTaskFlowKind { get; }

			public sealed override AbstractScriptActionFlowKind AbstractScriptActionFlowKind { get { return AbstractTaskFlowKind; } }

			protected AbstractTaskFlow(AbstractObject parent) : base(parent) {
				EnterWriteLock();
				try {
					
				}
				finally {
					ExitWriteLock();
				}
			}

			protected AbstractTaskFlow(ObjectKey key) : base(key) {
				
			}

			protected internal AbstractTaskFlow(AbstractObject parent, ObjectKey key) : base(parent, key) {
				EnterWriteLock();
				try {
					
				}
				finally {
					ExitWriteLock();
				}
			}

			protected AbstractTaskFlow(IUndoDeserializer reader) : base(reader) {
				
			}
			
			/// <summary>
			/// A zombie flow still runs the base graph handling but does not increase the child
			/// collection view generation; only live flows bump it.
			/// </summary>
			internal override void OnGraphChanged() {
				base.OnGraphChanged();
				if (!IsZombie) {
					IncreaseChildCollectionsViewGeneration();
				}
			}
		}
	}
}
