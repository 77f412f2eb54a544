/*
 * Declares the contract for a guided tour module. It covers events for built-in image paths, next,
 * previous and close buttons, and three kinds of link clicks, plus a previous-button visibility
 * flag and a total step count. Its one command loads a step view by name with substep names. Here
 * the step numbers and TotalSteps are doubles, while IGuidedTourView.AddStepView numbers steps
 * with ints.
 */
namespace ServiceStudio.View
{
    public interface IGuidedTourViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IGuidedTourView View { get; }

        /// <summary>
        /// GetAvailableBuiltInImagesPaths is the only query event.
        /// </summary>
        event GuidedTourViewGetAvailableBuiltInImagesPathsEventHandler GetAvailableBuiltInImagesPaths;
        event GuidedTourViewNextButtonClickedEventHandler NextButtonClicked;
        event GuidedTourViewPreviousButtonClickedEventHandler PreviousButtonClicked;
        event GuidedTourViewCloseButtonClickedEventHandler CloseButtonClicked;
        event GuidedTourViewLinkWithUrlClickedEventHandler LinkWithUrlClicked;
        event GuidedTourViewLinkWithHelpIdClickedEventHandler LinkWithHelpIdClicked;
        event GuidedTourViewLinkWithActionClickedEventHandler LinkWithActionClicked;

        /// <summary>
        /// Only visibility of the previous button is settable.
        /// </summary>
        bool IsPreviousButtonVisible { get; set; }
        
        /// <summary>
        /// TotalSteps is a double.
        /// </summary>
        double TotalSteps { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void LoadStepView(string stepViewName, double stepNumber, string[] substepViewNames, double substepNumber, bool disableManualAdvance);
    }
}
