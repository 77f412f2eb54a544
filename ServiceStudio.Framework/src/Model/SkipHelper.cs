using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {

    /// <summary>
    /// Decides, per merge match, whether the change it carries is left out of the merge; block
    /// instances, when given, are the ones whose argument and handler removals may go through.
    /// </summary>
    internal class SkipHelper {

        readonly IEnumerable<IWebBlockInstanceWidget> blockInstances;

        /// <summary>
        /// With no block instances, only top-level and metadata rules apply: removals of
        /// placeholder arguments, input arguments and event handlers are never skipped.
        /// </summary>
        public SkipHelper() {
            blockInstances = null;
        }

        public SkipHelper(IWebBlockInstanceWidget blockInstance) {
            blockInstances = blockInstance.ToEnumerable();
        }

        public SkipHelper(IEnumerable<IWebBlockInstanceWidget> blockInstances) {
            this.blockInstances = blockInstances;
        }

        /// <summary>
        /// A property change is left out when the object that holds it is left out by SkipObject.
        /// </summary>
        public bool SkipProperty(PropertyPair property) {
            return SkipObject(property.Match);
        }

        public bool SkipObject(Match m) {
            var localObject = m.LocalObject;

            // We want to skip objects inside of top-level elements
            // These objects will change when the extended version changes, but their keys will remain the same because
            // the top-level elements will always have a new key (when extended version changes, new top-level element is
            // brought from base, replacing its id, which forces its new id to be generated), so we don't want to change
            // its children. Eg.: if we have a donor with a screen and a screen template that is extended by the screen,
            // we don't want that template to change if we modify any part of the donor screen, since we would be doing
            // the exact same changes to the template that we did to the screen already.
            // Also, we don't want to remove objects from the fork. Imagine we opened a screen in different eSpaces.
            // That screen uses template T from SuperEspace. If we modified the template in one of the eSpaces to dirty
            // it, and then merged that eSpace with the others, if we did not have this check, that same screen would use
            // the merged template almost as if it had been extended, without ever changing versions. This way, even
            // after the merge, the screen still uses the template from SuperEspace, and only changes versions whenever
            // the template inside the eSpace in which the screen resides changes.
            if (localObject?.IsOrIsInside<ITopLevelReferenceElement>() == true)
                return !m.LocalObject.AbstractObjectKind.MergeNotRequiredToBringAllChildren &&
                        m.MatchType != MatchType.InForeignESpaceOnly;

            // Past this point only objects present solely in the foreign eSpace can be skipped;
            // any other match is merged.
            if (m.MatchType != MatchType.InForeignESpaceOnly)
                return false;

            var foreignObject = m.ForeignObject;

            // We want all ID changes to be preserved after merging, so only skip ID changes if they'll produce a
            // different ID
            if (foreignObject is AbstractMetadata)
                return true;

            // A null collection means no block instance is being removed, so argument removals are
            // kept.
            if (blockInstances is null)
                return false;

            // If a placeholder argument was removed by merge, skip this removal unless its parent block instance is
            // being removed as well
            if (foreignObject is IPlaceholderArgumentWidget placeholderArg)
                return blockInstances.Contains(placeholderArg.Parent);

            // Same for input arguments
            if (foreignObject is IInputArgument inputArg)
                return blockInstances.Contains(inputArg.Parent);

            // Event handlers are skipped only when their parent is one of the given block
            // instances.
            if (foreignObject is CustomEventHandler customEventHandler)
                return blockInstances.Any(b => b == customEventHandler.Parent);

            return false;
        }
    }

}
