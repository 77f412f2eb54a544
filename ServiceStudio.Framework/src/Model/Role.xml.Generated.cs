/*
 * Declares the scope entry and scope cache types used in Role's scope lookups. Both only hand the
 * owning role to their base classes, and each exposes that owner cast back to Role.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Undo;
    
    
    // Element
    public sealed partial class Role
    {
        private class RoleScopeEntry :
            AbstractRoleScopeEntry
        {
            private Role Owner
            {
                get { return ((Role)OwnerObject); }
            }

            public RoleScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Role owner) :
                base(parent, context, owner)
            {
            }
        }

        private class RoleScopeCache :
            AbstractRoleScopeCache
        {
            private Role Owner
            {
                get { return ((Role)owner); }
            }

            public RoleScopeCache(Role owner) :
                base(owner)
            {
            }

            /// <summary>
            /// Adds only the entries the base cache provides.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
    }
}
