/*
 * Builds a guided tour dialog through the top-level presenter and gives its dialog view a fixed
 * design type. It returns only the dialog presenter and the guided tour view, so callers never
 * receive the dialog view.
 */
using ServiceStudio.View;

namespace ServiceStudio.Presenter.GuidedTour
{
    public class GuidedTourProvider
    {
        public static (IGuidedTourDialogPresenter, IGuidedTourView) CreateGuidedTourDialog(ITopLevelPresenter topLevelPresenter, string presenterId, string windowTitle = "", bool isDialogAlwaysOnTop = false, bool isDialogSticky = false, bool showOnCloseConfirmationDialog = false)
        {
            var (guidedTourDialogPresenter, dialogView, guidedTourView) = topLevelPresenter.CreateGuidedTourDialog2(presenterId, windowTitle, showOnCloseConfirmationDialog);
            dialogView.Type = DialogType.BridaNiaDesign;
            if (Common.FeatureManagement.FeaturesProvider.Values.GuidedTour_AlwaysOnTop)
            {
                // isDialogAlwaysOnTop takes effect only while the GuidedTour_AlwaysOnTop feature
                // flag is on; otherwise the view's topmost setting stays as created.
                guidedTourDialogPresenter.View.IsTopmost = isDialogAlwaysOnTop;
            }

            return (guidedTourDialogPresenter, guidedTourView);
        }
    }
}
