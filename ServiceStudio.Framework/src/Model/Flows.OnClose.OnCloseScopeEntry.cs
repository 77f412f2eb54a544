/*
 * Nested scope-entry type for OnClose, whose single constructor forwards the parent scope entry,
 * context object and owning OnClose callback unchanged to its base class.
 */
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class OnClose : AbstractActivityCallback
		{
			private partial class OnCloseScopeEntry : AbstractActivityCallbackScopeEntry
			{
				/// <summary>
				/// Adds no state or checks of its own, so any handling of null arguments is left to
				/// the base constructor.
				/// </summary>
				public
				OnCloseScopeEntry(
					global::ServiceStudio.Scope.ScopeEntry parent
					, AbstractObject context
					, OnClose owner
				)
					: base(parent, context, owner) { }
			}
		}
	}
}
