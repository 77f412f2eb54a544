using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using ServiceStudio.Telemetry.Extensions;
using ServiceStudio.Telemetry.Events;

namespace ServiceStudio.Telemetry {
    public static class SSTelemetryExtensions {
        /// <summary>
        /// Converts the type of an espace (eSpaceType) to its representative string for telemetry purposes.
        /// </summary>
        /// <param name="espaceType">The type of the espace to be converted into a string representation for telemetry purposes</param>
        /// <returns>THe string representation of the espace type for telemetry purposes.</returns>
        public static string GetSSTelemetryEspaceType(this SegmentationKind espaceType) {
            // The returned labels are what telemetry reports, and they differ from the enum names
            // (WebResponsive is reported as "Classic", ReactiveWeb as "NewRuntime"), so changing a
            // label changes the data consumers see.
            switch (espaceType) {
                case SegmentationKind.WebResponsive:
                    return "Classic";
                case SegmentationKind.ReactiveWeb:
                    return "NewRuntime";
                case SegmentationKind.CrossDevice:
                    return "CrossDevice";
                case SegmentationKind.Service:
                    return "Service";
                case SegmentationKind.Mobile:
                    return "MobileLibrary";
                case SegmentationKind.ReactiveLibrary:
                    return "ReactiveLibrary";
                case SegmentationKind.WebResponsiveLibrary:
                    return "WebResponsiveLibrary";
                default:
                    // A kind without a case throws instead of reporting a guessed label, so every
                    // new SegmentationKind value needs its own case here.
                    throw new InvalidOperationException($"There's a case missing in the switch: {espaceType}");
            }
        }
    }
}
