/*
 * Reports one guided-tour event to telemetry. It records the tour type name, the event name, the
 * current step's index and type name, and the time since the session started. Optional extra data
 * is merged in, and everything is sent as a single generic statistics record.
 */
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections.Generic;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.GuidedTourFramework;

internal static class GuidedTourTelemetry
{
    internal static void SendGuidedTourEventTelemetry(IGuidedTourSession guidedTourSession, string eventName, Dictionary<string, object> extraEventData = null)
    {
        TelemetryParameters parameters = new TelemetryParameters
        {
            { "guidedTourName", guidedTourSession.GuidedTour.GetType().Name },
            { "guidedTourEventName", eventName },
            { "currentStep", guidedTourSession.GuidedTour.Steps.IndexOf(step => step == guidedTourSession.CurrentStep) },
            { "currentStepName", guidedTourSession.CurrentStep.GetType().Name },
            { "elapsedTime", DateTime.Now - guidedTourSession.StartTime }
        };

        // A null dictionary adds nothing; extra entries are appended after the standard ones.
        if (extraEventData != null) foreach (var kvp in extraEventData) parameters.Add(kvp.Key, kvp.Value);

        SSTelemetry.Statistics.Generic("GuidedTour", parameters, "GuidedTourEvents");
    }
}
