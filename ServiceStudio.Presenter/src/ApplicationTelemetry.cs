/*
 * Reports application and module lifecycle events (created, deleted, installed, module created and
 * module deleted) to the generic telemetry statistics under the "Applications" area. Each Track
 * method builds a TelemetryParameters map of names, keys and kinds, passes it with an event type
 * to Telemetry, and runs inside Safe.Action with ExecuteWithSilentErrorHandling and an
 * "ApplicationInfo - Sending telemetry" context. Inputs are read through null-conditional access,
 * so a missing object or key yields a null value rather than stopping the event.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;

internal class ApplicationTelemetry
{
    /// <summary>
    /// Prefix of the error-handling context label built by TelemetryAPIErrorHandlingContext.
    /// </summary>
    const string APPLICATION_TYPE_CONTEXT = "ApplicationInfo";
    const string APPLICATION_TELEMETRY_ERR_MSG = "Sending telemetry";
    /// <summary>
    /// Each member's name is sent as the telemetry event name, so renaming a member changes the
    /// recorded event.
    /// </summary>
    enum ApplicationTelemetryEventType
    {
        ApplicationCreated,
        ApplicationDeleted,
        ApplicationInstalled,
        ApplicationModuleCreated,
        ApplicationModuleDeleted,
    }

    /// <summary>
    /// Reported as its name string; Undefined covers every installation source that
    /// ApplicationSourceParseTelemetry does not map.
    /// </summary>
    internal enum ApplicationSource
    {
        FromScratch,
        FromForge,
        FromSampleApps,
        FromCommandLine,
        FromOpenFile,
        Undefined
    }

    /// <summary>
    /// The key is recorded twice, as its database value and as its ToString form under
    /// ApplicationKeyKind, and the source is fixed to FromScratch.
    /// </summary>
    internal static void TrackApplicationCreated(ApplicationInfo newApplication)
    {
        Safe.Action(() =>
        {
            var data = new TelemetryParameters()
            {
            { "ApplicationName", newApplication?.Name },
            { "ApplicationKey", newApplication?.Key?.DatabaseValue() },
            { "ApplicationKeyKind", newApplication?.Key?.ToString() },
            { "ApplicationKind", newApplication?.ApplicationKind?.ToString() },
            { "ApplicationTemplateKey", newApplication?.TemplateKey?.DatabaseValue() },
            { "ApplicationSource", ApplicationSource.FromScratch.ToString() },
            };
            Telemetry(ApplicationTelemetryEventType.ApplicationCreated, data);
        }).ExecuteWithSilentErrorHandling(TelemetryAPIErrorHandlingContext(APPLICATION_TELEMETRY_ERR_MSG));
    }

    /// <summary>
    /// Affected modules and expressions are added as sequences, not joined strings, and the key's
    /// ToString form is stored under ApplicationKind.
    /// </summary>
    internal static void TrackApplicationDeleted(ObjectKey deletedApplicationKey, string deletedApplicationName, IEnumerable<string> modulesAffected, IEnumerable<string> expressionsUsingApplicationPathAffected)
    {
        Safe.Action(() =>
        {
            var data = new TelemetryParameters()
            {
                { "ApplicationName", deletedApplicationName},
                { "ApplicationKey", deletedApplicationKey?.DatabaseValue() },
                { "ApplicationKind", deletedApplicationKey?.ToString() },
                { "ModulesAffected", modulesAffected },
                { "ExpressionsUsingApplicationPathAffected", expressionsUsingApplicationPathAffected },
            };
            Telemetry(ApplicationTelemetryEventType.ApplicationDeleted, data);
        }).ExecuteWithSilentErrorHandling(TelemetryAPIErrorHandlingContext(APPLICATION_TELEMETRY_ERR_MSG));
    }

    internal static void TrackApplicationInstalled(ObjectKey appPackageKey, ObjectKey appKey, string appName,
        ApplicationInstallationSource applicationSource, TimeSpan installationTime)
    {
        Safe.Action(() =>
        {
            // Converted to the local enum so the reported text uses ApplicationSource names.
            var appSource = ApplicationSourceParseTelemetry(applicationSource);
            var data = new TelemetryParameters()
            {
                { "PackageKey", appPackageKey?.DatabaseValue() },
                { "PackageKind", appPackageKey?.ToString() },
                { "ApplicationName", appName },
                { "ApplicationKey", appKey?.DatabaseValue() },
                { "ApplicationKind", appKey?.ToString() },
                { "ApplicationSource", appSource.ToString() },
                { "TimeTakenToInstall", installationTime.TotalSeconds }
            };
            Telemetry(ApplicationTelemetryEventType.ApplicationInstalled, data);
        }).ExecuteWithSilentErrorHandling(TelemetryAPIErrorHandlingContext(APPLICATION_TELEMETRY_ERR_MSG));
    }

    /// <summary>
    /// Only the module's segmentation kind may be null; the parent's kind is a non-nullable value,
    /// so ParentAppKind always carries a name.
    /// </summary>
    internal static void TrackModuleCreated(string newModuleName, ObjectKey appKey, ObjectKey newModuleKey, SegmentationKind? applicationKind,
        string parentAppName, ObjectKey parentAppKey, SegmentationKind parentAppKind)
    {
        Safe.Action(() =>
        {
            var data = new TelemetryParameters()
            {

                { "NewModuleName", newModuleName },
                { "ModuleSegmentationKind", applicationKind?.ToString() },
                { "ApplicationKey", appKey?.DatabaseValue() },
                { "ApplicationKind", appKey?.ToString() },
                { "ModuleKey", newModuleKey?.DatabaseValue() },
                { "ModuleKind", newModuleKey?.ToString() },
                { "ParentAppName", parentAppName },
                { "ParentAppKind", parentAppKind.ToString() },
                { "ParentAppKey", parentAppKey?.DatabaseValue() },
                { "ParentAppKeyKind", parentAppKey?.ToString() },
            };
            Telemetry(ApplicationTelemetryEventType.ApplicationModuleCreated, data);
        }).ExecuteWithSilentErrorHandling(TelemetryAPIErrorHandlingContext(APPLICATION_TELEMETRY_ERR_MSG));
    }

    /// <summary>
    /// Either argument may be null; a null currentApp or entry makes all of its fields null in the
    /// event.
    /// </summary>
    internal static void TrackModuleDeleted(ApplicationInfo? currentApp, ApplicationOrModuleListEntry? entry)
    {
        Safe.Action(() =>
        {
            var data = new TelemetryParameters()
            {
                { "AppName", currentApp?.Name },
                { "AppKind", currentApp?.ApplicationKind?.ToString() },
                { "AppKey", currentApp?.Key.DatabaseValue() },
                { "ModuleName", entry?.Name },
                { "ModuleKind", entry?.SegmentationKind?.ToString() },
                { "ModuleKey", entry?.Key.DatabaseValue() },
            };
            Telemetry(ApplicationTelemetryEventType.ApplicationModuleDeleted, data);
        }).ExecuteWithSilentErrorHandling(TelemetryAPIErrorHandlingContext(APPLICATION_TELEMETRY_ERR_MSG));
    }

    /// <summary>
    /// Unlisted values, including any added to ApplicationInstallationSource later, fall to
    /// Undefined.
    /// </summary>
    private static ApplicationSource ApplicationSourceParseTelemetry(ApplicationInstallationSource applicationSource)
    {
        return applicationSource switch
        {
            ApplicationInstallationSource.FromCommandLine => ApplicationSource.FromCommandLine,
            ApplicationInstallationSource.FromForge => ApplicationSource.FromForge,
            ApplicationInstallationSource.FromOpenFile => ApplicationSource.FromOpenFile,
            ApplicationInstallationSource.FromSampleApps => ApplicationSource.FromSampleApps,
            _ => ApplicationSource.Undefined,
        };
    }

    /// <summary>
    /// For "Sending telemetry" this gives "ApplicationInfo - Sending telemetry".
    /// </summary>
    private static string TelemetryAPIErrorHandlingContext(string errorMsg) => $"{APPLICATION_TYPE_CONTEXT} - {errorMsg}";

    private static class TelemetryAreaDefinitions
    {
        internal const string Applications = "Applications";
    }

    /// <summary>
    /// The enum name becomes the event name, e.g. ApplicationDeleted is sent as
    /// "ApplicationDeleted" under the Applications area.
    /// </summary>
    private static void Telemetry(ApplicationTelemetryEventType telemetryEventType, TelemetryParameters telemetryParameters)
    {
        var areaName = TelemetryAreaDefinitions.Applications;
        var eventName = telemetryEventType.ToString();
        SSTelemetry.Statistics.Generic(areaName, telemetryParameters, eventName);
    }
}
