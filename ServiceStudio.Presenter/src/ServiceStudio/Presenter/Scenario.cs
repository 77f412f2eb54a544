namespace ServiceStudio.Presenter
{
    /// <summary>
    /// FromEnvironment is the zero value and therefore the default.
    /// </summary>
    public enum Scenario
    {
        FromEnvironment,
        OtherVersion,
        CompareAndMerge,
        // chosen: the tree holds no value for this
        RestoreToVersion,
        Update
    }
}
