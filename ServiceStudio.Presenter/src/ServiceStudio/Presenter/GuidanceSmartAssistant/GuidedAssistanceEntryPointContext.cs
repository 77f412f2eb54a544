/*
 * Carries the settings a guided-assistance entry point opens with: the entry point type, an
 * optional initial search term, target area and object details, a help reference and extra
 * telemetry parameters.
 */
using ServiceStudio.Model;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter.GuidanceSmartAssistant;

public sealed class GuidedAssistanceEntryPointContext
{
    public GuidedAssistanceEntryPointType EntryPoint { get; set; }

    public string? InitialSearchTerm { get; set; }

    public string? TargetArea { get; set; }

    public string? TargetObjectKind { get; set; }

    public string? TargetObjectName { get; set; }

    public string? TargetObjectDisplayName { get; set; }

    public string? HelpRef { get; set; }

    public TelemetryParameters? AdditionalInfo { get; set; }
}
