/*
 * Holds two shared read-only strings used by the serialization code.
 */
namespace ServiceStudio.Serialization
{
    public static class SerializationConstants
    {
        public static readonly string NoType = "none";
        public static readonly string EnumType = "enum";
    }
}
