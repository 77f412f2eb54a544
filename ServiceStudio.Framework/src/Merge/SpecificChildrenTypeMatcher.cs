/*
 * Matches local children of one type to foreign children through a lookup table that a subclass
 * fills in Init, which runs on the first FindMatch call. Assigning the table also records
 * overrides in the source object's match tree for pairs not already linked by equal merge ids.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Collections;

namespace ServiceStudio.Merge {
	internal abstract partial class SpecificChildrenTypeMatcher<ParentType, ChildrenType> : global::ServiceStudio.Model.Interfaces.IChildrenMatcher
		where ParentType : AbstractObject
		where ChildrenType : AbstractObject {
		private System.Collections.Generic.Dictionary<ChildrenType, ChildrenType> localToForeign;
		private readonly MatchTree tree;
		private bool initialized;

		/// <summary>Fills the local-to-foreign lookup table; called once, on the first match.</summary>
		protected abstract void Init();

		protected SpecificChildrenTypeMatcher(ParentType sourceObj, ParentType targetObj) {
			// Only the source object's match tree is kept; it receives those overrides.
			tree = sourceObj.MatchTree;
		}

		protected System.Collections.Generic.Dictionary<ChildrenType, ChildrenType> LocalToForeign {
			set {
				localToForeign = value;
				foreach (System.Collections.Generic.KeyValuePair<ChildrenType, ChildrenType> localAndMatchingForeign in localToForeign) {
					ChildrenType local = localAndMatchingForeign.Key;
					ChildrenType foreign = localAndMatchingForeign.Value;
					// Pairs with equal merge ids are left alone; a null side or differing ids
					// forces an override.
					if (local == null
						|| foreign == null
						|| !local.GetMergeId().Equals(foreign.GetMergeId())) {
						tree.OverrideMatch(local, foreign);
					}
				}
			}
			get {
				if (localToForeign == null) {
					localToForeign = new System.Collections.Generic.Dictionary<ChildrenType, ChildrenType>();
				}
				return localToForeign;
			}
		}

		/*
		 * Returns the foreign element matching the child local element, if it exists.
		 */
		public AbstractObject FindMatch(AbstractObject localChild, MatcherData matcherData) {
			// Children of other types fall through to the default matcher.
			if (!(localChild is ChildrenType)) {
				return DefaultMatcher.Instance.FindMatch(localChild, matcherData);
			}

			ChildrenType localElement = (ChildrenType)localChild;

			if (!initialized) {
				Init();
				initialized = true;
			}

			ChildrenType matchingForeignElement = null; 
			if(localToForeign != null) {
				localToForeign.TryGetValue(localElement, out matchingForeignElement);
			}
			// A mapped foreign element counts only while it is still in the target collection;
			// otherwise null is returned.
			if (matchingForeignElement != null && global::ServiceStudio.Model.Collections.Contains(matcherData.TargetCollection, matchingForeignElement)) {
				return matchingForeignElement;
			}
			return null;
		}
	}
}
