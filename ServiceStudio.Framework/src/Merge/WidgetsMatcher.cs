/*
 * Pairs each widget of a local content node with a widget of a foreign content node, for use in a
 * merge. Init first pairs widgets by key, walking down from the top-level children only while keys
 * agree. If that pairing covers one side completely and both nodes' general hashes are equal, it
 * is kept as the mapping. Otherwise TreeMatcher mirrors both widget trees as TreeNode trees,
 * matches identical subtrees by hash level by level, then extends matches to parents and children
 * by a similarity score, and reports the mapping and the local widgets that moved. OnMatchCreated
 * later reads the moved and key-collision sets to mark each match.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.FrameworkExtensions;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using System.Collections.Generic;
using System;
using ServiceStudio.Model;
using System.Linq;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Merge {
    sealed partial class WidgetsMatcher : SpecificChildrenTypeMatcher<AbstractContentNode, AbstractWidget> {
        // The pair that marks a widget moved on the other side, shown in the merge view.
        // chosen: the tree holds no value for this
        internal const string MovedPropertyName = "Widget position";
        internal const string MovedPropertyValue = "The widget was moved";
        // Least similarity for two widgets to be paired, and the weights of an equal property and of
        // a table row's position in the similarity sum (the other weights stand in GetSimilarity).
        // chosen: the tree holds no value for this
        private const double MinimumSimilarity = 0.2;
        /// <summary>
        /// Each property whose values compare equal adds this weight: three equal properties give
        /// 0.3, already above MinimumSimilarity on their own.
        /// </summary>
        private const double WeightAttributes = 0.1;
        private const double WeightIndexInParentTr = 0.01;
        /// <summary>
        /// Foreign widgets whose key is also used by a local widget that the key pre-match did not
        /// pair with them. OnMatchCreated gives any match holding one of them a new key.
        /// </summary>
        private HashSet<AbstractWidget> widgetsWithKeyColision;
        /// <summary>
        /// Stays null when Init returns early because one side has no widgets; OnMatchCreated
        /// checks for that.
        /// </summary>
        private HashSet<AbstractWidget> movedLocalWidgets;
        internal AbstractContentNode localContentNode;
        internal AbstractContentNode foreignContentNode;
        public WidgetsMatcher(AbstractContentNode localContentNode, AbstractContentNode foreignContentNode) : base(localContentNode, foreignContentNode) {
            this.localContentNode = localContentNode;
            this.foreignContentNode = foreignContentNode;
            // Created here rather than in Init, so OnMatchCreated can query it even when Init
            // returns early.
            widgetsWithKeyColision = new HashSet<AbstractWidget>();
        }

        /// <summary>
        /// Fills LocalToForeign and movedLocalWidgets, either from the key pre-match alone or
        /// through a TreeMatcher seeded with that pre-match.
        /// </summary>
        protected override void Init() {
            List<AbstractWidget> localWidgets = new List<AbstractWidget>();
            // AllWidgets yields nested widgets too, so this count can be compared with the number
            // of pre-matched pairs below.
            localContentNode.AllWidgets.Apply(w => localWidgets.Add(w)); 
            //We create a map for the foreign widgets, for performance reasons. 
            Dictionary<ObjectKey, AbstractWidget> foreignWidgets = new Dictionary<ObjectKey, AbstractWidget>();
            // Indexed by key; if two foreign widgets share a key, the later one wins.
            foreignContentNode.AllWidgets.Apply(w => foreignWidgets[w.Key] = w);

            // With an empty side there is nothing to pair: LocalToForeign is not set here and
            // movedLocalWidgets stays null.
            if (localWidgets.IsEmpty() || foreignWidgets.IsEmpty()) {
                return;
            }
            
            Dictionary<AbstractWidget, AbstractWidget> preMatch = new Dictionary<AbstractWidget, AbstractWidget>();
            // Starts from the top-level children of both sides and descends only into pairs whose
            // keys agree. A widget whose key exists on the other side under a different parent is
            // therefore left out of the pre-match.
            localContentNode.GetChildWidgets().Apply(w => DepthPreMatch(w, foreignContentNode.GetChildWidgets(), preMatch));

            foreach (AbstractWidget localWidget in localWidgets) {
                // Such a local widget shares its key with a foreign widget at another place in the
                // tree, so the foreign widget is recorded as a key collision.
                if (!preMatch.ContainsKey(localWidget) && foreignWidgets.ContainsKey(localWidget.Key)) {
                    widgetsWithKeyColision.Add(foreignWidgets[localWidget.Key]);
                }
            }            

            // Shortcut: when every widget on one side was pre-matched and both nodes report the
            // same general hash, the trees are taken as identical. The hashes are only compared
            // when neither node has the General flag set in hashesBeingSerialized.
            if (preMatch.Count == localWidgets.Count || preMatch.Count == foreignWidgets.Count) {
                if ((localContentNode.hashesBeingSerialized & Hashes.HashType.General) == 0 && (foreignContentNode.hashesBeingSerialized & Hashes.HashType.General) == 0 && localContentNode.GetHash(Hashes.HashType.General) == foreignContentNode.GetHash(Hashes.HashType.General)) {
                    LocalToForeign = preMatch;
                    // An empty set: on this path no widget counts as moved.
                    movedLocalWidgets = new HashSet<AbstractWidget>();
                    return;
                }
            }


            // The pre-match is passed as forced pairs, which TreeMatcher marks as matched before
            // any other step and then builds on.
            TreeMatcher treeMatcher = new TreeMatcher(localContentNode, foreignContentNode, preMatch);
            LocalToForeign = treeMatcher.CalculateMapping();
            movedLocalWidgets = treeMatcher.GetMovedLocalWidgets();
        }

        /// <summary>
        /// For each match, adds a conflict pair when its local widget was found moved, and sets
        /// forceNewKey when its foreign widget is in the key-collision set.
        /// </summary>
        public void OnMatchCreated(Match match) {
            //Keep Moved Widgets
            if (match.LocalObject != null && movedLocalWidgets != null && movedLocalWidgets.Contains(match.LocalObject as AbstractWidget)) {
                 // Both sides of the synthesized pair carry the same value and the pair is typed
                 // as a conflict, so the move shows up in the merge view.
                 match.AddSynthesizedPropertyPair(new MergeExtraPropertyPair(match, MovedPropertyName, MovedPropertyValue, MovedPropertyValue, DifferenceType.Conflict, false));
            }
            //Change key of input foreign widgets
            if (match.ForeignObject != null && widgetsWithKeyColision.Contains(match.ForeignObject as AbstractWidget)) {
                match.forceNewKey = true;
            }      
        }  
 
        /// <summary>
        /// Pairs localWidget with the first foreign sibling that has the same key, then repeats for
        /// the children of the two paired widgets only. For example, with local A&gt;B and foreign
        /// A&gt;C&gt;B, A is paired, but B is not, because B is not among the foreign A's direct
        /// children.
        /// </summary>
        private void DepthPreMatch(AbstractWidget localWidget, IEnumerable<AbstractWidget> foreignWidgets, Dictionary<AbstractWidget, AbstractWidget> preMatch) {
            AbstractWidget prematchedWidget = foreignWidgets.FirstOrDefault(w => w.Key == localWidget.Key);
            if (prematchedWidget != null) {
                preMatch[localWidget] = prematchedWidget;
                localWidget.GetChildWidgets().Apply(w => DepthPreMatch(w, prematchedWidget.GetChildWidgets(), preMatch));
            }
        }


        /// <summary>
        /// Matches two widget trees, with index 1 for the local side and index 2 for the foreign
        /// side. CalculateMapping runs the phases; GetMovedLocalWidgets reads the result.
        /// </summary>
        class TreeMatcher {
            /// <summary>
            /// Widget-to-node lookup for each tree, filled by the TreeNode constructors.
            /// </summary>
            private readonly Dictionary<AbstractWidget, TreeNode> map1 = new Dictionary<AbstractWidget, TreeNode>();
            private readonly Dictionary<AbstractWidget, TreeNode> map2 = new Dictionary<AbstractWidget, TreeNode>();
            /// <summary>
            /// Nodes still open to identity matching, bucketed by their widget's general hash.
            /// </summary>
            private readonly Dictionary<Hash, List<TreeNode>> unmatchedNodes1 = new Dictionary<Hash, List<TreeNode>>();
            private readonly Dictionary<Hash, List<TreeNode>> unmatchedNodes2 = new Dictionary<Hash, List<TreeNode>>();
            /// <summary>
            /// Queues for the level-by-level walk in MatchIdenticalSubtrees.
            /// </summary>
            private readonly Queue<TreeNode> nodesToExpand1 = new Queue<TreeNode>();
            private readonly Queue<TreeNode> nodesToExpand2 = new Queue<TreeNode>();
            /// <summary>
            /// Matched pairs kept deepest first, from which MatchSubtreesParents climbs toward the
            /// roots. The strict list is processed first, and pairs it gives up on are moved to the
            /// non-strict list.
            /// </summary>
            private readonly List<TreeNodePair> subtreesToProcessStrict = new List<TreeNodePair>();
            private readonly List<TreeNodePair> subtreesToProcessNonStrict = new List<TreeNodePair>();
            /// <summary>
            /// Parent pairs already compared by MatchSimilarSubtrees, per strictness mode. TreeNode
            /// equality is by id, so each entry names exact nodes.
            /// </summary>
            private readonly HashSet<Triplet<TreeNode, TreeNode, bool>> processedPairs = new HashSet<Triplet<TreeNode, TreeNode, bool>>();
            private readonly TreeNode tree1;
            private readonly TreeNode tree2;
            private readonly Dictionary<AbstractWidget, AbstractWidget> forcedMatch;
            private Dictionary<AbstractWidget, AbstractWidget> mapping;
            /// <summary>
            /// Cached results of CalculateMapping and GetMovedLocalWidgets.
            /// </summary>
            private HashSet<AbstractWidget> movedWidgets;

            /// <summary>
            /// Builds both trees, which fills map1 and map2, and then marks every forced pair as
            /// matched, so all later phases treat these pairs as fixed.
            /// </summary>
            public TreeMatcher(AbstractContentNode node1, AbstractContentNode node2, Dictionary<AbstractWidget, AbstractWidget> forcedMatch) {
                tree1 = new TreeNode(node1, map1);
                tree2 = new TreeNode(node2, map2);

                this.forcedMatch = forcedMatch;

                foreach (KeyValuePair<AbstractWidget, AbstractWidget> forcedPair in forcedMatch) {
                    AbstractWidget widget1 = forcedPair.Key;
                    AbstractWidget widget2 = forcedPair.Value;
                    TreeNode node1Widget1, node2Widget2;

                    // The pre-match holds only widgets reached through GetChildWidgets from the
                    // content nodes, which is the same walk the TreeNode constructor makes. So
                    // both lookups find a node.
                    map1.TryGetValue(widget1, out node1Widget1);
                    map2.TryGetValue(widget2, out node2Widget2);

                    node1Widget1.MatchedWith = node2Widget2;
                    node1Widget1.IsForcedMatch = true;

                    node2Widget2.MatchedWith = node1Widget1;
                    node2Widget2.IsForcedMatch = true;
                }
            }

            /// <summary>
            /// Runs the phases in order, and only once. First, identical subtrees are matched by
            /// hash. Then matches climb to their parents in strict mode. Then a non-strict
            /// similarity pass runs down from the roots. Last, a non-strict climb handles the
            /// remaining pairs, including those the strict climb gave up on.
            /// </summary>
            public Dictionary<AbstractWidget, AbstractWidget> CalculateMapping() {
                if (mapping != null) return mapping;

                MatchIdenticalSubtrees();

                MatchSubtreesParents(true);
                MatchSimilarSubtrees(tree1, tree2, false);
                MatchSubtreesParents(false);

                mapping = new Dictionary<AbstractWidget, AbstractWidget>();
                // The roots have no widget, so FillMapping adds no entry for them. Matching them
                // still lets top-level children compute CorrectedIndexInParent, which reads
                // parent.MatchedWith.
                tree1.MatchedWith = tree2;
                tree2.MatchedWith = tree1;
                tree1.FillMapping(mapping);
                return mapping;
            }

            /// <summary>
            /// WasMoved reads MatchedWith and caches its answer, so this has to run after
            /// CalculateMapping, as Init does.
            /// </summary>
            public HashSet<AbstractWidget> GetMovedLocalWidgets() {
                if (movedWidgets != null) return movedWidgets;
                movedWidgets = new HashSet<AbstractWidget>();
                tree1.FillMovedWidgets(movedWidgets);
                return movedWidgets;
            }

            /// <summary>
            /// Scores every pair of still-unmatched children of node1 and node2 and keeps the pairs
            /// at or above MinimumSimilarity, highest score first. It then greedily matches pairs
            /// whose nodes are both still free, and repeats inside each new pair.
            /// </summary>
            private void MatchSimilarSubtrees(TreeNode node1, TreeNode node2, bool strictSimilarity) {
                if (node1.Children.IsEmpty() || node2.Children.IsEmpty() || ProcessedPair(node1, node2, strictSimilarity))
                    return;
                SetProcessedPair(node1, node2, strictSimilarity);
                List<TreeNodePair> sortedPairs = new List<TreeNodePair>();
                foreach (TreeNode n1 in node1.Children) {
                    if (!n1.IsMatched) {
                        foreach (TreeNode n2 in node2.Children) {
                            if (!n2.IsMatched) {
                                double similarity = n1.GetSimilarity(n2, strictSimilarity, false);
                                if (similarity >= MinimumSimilarity) {
                                    // InsertPair keeps the list in descending order of score. A
                                    // new pair with an equal score goes after the existing ones,
                                    // so ties keep the order of the loops.
                                    TreeNodePair.InsertPair(sortedPairs, new TreeNodePair(n1, n2, similarity), TreeNodePair.SortBySimilarity);
                                }
                            }
                        }
                    }
                }

                foreach (TreeNodePair pair in sortedPairs) {
                    if (!pair.Node1.IsMatched && !pair.Node2.IsMatched) {
                        // Matches only this pair; their children are paired by the recursive call
                        // that follows, by similarity rather than by position.
                        AddMatch(pair.Node1, pair.Node2, false, 0);
                        MatchSimilarSubtrees(pair.Node1, pair.Node2, strictSimilarity);
                    }
                }
            }

            /// <summary>
            /// Takes the deepest queued matched pair and works on its parents. It first matches the
            /// parents' remaining children by similarity. If the parents then score at least
            /// MinimumSimilarity as a pair, they are queued so the climb continues. In strict mode,
            /// parents that score too low are handed to the non-strict list.
            /// </summary>
            private void MatchSubtreesParents(bool strictSimilarity) {
                List<TreeNodePair> subtrees = (strictSimilarity) ? subtreesToProcessStrict : subtreesToProcessNonStrict;
                while (!subtrees.IsEmpty()) {
                    // The list is sorted deepest first, so this takes the deepest pending pair.
                    TreeNodePair pair = subtrees.RemoveFirst();
                    TreeNode node1 = pair.Node1;
                    TreeNode node2 = pair.Node2;
                    TreeNode parent1 = node1.Parent;
                    TreeNode parent2 = node2.Parent;
                    if (parent1 == null || parent2 == null || ProcessedPair(parent1, parent2, strictSimilarity))
                        continue;
                    // When a matched node is its parent's only child, that parent has no unmatched
                    // child left, so comparing the children would find nothing.
                    if (!((node1.IsMatched && parent1.Children.Count == 1) || (node2.IsMatched && parent2.Children.Count == 1)))
                        MatchSimilarSubtrees(parent1, parent2, strictSimilarity);
                    // Parents that are already matched score 1 when matched to each other and 0
                    // otherwise. forParentMatching skips the table-path and If-branch position
                    // checks.
                    if (parent1.GetSimilarity(parent2, strictSimilarity, true) < MinimumSimilarity) {
                        if (strictSimilarity)
                            TreeNodePair.InsertPair(subtreesToProcessNonStrict, new TreeNodePair(parent1, parent2), TreeNodePair.SortByDepth);
                    } else {
                        TreeNodePair.InsertPair(subtrees, new TreeNodePair(parent1, parent2), TreeNodePair.SortByDepth);
                    }
                }
            }

            /// <summary>
            /// Walks both trees one level at a time. Tree1's current children go into a hash table,
            /// tree2's children look for an identical node there, and tree2 children without one
            /// are hashed for tree1's children to find. Identical nodes are matched together with
            /// their whole subtrees.
            /// </summary>
            private void MatchIdenticalSubtrees() {
                nodesToExpand1.Enqueue(tree1);
                nodesToExpand2.Enqueue(tree2);

                while (!nodesToExpand1.IsEmpty() || !nodesToExpand2.IsEmpty()) {
                    // Iterates without dequeuing, so all of tree1's children at this level are in
                    // the table before tree2 looks them up; the queue is emptied in the loop
                    // further down.
                    foreach (TreeNode node1 in nodesToExpand1) {
                        node1.IsExpanded = true;
                        node1.Children.Apply(c => c.AddNodeToHashtable(unmatchedNodes1));
                    }

                    while (!nodesToExpand2.IsEmpty()) {
                        TreeNode node2 = nodesToExpand2.Dequeue();
                        node2.IsExpanded = true;
                        foreach (TreeNode child in node2.Children) {
                            if (child.IsMatched) {
                                // A forced pair is already matched, but its subtree can still hold
                                // unmatched nodes, so it is expanded.
                                if (child.IsForcedMatch && !child.Children.IsEmpty())
                                    nodesToExpand2.Enqueue(child);
                            } else if (FindAndRemoveIdenticalNode(unmatchedNodes1, child, false) == null) {
                                if (!child.Children.IsEmpty())
                                    nodesToExpand2.Enqueue(child);
                                else child.IsExpanded = true;
                                // Hashed so that a tree1 node found at a later level can still
                                // match it.
                                child.AddNodeToHashtable(unmatchedNodes2);
                            }
                        }
                    }

                    while (!nodesToExpand1.IsEmpty()) {
                        TreeNode node1 = nodesToExpand1.Dequeue();
                        foreach (TreeNode child in node1.Children) {
                            if (child.IsMatched) {
                                if (child.IsForcedMatch && !child.Children.IsEmpty())
                                    nodesToExpand1.Enqueue(child);
                            } else if (FindAndRemoveIdenticalNode(unmatchedNodes2, child, true) == null) {
                                //can not add these nodes to the hash, because it would require children position correction,
                                //and currently, children's positions can not be corrected
                                if (!child.Children.IsEmpty())
                                    nodesToExpand1.Enqueue(child);
                                else child.IsExpanded = true;
                            }

                        }
                    }
                }
            }


            /// <summary>
            /// Looks up the node's hash in the other tree's table and takes the first candidate.
            /// Both nodes, and the descendants of an expanded node, are removed from both tables.
            /// The subtrees are matched by position, the pair is queued for climbing, and every
            /// ancestor records the match.
            /// </summary>
            private TreeNode FindAndRemoveIdenticalNode(Dictionary<Hash, List<TreeNode>> unmatchedNodes, TreeNode node, bool isFromTree1) {
                TreeNode bestMatchNode = null;
                List<TreeNode> foundNodes = node.GetNodeList(unmatchedNodes);

                if (foundNodes != null) {
                    // With several candidates of equal hash, the one added earliest wins.
                    bestMatchNode = foundNodes.First();
                    TreeNode tmpNode1 = (isFromTree1) ? node : bestMatchNode;
                    TreeNode tmpNode2 = (isFromTree1) ? bestMatchNode : node;
                    // Both tables are cleaned because a tree2 node may have been hashed in
                    // unmatchedNodes2 and a tree1 node's descendants in unmatchedNodes1.
                    tmpNode1.RemoveNodeAndDescendantsFromHashtable(unmatchedNodes1);
                    tmpNode2.RemoveNodeAndDescendantsFromHashtable(unmatchedNodes2);
                    // A node already matched, such as one in a forced pair, keeps its partner; the
                    // pair is still queued below.
                    if (!tmpNode1.IsMatched && !tmpNode2.IsMatched)
                        AddMatch (tmpNode1, tmpNode2, true, 0);
                    TreeNodePair.InsertPair(subtreesToProcessStrict, new TreeNodePair (tmpNode1, tmpNode2), TreeNodePair.SortByDepth);
                    if (tmpNode1.MatchedWith == tmpNode2) {
                        TreeNode parent1 = tmpNode1.Parent;
                        TreeNode parent2 = tmpNode2.Parent;
                        // Runs only when the two nodes ended up matched to each other, and feeds
                        // CountCommonMatchedChildren.
                        if (parent1 != null) parent1.OnMatchedChild(tmpNode1);
                        if (parent2 != null) parent2.OnMatchedChild(tmpNode2);
                    }
                }
                return bestMatchNode;
            }

            /// <summary>
            /// With recurse set, pairs node1's i-th child with node2's i-th child at every level.
            /// </summary>
            private void AddMatch(TreeNode node1, TreeNode node2, bool recurse, int level) {
                node1.MatchedWith = node2;
                node2.MatchedWith = node1;
                if (recurse) {
                    for (int i = 0; i < node1.Children.Count; i++) {
                        AddMatch(node1.Children[i], node2.Children[i], recurse, level+1);
                    }
                }
            }

            /// <summary>
            /// The key includes the mode, so the same pair of parents can be compared once in
            /// strict mode and once in non-strict mode.
            /// </summary>
            private static Triplet<TreeNode, TreeNode, bool> GetPairKey(TreeNode node1, TreeNode node2, bool strictSimilarity) {
                return Triplet.Create(node1, node2, strictSimilarity);
            }

            private bool ProcessedPair(TreeNode node1, TreeNode node2, bool strictSimilarity) {
                return processedPairs.Contains(GetPairKey(node1, node2, strictSimilarity));
            }

            private void SetProcessedPair(TreeNode node1, TreeNode node2, bool strictSimilarity) {
                processedPairs.Add(GetPairKey(node1, node2, strictSimilarity));
            }
        }

        /// <summary>
        /// Tracks which sibling nodes swapped places while the foreign order is sorted into the
        /// local order. Each node's swap partners are kept in the list at its
        /// CorrectedIndexInParent. Because nodes are added in local order, that index is also the
        /// node's position in the nodes list.
        /// </summary>
        class SwapInfo {
            public void Add(TreeNode node) {
                nodes.Add(node);
                lists.Add(new List<TreeNode>());
            }

            /// <summary>
            /// Records the swap symmetrically, so each node counts the other as a partner.
            /// </summary>
            public void Swapped(TreeNode nodeA, TreeNode nodeB) {
                List<TreeNode> listA = lists[nodeA.CorrectedIndexInParent];
                List<TreeNode> listB = lists[nodeB.CorrectedIndexInParent];
                listA.Add(nodeB);
                listB.Add(nodeA);
            }

            /// <summary>
            /// Removes the node from each partner's list and clears its own list, which lowers the
            /// counts of the other nodes.
            /// </summary>
            public void SetProcessed(TreeNode node) {
                List<TreeNode> removeFrom = lists[node.CorrectedIndexInParent];
                foreach (TreeNode relatedNode in removeFrom) {
                    List<TreeNode> relatedNodes = lists[relatedNode.CorrectedIndexInParent];
                    relatedNodes.Remove(node);
                }
                removeFrom.Clear();
            }

            /// <summary>
            /// Returns the node with the most remaining swaps, or null when none are left, which
            /// ends the loop in SetCorrectedIndexInParent. On a tie, a later node replaces the
            /// current choice when its real foreign position differs from its local order.
            /// </summary>
            public TreeNode GetMostSwappedNode() {
                int maxSwaps = 0;
                TreeNode result = null;

                for (int i = 0; i < nodes.Count; i++) {
                    List<TreeNode> swaps = lists[i];
                    TreeNode node = nodes[i];
                    int count = swaps.Count;
                    if (count > maxSwaps || (count != 0 && count == maxSwaps && node.RealCorrectedIndexInParent != i)) {
                        maxSwaps = count;
                        result = node;
                    }
                }
                return result;
            }

            List<TreeNode> nodes;
            List<List<TreeNode>> lists;

            public SwapInfo() {
                nodes = new List<TreeNode>();
                lists = new List<List<TreeNode>>();
            }
        }


        /// <summary>
        /// Mirrors one widget; only the root, built from the content node, has no widget. Holds
        /// matching state, position data and the lazily computed moved flag.
        /// </summary>
        class TreeNode {
            /// <summary>
            /// Shared counter that gives each node a unique id, used for Equals and GetHashCode.
            /// </summary>
            private static int nextId;

            private readonly int id;
            private readonly AbstractWidget widget;
            private readonly int depth;
            private readonly List<TreeNode> children;
            /// <summary>
            /// Set to -1 until computed on first read; set to 0 for the root.
            /// </summary>
            private int correctedIndexInParent;
            /// <summary>
            /// Set only on foreign nodes: their position among siblings that are matched into the
            /// local parent.
            /// </summary>
            private int realCorrectedIndexInParent;
            private TreeNode matchedWith;
            private TreeNode parent;
            private int indexInParent;
            private bool isExpanded;
            /// <summary>
            /// Every matched node below this node that was found through identical matching, not
            /// only direct children; OnMatchedChild adds them up the chain.
            /// </summary>
            private List<TreeNode> matchedChildren;
            private bool _wasMoved;
            private bool wasMovedInited;

            public bool IsForcedMatch;

            public AbstractWidget Widget {
                get { return widget; }
            }

            public int Depth {
                get { return depth; }
            }

            /// <summary>
            /// Gives the node's position among siblings whose partners are children of the parent's
            /// partner. It is computed for the whole sibling group on first read.
            /// </summary>
            public int CorrectedIndexInParent {
                get {
                    //we couldn't do this in matchedWith = ... because
                    //Parent.correctedIndexInParent can only be calculated
                    //when all nodes are already matched with the other tree
                    //Parent can be null for [Root] nodes
                    if (correctedIndexInParent == -1 && parent != null)
                        parent.SetCorrectedIndexInParent(parent, parent.MatchedWith);
                    return correctedIndexInParent;
                }
                set { correctedIndexInParent = value; }
            }

            public int RealCorrectedIndexInParent {
                get { return realCorrectedIndexInParent; }
                set { realCorrectedIndexInParent = value; }
            }

            Hash Hash => widget.GetHash(Hashes.HashType.General);

            public bool IsMatched {
                get { return (matchedWith != null); }
            }

            public TreeNode MatchedWith {
                get { return matchedWith; }
                set { matchedWith = value; }
            }

            /// <summary>
            /// The root node has no widget, so it never appears in the mapping.
            /// </summary>
            public bool IsMatchable() {
                return widget != null;
            }

            public TreeNode Parent {
                get { return parent; }
            }

            public List<TreeNode> Children {
                get { return children; }
            }

            public bool IsExpanded {
                get { return isExpanded; }
                set { isExpanded = value; }
            }

            /// <summary>
            /// Builds the whole tree recursively, registering every widget in map. The root itself
            /// is not in map.
            /// </summary>
            public TreeNode(AbstractContentNode contentNode, Dictionary<AbstractWidget, TreeNode> map) {
                this.children = new List<TreeNode>();
                this.id = nextId++;
                this.depth = 0;
                this.correctedIndexInParent = 0; //the root becomes a special case
                contentNode.GetChildWidgets().Apply(c => AddChild(new TreeNode(c, depth + 1, map)));
            }

            private TreeNode(AbstractWidget widget, int depth, Dictionary<AbstractWidget, TreeNode> map) {
                this.children = new List<TreeNode>();
                this.id = nextId++;
                this.widget = widget;
                this.depth = depth;
                this.correctedIndexInParent = -1; //unknown
                map[widget] = this;
                widget.GetChildWidgets().Apply(c => AddChild(new TreeNode(c, depth + 1, map)));
            }

            /// <summary>
            /// Records a matched node here and in every ancestor up to the root.
            /// </summary>
            public void OnMatchedChild(TreeNode child) {
                if (matchedChildren == null) matchedChildren = new List<TreeNode>();
                matchedChildren.Add(child);
                if (parent != null) parent.OnMatchedChild(child);
            }

            /// <summary>
            /// Returns the share of node1's recorded matched descendants whose partner is among
            /// node2's recorded ones, divided by the larger list size. For example, with 4 recorded
            /// under node1, 2 under node2 and 2 common, the result is 2/4 = 0.5, which adds 0.2 to
            /// the score.
            /// </summary>
            private static double CountCommonMatchedChildren(TreeNode node1, TreeNode node2) {
                List<TreeNode> matchedNodes1 = node1.matchedChildren;
                List<TreeNode> matchedNodes2 = node2.matchedChildren;

                if (matchedNodes1 == null || matchedNodes2 == null)
                    return 0;

                int count1 = matchedNodes1.Count;
                int count2 = matchedNodes2.Count;

                if (count1 == 0 || count2 == 0)
                    return 0;

                return matchedNodes1.Count(n => matchedNodes2.Contains(n.matchedWith)) / (double)Math.Max(count1, count2);
            }

            /// <summary>
            /// True when both nodes reach their ancestor in the same number of steps, passing
            /// through the same child index at each step.
            /// </summary>
            private static bool SamePath(TreeNode node1, TreeNode ancestor1, TreeNode node2, TreeNode ancestor2) {
                if (node1 == ancestor1 && node2 == ancestor2) return true;
                if (node1 == ancestor1 || node2 == ancestor2) return false;
                if (node1.indexInParent != node2.indexInParent) return false;
                return SamePath(node1.parent, ancestor1, node2.parent, ancestor2);
            }

            /// <summary>
            /// Returns the nearest node, starting with this one, whose widget is of the given type,
            /// or null.
            /// </summary>
            private TreeNode GetAncestor<Type>() {
                for (TreeNode temp = this; temp != null; temp = temp.parent) {
                    if (temp.widget is Type)
                        return temp;
                }
                return null;
            }

            /// <summary>
            /// Property objects are compared by their string form and AbstractObjects by merge id.
            /// Other values use object.Equals, and a mix of an AbstractObject with a
            /// non-AbstractObject is not equal.
            /// </summary>
            private static bool AreEqual(object value1, object value2) {
                 if (value1 is IPropertyObject && value2 is IPropertyObject)
                    return value1.ToString().Equals(value2.ToString());

                AbstractObject absObject1 = value1 as AbstractObject;
                AbstractObject absObject2 = value2 as AbstractObject;

                if (absObject1 != null && absObject2 != null) {
                    return absObject1.GetMergeId().Equals(absObject2.GetMergeId());
                } else if (absObject1 == null) {
                    return absObject2 == null && object.Equals(value1, value2);
                } else {
                    if (absObject2 == null) return false;
                    else return absObject1.Equals(absObject2);
                }
            }

            /// <summary>
            /// Counts this widget's properties whose value is equal on both widgets; both widgets
            /// are asserted to be of the same kind.
            /// </summary>
            private int CountEqualAttributes(TreeNode node) {
                DebugExtensions.MustBeTrue(DefaultMatcher.HasSameKind(this.widget, node.widget));
                return this.widget.Properties.Count(p => AreEqual(p.GetValue(this.widget), p.GetValue(node.widget)));
            }

            /// <summary>
            /// Gives weight / (2|d| + 1). For example, a difference of 2 with weight 0.08 gives
            /// 0.016, and a difference of 0 keeps the full weight.
            /// </summary>
            private static double DistanceToSimilarity(int distance, double weight) {
                if (distance == 0)
                    return weight;
                return (1.0 / (2 * Math.Abs(distance) + 1)) * weight;
            }

            public double GetSimilarity(TreeNode node, bool strictSimilarity, bool forParentMatching) {
                return GetSimilarity(node, strictSimilarity, forParentMatching, true);
            }

            /// <summary>
            /// Scores a candidate pair: 0 when a rule rules it out, otherwise the sum of equal
            /// properties, shared matched descendants, closeness of child counts, neighbour
            /// similarity and closeness of position. Sibling scores use includeSiblings false,
            /// which skips the matched check and any further sibling scoring, so the recursion
            /// stops.
            /// </summary>
            public double GetSimilarity(TreeNode node, bool strictSimilarity, bool forParentMatching, bool includeSiblings) {
                // Once either node is matched, the result is all or nothing.
                if (includeSiblings && (matchedWith != null || node.matchedWith != null))
                    return (matchedWith == node) ? 1 : 0;

                if (widget == null || node.widget == null || !DefaultMatcher.HasSameKind(widget, node.widget))
                    return 0;

                // Strict mode only pairs tables and rows that have the same number of children.
                if ((widget is ITable || widget is ITableRow) && strictSimilarity && this.children.Count != node.children.Count)
                    return 0;

                // Cells and rows must lie inside a table. In strict mode the two tables must share
                // a name, and outside parent matching the cell or row must sit at the same index
                // path below its table.
                if (widget is ITableCell || widget is ITableRow) {
                    TreeNode thisTable = this.GetAncestor<ITable>();
                    TreeNode nodeTable = node.GetAncestor<ITable>();

                    if (thisTable == null || nodeTable == null)
                        return 0;

                    if (strictSimilarity && thisTable.widget.Name != nodeTable.widget.Name)
                        return 0;

                    if (!forParentMatching && !SamePath(this.parent, thisTable, node.parent, nodeTable))
                        return 0;

                }

                // Under If widgets the child's position decides its branch, so children at
                // different positions never pair except during parent matching.
                if (
                    this.parent != null && node.parent != null && !forParentMatching 
                    && this.parent.widget is IIfWidget && node.parent.widget is IIfWidget 
                    && this.indexInParent != node.indexInParent)
                    return 0;

                double sim = 0;
                // A widget with no properties gets a flat 0.2, equal to MinimumSimilarity. For
                // example, two Text widgets with 3 equal properties, no children, each its
                // parent's only child, one position apart, score 0.3 + 0.08 + 0.01 + 0.0033 ≈
                // 0.39.
                if (node.widget.Properties.IsEmpty()) sim = 0.2; 
                else sim = CountEqualAttributes(node) * WeightAttributes; 
                
                if (matchedChildren != null && node.matchedChildren != null) 
                    sim += CountCommonMatchedChildren(this, node) * 0.4f; 

                // Equal child counts add 0.08; a difference of 1 adds about 0.027.
                sim += DistanceToSimilarity(this.children.Count - node.children.Count, 0.08f);

                TreeNode otherParent = node.parent;
                if (includeSiblings && parent != null && otherParent != null) {
                    // An only child gets a flat 0.01. Otherwise 0.01 times the average score of
                    // the neighbouring sibling pairs that exist on both sides is added.
                    if (parent.children.Count == 1)
                        sim += (this is ITableRow) ? 0.01f : 0.01f;
                    else {
                        double peerSim = 0;
                        int count = 0;
                        if (this.indexInParent > 0 && node.indexInParent > 0) {
                            TreeNode siblingNode = parent.children[indexInParent - 1];
                            TreeNode otherSiblingNode = otherParent.children[node.indexInParent - 1];
                            peerSim += siblingNode.GetSimilarity(otherSiblingNode, strictSimilarity, forParentMatching, false);
                            count++;
                        }
                        if (this.indexInParent < parent.children.Count - 1 && node.indexInParent < otherParent.children.Count - 1) {
                            TreeNode siblingNode = parent.children[indexInParent + 1];
                            TreeNode otherSiblingNode = otherParent.children[node.indexInParent + 1];
                            peerSim += siblingNode.GetSimilarity(otherSiblingNode, strictSimilarity, forParentMatching, false);
                            count++;
                        }
                        if (count > 0)
                            sim += ((this is ITableRow) ? 0.01f : 0.01f) * peerSim / count;
                    }
                }

                // Closeness in position adds a small bonus; table rows take WeightIndexInParentTr.
                sim += DistanceToSimilarity(indexInParent - node.indexInParent, (this is ITableRow) ? WeightIndexInParentTr : 0.01f);

                return sim;

            }


            /// <summary>
            /// Called on a local parent with its foreign partner. Matched children get indexes in
            /// local order, and each foreign partner takes its local node's index. If the foreign
            /// order differs, a bubble sort records the swaps and the most-swapped nodes are
            /// shifted by one. For example, local A,B,C and foreign C,A,B: C swaps twice, ends with
            /// index 3 instead of 2, and counts as moved.
            /// </summary>
            private void SetCorrectedIndexInParent(TreeNode parent1, TreeNode parent2) {
                SwapInfo swapInfo = new SwapInfo();
                List<TreeNode> mismatchedNodes = new List<TreeNode>();

                //corrected index based on original widget node order is needed for correct mapping with Foreign. 
                //it ill only take into account nodes that are matched with nodes on the foreign parent.
                int idx = 0;
                foreach (TreeNode child in parent1.children) {
                    if (child.IsMatched && parent2.children.Contains(child.MatchedWith)) {
                        child.CorrectedIndexInParent = idx;
                        swapInfo.Add(child.MatchedWith);
                        idx++;
                    }
                }

                idx = 0;
                bool hasCorrection = false;
                foreach (TreeNode child in parent2.children) {
                    if (child.IsMatched && parent1.children.Contains(child.MatchedWith)) {
                        // The partner's index was set by the loop above, so this read returns it
                        // without recomputing.
                        child.CorrectedIndexInParent = child.MatchedWith.CorrectedIndexInParent;                    
                        child.RealCorrectedIndexInParent = idx;
                        if (child.CorrectedIndexInParent != idx) hasCorrection = true; 
                        mismatchedNodes.Add(child);
                        idx++;
                    }
                }

                // When the orders agree, every index already equals its partner's index and
                // nothing moves.
                if (!hasCorrection)
                    return;

                {
                    // Sorts the foreign nodes by their local index, recording each swap in
                    // swapInfo.
                    int maxIndex = mismatchedNodes.Count;
                    for (int i = 0; i < maxIndex; i++) {
                        bool swapped = false;
                        for (int j = 0; j < maxIndex-i-1; j++) {
                            TreeNode nodeA = mismatchedNodes[j];
                            TreeNode nodeB = mismatchedNodes[j + 1];
                            int newIndexA = nodeA.CorrectedIndexInParent;
                            int newIndexB = nodeB.CorrectedIndexInParent;

                            if (newIndexA > newIndexB) {
                                swapInfo.Swapped(nodeA, nodeB);
                                mismatchedNodes[j] = nodeB;
                                mismatchedNodes[j + 1] = nodeA;
                                swapped = true;
                            }
                        }

                        if (!swapped)
                            break;
                    }
                }

                TreeNode swappedNode;
                // Each pass takes the node with the most swaps, removes its swaps from the counts,
                // and raises its index by one, so its index no longer matches its partner's.
                while ((swappedNode = swapInfo.GetMostSwappedNode()) != null) {
                    swapInfo.SetProcessed(swappedNode);
                    swappedNode.CorrectedIndexInParent = swappedNode.CorrectedIndexInParent + 1;                    
                }
            }

            /// <summary>
            /// Must be the only way children are added, since indexInParent and parent are set
            /// here.
            /// </summary>
            public void AddChild(TreeNode child) {
                child.indexInParent = children.Count;
                children.Add(child);
                child.parent = this;
            }

            /// <summary>
            /// Text widgets need text of at least 3 characters, and a table cell needs children,
            /// with a single child deciding for the cell. Other widgets always qualify. Nodes that
            /// fail are never hashed, so they can only be paired by similarity.
            /// </summary>
            private bool IsSuitableForIdentityMatch {
                get {
                    ITextWidget textWidget = widget as ITextWidget;
                    if (textWidget != null) {
                        string text =  textWidget.Text;
                        return (!StringUtils.IsEmpty(text) && text.Length >= 3);
                    }
                    if (widget is ITableCell) {
                        if (children.Count == 0) return false;
                        if (children.Count == 1) return children.First().IsSuitableForIdentityMatch;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Walks tree1 only, so keys are local widgets; the pair of widgetless roots is
            /// skipped.
            /// </summary>
            public void FillMapping(Dictionary<AbstractWidget, AbstractWidget> mapping) {
                TreeNode other = this.matchedWith;
                if (IsMatchable() && other != null && other.IsMatchable()) {
                    mapping[widget] = other.widget;
                }
                children.Apply(c => c.FillMapping(mapping));
            }

            /// <summary>
            /// Adds the widget of each node in this subtree whose WasMoved is true.
            /// </summary>
            public void FillMovedWidgets(HashSet<AbstractWidget> movedWidgets) {
                if (WasMoved) 
                    movedWidgets.Add(widget);
                children.Apply(c => c.FillMovedWidgets(movedWidgets));
            }

            /// <summary>
            /// Returns null when no node with this hash is waiting.
            /// </summary>
            public List<TreeNode> GetNodeList(Dictionary<Hash, List<TreeNode>> unmatchedNodes) {
                List<TreeNode> result;
                unmatchedNodes.TryGetValue(Hash, out result);
                return result;
            }

            /// <summary>
            /// Appends to the hash's bucket, creating the bucket on first use.
            /// </summary>
            public void AddNodeToHashtable(Dictionary<Hash, List<TreeNode>> unmatchedNodes) {
                if (!IsSuitableForIdentityMatch)
                    return;
                List<TreeNode> nodeList = GetNodeList(unmatchedNodes);
                if (nodeList == null) {
                    nodeList = new List<TreeNode>();
                    unmatchedNodes[Hash] = nodeList;
                }
                nodeList.Add(this);
            }

            public void RemoveNodeFromHashtable(Dictionary<Hash, List<TreeNode>> unmatchedNodes) {
                List<TreeNode> nodeList = GetNodeList(unmatchedNodes);
                if (nodeList != null) {
                    nodeList.Remove(this);
                    // Empty buckets are dropped, so a lookup with no candidate returns null.
                    if (nodeList.Count == 0)
                        unmatchedNodes.Remove(Hash);
                }
            }

            /// <summary>
            /// Descendants are only removed below an expanded node, because only then were its
            /// children hashed.
            /// </summary>
            public void RemoveNodeAndDescendantsFromHashtable(Dictionary<Hash, List<TreeNode>> unmatchedNodes) {
                RemoveNodeFromHashtable(unmatchedNodes);
                if (!isExpanded || this.children.IsEmpty())
                    return;
                foreach (TreeNode child in this.children) {
                    child.RemoveNodeFromHashtable(unmatchedNodes);
                    child.RemoveNodeAndDescendantsFromHashtable(unmatchedNodes);
                }
            }

            public void RemoveAncestorsFromHashtable(Dictionary<Hash, List<TreeNode>> unmatchedNodes) {
                if (this.parent == null)
                    return;
                this.parent.RemoveNodeFromHashtable(unmatchedNodes);
                this.parent.RemoveAncestorsFromHashtable(unmatchedNodes);
            }

            public override int GetHashCode () {
                return id;
            }

            public override bool Equals (object obj) {
                TreeNode other = obj as TreeNode;
                return other != null && other.id == id;
            }

            public override string ToString() {
                if (widget != null) return widget.ToString();
                else return "[root]";
            }

            /// <summary>
            /// Computed on first read and then cached; an unmatched node stays false.
            /// </summary>
            bool WasMoved {
                get {
                    SetupWasMoved(matchedWith);
                    return _wasMoved;
                }
            }

            /// <summary>
            /// A matched node is moved when its parent's partner is not its partner's parent. It is
            /// not moved when the two parents have equal hashes. Otherwise it is moved when its
            /// corrected index differs from its partner's, which is not checked for placeholder
            /// argument widgets.
            /// </summary>
            private void SetupWasMoved(TreeNode relativeToNode) {
                if (wasMovedInited) return;
                if (widget == null || relativeToNode == null) return;

                TreeNode parent1 = parent;
                TreeNode parent2 = relativeToNode.parent;
                if (parent == null || parent2 == null) { // we are the Root node
                    DebugExtensions.MustBeFalse(parent != null || parent2 != null);
                    this.SetWasMoved(false);
                    return;
                }

                // The node now sits under a different parent.
                if (parent1.MatchedWith != parent2) {
                    this.SetWasMoved(true);
                    return;
                }
                // Identical parents leave no room for a change of position.
                if (parent1.widget != null && parent2.widget != null && parent1.Hash == parent2.Hash) {
                    this.SetWasMoved(false);
                    return;
                } 

                if (!(widget is IPlaceholderArgumentWidget && relativeToNode.widget is IPlaceholderArgumentWidget)) {
                    if (this.CorrectedIndexInParent != relativeToNode.CorrectedIndexInParent) {
                        this.SetWasMoved(true);
                        return;
                    }
                }

                this.SetWasMoved(false);
            }

            /// <summary>
            /// Marks the flag as computed; a true value is passed down only from a node without a
            /// widget.
            /// </summary>
            private void SetWasMoved(bool value) {
                _wasMoved = value;
                wasMovedInited = true;
                if (value && !IsMatchable()) children.Apply(c => c.SetWasMoved(value));
            }

        }


        /// <summary>
        /// A local node and a foreign node, with an optional score, queued for matching or
        /// climbing.
        /// </summary>
        class TreeNodePair {
            private class SortBySimilarityComparer : IComparer<TreeNodePair> {
                /// <summary>
                /// Higher similarity sorts first.
                /// </summary>
                public int Compare(TreeNodePair pair1, TreeNodePair pair2) {
                    if (pair1.similarity > pair2.similarity)
                        return -1;
                    else if (pair1.similarity == pair2.similarity)
                        return 0;
                    else
                        return 1;
                }
            }

            /// <summary>
            /// A pair that is at least as deep on both sides sorts first. Pairs that are deeper on
            /// one side but shallower on the other compare equal.
            /// </summary>
            private class SortByDepthComparer : IComparer<TreeNodePair> {
                public int Compare(TreeNodePair pair1, TreeNodePair pair2) {
                    int depth1a = pair1.node1.Depth;
                    int depth1b = pair1.node2.Depth;
                    int depth2a = pair2.node1.Depth;
                    int depth2b = pair2.node2.Depth;
                    if (depth1a == depth2a && depth1b == depth2b) return 0; // Equal
                    if (depth1a >= depth2a && depth1b >= depth2b) return -1;
                    if (depth1a <= depth2a && depth1b <= depth2b) return 1;
                    return 0;
                }
            }

            public static readonly IComparer<TreeNodePair> SortByDepth = new SortByDepthComparer();
            public static readonly IComparer<TreeNodePair> SortBySimilarity = new SortBySimilarityComparer();

            private readonly TreeNode node1;
            private readonly TreeNode node2;
            private readonly double similarity;

            public TreeNode Node1 {
                get { return node1; }
            }

            public TreeNode Node2 {
                get { return node2; }
            }

            public TreeNodePair(TreeNode node1, TreeNode node2) : this(node1, node2, 0) { }

            public TreeNodePair(TreeNode node1, TreeNode node2, double similarity) {
                this.node1 = node1;
                this.node2 = node2;
                this.similarity = similarity;
            }

            /// <summary>
            /// Inserts newPair before the first existing pair that compares greater than it, or at
            /// the end. Equal pairs stay ahead, so pairs with the same key keep their insertion
            /// order.
            /// </summary>
            public static void InsertPair(List<TreeNodePair> pairs, TreeNodePair newPair, IComparer<TreeNodePair> comparator) {
                int insertionPoint = 0;
                foreach (TreeNodePair pair in pairs) {
                    if (comparator.Compare(pair, newPair) > 0) {
                        pairs.Insert(insertionPoint, newPair);
                        return;
                    }
                    insertionPoint++;
                }
                pairs.Add(newPair);
            }
        }
    }
}
