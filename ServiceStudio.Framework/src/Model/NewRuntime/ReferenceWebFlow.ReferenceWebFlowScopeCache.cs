/*
 * A scope cache bound to a ReferenceWebFlow owner; it adds entries only through the base
 * implementation.
 */
using ServiceStudio.Scope;

namespace ServiceStudio.Model.NewRuntime
{
	public partial class ReferenceWebFlow
	{

		#region Scope Entries

		private class ReferenceWebFlowScopeCache : AbstractObjectScopeCache {
			/// <summary>
			/// Casts the base owner field back to the flow type.
			/// </summary>
			private ReferenceWebFlow Owner { get { return (ReferenceWebFlow)owner; } }

			public ReferenceWebFlowScopeCache(ReferenceWebFlow owner) : base(owner) {}

			protected override void AddEntries() {
				base.AddEntries();
			}
		}
		#endregion
	}
}
