
/*
 * Type kind layer for generic types, with no overrides.
 */
namespace ServiceStudio.Model {

    public abstract class AbstractGenericTypeKind : AbstractTypeKind {
        protected AbstractGenericTypeKind() : base() { }
    }
}
