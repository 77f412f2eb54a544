/*
 * Shows a help-cards dialog after a first app is created and reacts to the card the user picks.
 * ShowDialog builds four cards and a dialog setup with shuffling turned on. It hands
 * HelpCardsDialogProvider a callback that receives the chosen parameter string.
 * UpdateGenericDialogFromSetup acts only on the look-and-feel value, passing it to
 * GoToLookAndFeel; any other value just closes the dialog. GoToLookAndFeel runs the theme steps
 * only when a default theme and an aggregator presenter exist, and records help usage in every
 * case.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public class CustomizeFirstAppProvider
    {

        private const string LOOK_AND_FEEL_TELEMETRY_VALUE = "Customize look and feel";
        private const string USE_OWN_DATA_TELEMETRY_VALUE = "Use my own data";
        private const string ADD_MORE_SCREENS_TELEMETRY_VALUE = "Add more screens";
        private const string OTHER_TELEMETRY_VALUE = "Other";
        private const string FIRST_APP_USE_CASE = @"SampleAppUseCase";
        private const string FIRST_APP_DIALOG_TITLE = @"Your app is ready for you!";
        private const string FIRST_APP_DIALOG_SUBTITLE = @"What would you like to do now?";
        private const string FIRST_APP_DIALOG_DONE_ACTION = @"Done";


        public static void ShowDialog(ITopLevelPresenter topLevelPresenter)
        {
            // With shouldShuffleItems set, the order shown on screen may differ from this list
            // order.
            List<HelpOptionsProperty> cardList = new List<HelpOptionsProperty>
            {
                new HelpOptionsProperty
                {
                    text = OTHER_TELEMETRY_VALUE,
                    imageSrc = LOOK_AND_FEEL_TELEMETRY_VALUE,
                    helpId = 30254,
                },
                new HelpOptionsProperty
                {
                    text = LOOK_AND_FEEL_TELEMETRY_VALUE,
                    imageSrc = USE_OWN_DATA_TELEMETRY_VALUE,
                    helpId = 30255,
                    isAction = true
                },
                new HelpOptionsProperty
                {
                    text = USE_OWN_DATA_TELEMETRY_VALUE,
                    imageSrc = ADD_MORE_SCREENS_TELEMETRY_VALUE,
                    helpId = 30256,
                },
                new HelpOptionsProperty
                {
                    text = ADD_MORE_SCREENS_TELEMETRY_VALUE,
                }
            };

            var firstAppDialogSetup = new HelpCardsDialogSetup
            {
                copy = @"firstAppCustomizationDialog",
                button = FIRST_APP_DIALOG_DONE_ACTION,
                telemetry = "firstAppCustomization",
                title = FIRST_APP_DIALOG_TITLE,
                shouldShuffleItems = true,
            };

            HelpCardsDialogProvider.Show(
                topLevelPresenter,
                cardList,
                firstAppDialogSetup,
                firstAppDialogSetup.telemetry,
                313,
                (parameter, dialogPresenter) => UpdateGenericDialogFromSetup(topLevelPresenter, parameter, dialogPresenter)
            );
        }

        private static void UpdateGenericDialogFromSetup(
            ITopLevelPresenter topLevelPresenter,
            string parameter,
            IDialogPresenter dialogPresenter)
        {
            // A string switch compares by exact, case-sensitive equality, so only a parameter
            // equal to LOOK_AND_FEEL_TELEMETRY_VALUE reaches GoToLookAndFeel.
            switch (parameter)
            {
                case LOOK_AND_FEEL_TELEMETRY_VALUE:
                {
                    GoToLookAndFeel(topLevelPresenter, parameter, dialogPresenter);
                    break;
                }
                default:
                    break;
            }
            dialogPresenter.Close();
        }

        private static void GoToLookAndFeel(
            ITopLevelPresenter topLevelPresenter,
            string parameter,
            IDialogPresenter dialogPresenter)

        {
            ESpace currentApplication = topLevelPresenter.OwnerESpace;

            // The null-conditional access means a null module and a module without an effective
            // default theme both skip the theme branch.
            ITheme? currentApplicationTheme = currentApplication?.EffectiveDefaultTheme;

            if (currentApplicationTheme != null)
            {
                // GetAggregator may return null, and ?. then leaves aggregatorPresenter null, so
                // neither the event nor the ThemeEditor2 call happens.
                AbstractPresenter? aggregatorPresenter = Runtime.Instance
                    .GetAggregator(topLevelPresenter.OwnerESpace)
                    ?.AsPresenter();

                if (aggregatorPresenter != null)
                {
                    ThemeEditor2.TrackThemeEvent(currentApplicationTheme.Name, LOOK_AND_FEEL_TELEMETRY_VALUE);
                    AutoRegistryType<ThemeEditor2>.Instance.CloseCssDialogs(aggregatorPresenter, MergeContext.None, currentApplicationTheme);
                }
            }
            // Runs whether or not the theme branch ran, so the choice is always recorded.
            HelpCardsDialogProvider.TrackHelpUsage(parameter, LOOK_AND_FEEL_TELEMETRY_VALUE);
            dialogPresenter.Close();
        }
    }
}
