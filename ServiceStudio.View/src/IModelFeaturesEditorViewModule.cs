/*
 * Exposes the model features editor view with OK and Cancel events plus events that fetch the
 * features and decide whether to warn.
 */
namespace ServiceStudio.View;

public interface IModelFeaturesEditorViewModule
{
    IModelFeaturesEditorView View { get; }

    event ModelFeaturesEditorViewOkEventHandler Ok;
    event ModelFeaturesEditorViewCancelEventHandler Cancel;
    event ModelFeaturesEditorViewGetModelFeaturesEventHandler GetModelFeatures;
    event ModelFeaturesEditorViewShouldShowWarningEventHandler ShouldShowWarning;
}
