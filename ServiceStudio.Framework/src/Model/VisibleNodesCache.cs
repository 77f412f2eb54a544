/*
 * Precomputes three facts for the nodes of a flow graph: which nodes are visible to each node,
 * which scope-defining nodes enclose it, and whether it closes a loop back into its own scope. A
 * depth-first walk runs from each root, meaning a node with no in-links or whose kind accepts no
 * non-comment in-links. A second round of walks then starts from any node still unreached. Each
 * walk records, per node, the path it took and the scope stack it carried. A fixed-point loop then
 * trims each node's visible set against the visible sets of the nodes linking to it. The public
 * getters only read the finished maps.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    partial class Flows
    {
        internal class VisibleNodesCache
        {
            /// <summary>
            /// Per node key, the keys visible to it: at first the depth-first path from a root down
            /// to and including the node, later narrowed by Initialize. The node's own key is never
            /// cut, because every candidate list in Initialize gets it appended.
            /// </summary>
            private IDictionary<ObjectKey, HashSet<ObjectKey>> nodeVisibleNodeList;
            /// <summary>
            /// Per node key, the keys of the scope-defining nodes enclosing it, copied from the
            /// scope stack of the walk that last reached it; the fixed-point loop leaves this map
            /// untouched.
            /// </summary>
            private IDictionary<ObjectKey, HashSet<ObjectKey>> nodeParentScopes;
            /// <summary>
            /// Keys of nodes that a walk reached a second time from inside the scope they
            /// themselves define.
            /// </summary>
            private HashSet<ObjectKey> nodeClosedCycle;

            // -------------
            // Constructor
            // -------------

            public VisibleNodesCache(IEnumerable<AbstractNode> nodes)
            {
                // Builds all three maps eagerly; nothing outside construction writes them, so a
                // changed graph needs a new cache.
                Initialize(nodes);
            }

            // -----------------
            // Public Interface
            // -----------------

            public IEnumerable<ObjectKey> GetParentScopeForNode(AbstractNode node)
            {
                // A node with no entry yields an empty sequence rather than null; otherwise the
                // cached set object itself is returned.
                IEnumerable<ObjectKey>? result           = nodeParentScopes.GetValueOrDefault(node.Key);
                var                     returnedResult   = result ?? Enumerable.Empty<ObjectKey>(); 

                return returnedResult;
            }

            public bool IsNodeClosedCycle(AbstractNode node)
            {
                // The emptiness test only short-circuits; the result is the same as Contains
                // alone.
                return nodeClosedCycle.IsEmpty() == false
                    && nodeClosedCycle.Contains(node.Key);
            }

            public IEnumerable<ObjectKey> GetVisibleNodeKeyListForNode(AbstractNode node)
            {
                // Same contract as GetParentScopeForNode: empty for nodes without an entry,
                // including nodes whose entry Initialize removed.
                IEnumerable<ObjectKey>? result           = nodeVisibleNodeList.GetValueOrDefault(node.Key);
                var                     returnedResult   = result ?? Enumerable.Empty<ObjectKey>(); 

                return returnedResult;
                }

            // ------------------
            // Internal Helpers
            // ------------------

            // This method calculates the initial node cache. It may contain unreachable nodes
            // and wrong visible scopes, which are then corrected by used of multiple iterations of
            // method "Initialize"
            private void BuildInitialVisibleNodeLists(AbstractNode node, HashSet<ObjectKey> visited, IList<ObjectKey> path, IList<ObjectKey> parentScope)
            {
                // A null target or a kind flagged IgnoreInScope stops the walk here, so that node
                // gets no entries and nothing beyond it is reached through it.
                if (node == null || node.AbstractNodeKind.IgnoreInScope)
                {
                    return;
                }

                if (visited.Contains(node.Key))
                {
                    // A revisit counts as a closed cycle when the incoming scope stack equals the
                    // node's recorded scopes followed by the node itself. Example: L is first
                    // reached with scopes [S] and defines a scope; a link back from inside its own
                    // scope arrives with [S, L], which matches, so L is recorded. The recorded
                    // scopes are a HashSet, so the comparison follows its enumeration order.
                    var isNodeClosedCycle =
                        nodeParentScopes.ContainsKey(node.Key)
                             ? (nodeParentScopes[node.Key].Concat(new ObjectKey[] { node.Key })).SequenceEqual(parentScope)
                             : parentScope.IsSingle() && parentScope.First() == node.Key;
                    if (isNodeClosedCycle)
                    {
                        nodeClosedCycle.Add(node.Key);
                    }
                    return;
                }

                // path holds the keys from the current root down to here; the whole walk shares
                // it, and each call restores it on exit.
                path.Add(node.Key);
                visited.Add(node.Key);

                // Copies are needed because path and parentScope keep changing. An earlier entry
                // for this key, for example from another root's walk, is overwritten, so the last
                // walk to reach a node wins.
                nodeVisibleNodeList[node.Key] = new HashSet<ObjectKey>(path);
                nodeParentScopes[node.Key] = new HashSet<ObjectKey>(parentScope);

                AbstractNodeKind kind = node.AbstractNodeKind;
                if (node.Links != null)
                {
                    // Created lazily once per node and reused for every scope-defining link, so
                    // all branches of this node's scope get the same stack: the caller's stack
                    // plus this node.
                    IList<ObjectKey>? newParentScope = null;
                    // This orderBy is an attempt to ensure builds are consistent
                    foreach (AbstractLink link in node.Links.OrderBy(link => link.Key))
                    {
                        // Only the one link kind that a scope-defining node names opens its scope;
                        // other links, even from that node, pass on the caller's stack.
                        if (kind.DefinesParentScope && kind.DefinesParentScopeLinkKind == link.AbstractLinkKind)
                        {
                            if (newParentScope == null)
                            {
                                newParentScope = new List<ObjectKey>(parentScope);
                                newParentScope.Add(node.Key);
                            }
                            BuildInitialVisibleNodeLists(link.TargetNode, visited, path, newParentScope);
                        }
                        else
                        {
                            BuildInitialVisibleNodeLists(link.TargetNode, visited, path, parentScope);
                        }
                    }
                }
                // Backtrack. Because visited blocks re-entry, this key is the last element of path
                // at this point. visited is not reset, so a node reachable through two branches is
                // recorded only through the first branch in link-key order.
                path.Remove(node.Key);
            }
       
            private void BuildInitialVisibleNodeLists(AbstractNode node, out HashSet<ObjectKey> visited)
            {
                // Starts a walk with a fresh visited set and an empty path and scope stack, and
                // hands back the visited set so Initialize can merge it.
                visited = new HashSet<ObjectKey>();
                BuildInitialVisibleNodeLists(node, visited, new List<ObjectKey>(), new List<ObjectKey>());
            }

            // This method iterates over the visible nodes cache, to determing unreachable and mispositioned nodes.
            private void Initialize(IEnumerable<AbstractNode> nodes)
            {
                // Fresh maps, so the cache reflects only the nodes given to this call.
                this.nodeVisibleNodeList = new Dictionary<ObjectKey, HashSet<ObjectKey>>();
                this.nodeParentScopes = new Dictionary<ObjectKey, HashSet<ObjectKey>>();
                this.nodeClosedCycle = new HashSet<ObjectKey>();
                // -------------------------
                // Build Nodes Origins List 
                // -------------------------
                IDictionary<ObjectKey, HashSet<ObjectKey>> nodesOrigins = new Dictionary<ObjectKey, HashSet<ObjectKey>>();
                // This orderBy is an attempt to ensure builds are consistent
                foreach (AbstractNode node in nodes.OrderBy(n => n.Key))
                {
                    // nodesOrigins maps each target key to the keys of the nodes linking to it.
                    // Ignored nodes contribute no origins, and links with a null target are
                    // skipped.
                    if (node.AbstractNodeKind.IgnoreInScope)
                        continue;

                    // This orderBy is an attempt to ensure builds are consistent
                    foreach (AbstractLink link in node.Links.OrderBy(link => link.Key))
                    {
                        AbstractNode target = link.TargetNode;
                        if (target != null)
                        {
                            if (!nodesOrigins.ContainsKey(target.Key))
                            {
                                nodesOrigins.Add(target.Key, new HashSet<ObjectKey> { node.Key });
                            }
                            else if (!nodesOrigins[target.Key].Contains(node.Key))
                            {
                                nodesOrigins[target.Key].Add(node.Key);
                            }
                        }
                    }
                }

                // -------------------------
                // Build and Clean Nodes
                // -------------------------
                var visited = new HashSet<ObjectKey>();
                // Get all nodes that can be initially reached and put them inside the visited list
                // This orderBy is an attempt to ensure builds are consistent
                nodes.OrderBy(node => node.Key).Where(node => !nodesOrigins.ContainsKey(node.Key) || node.AbstractNodeKind.AllowedNonCommentInLinks == 0)
                    .Apply(node =>
                               {
                                   // Each root gets its own visited set. A node reachable from two
                                   // roots is therefore walked from both and keeps the entries of
                                   // the later root in key order.
                                   var newVisited = new HashSet<ObjectKey>();
                                   BuildInitialVisibleNodeLists(node, out newVisited);
                                   visited.AddRange(newVisited);
                               });
                // Do the same as above, but only for the non-visited nodes
                // This orderBy is an attempt to ensure builds are consistent
                nodes.OrderBy(node => node, new AbstractNodeComparerForSecondPassVisibleNodeCacheCalculation()).Where(node => !visited.Contains(node.Key))
                    .Apply(node =>
                               {
                                   // This pass covers nodes that no root reaches, such as a loop
                                   // with no entry, in the order given by the second-pass
                                   // comparer. The check reads visited as it grows, so a node
                                   // already reached by an earlier second-pass walk starts no walk
                                   // of its own.
                                   if (!visited.Contains(node.Key))
                                   {
                                       var newVisited = new HashSet<ObjectKey>();
                                       BuildInitialVisibleNodeLists(node, out newVisited);
                                       visited.AddRange(newVisited);
                                   }
                               });

                // This loop iterates over all the flow nodes, and determines which ones are unreachable and must be removed
                // Each iteration of this loop may result in more nodes becoming unreacheable
                // The loop should end when no more nodes can be removed from the cache
                var nodesWithInvalidOrigins = new HashSet<ObjectKey>();
                // The first pass reprocesses every node that has origins; later passes reprocess
                // only nodes with an origin outside nodesWithInvalidOrigins.
                var isFirstIteration = true;
                bool canIterate;
                do
                {
                    // Stays false unless some node's list is cut during this pass.
                    canIterate = false;
                    // This orderBy is an attempt to ensure builds are consistent
                    foreach (var node in nodes.OrderBy(node => node.Key))
                    {
                        if (node.AbstractNodeKind.IgnoreInScope)
                            continue;

                        var hasInvalidOrigin = false;
                        // Membership means the node was processed and its list was not cut in its
                        // latest processing. The cut step below takes it out again, and the set
                        // carries over between passes.
                        nodesWithInvalidOrigins.Add(node.Key);

                        // The node has invalid origins ( it can't be reached from the start node )
                        // Or ... it might just be dependent on other node marked as invalid
                        if (nodesOrigins.ContainsKey(node.Key))
                        {
                            var origins = nodesOrigins[node.Key];
                            foreach (var nodeKey in origins)
                            {
                                // An origin outside the set was cut in its latest processing, or
                                // in the first pass has not been processed yet, so this node's
                                // list may be stale.
                                if (nodesWithInvalidOrigins.Contains(nodeKey) == false)
                                {
                                    hasInvalidOrigin = true;
                                    break;
                                }
                            }
                        }
                        
                        // Nodes with no in-links keep the list their walk produced.
                        if ((isFirstIteration || hasInvalidOrigin)
                            && nodesOrigins.ContainsKey(node.Key))
                        {
                            var origins = nodesOrigins[node.Key];
                            // --------------------------------------------------------------------
                            // Having the visiblenodeslist for each origin node, create a new node list ( originListli too added the startnode ) 
                            // --------------------------------------------------------------------
                            nodeVisibleNodeList.TryGetValue(node.Key, out var visibleNodeList);
                            // Candidate lists: for each origin, its current visible list (empty if
                            // it has none) with this node's key appended, kept only when it does
                            // not start with this node's current list. visibleNodeList is the
                            // cached set itself, so the removals below change the map directly.
                            var originLis = new IList<ObjectKey>[origins.Count]; 
                            int originLisLength = 0;
                            foreach (var origin in origins)
                            {
                                IList<ObjectKey> li;
                                // Check if the origin node is valid ( list of visibile nodes ) 
                                if (nodeVisibleNodeList.ContainsKey(origin))
                                {
                                    li = new List<ObjectKey>(nodeVisibleNodeList[origin]);
                                }
                                else
                                {
                                    li = new List<ObjectKey>();
                                }
                                li.Add(node.Key);

                                bool isStartWith;
                                if (visibleNodeList!=null)
                                {
                                    // A node with no cached list produces no candidates and is
                                    // left without a list.
                                    isStartWith=li.StartsWith(visibleNodeList);
                                } else
                                {
                                    isStartWith=true;
                                }
                                if(!isStartWith)
                                    originLis[originLisLength++]=li;
                            }

                             // --------------------------------------------------------------------
                             // Cut the visible nodes list back
                             // --------------------------------------------------------------------
                             if(visibleNodeList!=null && !visibleNodeList.IsEmpty())
                            {
                                int nonInvalidLis = 0;
                                IList<ObjectKey> invalidVisibleLis = new List<ObjectKey>();

                                // A key survives only if every candidate list contains it, so the
                                // result is an intersection. Example: D's list {A, B, D} came via
                                // B; if origin C gives the candidate [A, C, D], B is cut and D
                                // keeps {A, D}.
                                foreach(ObjectKey visibleNodeKey in visibleNodeList)
                                {
                                    bool isInvalid=true;
                                    for(int i=0; i < originLisLength; i++)
                                    {
                                        if(!originLis[i].Contains(visibleNodeKey))
                                        {
                                            invalidVisibleLis.Add(visibleNodeKey);
                                            // Any cut marks the node as changed, which makes the
                                            // nodes it links to eligible for reprocessing and
                                            // forces another pass.
                                            nodesWithInvalidOrigins.Remove(node.Key);

                                            isInvalid=false;
                                            break;
                                        }
                                    }
                                    if(isInvalid)
                                        nonInvalidLis++;
                                }
                                // Removal waits until enumeration ends, because changing a HashSet
                                // while enumerating it throws InvalidOperationException.
                                foreach(ObjectKey invalidKey in invalidVisibleLis)
                                    visibleNodeList.Remove(invalidKey);      
                            }
                            // --------------------------------------------------------------------
                            // Set the node visiblelist with the newly created list, or delete it
                            // --------------------------------------------------------------------
                            if (!nodesWithInvalidOrigins.Contains(node.Key))
                            {
                                // visibleNodeList is the object already in the map; an empty list
                                // would instead remove the entry.
                                if(visibleNodeList!=null && visibleNodeList.IsEmpty()==false)
                                    nodeVisibleNodeList[node.Key] = visibleNodeList;
                                else
                                    nodeVisibleNodeList.Remove(node.Key);
                                
                                
                                // Each pass that sets this has cut at least one key, and lists
                                // never grow inside the loop, so the loop ends once a full pass
                                // cuts nothing.
                                canIterate = true;
                            }
                        }
                    }
                } while (canIterate);
            }
        }

    }
}
