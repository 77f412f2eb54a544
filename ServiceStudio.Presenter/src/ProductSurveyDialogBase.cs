/*
 * Shows a product survey dialog placed near the lower part of the owning designer window, with a
 * page address built from the feature-toggle survey URL and the installer id. When the view raises
 * its expand event, the dialog grows taller and may move up. After the dialog is displayed, one
 * telemetry event records how many minutes passed between the caller's start time and this call.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System;

[Experiment("d2dab3bd-6c8d-5026-a1de-d9c04315ed96")]
abstract class ProductSurveyDialogBase : CrashReporter
{
    private const string ProductSurveyPath = "ProductSurvey";

    /// <summary>
    /// Address of the survey page: the survey URL the feature toggle gives, then the installer id.
    /// </summary>
    private static class Endpoints
    {
        internal const string ProductSurveyUrl = "{0}?installerId={1}"; // chosen: the tree holds no value for this
    }
    private const int BaseWindowDistance = 4;
    private const int BuildWindowDistance = 12;
    private const int ClosedWindowHeight = 18;
    private const int OpenedWindowWidth = 408;
    private const int OpenedWindowHeight = 210;
    private const int ExpandedWindowHeight = 595;

    /// <summary>
    /// The startTime argument is used only to work out the exposure time sent in telemetry.
    /// </summary>
    internal void ShowSurvey(ITopLevelPresenter presenter, DateTime startTime)
    {
        // Create dialog
        (IDialogPresenter dialogPresenter, IDialogView dialogView, IProductSurveyView surveyView) = presenter.CreateDialog<IProductSurveyView>(DialogSizeType.Wider,string.Empty);

        // Taken before the dialog is displayed, so the exposure time does not include display.
        DateTime surveyCallTime = DateTime.Now;

        var designerWindow = presenter.GetOwnerAggregatorWindow().View;
        // Height 1000 gets scale factor 8, and integer division gives 125, so the base Y is 1000 -
        // 125 - 12 = 863.
        var relativeYExpand = designerWindow.Height - (designerWindow.Height / CalculateScaleFactor(designerWindow.Height)) - BuildWindowDistance;
        // The X position is a fixed offset from the designer window's left edge.
        int relativeX = designerWindow.Left + 102;
        int relativeYClosed = relativeYExpand;
        // With base Y 863, the fallback is 863 - 18 - 385 = 460.
        int fallbackYPosition = relativeYExpand - ClosedWindowHeight - 385;

        surveyView.ProductSurveyURL = string.Format(Endpoints.ProductSurveyUrl, FeaturesProvider.Values.PGE_ProductSurvey_URL, BridaNiaInstallation.InstallerId);
        dialogView.ConfigureLayout(OpenedWindowWidth, OpenedWindowHeight, null, null);
        dialogView.ConfigurePosition(relativeX, relativeYClosed);

        dialogPresenter.View.Width = OpenedWindowWidth;
        dialogPresenter.View.Height = OpenedWindowHeight;

        // Set up dialog message event listeners and load the dialog
        surveyView.ExpandProductSurvey += () =>
        {
            dialogPresenter.View.Height = ExpandedWindowHeight;
            // The new top depends on the dialog's current Top, read at the moment the view asks to
            // expand.
            dialogPresenter.View.Top = GetProperExpandedWindowYPosition(designerWindow.Height, dialogPresenter.View.Top, fallbackYPosition);
        };
        surveyView.Load();

        dialogPresenter.Display();

        // For a startTime 90 seconds earlier, this gives 1.5.
        double surveyExposureTimeInMinutes = (surveyCallTime - startTime).TotalMinutes;

        SendShowProductSurveyTelemetry(Constants.ShowProductSurveyEventName, surveyExposureTimeInMinutes);
    }

    /// <summary>
    /// Maps height bands to a divisor, and each bound is exclusive. Exactly 1000 gives 8, and 650
    /// or less gives 6.
    /// </summary>
    private int CalculateScaleFactor(int height)
    {
        if (height > 1000) return 5;
        if (height > 900) return 8;
        if (height > 800) return 4;
        if (height > 650) return 3;
        return 6;
    }

    /// <summary>
    /// Windows under 800 high always get the fallback. Otherwise a top of 300 is kept, because 300
    /// - 385 &lt;= 0, while a top of 500 gets the fallback.
    /// </summary>
    private int GetProperExpandedWindowYPosition(int windowHeight, int dialogYPosition, int fallbackYPosition)
    {
        if (windowHeight < 800)
            return fallbackYPosition;
        if (dialogYPosition - 385 <= 0)
            return dialogYPosition;
        return fallbackYPosition;
    }

    /// <summary>
    /// The event name is fixed, and the mode and exposure time travel as its two parameters.
    /// </summary>
    private void SendShowProductSurveyTelemetry(string mode, double exposureTime)
    {
        string eventName = Constants.CredibilityProductSurveyEvent;
        TelemetryParameters telemetryParameters = new TelemetryParameters();
        telemetryParameters.Add(Constants.CredibilityProductSurveyModeKey, mode);
        telemetryParameters.Add(Constants.CredibilityProductSurveyExposureTimeKey, exposureTime);
        SSTelemetry.Statistics.Generic(eventName, telemetryParameters);
    }
}
