/*
 * Database type kind layer that adds no overrides of its own.
 */
namespace ServiceStudio.Model 
{
    public abstract class AbstractConstantDBTypeKind : AbstractDatabaseTypeKind 
    {
        protected AbstractConstantDBTypeKind() : base() {}
    }
}
