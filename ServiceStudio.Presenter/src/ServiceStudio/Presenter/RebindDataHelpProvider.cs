/*
 * Shows a help-cards dialog with three small option cards under a localized title and button; each
 * card carries localized text, an image and a help identifier. ShowDialog builds the card list and
 * the dialog setup on every call, then hands both to HelpCardsDialogProvider.Show with the given
 * top-level presenter, so nothing is kept between calls.
 */
using System.Collections.Generic;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public class RebindDataHelpProvider
    {
        private const string firstCardAnalytics = "My app has screens with sample data";
        private const string secondCardAnalytics = "My app has screen without data";
        private const string thirdCardAnalytics = "My app doesn't have screen yet";
        private const string textAndSubMessageAnalytics = "Learn how to use your data in the UI. Choose an option and click Go to documentation.";
        private const string btnAnalytics = "Go to documentation";
        private const string rebindDataHelperTelemetryTitle = "RebindDataHelper";

        public static void ShowDialog(ITopLevelPresenter topLevelPresenter)
        {
            // The cards are listed in this order, but the setup asks for its items to be shuffled,
            // so the dialog may show them in another order.
            List<HelpOptionsProperty> helpOptions = new()
                {
                    new HelpOptionsProperty {
                        text = StringResources.LookupString(40195), imageSrc = StringResources.LookupString(40231),
                        isSmall = true, helpId = 30394 },
                    new HelpOptionsProperty {
                        text = StringResources.LookupString(40289), imageSrc = StringResources.LookupString(40322),
                        isSmall = true, helpId = 30395 },
                    new HelpOptionsProperty {
                        text = StringResources.LookupString(40387), imageSrc = StringResources.LookupString(40428),
                        isSmall = true, helpId = 30395 },
                };

            HelpCardsDialogSetup setup = new()
            {
                title = StringResources.LookupString(39971),
                button = StringResources.LookupString(40053),
                telemetry = StringResources.LookupString(40089),
                shouldShuffleItems = true,
            };

            // The telemetry text is looked up with the same resource key as setup.telemetry, so
            // both carry the same value.
            HelpCardsDialogProvider.Show(topLevelPresenter,
                                         helpOptions,
                                         setup,
                                         StringResources.LookupString(40089),
                                         337,
                                         null);
        }
    }
}
