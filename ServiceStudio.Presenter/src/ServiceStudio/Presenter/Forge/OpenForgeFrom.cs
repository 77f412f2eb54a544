/*
 * Places in the UI from which Forge can be opened, such as the toolbox or OmniSearch.
 */
namespace ServiceStudio.Presenter.Forge
{
    public enum OpenForgeFrom
    {
        ToolBox,
        ManageDependencies,
        ForgeTab,
        OmniSearch,
        ApplicationList,
        BellUpdateLink,
        ScreenTemplates,
        SampleApps,
        DataIntegrationsPicker,
        Other
    }
}
