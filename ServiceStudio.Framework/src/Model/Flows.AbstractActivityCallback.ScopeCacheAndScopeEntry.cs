/*
 * Scope cache and scope entry types for AbstractActivityCallback, each layered on the matching
 * AbstractActivityAction type. Neither adds scope content; they give the base behaviour an Owner
 * typed as AbstractActivityCallback.
 */
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using Collections = global::C5;
using Ext = BridaNia.FrameworkExtensions;
using ModelUI = BridaNia.Model.UI;
using ModelWeb = BridaNia.Model.UI.Web;
using ServiceStudio.CopyPaste;
using C5;
using ServiceStudio.Common;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        #region NESTED CLASSES
        public abstract partial class AbstractActivityCallback : AbstractActivityAction, BridaNia.Model.Logic.ICallback
        {
            #region SCOPE
            /// <summary>
            /// The cache builds its entries through the base AbstractActivityActionScopeCache and
            /// adds none of its own.
            /// </summary>
            protected class AbstractActivityCallbackScopeCache : AbstractActivityActionScopeCache
            {
                private AbstractActivityCallback Owner
                {
                    get
                    {
                        // Casts the inherited owner field, so it succeeds while that field still
                        // holds the AbstractActivityCallback passed to the constructor.
                        return (AbstractActivityCallback)owner;
                    }
                }

                public AbstractActivityCallbackScopeCache(AbstractActivityCallback owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Only the base entries are added, so a callback's cached scope matches that
                    // of a plain activity action.
                    base.AddEntries();
                }
            }

            protected class AbstractActivityCallbackScopeEntry : AbstractActivityActionScopeEntry
            {
                /// <summary>
                /// The new modifier hides the base Owner, so callers using this class see the
                /// narrower type.
                /// </summary>
                private new AbstractActivityCallback Owner
                {
                    get
                    {
                        // Reads OwnerObject, not the cache's owner field.
                        return (AbstractActivityCallback)OwnerObject;
                    }
                }

                public AbstractActivityCallbackScopeEntry(Scope.ScopeEntry parent, AbstractObject context, AbstractActivityCallback owner)
                    : base(parent, context, owner)
                {
                }
            }
            #endregion SCOPE
        }
        #endregion NESTED CLASSES
    }
}
