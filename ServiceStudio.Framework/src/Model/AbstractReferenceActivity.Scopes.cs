using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    #pragma warning disable 661
    public abstract partial class AbstractReferenceActivity
    {
        #region Inner Classes

        /// <summary>
        /// Cache class for an instance of AbstractReferenceActivity.
        /// </summary>
        protected class AbstractReferenceActivityScopeCache : AbstractObjectScopeCache
        {
            private AbstractReferenceActivity Owner
            {
                get
                {
                    return (AbstractReferenceActivity)owner;
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AbstractReferenceActivityScopeCache"/> class.
            /// </summary>
            ///<param name="owner">The <see cref="AbstractReferenceActivity"/> object that owns this cache.</param>
            public AbstractReferenceActivityScopeCache(AbstractReferenceActivity owner)
                : base(owner)
            {
            }

            /// <inheritdoc />
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry class for an instance of AbstractReferenceActivity.
        /// </summary>
        protected class AbstractReferenceActivityScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractReferenceActivity Owner
            {
                get
                {
                    return (AbstractReferenceActivity)OwnerObject;
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AbstractReferenceActivityScopeEntry"/> class for the specified object.
            /// </summary>
            ///<param name="parent">The parent <see cref="ScopeEntry"/> object of this instance or null.</param>
            ///<param name="context">The <see cref="AbstractObject"/> object that owns this entry.</param>
            ///<param name="owner">The <see cref="AbstractReferenceActivity"/> object that owns this entry.</param>
            public AbstractReferenceActivityScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceActivity owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion
    }
    #pragma warning restore 661
}
