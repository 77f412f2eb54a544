using ServiceStudio.Scope;

namespace ServiceStudio.Model.NewRuntime
{
	public partial class ReferenceWebFlow
	{

		#region Scope Entries

		/// <summary>
		/// Represents a signature of a Flow element in scope
		/// </summary>
		private class ReferenceWebFlowScopeEntry : AbstractObjectScopeEntry {
			private ReferenceWebFlow Owner { get { return (ReferenceWebFlow)OwnerObject; } }

			public ReferenceWebFlowScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebFlow owner)
			: base(parent, context, owner) { }
		}
		#endregion
	}
}
