/*
 * Records position pairs per element identifier: the first update for an identifier adds a pair
 * with both ends at the given position, and later updates replace only the start or only the end.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions.Visitors;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed partial class ElementsPositions
    {
        private void ChangeElementPosition(ElementIdentifier elementId, int position, Func<Pair<int, int>, Pair<int, int>> newPositionBasedOnOld)
        {
            Pair<int, int> positions;
            if (elementsPositions.TryGetValue(elementId, out positions))
            {
                elementsPositions[elementId] = newPositionBasedOnOld(positions);
            }
            else
            {
                // Setting start 5 on a new identifier stores (5,5); a later end of 9 turns it into
                // (5,9).
                elementsPositions.Add(elementId, Pair.Create(position, position));
            }
        }

        internal void ChangeElementStartPosition(ElementIdentifier elementId, int position)
        {
            ChangeElementPosition(elementId, position, pair => Pair.Create(position, pair.Second));
        }

        internal void ChangeElementEndPosition(ElementIdentifier elementId, int position)
        {
            ChangeElementPosition(elementId, position, pair => Pair.Create(pair.First, position));
        }
    }
}
