/*
 * Object with a preparation flow, created by CreatePreparation, and a top-level scope cache for a
 * context that excludes preparation nodes.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithPreparation : IObject
    {
        IPreparationFlow Preparation { get; }

        void CreatePreparation();
        global::ServiceStudio.Scope.ScopeCache GetTopLevelScopeEntriesCacheWithoutPreparationNodes(AbstractObject context);
    }
}
