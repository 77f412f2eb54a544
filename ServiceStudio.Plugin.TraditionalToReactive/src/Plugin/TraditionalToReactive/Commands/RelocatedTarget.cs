/*
 * Pairs one target node with a list of leaf nodes. Both properties are read-only and are set only
 * by the constructor.
 */
using System.Collections.Generic;
using ServiceStudio.Model;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
  internal sealed class RelocatedTarget
  {
    internal RelocatedTarget(AbstractNode target, IReadOnlyList<AbstractNode> leafNodes)
    {
      this.Target = target;
      // The list reference is stored as given, not copied.
      this.LeafNodes = leafNodes;
    }

    internal AbstractNode Target { get; }

    internal IReadOnlyList<AbstractNode> LeafNodes { get; }
  }
}
