/*
 * Properties panel callbacks: the view pulls objects info and whether its background is filled in,
 * and reports activation of the companion editor or the properties list and help requests.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate ObjectsInfo PropertiesPanelViewGetObjectsInfoEventHandler();

    public delegate bool PropertiesPanelViewIsBackgroundFilledInEventHandler();

    public delegate void PropertiesPanelViewCompanionEditorActivatedEventHandler();

    public delegate void PropertiesPanelViewPropertiesListActivatedEventHandler();

    public delegate void PropertiesPanelViewHelpRequestedEventHandler();
}
