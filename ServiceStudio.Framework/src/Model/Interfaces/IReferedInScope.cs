/*
 * Name-referable object that can invalidate the top-level scope caches of its possible referers.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferedInScope: IReferedByName
    {
        void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
    }
}
