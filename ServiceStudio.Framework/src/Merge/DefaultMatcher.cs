/*
 * Finds the foreign counterpart of a local child by merge id, through one shared instance.
 * Candidates that MatcherData returns for that merge id are kept only when they are a different
 * object of the same kind.
 */
using System;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;

namespace ServiceStudio.Merge {
    internal sealed class DefaultMatcher : IChildrenMatcher {
        private static DefaultMatcher instance = new DefaultMatcher();

        public static DefaultMatcher Instance {
            get { return DefaultMatcher.instance; }
        }

        private DefaultMatcher() {}

        public AbstractObject FindMatch(AbstractObject localChild, MatcherData matcherData) {
            var mergeId = localChild.GetMergeId();

            var candidates = matcherData.GetTargetObjectsByMergeId(mergeId)
                .Where(foreignObj => !ReferenceEquals(foreignObj, localChild) && HasSameKind(foreignObj, localChild));

            // With several candidates, the first one whose Match is null is chosen, or null if all
            // have one; with one or none, that candidate or null is returned.
            if (candidates.Count() > 1) {
                return candidates.FirstOrDefault(child => child.Match == null);
            } else {
                return candidates.SingleOrDefault();
            }
        }
        
        public static bool HasSameKind(ServiceStudio.Model.AbstractObject local, ServiceStudio.Model.AbstractObject foreign){
            // Runtime types must be identical, so a subclass never matches its base. Custom
            // objects must also have descriptors that are equal under ==.
            if(local.GetType() != foreign.GetType()){
                return false;
            }
            
            var localCustomObj = local as ServiceStudio.Model.Interfaces.ICustomObject;
            var foreignCustomObj = foreign as ServiceStudio.Model.Interfaces.ICustomObject;
            if(localCustomObj != null && foreignCustomObj != null){
                if(localCustomObj.GetCustomObjectDescriptor() != foreignCustomObj.GetCustomObjectDescriptor()){
                    return false;
                }
            }
            return true;
        }
	}
}
