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
        CustomizeFirstAppDialog,
        // chosen: the tree holds no value for this
        AddSensor,
        AddSensor_Runtime,
        Button,
        ChangeScreen,
        Finished,
        ShowChangedScreen
    }
}
