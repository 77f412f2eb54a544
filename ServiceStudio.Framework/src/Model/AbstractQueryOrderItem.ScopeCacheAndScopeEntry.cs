// Attribute lines cut from AbstractQueryOrderItem.cs: a scope-generator marker of another design
// (Scope.Scope.DoesNotNeedInterfaceForScopedEntries, declared nowhere; a class named Scope inside the ServiceStudio.Scope
// namespace would hide that namespace from the files that import it). Left out of the build.
namespace ServiceStudio.Model
{
    public abstract partial class AbstractQueryOrderItem
    {
        [Scope.Scope.DoesNotNeedInterfaceForScopedEntries]
        protected partial class AbstractQueryOrderItemScopeCache
        {
        }

        [Scope.Scope.DoesNotNeedInterfaceForScopedEntries]
        protected partial class AbstractQueryOrderItemScopeEntry
        {
        }
    }
}
