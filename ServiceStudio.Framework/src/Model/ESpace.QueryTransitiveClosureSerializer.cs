namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// XML serializer used for the query transitive closure.
        /// </summary>
        partial class QueryTransitiveClosureSerializer: Serialization.BaseXmlSerializer
        {
        }
    }
}
