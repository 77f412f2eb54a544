/*
 * Matches the nodes of a local flow to those of a foreign flow during a merge. Init first pairs
 * nodes that share a key. When structure matching is on, it also pairs the still-unmatched nodes
 * by kind and name. If these early pairs cover every node on either side, they are the result.
 * Otherwise a PCGraph is built whose nodes are candidate local/foreign pairs, each holding a
 * similarity sigma, joined by edges wherever the members of both pairs are linked in their own
 * flows. Repeated iterations under a Formula spread sigma along those edges, and a greedy pass
 * then keeps the best-scoring pairs as LocalToForeign.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Merge
{
	/// <summary>
	/// This matcher deals with matching nodes within a flow.
	/// It includes the algorithm that works globally on all nodes to try to match nodes more precisely.
	/// </summary>
	internal sealed partial class FlowNodesMatcher : SpecificChildrenTypeMatcher<AbstractFlow, AbstractNode>
	{
		// The decay of the edge factor at each propagation step, the most steps run, and the least
		// normalised sigma for a pair to be matched (0.5 is Match.GetSimilarity's neutral value).
		// chosen: the tree holds no value for this
		private const float Decay = 0.5f;
		private readonly int MaxIterations = 10;
		private readonly float MinSigma = 0.5f;
		internal AbstractFlow localFlow;
		internal AbstractFlow foreignFlow;
        /// <summary>
        /// Each call returns a fresh formula, which matters because FormulaBasic multiplies its
        /// factor by the decay after every iteration and so carries state from one run to the next.
        /// </summary>
        private static Formula CreateFormula()
        {
			return new FormulaBasic(Decay);
        }

        public FlowNodesMatcher(AbstractFlow localFlow, AbstractFlow foreignFlow) : base(localFlow, foreignFlow)
        {
            this.localFlow = localFlow;
            this.foreignFlow = foreignFlow;
        }

        protected override void Init()
        {
            // With no nodes on either side there is nothing to pair, and LocalToForeign is not
            // assigned here.
            if (this.localFlow.Nodes.IsEmpty() || this.foreignFlow.Nodes.IsEmpty())
                return;

            var earlyMatch = new Dictionary<AbstractNode, AbstractNode>();
            foreach (AbstractNode localNode in this.localFlow.Nodes)
            {
                // The local node's key is looked up in both foreign node collections, so a node
                // counts as matched by identity whichever of the two it sits in.
                AbstractNode foreignNode = this.foreignFlow.NodesNotShownInESpaceTree.GetValueOrDefault(localNode.Key)
                    ?? this.foreignFlow.NodesShownInESpaceTree.GetValueOrDefault(localNode.Key);

                // A local node already matched elsewhere is recorded even when no foreign node
                // shares its key, then with a null partner; this keeps it out of name matching and
                // out of the graph's candidates.
                if (localNode.HasBeenMatched || foreignNode != null)
                {
                    earlyMatch.Add(localNode, foreignNode);
                }
            }

            if (this.localFlow.OwnerESpace.MatchTree.MatchByStructureInsteadOfIdentity)
            {
                // try to match according to name because element `keys` (which are saved in XML) may have changed
                foreach (AbstractNode localNode in this.localFlow.Nodes.Except(earlyMatch.Keys))
                {
                    // Only nodes with a writable, non-empty name take part; each takes the first
                    // unpaired foreign node of the same kind and name, so duplicate names are
                    // paired in foreign collection order.
                    if (localNode is IObjectWithWritableName && !StringUtils.IsEmpty(localNode.Name))
                    {
                        AbstractNode match = this.foreignFlow.Nodes.Except(earlyMatch.Values).FirstOrDefault(node =>
                            node.AbstractNodeKind == localNode.AbstractNodeKind &&
                            node.Name == localNode.Name);

                        if (match != null)
                        {
                            // Adding the match here removes it from the Except(earlyMatch.Values)
                            // candidates of later local nodes, so no second local node can take
                            // it.
                            earlyMatch.Add(localNode, match);
                        }
                    }
                }
            }

            // When the early pairs cover every node on one side, for example 3 pairs for a local
            // flow of 2 shown and 1 hidden node, the graph step is skipped.
            if (earlyMatch.Count == this.localFlow.NodesShownInESpaceTree.Count + this.localFlow.NodesNotShownInESpaceTree.Count
                || earlyMatch.Count == this.foreignFlow.NodesShownInESpaceTree.Count + this.foreignFlow.NodesNotShownInESpaceTree.Count)
            {
                this.LocalToForeign = earlyMatch;
            }
            else
            {
				// The early pairs are handed to the graph as fixed mappings; CalculateMapping
				// returns them together with the pairs it derives.
				var pcg = new PCGraph(this.localFlow, this.foreignFlow, earlyMatch);
				this.LocalToForeign = pcg.CalculateMapping(CreateFormula(), this.MaxIterations, this.MinSigma);
            }
        }

		/// <summary>
		/// Graph of candidate pairs keyed by the pair of ObjectKeys of a local and a foreign node.
		/// mapping and mappedNodes record the decided pairs so no node is used twice. The
		/// constructor builds the whole graph, and CalculateMapping then scores and selects.
		/// </summary>
		private class PCGraph
		{
			private readonly OrderRespectingDictionary<Pair<ObjectKey, ObjectKey>, PCGraphNode> nodes = new OrderRespectingDictionary<Pair<ObjectKey, ObjectKey>, PCGraphNode>();
			private readonly List<PCGraphEdge> edges = new List<PCGraphEdge>();
			private readonly Dictionary<AbstractNode, AbstractNode> mapping = new Dictionary<AbstractNode, AbstractNode>();
			private readonly HashSet<AbstractNode> mappedNodes = new HashSet<AbstractNode>();
			private readonly AbstractFlow graph1;
			private readonly AbstractFlow graph2;

			public PCGraph(AbstractFlow graph1, AbstractFlow graph2, Dictionary<AbstractNode, AbstractNode> preMatch)
			{
				if (preMatch == null)
				{
					preMatch = new Dictionary<AbstractNode, AbstractNode>();
				}

				this.graph1 = graph1;
				this.graph2 = graph2;

				if (graph1.Nodes == null || graph2.Nodes == null)
				{
					return;
				}


				if (preMatch != null)
				{
					foreach (KeyValuePair<AbstractNode, AbstractNode> m in preMatch)
					{
						// Each fixed pair becomes a graph node with sigma 1.0, so it lends weight
						// to neighbouring candidates while never being re-decided.
						this.AddMapping(m.Key, m.Value, true);
					}
				}

				// Sorting both sides fixes the order in which the passes below meet candidates, so
				// their first-wins choices are repeatable.
				AbstractNode[] nodes1 = graph1.Nodes.OrderBy(obj => obj).ToArray();
				AbstractNode[] nodes2 = graph2.Nodes.OrderBy(obj => obj).ToArray();

				foreach (AbstractNode node1 in nodes1)
				{
					if (this.mappedNodes.Contains(node1) || node1.AbstractNodeKind.MustBeMatchedByKey || node1.HasBeenMatched)
						continue;

					foreach (AbstractNode node2 in nodes2)
					{
						if (this.mappedNodes.Contains(node2) || node2.AbstractNodeKind.MustBeMatchedByKey || node2.HasBeenMatched)
							continue;

						if (DefaultMatcher.HasSameKind(node1, node2))
						{
							// Pairs of the same kind with equal General hashes are fixed at once,
							// and the first such foreign node wins. A node with General set in
							// hashesBeingSerialized is skipped here and left to the similarity
							// passes.
							if ((node1.hashesBeingSerialized & HashType.General) == 0 &&
								(node2.hashesBeingSerialized & HashType.General) == 0 &&
								node1.GetHash(HashType.General) == node2.GetHash(HashType.General))
							{
								this.AddMapping(node1, node2, true);
								break;
							}
						}
					}
				}

				foreach (AbstractNode node1 in nodes1)
				{
					if (this.mappedNodes.Contains(node1) || node1.AbstractNodeKind.MustBeMatchedByKey || node1.HasBeenMatched)
						continue;

					foreach (AbstractNode node2 in nodes2)
					{
						if (this.mappedNodes.Contains(node2) || node2.AbstractNodeKind.MustBeMatchedByKey || node2.HasBeenMatched)
							continue;

						// Every remaining compatible pair becomes a candidate whose starting sigma
						// comes from Match.GetSimilarity; one local node may appear in many
						// candidates.
						if (node1.CanBeMatchedWith(node2) && !node2.HasBeenMatched)
						{
							this.CreateNode(node1, node2);
						}
					}
				}


				// For candidate (a, b), every pair of outgoing links a→x and b→y whose targets
				// form a graph node (x, y) yields an edge (a, b)→(x, y) plus its reverse, so
				// similarity flows both along and against the links. With 2 links on each side, up
				// to 4 edge pairs are added. Fixed pairs take part too.
				foreach (PCGraphNode graphNode in this.nodes.Values)
				{
					ISSCollection<AbstractLink> outgoingLinks1 = graphNode.First.Links;
					ISSCollection<AbstractLink> outgoingLinks2 = graphNode.Second.Links;

					if (outgoingLinks1 != null && outgoingLinks2 != null)
					{
						foreach (AbstractLink outLink1 in outgoingLinks1.OrderBy(obj => obj))
						{
							foreach (AbstractLink outLink2 in outgoingLinks2.OrderBy(obj => obj))
							{
								PCGraphNode edgeSource = graphNode;
								PCGraphNode edgeDest = this.GetNode(outLink1.TargetNode, outLink2.TargetNode);
								if (edgeDest != null)
								{
									string combinedLabel = CreateCombinedLabel(outLink1, outLink2);
									this.AddEdge(new PCGraphEdge(edgeSource, edgeDest, combinedLabel));
									PCGraphEdge reverseEdge = new PCGraphEdge(edgeDest, edgeSource, combinedLabel);
									reverseEdge.IsReverseEdge = true;
									this.AddEdge(reverseEdge);
								}
							}
						}
					}
				}

				// Each node divides its incoming edge weights by its in-degree, so a node's
				// incoming weights add up to 1; for example, 4 in-edges of weight 1.0 become 0.25
				// each.
				foreach (PCGraphNode gnode in this.nodes.Values)
				{
					gnode.DistributeEdgeWeights();
				}
			}

			private static string CreateCombinedLabel(AbstractLink edge1, AbstractLink edge2)
			{
				return edge1.DisplayName + "_" + edge2.DisplayName;
			}

			private void AddMapping(AbstractNode node1, AbstractNode node2, bool createPCGraphNode)
			{
				// When matching by identity, a pair involving a kind that must be matched by key
				// is checked to have equal keys.
				if (!node1.OwnerESpace.MatchTree.MatchByStructureInsteadOfIdentity && node1 != null && node2 != null)
				{
					if (node1.AbstractNodeKind.MustBeMatchedByKey || node2.AbstractNodeKind.MustBeMatchedByKey)
					{
						DebugExtensions.MustBeEqualTo(node1.Key, node2.Key);
					}
				}

				// Only the graph node is optional: both sides are always marked used, and
				// mapping.Add throws if node1 already has a partner.
				if (createPCGraphNode && node1 != null && node2 != null)
				{
					this.CreateNode(node1, node2, 1.0f);
				}
				this.mappedNodes.Add(node1);
				this.mappedNodes.Add(node2);


				this.mapping.Add(node1, node2);
			}

			private PCGraphNode GetNode(ObjectKey key1, ObjectKey key2)
			{
				PCGraphNode node;
				this.nodes.TryGetValue(Pair.Create(key1, key2), out node);
				return node;
			}

			private PCGraphNode GetNode(AbstractNode node1, AbstractNode node2)
			{
				return this.GetNode(node1.Key, node2.Key);
			}

			private float SumSigmaSq
			{
				get
				{
					float sum = 0;
					foreach (PCGraphNode node in this.nodes.Values)
					{
						sum += node.Sigma * node.Sigma;
					}

					return sum;
				}
			}

			/// <summary>
			/// One propagation step. Every NewSigma is computed from the previous step's Sigma
			/// before any Sigma is overwritten, so visiting order does not change the result. With
			/// NormalizeSigma the largest score becomes 1. The return value is the largest absolute
			/// change. Example with FormulaBasic at factor 0.5: a sigma of 0.6 plus one in-edge of
			/// weight 1.0 from a source at 1.0 gives 1.1, which becomes 1.0 if it is the maximum.
			/// </summary>
			private float Iterate(Formula formula)
			{
				float maxSigma = 0f;
				float maxChange = 0f;

				foreach (PCGraphNode node in this.nodes.Values)
				{
					node.NewSigma = formula.GetBase(node);
					foreach (PCGraphEdge edge in node.InEdges)
					{
						node.NewSigma += formula.GetEdgeContribution(edge);
					}
					maxSigma = Math.Max(maxSigma, node.NewSigma);
				}

				foreach (PCGraphNode node in this.nodes.Values)
				{
					float newSigma = node.NewSigma;
					if (formula.NormalizeSigma)
						newSigma /= maxSigma;
					float change = Math.Abs(newSigma - node.Sigma);
					maxChange = Math.Max(maxChange, change);
					node.Sigma = newSigma;
				}

				formula.OnIterationEnded();

				return maxChange;
			}

			private List<PCGraphNode> GetSortedNodes()
			{
				List<PCGraphNode> ordnodes = new List<PCGraphNode>(this.nodes.Values);
				ordnodes.Sort();
				return ordnodes;
			}

			public Dictionary<AbstractNode, AbstractNode> CalculateMapping(Formula formula, int maxIter, float minSigma)
			{
				// The post-decrement lets the body run while maxIter goes from 10 down to 0, so up
				// to 11 steps; the loop stops early once no sigma moves by 0.01 or more.
				while (maxIter-- >= 0)
				{
					float maxChange = this.Iterate(formula);
					if (maxChange < 0.01f)
					{
						break;
					}
				}

				// Greedy selection takes the highest sigma first and breaks ties by local then
				// foreign key. A pair is kept only if neither node is used yet, the kinds agree
				// and sigma reaches minSigma. Its graph node already exists, so none is created.
				foreach (PCGraphNode node in this.nodes.Values.OrderBy(n => -n.Sigma).ThenBy(n => n.Key.First).ThenBy(n => n.Key.Second))
				{
					AbstractNode node1 = node.First;
					AbstractNode node2 = node.Second;

					if (!this.mappedNodes.Contains(node1) && !this.mappedNodes.Contains(node2) && DefaultMatcher.HasSameKind(node1, node2) && node.Sigma >= minSigma)
						this.AddMapping(node1, node2, false);
				}

				return this.mapping;
			}

			private void CreateNode(AbstractNode node1, AbstractNode node2, float sigma0)
			{
				var node = new PCGraphNode(node1, node2, sigma0);
				this.nodes.Add(node.Key, node);
			}

			private void CreateNode(AbstractNode node1, AbstractNode node2)
			{
				var node = new PCGraphNode(node1, node2);
				this.nodes.Add(node.Key, node);
			}

			/// <summary>
			/// The edge is registered on both endpoints, but Iterate and DistributeEdgeWeights read
			/// only InEdges.
			/// </summary>
			private void AddEdge(PCGraphEdge edge)
			{
				this.edges.Add(edge);
				edge.Source.OutEdges.Add(edge);
				edge.Destination.InEdges.Add(edge);
			}
		}

		/// <summary>
		/// Directed edge between two candidate pairs. Weight starts at 1.0 and is divided by the
		/// destination's in-degree once construction ends. The label joins the display names of
		/// both links.
		/// </summary>
		private class PCGraphEdge
		{
			private readonly PCGraphNode source;
			private readonly PCGraphNode destination;
			private readonly string label;
			private float weight;
			private bool isReverseEdge;

			public PCGraphNode Source
			{
				get
				{
					return this.source;
				}
			}

			public PCGraphNode Destination
			{
				get
				{
					return this.destination;
				}
			}

			public string Label
			{
				get
				{
					return this.label;
				}
			}

			public float Weight
			{
				get
				{
					return this.weight;
				}
				set
				{
					this.weight = value;
				}
			}

			public bool IsReverseEdge
			{
				get
				{
					return this.isReverseEdge;
				}
				set
				{
					this.isReverseEdge = value;
				}
			}

			public PCGraphEdge(PCGraphNode source, PCGraphNode destination) : this(source, destination, null)
			{
			}

			public PCGraphEdge(PCGraphNode source, PCGraphNode destination, string label)
			{
				this.source = source;
				this.destination = destination;
				this.label = label;
				this.isReverseEdge = false;
				this.weight = 1.0f;
			}
		}

		/// <summary>
		/// Candidate pairing of a local (First) and a foreign (Second) node. Sigma0 keeps the
		/// starting similarity, Sigma the current score, and NewSigma the value Iterate computes
		/// before committing it. Setting Sigma0 resets Sigma too.
		/// </summary>
		private class PCGraphNode : Pair<AbstractNode, AbstractNode>
		{
			private readonly Pair<ObjectKey, ObjectKey> key;
			private float sigma0;
			private float sigma;
			private float newSigma;
			private readonly List<PCGraphEdge> inEdges;
			private readonly List<PCGraphEdge> outEdges;

			public Pair<ObjectKey, ObjectKey> Key
			{
				get
				{
					return this.key;
				}
			}

			public float Sigma0
			{
				get
				{
					return this.sigma0;
				}
				set
				{
					this.sigma0 = value; this.sigma = value;
				}
			}

			public float Sigma
			{
				get
				{
					return this.sigma;
				}
				set
				{
					this.sigma = value;
				}
			}

			public float NewSigma
			{
				get
				{
					return this.newSigma;
				}
				set
				{
					this.newSigma = value;
				}
			}

			public List<PCGraphEdge> InEdges
			{
				get
				{
					return this.inEdges;
				}
			}

			public List<PCGraphEdge> OutEdges
			{
				get
				{
					return this.outEdges;
				}
			}

			/// <summary>
			/// Without an explicit score, the starting sigma is the pair's Match.GetSimilarity.
			/// </summary>
			public PCGraphNode(AbstractNode node1, AbstractNode node2)
				: this(node1, node2, Match.GetSimilarity(node1, node2))
			{
			}

			public PCGraphNode(AbstractNode node1, AbstractNode node2, float sigma0)
				: base(node1, node2)
			{
				this.inEdges = new List<PCGraphEdge>();
				this.outEdges = new List<PCGraphEdge>();
				this.sigma0 = sigma0;
				this.sigma = sigma0;
				this.key = Pair.Create(node1.Key, node2.Key);
			}

			public void DistributeEdgeWeights()
			{
				if (this.inEdges != null)
				{
					int count = this.inEdges.Count;
					foreach (PCGraphEdge edge in this.inEdges)
					{
						edge.Weight /= count;
					}
				}
			}
		}

        /// <summary>
        /// Defines one propagation step: a node's new score is GetBase plus GetEdgeContribution
        /// over each incoming edge, optionally normalised. OnIterationEnded can then adjust state
        /// for the next step.
        /// </summary>
        private abstract class Formula
        {
            public virtual bool NormalizeSigma
            {
                get
                {
                    return true;
                }
            }

            protected Formula()
            {
            }

            public abstract float GetBase(PCGraphNode node);

            public abstract float GetEdgeContribution(PCGraphEdge edge);

            public virtual void OnIterationEnded()
            {
            }
        }

		/// <summary>
		/// Keeps the current score and adds source score × edge weight × factor. The factor starts
		/// at the decay and is multiplied by it after each step, so with 0.5 edges contribute 0.5,
		/// 0.25, 0.125 and so on, and later steps change less.
		/// </summary>
		private class FormulaBasic : Formula
		{
			protected float factor;
			private readonly float decay;

			public FormulaBasic(float decay)
			{
				this.factor = decay;
				this.decay = decay;
			}

			public override float GetBase(PCGraphNode node)
			{
				return node.Sigma;
			}

			public override float GetEdgeContribution(PCGraphEdge edge)
			{
				return edge.Source.Sigma * edge.Weight * this.factor;
			}

			public override void OnIterationEnded()
			{
				this.factor *= this.decay;
			}
		}

		/// <summary>
		/// Adds the starting similarity to both the base and the source term. A pair with Sigma0
		/// 0.6 and Sigma 0.6 therefore starts each step at 1.2, and its initial score keeps
		/// counting every round.
		/// </summary>
		private class FormulaC : FormulaBasic
		{
			public FormulaC(float decay)
				: base(decay)
			{
			}

			public override float GetBase(PCGraphNode node)
			{
				return node.Sigma0 + node.Sigma;
			}

			public override float GetEdgeContribution(PCGraphEdge edge)
			{
				return (edge.Source.Sigma0 + edge.Source.Sigma) * edge.Weight * this.factor;
			}
		}
    }
}
