/*
 * Model features dialog callbacks: the view pulls the features and whether to show a warning, and
 * on OK hands the edited feature array back; cancel carries nothing.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void ModelFeaturesEditorViewCancelEventHandler();

    public delegate bool ModelFeaturesEditorViewShouldShowWarningEventHandler();

    public delegate ModelFeatureInfo[] ModelFeaturesEditorViewGetModelFeaturesEventHandler();

    public delegate void ModelFeaturesEditorViewOkEventHandler(ModelFeatureInfo[] features);
}
