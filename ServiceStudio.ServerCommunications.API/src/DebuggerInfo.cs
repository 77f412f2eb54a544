/*
 * Reports whether a debugger server message, matched by its ID, means the debug session will not
 * be started.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ServerCommunications.API {

    public sealed class DebuggerInfo {
        /// <summary>
        /// Exact, case-sensitive match of msg.Id against ten debugger message IDs returns true; any
        /// other ID returns false.
        /// </summary>
        public static bool DebuggerWillNotBeStarted(MessageDefinition msg) {
            return msg.Id switch {
                "Debugger_NotInDebugMode"
                or "Debugger_PublishRequired"
                or "Debugger_UpgradeRequired"
                or "Debugger_WrongUserForPTA"
                or "Debugger_InternalServerError"
                or "Debugger_CommunicationError"
                or "Debugger_WrongServerVersion"
                or "Debugger_CannotJoinSession"
                or "Debugger_ProducerNoDebugPermission"
                or "Debugger_ConsumerNoDebugPermission" => true,
                _ => false,
            };
        }
    }
}
