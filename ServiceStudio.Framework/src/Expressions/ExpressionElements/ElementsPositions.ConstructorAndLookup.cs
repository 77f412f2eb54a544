/*
 * Keeps one start/end position pair per element identifier in a dictionary and returns the pair
 * for a given identifier.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions.Visitors;

namespace ServiceStudio.Expressions.ExpressionElements
{
    partial class ElementsPositions
    {
        private IDictionary<ElementIdentifier, Pair<int, int>> elementsPositions = new Dictionary<ElementIdentifier, Pair<int, int>>();

        internal ElementsPositions() { }

        public Pair<int, int> GetElementPositions(ElementIdentifier elementId)
        {
            // Throws KeyNotFoundException for an identifier whose positions were never recorded.
            return elementsPositions[elementId];
        }
    }
}
