/*
 * Referenceable entity kind layer that adds no overrides of its own.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractCoreEntityKind : AbstractReferenceableEntityKind {

        protected AbstractCoreEntityKind() : base() {}
    }
}
