using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Commands
{
	/// <summary>
	/// Places nodes on a sparse grid of occupied cells so free space can be found without comparing
	/// every pair of nodes.
	/// </summary>
	public static class FlowArrange
	{
		// 3 nodes (- 1 per dimension) are moved relatively to the source, but once these 
		// distances are no longer big enough for a node to fit, we move a grid instead
		// This is why the value here is 2 instead of 3, after the subtraction.
		private static int GetBase2ShiftCount(int number)
		{
			// Zero or a negative number would never reach 1 by halving, so the loop would not end.
			DebugExtensions.MustBeTrue(number > 0);
			int result = 0;
			// Gives floor(log2(number)); for example 512 gives 9 and 600 also gives 9, since the
			// remainder bits are dropped.
			while (number != 1)
			{
				result++;
				number >>= 1;
			}
			return result;
		}

		private static bool NeedsAdjust(int nodeGrid, int shiftCount, int nodePos)
		{
			// True when the position does not fall exactly on a cell boundary, so the node spills
			// into one more cell.
			return (nodeGrid << shiftCount) != nodePos;
		}

		private static void OccupyPosInMatrix(NodesMatrix matrix, int nodeX, int nodeY, int shiftCountX, int shiftCountY, int numXTiers, int numYTiers)
		{
			// We divide each position line and component by -4 to have all the nodes positions represented 
			// with an index in the matrix. For example nodes inside this area are represented on the matrix with the same X [0, 500] and Y [0, 720]
			// nodeX and nodeY are the node's positions in the Flow / Screen and can only be positivebecause no negative numbers appear inside Flows
			// and there's a mechanism to move all noeds to the right of <X: 0, Y: 0>, so they all have values above those numbers
			int matrixX = nodeX >> shiftCountX;
			int matrixY = nodeY >> shiftCountY;

			// Scales the tier count by the shift, not by the number of cells per node, so the
			// count of cells marked depends on shiftCountX.
			numXTiers = numXTiers * shiftCountX;
			numYTiers = numYTiers * shiftCountY;

			bool needsAdjustY = NeedsAdjust(matrixY, shiftCountY, nodeY);
			bool needsAdjustX = NeedsAdjust(matrixX, shiftCountX, nodeX);

			//Loop for all nodes X and Y tiers (I.E. 24000 / 1500 = 16, 21000 / 1500 = 14)
			for (int xTiersCounter = 0; xTiersCounter < numXTiers; xTiersCounter++)
			{
				int matrixYStore = matrixY;
				for (int yTiersCounter = 0; yTiersCounter < numYTiers; yTiersCounter++)
				{
					matrix.OccupyPos(matrixX, matrixY);

					matrixY++;

				}
				// The extra cell is marked at matrixY, the row where the inner loop stopped, one
				// past the last tier row.
				if (needsAdjustY)
				{
					matrix.OccupyPos(matrixX, matrixY);
				}
				matrixX++;
				matrixY = matrixYStore;
			}

			// After the loop, matrixX already points one column past the last tier, so this marks
			// the spill column.
			if (needsAdjustX)
			{
				for (int yTiersCounter = 0; yTiersCounter < numYTiers; yTiersCounter++)
				{
					matrix.OccupyPos(matrixX, matrixY);
					matrixY++;
				}
				if (needsAdjustY)
				{
					matrix.OccupyPos(matrixX, matrixY);
				}

			}
		}

		// <summary>
		// Parses all the nodes of the flow to move them to a grid system that allows easier calculations.
		// and detection of available empty spaces in the flow
		// </summary>
		private static NodesMatrix GetNodesMatrix(AbstractFlow flow, HashSet<ObjectKey> nodeKeysToIgnore, int shiftCountX, int shiftCountY)
		{
			// Nodes passed in nodeKeysToIgnore are left out, so the nodes being placed do not
			// block their own new positions.
			var matrix = new NodesMatrix();
			
			var defaultNodeSize = ModelFrameworkConstants.NodeSizes.DefaultNodeSize;
			flow.Nodes
				.Where(node => !nodeKeysToIgnore.Contains(node.Key))
				.Apply(node =>
				{
					Pair<int, int> size = node.GetSize();
					// Width and height in tiers are rounded up, so any node larger than the
					// default size takes a whole extra tier.
					OccupyPosInMatrix(matrix, node.X, node.Y, shiftCountX, shiftCountY,
						(int)Math.Ceiling((decimal)size.First / defaultNodeSize.First),
						(int)Math.Ceiling((decimal)size.Second / defaultNodeSize.Second)
						);
				});

			return matrix;
		}

		private sealed class NodesMatrix
		{
			/// <summary>
			/// Maps a cell column to the set of occupied rows; cells never marked are free.
			/// </summary>
			IDictionary<int, HashSet<int>> matrix;

			public NodesMatrix()
			{
				matrix = new Dictionary<int, HashSet<int>>();
			}

			public void OccupyPos(int x, int y)
			{
				HashSet<int> hashSet;
				if (!matrix.TryGetValue(x, out hashSet))
				{
					hashSet = new HashSet<int>();
					matrix.Add(x, hashSet);
				}

				hashSet.Add(y);
			}

			public bool IsPosOccupied(int x, int y)
			{
				HashSet<int> hashSet;
				return matrix.TryGetValue(x, out hashSet) && hashSet.Contains(y);
			}
		}

		/// <summary>
		/// Must walk the same cells as OccupyPosInMatrix, or a node could be judged free while
		/// overlapping a marked cell.
		/// </summary>
		private static bool IsPosOverNode(NodesMatrix matrix, int nodeX, int nodeY, int shiftCountX, int shiftCountY, int numXTiers, int numYTiers)
		{
			// We divide each position line and component by -4 to have all the nodes positions represented 
			// with an index in the matrix. For example nodes inside this area are represented on the matrix with the same X [0, 500] and Y [0, 720]
			// nodeX and nodeY are the node's positions in the Flow / Screen and can only be positivebecause no negative numbers appear inside Flows
			// and there's a mechanism to move all noeds to the right of <X: 0, Y: 0>, so they all have values above those numbers
			int matrixX = nodeX >> shiftCountX;
			int matrixY = nodeY >> shiftCountY;

			numXTiers = numXTiers * shiftCountX;
			numYTiers = numYTiers * shiftCountY;

			bool needsAdjustY = NeedsAdjust(matrixY, shiftCountY, nodeY);
			bool needsAdjustX = NeedsAdjust(matrixX, shiftCountX, nodeX);

			//Loop for all nodes X and Y tiers (I.E. 24000 / 1500 = 16, 21000 / 1500 = 14)
			for (int xTiersCounter = 0; xTiersCounter < numXTiers; xTiersCounter++)
			{
				int matrixYStore = matrixY;
				for (int yTiersCounter = 0; yTiersCounter < numYTiers; yTiersCounter++)
				{
					if (matrix.IsPosOccupied(matrixX, matrixY))
					{
						return true;
					}
					matrixY++;
				}
				if (needsAdjustY)
				{
					if (matrix.IsPosOccupied(matrixX, matrixY))
					{
						return true;
					}
				}
				matrixX++;
				matrixY = matrixYStore;
			}
			if (needsAdjustX)
			{
				for (int yTiersCounter = 0; yTiersCounter < numYTiers; yTiersCounter++)
				{
					if (matrix.IsPosOccupied(matrixX, matrixY))
					{
						return true;
					}
					matrixY++;
				}
				if (needsAdjustY)
				{
					if (matrix.IsPosOccupied(matrixX, matrixY))
					{
						return true;
					}
				}

			}
			return false;
		}

		private static void ArrangeNodesInFlow(AbstractFlow flow, IEnumerable<AbstractNode> nodes_, AbstractNode source, bool fullArrange)
		{
			// A source and fullArrange exclude each other: a full arrange has no anchor node.
			if (source != null)
				DebugExtensions.MustBeFalse(fullArrange);
			else if (fullArrange)
				DebugExtensions.MustNotBeSet(source);

			var defaultNodeSize = ModelFrameworkConstants.NodeSizes.DefaultNodeSize;
			// The sort makes the placement order fixed, whatever order the caller gives.
			var nodes = nodes_.OrderBy(n => n).ToArray();

			// For example, a default size of 1024 gives a shift of 10 - 2 = 8, which is 256 units
			// per cell.
			int shiftCountX = GetBase2ShiftCount(defaultNodeSize.First) - 2;
			int shiftCountY = GetBase2ShiftCount(defaultNodeSize.Second) - 2;

			// A full arrange starts from an empty matrix, because every node in the flow is being
			// placed again.
			NodesMatrix matrix = fullArrange ? new NodesMatrix() : GetNodesMatrix(flow, new HashSet<ObjectKey>(nodes.Select(node => node.Key)), shiftCountX, shiftCountY);

			if (source != null)
			{
				int i = 0;
				// Tries each ring slot around the source until one is free; the bound stops at the
				// last slot, so if all are taken the last one is used.
				for (; i < shifts.Count - 1; i = (i + 1) % shifts.Count)
				{
					Pair<float, float> shift = shifts[i];
					int x = source.X + (int)(shift.First * defaultNodeSize.First);
					int y = source.Y + (int)(shift.Second * defaultNodeSize.Second);

					if (!IsPosOverNode(matrix, x, y, shiftCountX, shiftCountY, 1, 1))
					{
						break;
					}
				}

				// Each node takes the next ring slot after the first free one, wrapping around
				// after eight.
				foreach (AbstractNode node in nodes)
				{
					Pair<float, float> shift = shifts[i];
					node.X = (source.X + (int)(shift.First * defaultNodeSize.First));
					node.Y = (source.Y + (int)(shift.Second * defaultNodeSize.Second));
					i = (i + 1) % shifts.Count;
				}
			}


			int nodeCount = 0;
			int nodeIndex;
			for (nodeIndex = 0; nodeIndex < nodes.Length; nodeIndex++)
			{
				// We need to freeze the initial positions of all the nodes, because they're going to move when we arrange the first one.
				AbstractNode node = nodes[nodeIndex];
				int nodeInitialX = node.X;
				int nodeInitialY = node.Y;
				Pair<int, int> size = node.GetSize();
				int numXTiers = (int)Math.Ceiling((decimal)size.First / defaultNodeSize.First);
				int numYTiers = (int)Math.Ceiling((decimal)size.Second / defaultNodeSize.Second);

				if (nodeInitialX < 0)
				{
					nodeInitialX = 0;
				}

				if (nodeInitialY < 0)
				{
					nodeInitialY = 0;
				}

				// Steps 1.5 default widths at a time; with no source, each step also goes down a
				// third of that step.
				int stepX = (int)(defaultNodeSize.First * 1.5);

				while (IsPosOverNode(matrix, nodeInitialX, nodeInitialY, shiftCountX, shiftCountY, numXTiers, numYTiers))
				{
					// Moves away from the source side, so nodes to the left of the source keep
					// heading left.
					if (source == null || source.X <= nodeInitialX)
					{
						nodeInitialX += stepX;
					}
					else
					{
						nodeInitialX -= stepX;
					}

					if (source == null)
					{
						nodeInitialY += stepX / 3;
					}

				}

				if (source != null)
				{
					node.X = nodeInitialX;
					node.Y = nodeInitialY;
					OccupyPosInMatrix(matrix, node.X, node.Y, shiftCountX, shiftCountY, numXTiers, numYTiers);

				}

				else
				{
					int calculatedDiffX = nodeInitialX - node.X;
					int calculatedDiffY = nodeInitialY - node.Y;
					if (fullArrange)
					{
						// We need to move all the nodes on the array except the ones we already moved
						if (calculatedDiffX != 0 || calculatedDiffY != 0)
						{
							for (int i = nodeCount; i < nodes.Length; i++)
							{
								nodes[i].X += calculatedDiffX;
								nodes[i].Y += calculatedDiffY;
							}
						}
						// Marks the cells at node.X and node.Y, which are used as they are; they
						// were shifted if either offset was non-zero.
						OccupyPosInMatrix(matrix, node.X, node.Y, shiftCountX, shiftCountY, numXTiers, numYTiers);
					}
					//Doesn't need specific arrangement. i.e: Paste nodes, if there's no overlap
					else
					{
						// We need to move all the nodes on the array including the ones we already moved
						if (calculatedDiffX != 0 || calculatedDiffY != 0)
						{
							foreach (var n in nodes)
							{
								n.X += calculatedDiffX;
								n.Y += calculatedDiffY;
							}
						}
					}
				}


				nodeCount++;
			}

			// Only placement around a source shifts the whole flow back toward the origin.
			if (source != null)
			{
				// make sure no node is allocated to negative coordinates
				int minX = int.MaxValue;
				int minY = int.MaxValue;

				// Nodes still loading or importing are left out of the minimum and are not
				// shifted.
				foreach (var n in flow.Nodes.Where(n => !n.IsLoadingOrImporting))
				{
					minX = Math.Min(minX, n.X);
					minY = Math.Min(minY, n.Y);
				}

				const int IdealDistanceFromOriginXAxis = 500; // >= than 2 nodes
				const int IdealDistanceFromOriginYAxis = 500; // >= than 1.5 nodes, closer to source node

				// Shifts only toward positive coordinates; for example, a minimum X of 120 moves
				// every node 380 to the right.
				int moveX = Math.Max(0, IdealDistanceFromOriginXAxis - minX);
				int moveY = Math.Max(0, IdealDistanceFromOriginYAxis - minY);

				if (moveX != 0 || moveY != 0)
				{
					foreach (var n in flow.Nodes.Where(n => !n.IsLoadingOrImporting))
					{
						if (moveX != 0)
							n.X += moveX;
						if (moveY != 0)
							n.Y += moveY;
					}
				}
			}
		}

		public static void ArrangeAllNodesInFlow(AbstractFlow flow)
		{
			ArrangeNodesInFlow(flow, flow.Nodes, null, true);
		}

		public static void ArrangeNodesInFlow(AbstractFlow flow, IEnumerable<AbstractNode> nodes)
		{
			ArrangeNodesInFlow(flow, nodes, null /*source*/, false /*fullArrange*/ );
		}

		public static void ArrangeNodesInFlowAroundSource(AbstractNode source, IEnumerable<AbstractNode> nodes)
		{
			AbstractFlow flow = source.Parent as AbstractFlow;
			if (flow != null)
				ArrangeNodesInFlow(flow, nodes, source, false /*fullArrange*/ );
		}

		/// <summary>
		/// Eight slots around the source, 1.5 default sizes away, clockwise from the right; the
		/// order sets which free slot is tried first.
		/// </summary>
		private static readonly List<Pair<float, float>> shifts = new List<Pair<float, float>>
			{
				Pair.Create<float, float>(1.5f, 0),
				Pair.Create<float, float>(1.5f, 1.5f),
				Pair.Create<float, float>(0, 1.5f),
				Pair.Create<float, float>(-1.5f, 1.5f),
				Pair.Create<float, float>(-1.5f, 0),
				Pair.Create<float, float>(-1.5f, -1.5f),
				Pair.Create<float, float>(0, -1.5f),
				Pair.Create<float, float>(1.5f, -1.5f),
			};

		public static int SnapToGrid(double coordinate, int gridInterval)
		{
			// Rounds to the nearest multiple; for example, 350 with an interval of 228 gives 456.
			// Midpoints are rounded with Math.Round's default mode.
			return (int)Math.Round(coordinate / gridInterval) * gridInterval;
		}

		/// <summary>
		/// Places a node between SourceNode and TargetNode of a link in the available space
		/// If the positioning of the Node is not passed, the node is placed between the chosen link's borders
		/// If positioning is chosen, but it overlaps other nodes, push them forward, to give space to the new node proper placing
		///  <param name="takeNodeCurrentPositionIntoConsideration">
		///		If true, node's x, y position will be further processed to be placed between 
		///		current link's borders while pushing existing nodes forward to give some space.
		///  </param>
		/// </summary>
		public static void PlaceNodeInLink(AbstractLink link, AbstractNode node, bool takeNodeCurrentPositionIntoConsideration = false)
		{
			if (!takeNodeCurrentPositionIntoConsideration)
			{
				// The midpoint of the link; integer division truncates toward zero.
				node.X = link.TargetNode.X - ((link.TargetNode.X - link.SourceNode.X) / 2);
				node.Y = link.TargetNode.Y - ((link.TargetNode.Y - link.SourceNode.Y) / 2);
			}

			double sourceNodeX = link.SourceNode.X;
			double sourceNodeY = link.SourceNode.Y;
			double deltaX = link.TargetNode.X - sourceNodeX;
			double deltaY = link.TargetNode.Y - sourceNodeY;

			const int GridInterval = 228;
			var defaultNodeSize = ModelFrameworkConstants.NodeSizes.DefaultNodeSize;
			int maxDeltaX = defaultNodeSize.First * 2;
			int maxDeltaY = defaultNodeSize.Second * 2;

			double deltaXratio = GetRelativeLengthToNodePosition(
				link, node, takeNodeCurrentPositionIntoConsideration,
				sourceNodeX, deltaX, GridInterval, defaultNodeSize.First, maxDeltaX,
				isHorizontal: true);

			double deltaYratio = GetRelativeLengthToNodePosition(
				link, node, takeNodeCurrentPositionIntoConsideration,
				sourceNodeY, deltaY, GridInterval, defaultNodeSize.Second, maxDeltaY,
				isHorizontal: false);

			node.X = SnapToGrid(link.SourceNode.X + (deltaXratio * deltaX), GridInterval);
			node.Y = SnapToGrid(link.SourceNode.Y + (deltaYratio * deltaY), GridInterval);

			// The node has its final snapped position before the link is split around it.
			link.Split(node);
		}

		/// <summary>
		///  1. Calculates relative length between 0 and 1 where node is going to be placed depending on source/target node positions;
		///  2.1. If delta is lower than a grid interval, node will be placed in the mid of the distance;
		///  2.2. If delta is smaller than 3 nodes size, existing nodes will be pushed far away from the node that is going to be inserted to make some space.
		/// </summary>
		private static double GetRelativeLengthToNodePosition(
			AbstractLink link,
			AbstractNode node,
			bool takeNodeCurrentPositionIntoConsideration,
			double sourceNodeCoordinateOnAxis,
			double origSourceToTargetDeltaOnAxis, // delta between [source <-> target] node coordinate
			int gridInterval,
			int nodeSizeOnAxis,
			int maxSourceToTargetDeltaOnAxis,
			bool isHorizontal)
		{
			double relativeLocationBetweenNodes = 0;
			double sourceNodeCoordinateDeltaOnAxis = Math.Abs(origSourceToTargetDeltaOnAxis);

			// With a gap of under three node sizes, the nodes ahead are pushed along. With a gap
			// of less than one grid interval the ratio stays 0, so the node sits on the source's
			// coordinate.
			if (sourceNodeCoordinateDeltaOnAxis < nodeSizeOnAxis * 3)
			{
				if (sourceNodeCoordinateDeltaOnAxis >= gridInterval)
				{
					double moveTargetCoordinate = sourceNodeCoordinateDeltaOnAxis;
					relativeLocationBetweenNodes = 1;

					// if the height between nodes is smaller than the position of nodes, they need to go backwards in space to fit into it
					if (sourceNodeCoordinateDeltaOnAxis > maxSourceToTargetDeltaOnAxis)
					{
						// For example, with a maximum of 200 and a gap of 300, nodes move 100 and
						// the ratio is 2/3.
						moveTargetCoordinate = (maxSourceToTargetDeltaOnAxis * 2) - sourceNodeCoordinateDeltaOnAxis;
						relativeLocationBetweenNodes = (double)maxSourceToTargetDeltaOnAxis / sourceNodeCoordinateDeltaOnAxis;
					}

					if (isHorizontal)
						MoveNextNodesAheadHorizontally(link, node, gridInterval, moveTargetCoordinate);
					else
						MoveNextNodesAheadVertically(link, node, gridInterval, moveTargetCoordinate);
				}
			}
			else if (!takeNodeCurrentPositionIntoConsideration)
			{
				relativeLocationBetweenNodes = 0.5;
			}
			else
			{
				// calculate closeness to source node = 0 ... closeness to target node = 1
				relativeLocationBetweenNodes = ((isHorizontal ? node.X : node.Y) - sourceNodeCoordinateOnAxis) / origSourceToTargetDeltaOnAxis;
			}

			return relativeLocationBetweenNodes;
		}

		private static void MoveNextNodesAheadHorizontally(AbstractLink link, AbstractNode node, int gridInterval, double coordinate)
		{
			link.SourceNode
				.GetSelfAndPreviousOrNextNodes(null, true)
				.Where(n => n != node && !(n.X < node.X))
				.Apply(n =>
				{
					n.X = SnapToGrid(n.X, gridInterval);
					n.X += SnapToGrid(coordinate, gridInterval);
				});
		}

		private static void MoveNextNodesAheadVertically(AbstractLink link, AbstractNode node, int gridInterval, double coordinate)
		{
			link.SourceNode
				.GetSelfAndPreviousOrNextNodes(null, true)
				.Where(n => n != node && !(n.Y < node.Y))
				.Apply(n =>
				{
					n.Y = SnapToGrid(n.Y, gridInterval);
					n.Y += SnapToGrid(coordinate, gridInterval);
				});
		}
	}
}
