/*
 * Carries the data for one legacy guided tour step: the step, its index and title, the following
 * step, pointer placement, and an optional URL, duration and icons. The validity callback is
 * wrapped so that callers can invoke it without handling its failures.
 */
using System;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.View;

internal class GuidedTourStepData
{
  public GuidedTourLegacyStep Step { get; private set; }

  public int StepIndex { get; private set; }

  public string Title { get; private set; }

  public GuidedTourLegacyStep NextStep { get; private set; }

  public Func<bool> IsPointerStillValid { get; private set; }

  public DialogPointerPosition PointerPosition { get; private set; }

  public UrlInfo? Url { get; private set; }

  public int? Duration { get; private set; }

  public IconInfo[] Icons { get; private set; }

  public GuidedTourStepData(GuidedTourLegacyStep step, int stepIndex, string title, GuidedTourLegacyStep nextStep, Func<bool> isPointerStillValid, DialogPointerPosition pointerPosition, UrlInfo? url = null, int? duration = null, IconInfo[] icons = null)
  {
    this.Step = step;
    this.StepIndex = stepIndex;
    this.Title = title;
    this.NextStep = nextStep;
    // The wrapper runs the supplied check under silent error handling, reported with the
    // GuidedTour exception type. If the check throws, the error handler returns false, so a
    // failing check counts as "pointer no longer valid" and the exception is not thrown to the
    // caller.
    this.IsPointerStillValid = () => Safe.Function<bool>(() => isPointerStillValid())
      .OnError<bool>(exception => false)
      .ExecuteWithSilentErrorHandling<bool>(StringResources.LookupString(58375), ExceptionType.GuidedTour, null, null);
    this.PointerPosition = pointerPosition;
    this.Url = url;
    this.Duration = duration;
    this.Icons = icons;
  }
}
