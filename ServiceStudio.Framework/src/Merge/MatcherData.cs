using ServiceStudio.Hashes;
using ServiceStudio.Model;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Merge
{
    /// <summary>
    /// Store merge-related information of multiple modules and modules being merged in only 1 object
    /// </summary>
    /// <remarks>
    /// Currently: object to merge source and target collections and contains the targets dictionaries
    /// </remarks>
    public partial class MatcherData
    {
        public ISSCollection SourceCollection { get; private set; }
        public ISSCollection TargetCollection { get; private set; }

        // Filled on the first lookup (InitTargetsDictionary); null until then.
        private Dictionary<MergeId, List<AbstractObject>>? targetsByMergeId;

        public MatcherData(ISSCollection sourceCollection, ISSCollection targetCollection)
        {
            SourceCollection = sourceCollection;
            TargetCollection = targetCollection;
        }
        /// <summary>
        /// Store the children of the targets's collections by Merge Id
        /// </summary>
        private void InitTargetsDictionary()
        {
            //If there are children to be used as targets, so a dictionary is created to store each
            this.targetsByMergeId = new Dictionary<MergeId, List<AbstractObject>>();
            foreach (AbstractObject tgt in this.TargetCollection.AsAbstractObjectEnumerable)
            {
                MergeId tgtMergeId = tgt.GetMergeId();
                List<AbstractObject>? tgtList;

                // Targets sharing a merge id are grouped into one list instead of the later one
                // replacing the earlier.
                if (!this.targetsByMergeId.TryGetValue(tgtMergeId, out tgtList))
                {
                    tgtList = new List<AbstractObject>();
                    this.targetsByMergeId.Add(tgtMergeId, tgtList);
                }
                tgtList.Add(tgt);
            }
        }

        public IEnumerable<AbstractObject> GetTargetObjectsByMergeId(MergeId mergeId)
        {

            // An empty or null target collection short-circuits before indexing, so the dictionary
            // is never built for it.
            if (TargetCollection == null || TargetCollection.Count == 0) //Classic case when needs to target child in another branch
            {
                return Enumerable.Empty<AbstractObject>();
            }
            // Built once, on the first lookup against a non-empty target collection; later changes
            // to TargetCollection are not reflected in the index.
            if (this.targetsByMergeId == null) // we fill lazily to avoid filling it in case the matcher is fully succesful before
            {
                this.InitTargetsDictionary();
            }

            List<AbstractObject>? tgtList;
            // The null-forgiving operator holds because the branch above always builds the
            // dictionary; TryGetValue leaves tgtList null on a miss, so an unknown id yields an
            // empty sequence.
            _ = this.targetsByMergeId!.TryGetValue(mergeId, out tgtList);
            // The returned list is the stored dictionary entry itself, so callers see targets in
            // TargetCollection order and share one list per id.
            return tgtList ?? Enumerable.Empty<AbstractObject>();
        }
    }
}
