namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Stages are listed in the order they are declared.
    /// </summary>
    public enum SampleAppInstallationProgressStage
    {
        DependencyAnalysis,
        PreparingApp,
        AppsInstallation,
        // chosen: the tree holds no value for this
        CheckingDependencies
    }
}
