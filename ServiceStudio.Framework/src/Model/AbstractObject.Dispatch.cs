using System;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    // The members that every generated model class overrides with its own type: visitor dispatch,
    // the typed-parent actions and the top-level scope cache.
    public abstract partial class AbstractObject
    {
        /// <summary>
        /// The kind of this object: its tag name, display name, where it may be placed and how it is created.
        /// </summary>
        public abstract AbstractObjectKind AbstractObjectKind { get; }

        /// <summary>
        /// True while the object is in its module's toolbar list (the ESpace sets and clears it).
        /// </summary>
        internal bool IsToolbarObject { get; set; }

        /// <summary>
        /// Double dispatch for <see cref="Visitor"/>; each class overrides it to call the Visit overload of its own type.
        /// </summary>
        public virtual void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Called by <see cref="Accept(RecursiveVisitor)"/> on the way down; each class overrides it to call the OnEnter
        /// overload of its own type.
        /// </summary>
        protected virtual VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Called by <see cref="Accept(RecursiveVisitor)"/> on the way back up.
        /// </summary>
        protected virtual void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Runs an action that needs this object's parent as an <see cref="Interfaces.IParent{T}"/> of this object's type.
        /// Only the classes know their parent's type, so each class overrides it with <c>action.Execute(Parent, this)</c>.
        /// </summary>
        public virtual void Execute(ParentDependentAction action)
        {
            throw new InvalidOperationException(GetType().Name + " has no typed parent to run " + action.GetType().Name + " on.");
        }

        /// <summary>
        /// Builds the cache of the scope entries this object adds for its descendants. By default the object adds
        /// none of its own and the lookup goes on in its parent's cache.
        /// </summary>
        protected virtual ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new OwnerScopeCache(this);
        }

        private sealed class OwnerScopeCache : AbstractObjectScopeCache
        {
            public OwnerScopeCache(AbstractObject owner) : base(owner)
            {
            }
        }
    }
}
