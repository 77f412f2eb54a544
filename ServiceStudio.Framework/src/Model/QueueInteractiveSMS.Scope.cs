/*
 * Supplies this node's scope entry and its cached top-level scope entries, using
 * QueueInteractiveSMS-specific scope entry and cache types built around this node.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using ServiceStudio.PluginAPI;


namespace ServiceStudio.Model
{
    #region Namespace: Nodes

    public static partial class Nodes
    {
        public partial class QueueInteractiveSMS
        {
            #region Public methods

            /// <summary>
            /// Sealed, so no subclass can change the scope entry built for this node.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new QueueInteractiveSMSScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new QueueInteractiveSMSScopeCache(this);
            }

            #endregion
        }
    }

    #endregion
}
