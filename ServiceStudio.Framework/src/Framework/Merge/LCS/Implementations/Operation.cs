/*
 * Three-valued tag for a diff step: DELETE, INSERT or EQUAL.
 */
namespace ServiceStudio.Framework.Merge.LCS.Implementations
{
    public enum Operation
    {
        DELETE,
        INSERT,
        EQUAL
    }
}
