/*
 * Builds the scope tree entry for an execute-process node and its scope cache. Its children are
 * the inherited children followed by the entries from GetRuntimeProperties, joined lazily with
 * Concat. Its extra children are the visible scope entries of the called process's output
 * parameters, or none when the node has no process set. The cache adds nothing of its own beyond
 * the base entries.
 */
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Processes;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{

		/// <summary>
		/// An execute process is a node to execute a sub-process
		/// </summary>
		public sealed partial class ExecuteProcess: AbstractNamedProcessActivity, IExecuteProcessNode
		{
			/* Classes ==========================================================================================*/
			/// <summary>
			/// Entry for execute process
			/// </summary>
			private partial class ExecuteProcessScopeEntry: AbstractNamedProcessActivityScopeEntry
			{
				/* Properties ===============================================================================*/
				private new ProcessNodes.ExecuteProcess Owner => (ProcessNodes.ExecuteProcess)this.OwnerObject;

				/* Constructors =============================================================================*/
				public ExecuteProcessScopeEntry(ScopeEntry parent, AbstractObject context, ProcessNodes.ExecuteProcess owner):
					base(parent, context, owner)
				{
				}

				/* Methods ==================================================================================*/
				protected override IEnumerable<ScopeEntry> GetChildren()
				{
					// Concat is lazy, so neither sequence is enumerated until a caller walks the
					// children, and base entries always come before runtime properties.
					return base.GetChildren().Concat(GetRuntimeProperties());
				}

				protected override IEnumerable<ScopeEntry> GetExtraChildren()
				{
					// Process can be null when no sub-process is assigned yet, so it is checked
					// before its output parameters are read.
					if (Owner.Process != null)
					{
						// This entry and the current context are passed so the output parameter
						// entries hang under this node and only the ones visible in that context
						// come back.
						return Owner.Process.OutputParameters.
							VisibleScopeEntries(this, context);
					}
					// With no process there are no output parameters to expose, so an empty
					// sequence is returned instead of null.
					return Enumerable.Empty<ScopeEntry>();
			}
		}

			/// <summary>
			/// Cache for execute process
			/// </summary>
			private partial class ExecuteProcessScopeCache: AbstractNamedProcessActivityScopeCache
			{
				/* Methods ==================================================================================*/
				protected override void AddEntries()
				{
					// Only the inherited entries are added; this override changes nothing yet.
					base.AddEntries();
				}
			}
		}
	}
}
