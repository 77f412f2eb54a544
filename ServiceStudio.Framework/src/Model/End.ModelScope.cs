/*
 * Supplies the scope objects for End nodes, and neither adds anything of its own. The cache builds
 * only the entries of the terminal-node base, which matches the empty runtime properties declared
 * for the End kind. The scope entry offers a typed owner view over the base entry.
 */
#nullable enable
using System.ComponentModel.Design;
using ServiceStudio.Scope;
using static ServiceStudio.Model.Metadata;


using BridaNia.RuntimeCommon;

using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Logic;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class End
		{
			private class EndScopeCache : AbstractTerminalNode.AbstractTerminalNodeScopeCache
			{
				/// <summary>
				/// Casts the base's owner back to End for typed access.
				/// </summary>
				private ServiceStudio.Model.Nodes.End Owner { get { return (ServiceStudio.Model.Nodes.End) owner; } }

				// constructors
	            public EndScopeCache(ServiceStudio.Model.Nodes.End owner)
	                : base(owner) {}

				protected override void AddEntries()
				{
					// No End-specific entries are added after the base ones.
					base.AddEntries();
				}
			}
			
			private class EndScopeEntry : AbstractTerminalNode.AbstractTerminalNodeScopeEntry
			{
				/// <summary>
				/// Typed view of the base entry's owner object.
				/// </summary>
				private ServiceStudio.Model.Nodes.End Owner { get { return (ServiceStudio.Model.Nodes.End) OwnerObject; } }
			
				// constructors
				public EndScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ServiceStudio.Model.Nodes.End owner) :
					base(parent, context, owner) {}
			}
		}
	}
}
