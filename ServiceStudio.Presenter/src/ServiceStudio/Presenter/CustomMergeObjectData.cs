/*
 * Read-only record for one custom merge entry. It pairs a Match and a display name with the local
 * and foreign values, each given both as plain text and as a sequence of LCSAtom. The constructor
 * stores every argument as given, and the properties only return them, so the object never changes
 * after it is built.
 */
using System.Collections.Generic;
using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;

namespace ServiceStudio.Presenter
{
    public class CustomMergeObjectData
    {
        private readonly Match match;
        private readonly string displayName;

        private readonly string localValue;
        /// <summary>
        /// The LCS form of the same local value, kept beside the string so callers can use
        /// whichever they need.
        /// </summary>
        private readonly IEnumerable<LCSAtom> localLCSValue;

        private readonly string foreignValue;
        private readonly IEnumerable<LCSAtom> foreignLCSValue;

        public CustomMergeObjectData(Match match, string displayName, string localValue, IEnumerable<LCSAtom> localLCSValue,
            string foreignValue, IEnumerable<LCSAtom> foreignLCSValue)
        {
            this.match = match;
            this.displayName = displayName;

            this.localValue = localValue;
            this.localLCSValue = localLCSValue;

            this.foreignValue = foreignValue;
            this.foreignLCSValue = foreignLCSValue;
        }

        public Match Match { get { return this.match; } }

        public string DisplayName { get { return this.displayName; } }

        public string LocalValue { get { return this.localValue; } }

        public IEnumerable<LCSAtom> LocalLCSValue { get { return this.localLCSValue; } }

        public string ForeignValue { get { return this.foreignValue; } }

        public IEnumerable<LCSAtom> ForeignLCSValue { get { return this.foreignLCSValue; } }
    }
}
