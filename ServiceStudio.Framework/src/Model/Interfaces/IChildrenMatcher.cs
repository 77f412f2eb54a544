namespace ServiceStudio.Model.Interfaces
{
    public interface IChildrenMatcher
    {
        /// <summary>
        /// The object of the target collection that the local child matches, or null.
        /// </summary>
        AbstractObject FindMatch(AbstractObject localChild, global::ServiceStudio.Merge.MatcherData matcherData);
    }
}
