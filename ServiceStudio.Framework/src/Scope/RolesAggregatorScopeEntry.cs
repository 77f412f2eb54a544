/*
 * Shows the roles of the context's eSpace under a "Roles" scope folder, filtered through
 * VisibleScopeEntries for the given parent and context.
 */
using System.Linq;

using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class RolesAggregatorScopeEntry : AggregatorScopeEntry
    {
        /// <summary>
        /// SystemRole instances are removed before the visibility filter, so they never appear in
        /// this folder.
        /// </summary>
        public RolesAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, "Roles", p => context.OwnerESpace.GetAllChildrenOfType<AbstractRole>().Where(pa => !(pa is SystemRole)).VisibleScopeEntries(p, context))
        {
        }

        public override Icon Icon => "ServiceStudio.Framework/Images/Role.ico".ToIcon();
    }
}
