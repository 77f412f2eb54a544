/*
 * Builds and shows the help cards dialog from a collection of help options. Selecting an option
 * opens its help topic if it has one, records telemetry keyed by the context name, and closes the
 * dialog. An action callback, when supplied, receives clicks on options that carry an action,
 * along with the dialog so it can close or use it. The close button closes the dialog directly.
 */
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System;
using System.Collections;
using System.Linq;

#nullable enable
namespace ServiceStudio.Presenter;

public class HelpCardsDialogProvider
{
  internal static void Show(
    ITopLevelPresenter topLevelPresenter,
    IEnumerable helpOptions,
    HelpCardsDialogSetup setup,
    string contextName,
    int width,
    Action<string, IDialogPresenter>? onAction = null)
  {
    (IDialogPresenter dialog, IDialogView dialogView, IHelpCardsDialogView helpCardsView) = topLevelPresenter.CreateDialog<IHelpCardsDialogView>(StringResources.LookupString(58427), contextName);
    dialogView.Type = DialogType.Default;
    // Every element must be a HelpOptionsProperty, or Cast throws when the array is built.
    helpCardsView.HelpOptionData = helpOptions.Cast<HelpOptionsProperty>().ToArray<HelpOptionsProperty>();
    helpCardsView.HelpOptionSelected += new HelpCardsDialogViewHelpOptionSelectedEventHandler(OnHelpOptionSelected);
    // The action event is wired only with a callback, so the null-forgiving call in
    // OnHelpOptionWithAction always has a target.
    if (onAction != null)
      helpCardsView.HelpOptionWithActionClicked += new HelpCardsDialogViewHelpOptionWithActionClickedEventHandler(OnHelpOptionWithAction);
    helpCardsView.CloseButtonClicked += new HelpCardsDialogViewCloseButtonClickedEventHandler(dialog.Close);
    helpCardsView.HelpDialogSetup = setup;
    // Only the width is set. The remaining layout arguments are null and the last flag is false.
    dialogView.ConfigureLayout(width, null, null, null, false);
    // Options, handlers, setup and layout are all assigned before Load and Display.
    helpCardsView.Load();
    dialog.Display();

    void OnHelpOptionSelected(string helpCta, double topic)
    {
      // The topic arrives as a double. Convert.ToInt32 rounds to the nearest integer, with ties to
      // even, so 3.0 becomes 3 and 2.5 becomes 2.
      HelpCardsDialogProvider.OpenHelpTopic(topLevelPresenter, dialog, helpCta, Convert.ToInt32(topic), contextName);
    }

    void OnHelpOptionWithAction(string helpCta)
    {
      onAction!(helpCta, dialog);
    }
  }

  private static void OpenHelpTopic(
    ITopLevelPresenter topLevelPresenter,
    IDialogPresenter dialog,
    string helpCta,
    int topic,
    string contextName)
  {
    // A topic of 0 or below opens no help page, but usage is still tracked and the dialog still
    // closes.
    if (topic > 0)
      Commands.HelpCommands.ShowHelpTopic(topLevelPresenter, topic, contextName);
    HelpCardsDialogProvider.TrackHelpUsage(helpCta, contextName);
    dialog.Close();
  }

  internal static void TrackHelpUsage(string helpCta, string contextName)
  {
    // Sends one parameter, "HelpCta", under an event whose name is the context name.
    ITelemetryParameters parameters = (ITelemetryParameters) new TelemetryParameters()
    {
      {
        "HelpCta",
        (object) helpCta
      }
    };
    SSTelemetry.Statistics.Generic(contextName, parameters, (string) null, (ITelemetryParameters) null);
  }
}
