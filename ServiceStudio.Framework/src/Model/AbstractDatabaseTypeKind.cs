/*
 * URL-serializable type kind layer for database types, with no overrides.
 */
namespace ServiceStudio.Model 
{
    public abstract class AbstractDatabaseTypeKind : AbstractURLSerializableTypeKind 
    {
        protected AbstractDatabaseTypeKind() : base() {}
    }
}
