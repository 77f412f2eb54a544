/*
 * Fits the JavaScript node into scope lookup. The node always stays in scope, appears under a
 * parent scope as its own entry type, and gets its top-level entries from a cache built for it.
 */
using ServiceStudio.LightweightExpressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public partial class JavascriptNode
        {
            /// <summary>
            /// This node is never excluded from scope, whatever the context or property being
            /// edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
                return false;
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call builds a new entry wrapping this node under the given parent and
                // context.
                return new JavascriptNodeScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                // Each call creates a new cache bound to this node.
                return new JavascriptNodeScopeCache(this);
            }
        }
    }
}
