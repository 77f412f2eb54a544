/*
 * Sorts a selection into reading order on the flow canvas: each object gets an (x, y) position,
 * and positions are compared row first, then column. Nodes use their own coordinates, links use
 * whichever endpoint node comes first, and any other object is placed at (0, 0). OrderBy is
 * stable, so equal positions keep their input order.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.SelectionOrdering
{
    public class FlowPositionSelectionOrdering : AbstractSelectionOrdering<AbstractObject>
    {
        protected override IEnumerable<AbstractObject> OrderSelection( IEnumerable<AbstractObject> selection )
        {
            return selection.OrderBy(obj => GetPositionOrder(obj), new PairPositionComparer());
        }

        private Pair<int, int> GetPositionOrder(AbstractObject obj)
        {
            AbstractNode node = obj as AbstractNode;

            if(node != null)
            {
                return Pair.Create(node.X, node.Y);
            }

            AbstractLink link = obj as AbstractLink;

            if(link != null)
            {
                var sourceOrder = GetPositionOrder(link.SourceNode);

                var targetOrder = GetPositionOrder(link.TargetNode);

                // Keeps the earlier endpoint, so a link sorts with whichever of its two nodes is
                // higher, or further left on the same row.
                if (new PairPositionComparer().Compare(sourceOrder, targetOrder) > 0) { return targetOrder; }

                return sourceOrder;
            }

            return Pair.Create(0, 0);
        }

        /// <summary>
        /// Compares 2 pair of integers so sorts in order of appearance for x,y coordinates.
        /// Similar to a one dimentional array where index is calculated by : index = width * y + x
        /// </summary>
        private class PairPositionComparer : IComparer<Pair<int, int>>
        {
            public int Compare( Pair<int, int> pointA, Pair<int, int> pointB )
            {
                // Y decides first: (9,1) precedes (0,2), while (3,2) precedes (5,2) because the
                // equal Y lets X decide.
                if (pointA.Second < pointB.Second) { return -1; }

                if (pointA.Second == pointB.Second)
                {
                    if (pointA.First < pointB.First) { return -1; }

                    if (pointA.First == pointB.First) { return 0; }
                }

                return 1;
            }
        }
    }
}
