/*
 * Gives the scope entry of an execute-process node one extra runtime property, a DateTime named
 * ClosedInstant, yielded by an iterator.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.UserSettings;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{

		/// <summary>
		/// A process node represents an execution of a process.
		/// </summary>
		public sealed partial class ExecuteProcess : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IExecuteProcessNode
		{
			private partial class ExecuteProcessScopeEntry : AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeEntry
			{
				/// <summary>
				/// Because this method is declared with new rather than override, callers get this
				/// list only through a reference typed as ExecuteProcessScopeEntry; calls through
				/// the base type run the base version.
				/// </summary>
				protected new IEnumerable<ScopeEntry> GetRuntimeProperties()
				{
					// Yields exactly one entry, tied to this entry and its context, and typed with
					// TypeKind.DateTime.
					yield return new RuntimeProperty(this, context, "ClosedInstant", true, BridaNia.RuntimeCommon.TypeKind.DateTime);
				}
			}
		}
	}
}
