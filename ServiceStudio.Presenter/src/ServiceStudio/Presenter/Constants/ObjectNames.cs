namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of object types.
    /// </summary>
    public static class ObjectNames
    {
        // chosen: the tree holds no value for this
        public const string Entity = "Entity";
    }
}
