/*
 * Adds a help menu command that lets the user pick a tutorial use case and starts a guided tour
 * for it. The command is shown only when the internal features setting contains a looked-up entry,
 * and it is enabled only when two feature flags are on. Running it asks for the use case in a
 * selection dialog and aborts when nothing was chosen or a required login fails. It then starts
 * the create-app guided tour, or shows a cannot-start message when the required modules are
 * missing.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.StartFromAppUseCase;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.PluginAPI.GuidedTour;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Presenter.Commands
{
    public static class RunAppUseCaseTutorialHelpCommand
    {
        /// <summary>
        /// Runs the current tutorial for SAUCE
        /// </summary>
        [Command(InteractionType.HelpMenu, "Run SAUCE tutorial")]
        public sealed class RunAppUseCaseTutorial : AutoRegistryCommand<RunAppUseCaseTutorial, ITopLevelPresenter>
        {
            protected override bool InnerAppliesTo(ITopLevelPresenter target)
            {
                return Settings.Instance.InternalFeatures.Contains(StringResources.LookupString(277891));
            }

            protected override bool InnerCanExecute(ITopLevelPresenter target)
            {
                return FeaturesProvider.Values.PGE_SAUCE_Tutorial
                    && FeaturesProvider.Values.GuidedTour_AlwaysOnTop;
            }

            protected override CommandResult? InnerExecute(ITopLevelPresenter target)
            {
                RunTutorial(target);
                return null;
            }

            internal static void RunTutorial(ITopLevelPresenter target)
            {
                // Each key becomes a dialog item whose key and name are both its ToString text,
                // which is later used to look the use case back up.
                var useCases = StartFromAppUseCaseProvider.TutorialUseCaseAppTypes
                        .Keys.ToList();

                // Starts empty so that, if the dialog callback has not set it by the time the call
                // returns, the key check below aborts.
                Item selectedUseCase = new();

                SelectItemDialogHelper.ShowSelectItemDialog(
                   target,
                   StringResources.LookupString(277910),
                   "Which use case do you want to view in the tutorial?",
                   "",
                   StringResources.LookupString(277943),
                   [.. useCases.Select(item => new Item
                   {
                       key = item.ToString(),
                       name = item.ToString()
                   })],
                   null,
                   item => selectedUseCase = item,
                   null);

                //If the answer is empty, abort
                if(selectedUseCase.key.IsNullOrEmpty()) 
                    return;

                // The lookup result is not checked; an unmatched key leaves useCaseType at its
                // default value.
                StartFromAppUseCaseProvider.TutorialUseCaseAppTypes.TryGetValue(selectedUseCase.key, out var useCaseType);

                // Login comes after the choice, so aborting at the dialog never prompts for
                // credentials.
                if (!target.ServerCommunicationsProvider.IsLoggedIn)
                {
                    bool loggedIn = Login.Execute(target);
                    if (!loggedIn)
                        return;
                }

                //Handle the specific use cases
                if (CanStartUseCase(target, useCaseType))
                {
                    var guidedTourParameters = UseCaseGuidedTourMapper.ToGuidedTourParameters(useCaseType);
                    GuidedTourControllerWrapper.TryStartGuidedTour(target, GuidedTourType.CreateApp, guidedTourParameters);
                }
                else
                {
                    Runtime.Instance.ShowMessage(target, PresenterMessageId.AppUseCaseTutorial_CannotStart);
                }
            }

            private static bool CanStartUseCase(ITopLevelPresenter top, UseCaseAppType useCaseType)
            {
                return StartFromAppUseCaseProvider.HasRequiredModules(top, useCaseType);
            }
        }
    }
}
