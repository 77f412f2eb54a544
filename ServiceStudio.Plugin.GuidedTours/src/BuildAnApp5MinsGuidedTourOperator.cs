/*
 * Defines the build-an-app walktorial. The operator reports its tour type and builds a new tour on
 * request, and the tour sets four fixed behavior flags and lists eleven steps, from the intro to
 * finishing.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.GuidedTour;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.Plugin.GuidedTours{
    class BuildAnAppIn5MinsWalktorialOperator : GuidedTourOperator<BuildAnAppIn5MinsWalktorialOperator>{
        public override GuidedTourType GuidedTourType => GuidedTourType.BuildAnAppIn5MinsWalktorial;
        /// <summary>
        /// The workspace and the tour parameters are not read, so every call returns an identical
        /// new tour with its own step objects.
        /// </summary>
        public override IGuidedTour CreateGuidedTour(IWorkspace workspace, GuidedTourParameters tourParameters){
            return new BuildAnAppIn5MinsWalktorial();
        }
    }

    class BuildAnAppIn5MinsWalktorial : IGuidedTour{
        public bool CanGoBackInSteps => true;
        public bool ShowOnCloseConfirmationDialog => true;
        public bool IsDialogAlwaysOnTop => true;
        public bool IsDialogSticky => true;
        /// <summary>
        /// The initializer runs once per tour instance, so step objects are never shared between
        /// tours. The array order, Intro first and Finishing last, is the order in which the steps
        /// are listed.
        /// </summary>
        public IGuidedTourStep[] Steps{get;} = new IGuidedTourStep[]{
            new Intro(),
              new NewApp(),
              new NewAppWizard(),
              new CreateModule(),
              new CreateDatabase(),
              new CreateScreens(),
              new CreateScreensContinuation(),
              new Publish(),
              new Publishing(),
              new OpenInBrowser(),
              new Finishing()
      };
    }
}
