/*
 * Collects the conflict tallies and per-element conflict records for one merge unit. A caller sets
 * the counters and flags through the properties and appends records one at a time, and readers
 * then enumerate them. No setter checks its value, so nothing keeps Conflicts equal to the sum of
 * the category counters.
 */
using ServiceStudio.Framework.Merge.Metrics;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public class MergeUnitConflicts : IMergeUnitConflicts
    {
        /// <summary>
        /// Filled only through AddElementConflictInfo. ElementsInfo hands out this same list, so
        /// readers see later additions, and duplicate or null records are kept as given.
        /// </summary>
        private readonly List<IElementConflictInfo> elements = new List<IElementConflictInfo>();

        private string element;
        private bool startedInConflict;

        private int conflicts;
        private int extraConflicts;
        private int unknownConflicts;
        private int textualConflicts;
        private int removedAndChangedConflicts;
        private int collectionOrderConflicts;

        public string Element { get => element; set => element = value; }
        public bool StartedInConflict { get => startedInConflict; set => startedInConflict = value; }
        public IEnumerable<IElementConflictInfo> ElementsInfo { get => elements; }

        public int Conflicts { get => conflicts; set => conflicts = value; }
        public int ExtraConflicts { get => extraConflicts; set => extraConflicts = value; }
        public int UnknownConflicts { get => unknownConflicts; set => unknownConflicts = value; }
        public int TextualConflicts { get => textualConflicts; set => textualConflicts = value; }
        public int RemovedAndChangedConflicts { get => removedAndChangedConflicts; set => removedAndChangedConflicts = value; }
        public int CollectionOrderConflicts { get => collectionOrderConflicts; set => collectionOrderConflicts = value; }

        public void AddElementConflictInfo(IElementConflictInfo element)
        {
            elements.Add(element);
        }
    }
}
