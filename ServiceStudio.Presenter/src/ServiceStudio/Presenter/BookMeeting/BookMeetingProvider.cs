/*
 * Shows a fixed-size book-meeting dialog, places it near the bottom-right corner of the owner
 * window, and records a telemetry event when it opens. Display creates the dialog through the
 * top-level presenter, hands the use case to the view model and loads it, sets size and position,
 * and wires one footer button. That button opens the meeting URL and then closes the dialog.
 * CanBookAMeeting reports whether the user is logged in on a host where
 * IsPersonalCloudTrialOrFreeEditionEnvironment is true. BookMeeting can also be called on its own.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Presenter.BookMeeting;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform;
using System;
using TelemetryEvents = BridaNia.Telemetry.TelemetryEvents;

namespace ServiceStudio.Presenter.BookMeeting;

public class BookMeetingProvider : IBookMeetingProvider
{
    // Telemetry parameter names of the book-meeting dialog.
    private static class TelemetryAttributes
    {
        internal const string DialogShowPageUrl = "DialogShowPageUrl"; // chosen: the tree holds no value for this
        internal const string DialogShowPageUseCase = "DialogShowPageUseCase"; // chosen: the tree holds no value for this
    }

    /// <summary>
    /// Set once in the constructor; it supplies dialog creation, the owner window and server login
    /// state.
    /// </summary>
    private ITopLevelPresenter _topLevelPresenter;

    private const string BookMeetingDialogId = "BookMeetingDialogId";
    private const string ScheduleNowButtonId = "ScheduleNowButtonId";
    private const string ScheduleNowButtonLabel = "Schedule now";

    private const double BookMeetingDialogMarginPercentageX = 0.01;
    private const double BookMeetingDialogMarginPercentageY = 0.04;
    private const int BookMeetingDialogWidth = 365;
    private const int BookMeetingDialogHeight = 425;

    public BookMeetingProvider(ITopLevelPresenter topLevelPresenter)
    {
        _topLevelPresenter = topLevelPresenter;
    }

    public void Display(BookMeetingUseCase useCase)
    {
        // The dialog is created with an empty window title; the returned presenter, view and view
        // model are used below.
        var (dialogPresenter, dialogView, viewModel) = _topLevelPresenter.CreateDialog<IBookMeetingView>(presenterId: BookMeetingDialogId, windowTitle: string.Empty);

        viewModel.UseCase = useCase;

        // The use case is assigned first, so it is already on the view model when Load runs.
        viewModel.Load();

        // Size and position are set before the dialog is displayed at the end of this method.
        ConfigureBookMeetingDialogPosition(dialogView);

        dialogView.GetFooterActions += delegate
        {
            // A new one-element array is built on every request: one enabled, primary,
            // right-aligned button.
            DialogFooterAction[] result = new DialogFooterAction[1];
            DialogFooterAction dialogFooterAction = new DialogFooterAction();
            dialogFooterAction.id = ScheduleNowButtonId;
            dialogFooterAction.isEnabled = true;
            dialogFooterAction.label = ScheduleNowButtonLabel;
            dialogFooterAction.actionType = DialogFooterActionType.Primary;
            dialogFooterAction.alignment = DialogFooterActionAlignment.Right;
            result[0] = dialogFooterAction;
            return result;
        };
        dialogView.FooterActionTriggered += delegate(string id)
        {
            // Any other footer id is ignored; only the schedule button opens the URL and closes
            // the dialog.
            if (id == ScheduleNowButtonId)
            {
                BookMeeting();
                dialogPresenter.Close();
            }
        };

        // Telemetry is logged before the dialog is shown, with the view id and the use case's enum
        // name.
        LogViewTelemetryEvent(TelemetryEvents.DialogShowPageMeetANearestOfficeViewId, useCase.ToString());

        dialogPresenter.Display();
    }

    private void ConfigureBookMeetingDialogPosition(
        IDialogView dialogView)
    {
        // The size is given in unscaled units; the scaled size is computed again below for the
        // position.
        dialogView.ConfigureLayout(BookMeetingDialogWidth, BookMeetingDialogHeight, null, null, false);

        IAggregatorWindowView fatherAggregatorWindowView = _topLevelPresenter.GetOwnerAggregatorWindow().View;

        // Without a last activated window or a screen list, the size stays set but no position is
        // applied.
        if (ViewImplementationProvider.Instance.LastActivatedWindow is not Window ownerWindow
            || ViewImplementationProvider.Instance.GetScreens() is not Screens screens)
        {
            return;
        }

        // Get the working area of the monitor the window is on
        Screen windowScreen = screens.ScreenFromWindow(ownerWindow);
        if (windowScreen == null)
        {
            windowScreen = screens.Primary;
            if (windowScreen == null)
            {
                return;
            }
        }

        PixelRect workingArea = windowScreen.WorkingArea;

        // Apply the margin percentages. (The current values at the time this code was written 
        // were 1% of width and 4% of height margins).
        int actualMarginX = Convert.ToInt32(Double.Round(workingArea.Width * BookMeetingDialogMarginPercentageX));
        // For a working area of 1920 by 1040, the margins are 19 (19.2 rounded) and 42 (41.6
        // rounded).
        int actualMarginY = Convert.ToInt32(Double.Round(workingArea.Height * BookMeetingDialogMarginPercentageY));

        // Get the scaling of the monitor, to calculate the window width and height.
        double scaling = windowScreen.Scaling > 0 ? windowScreen.Scaling : 1.0;

        // Calculate the width and height of the father window, considering the scaling.
        int fatherWindowWidth = Convert.ToInt32(Double.Round(fatherAggregatorWindowView.Width * scaling));
        // The owner's width and height are multiplied by scaling, but its Left and Top are used
        // unscaled.
        int fatherWindowHeight = Convert.ToInt32(Double.Round(fatherAggregatorWindowView.Height * scaling));

        // Calculate the father window right corner.
        int fatherWindowRightCorner = fatherAggregatorWindowView.Left + fatherWindowWidth;
        // Despite its name, this is the owner's bottom edge: Top plus the scaled height.
        int fatherWindowTopCorner = fatherAggregatorWindowView.Top + fatherWindowHeight;

        // Calculate the dialog height and width, also considering the scaling.
        int dialogWidth = Convert.ToInt32(Double.Round(BookMeetingDialogWidth * scaling));
        int dialogHeight = Convert.ToInt32(Double.Round(BookMeetingDialogHeight * scaling));

        // Calculate the dialog left x and top y, using the previously calculated values and applying the margins.
        int dialogLeft = fatherWindowRightCorner - dialogWidth - actualMarginX;
        // With Left 100, width 1200, Top 50, height 800 and scaling 1.5, the right edge is 1900
        // and the bottom edge 1250. The dialog becomes 548 by 638 (547.5 and 637.5 round to even),
        // so Left is 1900-548-19=1333 and Top is 1250-638-42=570.
        int dialogTop = fatherWindowTopCorner - dialogHeight - actualMarginY;

        dialogView.ConfigurePosition(dialogLeft, dialogTop);
    }

    /// <summary>
    /// Returns false when the presenter or its provider is null or the user is not logged in.
    /// </summary>
    public bool CanBookAMeeting() =>
        _topLevelPresenter?.ServerCommunicationsProvider is { IsLoggedIn: true } serverCommunicationsProvider &&
        serverCommunicationsProvider.LoginInfo.HostInfo.IsPersonalCloudTrialOrFreeEditionEnvironment();
    
    public void BookMeeting() => Runtime.Instance.Open("https://" + FeaturesProvider.Values.BookMeetingUrl);

    private static void LogViewTelemetryEvent(string eventId, string useCase)
    {
        // The event is built and sent inside a delegate handed to the task runner.
        TaskRunnerProvider.Instance.Run(() =>
        {
            const string EventName = TelemetryEvents.ControllerInteractedEvent;

            // The view id goes under the URL attribute, and the use case name under the use case
            // attribute.
            ITelemetryParameters eventParameters = new TelemetryParameters
            {
                { TelemetryAttributes.DialogShowPageUrl, eventId },
                { TelemetryAttributes.DialogShowPageUseCase, useCase }
            };

            SSTelemetry.Statistics.Generic(EventName, eventParameters);
        });
    }
}
