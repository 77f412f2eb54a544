using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.SOAP.Parser {
    /**
     * Stands for Strongly connected Components
     * Tarjan algorithm to find Strongly CONNECTED COMPONENTS in a graph
     * A strongly compound (or connected) component in a graph is a subgraph such that every node can
     *  reach every other in the subgraph but not outside it.
     * 
     * In this implementation, the nodes have an index that determines its stack creation order, and a link index
     * to represent the index of the node to whom it should connect with.
     * link index == index of node with index lowest index reachable from current.
     *  
     * The connect method is as follows:
     *  Starts visiting a node v
     *  It is assigned index = link index
     *  It is pushed to the node stack
     *  For each of its direct connected nodes w:
     *      If it has index assigned and the node stack contains w:
     *          Make v's link index the lowest between the current one and w's index
     *          If w is v itself it is a mutual connection
     *      If it does not have index assigned:
     *          Start visiting w, recursively (strongConnect(w))
     *          Upon traversal, we have w's link index
     *          Make v's link index the lowest between it and w's link index
     *  
     *  After connecting v, if its link index == index it comes one who should unwind the stack
     *  It pops the stack nodes, and add them to strongly compound components - unless 
     *  they are a single node that is not mutually connected
     */
    public class StronglyConnectedComponentsService<T> where T : class {
        /// <summary>
        /// Per-node bookkeeping, created once when the node is first visited.
        /// </summary>
        private class NodeData {
            /// <summary>
            /// The order of mapped types creation
            /// </summary>
            public int Index;

            /// <summary>
            /// The lowest index this node may connect to
            /// </summary>
            public int LowLink;
        }

        /// <summary>
        /// Index used to keep track of the order recursion stack in which nodes are created
        /// </summary>
        private int index;

        /// <summary>
        /// The components the comprehend strongly compound components in a graph
        ///
        /// Mappers that are recursively dependent on several types ar kept here so
        /// that we may know when to fetch the compound type
        /// </summary>
        private HashSet<T> scc = new HashSet<T>();

        /// <summary>
        /// Holds the metadata of already processed mapping services
        /// </summary>
        private Dictionary<T, NodeData> nodesData = new Dictionary<T, NodeData>();

        /// <summary>
        /// A stack used keep track of the order in which each node was created in recursion
        /// </summary>
        private Stack<T> nodeStack = new Stack<T>();

        /// <summary>
        /// The delegate returns the direct successors of a node; it is called once per visited
        /// node.
        /// </summary>
        public StronglyConnectedComponentsService(Func<T, IEnumerable<T>> getDirectCompoundNodes) {
            GetDirectNodes = getDirectCompoundNodes;
        }

        /// <summary>
        /// Implements Tarjan's algorithm to find strongly compound components in a graph
        /// </summary>
        /// <remarks>
        /// https://en.wikipedia.org/wiki/Tarjan%27s_strongly_connected_components_algorithm
        /// </remarks>
        public IEnumerable<T> GetStronglyConnectedComponents(IEnumerable<T> allNodes) {
            // Nodes already visited by an earlier search are skipped, so each node is entered once
            // across all roots.
            foreach (var node in allNodes) {
                if (!nodesData.ContainsKey(node)) {
                    // Depth-first search (DFS)
                    StrongConnect(node);
                }
            }

            // Returns only nodes on a cycle; an empty or acyclic input gives an empty set. State
            // is kept between calls, so a second call adds to the same set and never revisits
            // known nodes.
            return scc;
        }

        private NodeData StrongConnect(T v) {
            // Index and LowLink start equal; LowLink only decreases as back edges and child
            // results are seen.
            NodeData vData = new NodeData { Index = index, LowLink = index };

            bool mutuallyConnected = false;

            // Set v's index and lowlink
            index += 1;
            // Registering before walking successors makes a self edge or a back edge find this
            // node as visited and on the stack.
            nodesData.Add(v, vData);
            nodeStack.Push(v);

            // Each level of depth adds one recursive call, so a very deep type chain can overflow
            // the call stack.
            foreach (var w in GetDirectNodes.Invoke(v)) {
                NodeData wData;

                // Reads as "not found": only unvisited successors are recursed into.
                if (!nodesData.TryGetValue(w, out wData) == true) {
                    // If w is not yet visited
                    // Recursion
                    wData = StrongConnect(w);

                    // Update low link of v
                    vData.LowLink = Math.Min(vData.LowLink, wData.LowLink);
                
                } else if (nodeStack.Contains(w) == true) {
                    // If w is in stack
                
                    vData.LowLink = Math.Min(vData.LowLink, wData.Index);

                    // A self edge is the only way a lone node counts as a cycle.
                    if (w == v) {
                        mutuallyConnected = true;
                    }
                }
            }
        
            // If v is a root node, pop the stack and generate an strongly connected Component
            if (vData.LowLink == vData.Index) {
                // When LowLink equals Index, v is the root of its component and everything above
                // it on the stack belongs to the same component.
                var strongCConnectedComponent = new List<T>();
                T w;

                do {
                    w = nodeStack.Pop();
                    strongCConnectedComponent.Add(w);
                } while (w != v);

                // A single node without a self edge is not recursive and is left out; for example,
                // A to B to A adds both, while a lone A is added only if A points to A.
                if (strongCConnectedComponent.IsSingle() == false || mutuallyConnected) {
                    // It is only relevant for strongly connected components
                    // that (1) represent cycles of nodes or (2) are a single node and mutually connected
                    scc.AddRange(strongCConnectedComponent);
                }
            }

            return vData;
        }

        /// <summary>
        /// Set once in the constructor.
        /// </summary>
        private Func<T, IEnumerable<T>> GetDirectNodes;
    }
}
