namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the read-only rows that the properties pane shows for a relationship: the entity
    /// the reference attribute belongs to, and the delete rule of that attribute.
    /// </summary>
    internal static class IWIInteractSwitchConditionName
    {
        // chosen: the tree holds no value for this
        public const string IN_INTERACTIONS_INDEX = "Entity";
        public const string RECORD_SELECTION_MODE = "Delete Rule";
    }
}
