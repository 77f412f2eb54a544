/*
 * Invalidates cached hashes of this flow's direct children when the flow's name changes, after the
 * base class has handled the change. Content nodes of both node families lose their compilation,
 * debugger and compilation-interface hashes. Web screens and web blocks lose only their
 * compilation and debugger hashes. Process activities lose only their compilation-interface hash.
 * Any other metadata change gets only the inherited invalidation.
 */
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
public static partial class Flows {

public abstract partial class AbstractScreenFlow : AbstractFlow, IScreenFlow {

	protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
		// The base call runs first for every metadata, so the name branch below only adds to the
		// inherited invalidation.
		base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
		if (metadata == NamePropertyMetadata) {
			// A referer flow hash contains both the hashes of the referer flow and also of the referes flow
			// (since widget placeholders may use contents slot names)
			this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
			this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));

			// Same two invalidations as above, applied to the content-node type in the NRNodes
			// family.
			this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
			this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
			// Screens and blocks keep their compilation-interface hash on a rename; only
			// compilation and debugger hashes are dropped.
			this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
			this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

			// Process activities drop only the interface hash.
			this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
		}
	}

	/// <summary>
	/// Explicit interface implementation that exposes the base ReferedObjects through IScreenFlow.
	/// </summary>
	IEnumerable<AbstractObject> IScreenFlow.ReferedObjects => base.ReferedObjects;
}

} // Flows

}
