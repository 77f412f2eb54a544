/*
 * Compares two element lists both ways with default equality and once with a caller-supplied
 * comparer, so callers learn what was removed, what was added, and what matches by default but
 * differs under the comparer.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

internal class CollectionDiff<T> {
    public List<T> LeftOnly { get; private init; }
    public List<T> RightOnly { get; private init; }
    public List<T> ComparerMatches { get; private init; }
    public bool HasDifferences {
        get {
            return !this.LeftOnly.IsEmpty<T>() || !this.RightOnly.IsEmpty<T>() || !this.ComparerMatches.IsEmpty<T>();
        }
    }

    public CollectionDiff(IList<T> currentModelElements, IList<T> newModelElements, IEqualityComparer<T> comparer) {
        // Except yields distinct elements, so duplicates collapse to one entry.
        this.LeftOnly = currentModelElements.Except(newModelElements).ToList();
        this.RightOnly = newModelElements.Except(currentModelElements).ToList();
        // Keeps current elements that the comparer finds absent from the new list but default
        // equality finds present. For example, if default equality checks only a key, then current
        // {A1} and new {A2} give {A1}.
        this.ComparerMatches = currentModelElements.Except(newModelElements, comparer).Where(element => !this.LeftOnly.Contains(element)).ToList();
    }
}
