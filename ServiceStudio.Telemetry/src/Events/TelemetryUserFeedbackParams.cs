using BridaNia.RuntimeCommon;
using BridaNia.Telemetry.Events;
using System;

namespace ServiceStudio.Telemetry.Events {
    /// <summary>
    /// Feedback parameters adding an optional related event id and module kind.
    /// </summary>
    public class TelemetryUserFeedbackParams: TelemetryUserFeedback {

        /// <summary>
        /// The event Id associated to the user feedback.
        /// </summary>
        public System.Nullable<Guid> RelatedEvtId {
            get; set;
        }

        /// <summary>
        /// The type of the espace related with the user feedback.
        /// </summary>
        public System.Nullable<BridaNia.MetaModel.Enumerations.SegmentationKind> ESpaceType {
            // Null when no module is associated; GetSSTelemetryEspaceType can turn a value into
            // its reported label.
            get; set;
        }
    }
}
