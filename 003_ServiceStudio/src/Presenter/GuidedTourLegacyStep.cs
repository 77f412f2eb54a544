namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Steps of the legacy guided tour, in the order they are shown.
    /// </summary>
    public enum GuidedTourLegacyStep
    {
        HomeModule,
        OpenInBrowser,
        InterfaceTab,
        DataTab,
        LogicTab,
        CustomizeFirstAppDialog
    }
}
