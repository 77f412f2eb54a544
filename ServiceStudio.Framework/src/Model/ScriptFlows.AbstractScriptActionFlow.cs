/*
 * Defines the abstract base for script action flows: a scoped flow that reports itself as a meta
 * object and presents an IAction view with no parameters and no local variables. The kind chain is
 * closed at this level, so subclasses supply AbstractScriptActionFlowKind and the sealed
 * AbstractFlowWithScopeKind just returns it. Constructors pass the parent, key or undo reader on
 * to the base.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
	public static partial class ScriptFlows {
		
		[UsedImplicitly]
		public abstract partial class AbstractScriptActionFlow : AbstractFlowWithScope, IAction {

			/// <summary>
			/// Each concrete subclass names its kind here, and the sealed override below makes the
			/// scope kind query return this same value.
			/// </summary>
			public abstract AbstractScriptActionFlowKind AbstractScriptActionFlowKind { get; }

			public sealed override AbstractFlowWithScopeKind AbstractFlowWithScopeKind { get { return AbstractScriptActionFlowKind; } }
			public override bool IsMetaObject { get { return true; } }

			protected AbstractScriptActionFlow(AbstractObject parent) : base(parent) {
				EnterWriteLock();
				try {
					
				}
				finally {
					ExitWriteLock();
				}
			}

			protected AbstractScriptActionFlow(ObjectKey key) : base(key) {
				
			}


			protected internal AbstractScriptActionFlow(AbstractObject parent, ObjectKey key) : base(parent, key) {
				EnterWriteLock();
				try {
					
				}
				finally {
					ExitWriteLock();
				}
			}

			protected AbstractScriptActionFlow(IUndoDeserializer reader) : base(reader) {
				
			}
			
	        #region IAction
	        /// <summary>
	        /// Seen through IAction, this flow is never a function and exposes empty input, output
	        /// and local variable sequences, so code walking action signatures finds nothing to
	        /// bind.
	        /// </summary>
	        bool IAction.IsFunction { get { return false; } }
	        IEnumerable<AbstractInputParameter> IAction.InputParameters { get { return Enumerable.Empty<AbstractInputParameter>(); } }
	        IEnumerable<AbstractOutputParameter> IAction.OutputParameters { get { return Enumerable.Empty<AbstractOutputParameter>(); } }
	        ISSSequence<LocalVariable> IAction.LocalVariables { get { return Collections.EmptySequence<LocalVariable>(); } }
	        #endregion
		}
	}
}
