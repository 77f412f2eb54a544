namespace BridaNia.GuidedTour.Framework.Actions
{
    //Contains the list of Actions that the GuidedTour can invoke
    //ActionManager is the component that should decide how to process this action internally
    public enum GuidedTourAction
    {
        /// <summary>
        /// None is the default value and means nothing to invoke.
        /// </summary>
        None,
        /// <summary>
        /// The actions manager decides how each member is carried out, so new members need handling
        /// there.
        /// </summary>
        OpenApplicationModule,
        OpenESpaceTreeTab,
        OpenDialog,
        CheckAllScreensAsAnonymous,
        OpenSimplifiedApplicationWizard,
        NavigateToApplicationList,
        FocusUIElement,
        MainContentPointerSetup,
        ExpressionInAcceleratorPointerSetup,
        SelectObject
    }
}
