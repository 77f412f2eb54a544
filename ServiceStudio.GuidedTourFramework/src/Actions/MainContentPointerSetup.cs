/*
 * Points the guided tour's main-content and actions pointer targets at placeholder widgets on the
 * most recently modified screen in the main flow of the module under test. The placeholder names
 * it looks for depend on the module's segmentation kind. Each widget it finds supplies its object
 * key as the target's element name. All the work runs inside Safe.Action with silent error
 * handling, tagged MainContentPointersSetup.
 */
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.CrashAPI;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.GuidedTourFramework.Validations;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Presenter;
using System;
using System.Linq;

namespace ServiceStudio.GuidedTourFramework.Actions
{
    // This action is used to set the pointer targets for the main content and header regions
    // that depend on the current module being tested and its kind

    internal class MainContentPointerSetup : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
    {
        /// <summary>
        /// Placeholder names used for modules whose kind is not UI; ContentName and HeaderName are
        /// the UI-kind counterparts.
        /// </summary>
        private const string MainContentName = "MainContent";
        private const string ContentName = "Content";
        private const string ActionsName = "Actions";
        private const string HeaderName = "HeaderRight";

        public MainContentPointerSetup(ITopLevelPresenter topLevelPresenter, IGuidedTourSession guidedTourSession) : base(topLevelPresenter, guidedTourSession) { }

        protected override bool InnerExecute()
        {
            Safe.Action(() =>
            {
                IESpace moduleToTest = TopLevelPresenter.OwnerESpace;
                IMobileScreen lastScreen = ValidationUtils.GetLastModifiedScreenInMainFlow(moduleToTest);
                // A UI-kind module gets Content here and HeaderRight below; any other kind gets
                // MainContent and Actions.
                var contentPlaceholderName = moduleToTest.Kind == BridaNia.Model.Enumerations.SegmentationKind.UI ? ContentName : MainContentName;
                // Only descendants that are a PlaceholderArgument with the chosen name qualify;
                // the first match is taken, and the result is null when none qualifies.
                var mainContentPlaceholderWidget = lastScreen.GetAllDescendantsOfType<BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget>().FirstOrDefault(w => w is PlaceholderArgument && ((PlaceholderArgument)w).Name == contentPlaceholderName);
                var actionsPlaceholderName = moduleToTest.Kind == BridaNia.Model.Enumerations.SegmentationKind.UI ? HeaderName : ActionsName;
                var actionsPlaceholderWidget = lastScreen.GetAllDescendantsOfType<BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget>().FirstOrDefault(w => w is PlaceholderArgument && ((PlaceholderArgument)w).Name == actionsPlaceholderName);

                // When no matching placeholder exists, the target keeps whatever ElementName it
                // already had.
                if (mainContentPlaceholderWidget != null)
                {
                    GuidedTourPointerTargets.MainContent.ElementName = mainContentPlaceholderWidget.ObjectKey.ToString();
                }

                if (actionsPlaceholderWidget != null)
                {
                    GuidedTourPointerTargets.ActionsPlaceholder.ElementName = actionsPlaceholderWidget.ObjectKey.ToString();
                }

            }).ExecuteWithSilentErrorHandling("MainContentPointersSetup");

            // The result is true whatever the wrapped body found.
            return true;
        }
    }
}
