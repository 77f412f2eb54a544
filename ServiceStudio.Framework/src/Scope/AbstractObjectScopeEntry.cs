using System.Collections.Generic;
using ServiceStudio.Model;
using System.Linq;

namespace ServiceStudio.Scope
{
    /// <summary>
    /// A scope entry backed by a model object, which supplies name, icon, exclusion and owner.
    /// </summary>
    public abstract class AbstractObjectScopeEntry: ScopeEntry
    {
        private readonly Icon icon;
        // The model object this entry stands for.
        protected readonly AbstractObject owner;
 
        //NOTE: This method is final to add the AbstractObject specific functionality
        public sealed override bool ExcludeFromScope()
        {
            return this.owner.ExcludeFromScope(this.context, null);
        }

        public override string Name
        {
            get { return this.owner.NameForScope; }
        }

        public AbstractObjectScopeEntry(ScopeEntry parent, AbstractObject context, AbstractObject owner)
            : base(parent, context)
        {
            this.owner = owner;
        }

        public override Icon Icon
        {
            get
            {
                // An icon given to this entry takes priority; otherwise the owner's icon is used.
                if (!this.icon.IsEmpty())
                    return this.icon;

                return this.owner.Icon;
            }
        }

        protected virtual IEnumerable<ScopeEntry> GetExtraChildren()
        {
            return Enumerable.Empty<ScopeEntry>();
        }      

        protected override IEnumerable<ScopeEntry> GetChildren()
        {
            // Subclasses add children through GetExtraChildren without replacing the base
            // children.
            return base.GetChildren().Concat(GetExtraChildren());
        }

        //NOTE: This method is final to make sure that OwnerObject is always non-null
        public sealed override AbstractObject OwnerObject
        {
            get
            {
                return this.owner;
            }
        }
    }
}
