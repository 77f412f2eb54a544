namespace ServiceStudio.Model
{
    /// <summary>
    /// Help topic ids of the element kinds, by help section (read as ints by the kinds' HelpId).
    /// </summary>
    public static class TopicsMap
    {
        public static class StatementsTopics
        {
            public enum Node
            {
                // chosen: the tree holds no value for this (JSONDeserialize's HelpId is 30003, its property page 30004; the next pair follows)
                JSONSerialize = 30005,
            }
        }
    }

    /// <summary>
    /// Help topic ids of the property pages of the element kinds (read as ints by the kinds' PropertyHelpId).
    /// </summary>
    public static class PropertyTopicsMap
    {
        public static class StatementsProperties
        {
            public enum Node
            {
                // chosen: the tree holds no value for this (see TopicsMap.StatementsTopics.Node.JSONSerialize)
                JSONSerialize = 30006,
            }
        }
    }
}
