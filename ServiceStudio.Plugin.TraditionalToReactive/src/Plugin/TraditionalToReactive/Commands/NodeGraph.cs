/*
 * Returns a node's links with every Comment link filtered out.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Links;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
  internal static class NodeGraph
  {
    internal static IReadOnlyList<AbstractLink> FlowLinks(AbstractNode node)
    {
      // ToList builds a new list, so later changes to node.Links do not alter the returned result.
      return node.Links.Where(link => !(link is Comment)).ToList();
    }
  }
}
