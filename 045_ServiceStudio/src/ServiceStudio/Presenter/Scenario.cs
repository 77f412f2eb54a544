namespace ServiceStudio.Presenter
{
    /// <summary>
    /// FromEnvironment is the zero value and therefore the default.
    /// </summary>
    public enum Scenario
    {
        FromEnvironment,
        OtherVersion,
        CompareAndMerge
    }
}
