/*
 * Defines the scope cache and entry for a process callback. The cache adds one runtime name,
 * ActivityId, after the extra entries of a standalone action flow. That entry is registered with
 * the NotFunction lookup kind, so it is meant only for non-function callbacks. The entry type and
 * the AddEntries override add nothing of their own.
 */
#nullable disable
using BridaNia.Model.Logic;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using static ServiceStudio.Model.ModelExtensions;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractProcessCallback : AbstractStandaloneActionFlow, ICallback
        {
            #region Scope related methods

            protected new partial class AbstractProcessCallbackScopeCache : AbstractStandaloneActionFlowScopeCache
            {
                protected override void AddExtraEntries()
                {
                    // Base extra entries are added first, so ActivityId comes after them. The
                    // property's type is given as a lambda, so GetActivityIdType runs only when
                    // that lambda is invoked, not while the cache is filled. The last argument
                    // passes the owning eSpace's IsIgnoringDuplicateScopeEntries flag through to
                    // Add.
                    base.AddExtraEntries();

                    // 'ActivityId' can only be used inside a non-function callback.
                    Add("ActivityId", ScopeLookupKind.NotFunction, (parent, context) => new RuntimeProperty(null, context, "ActivityId", true, () => ProcessNodes.AbstractNamedProcessActivity.GetActivityIdType(context, owner.OwnerESpace)), owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);
                }

                /// <summary>
                /// Typed view of the owner. The cast throws InvalidCastException if the owner is
                /// not a process callback.
                /// </summary>
                private AbstractProcessCallback Owner { get { return (AbstractProcessCallback)owner; } }

                public AbstractProcessCallbackScopeCache(AbstractProcessCallback owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected partial class AbstractProcessCallbackScopeEntry : AbstractStandaloneActionFlowScopeEntry
            {

                public AbstractProcessCallbackScopeEntry(ScopeEntry parent, AbstractObject context, AbstractProcessCallback owner) :
                    base(parent, context, owner)
                {
                }
            }

            #endregion
        }
    }
}
