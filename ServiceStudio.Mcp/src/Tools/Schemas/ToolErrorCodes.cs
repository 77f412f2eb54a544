/*
 * Holds the error code strings for module lookup, arguments, internal faults, approval denial, OML
 * tool host and protocol failures, sandbox integrity and edit session state.
 */
namespace ServiceStudio.Mcp.Tools.Schemas
{
    // Stable across clients. Agents pivot off these, not free-text. Add new codes here, don't inline strings in tool code
    public static class ToolErrorCodes
    {
        /// <summary>
        /// Values are upper snake case. Because these are const, their values are compiled into
        /// every referencing assembly, so changing one requires rebuilding every caller.
        /// </summary>
        public const string ModuleNotLoaded = "MODULE_NOT_LOADED";
        public const string ModuleAmbiguous = "MODULE_AMBIGUOUS";
        public const string InvalidArgument = "INVALID_ARGUMENT";
        public const string InternalError = "INTERNAL";
        public const string ApprovalDenied = "APPROVAL_DENIED";
        public const string OmlToolUnavailable = "OML_TOOL_UNAVAILABLE";
        public const string OmlToolHostFailure = "OML_TOOL_HOST_FAILURE";
        public const string OmlToolProtocolError = "OML_TOOL_PROTOCOL_ERROR";
        public const string OmlToolTimeout = "OML_TOOL_TIMEOUT";
        public const string OmlToolVerbFailure = "OML_TOOL_VERB_FAILURE";
        public const string OmlToolCodeRejected = "OML_TOOL_CODE_REJECTED";
        public const string SandboxIntegrityViolation = "SANDBOX_INTEGRITY_VIOLATION";
        /// <summary>
        /// This code and the next report an OML edit session that is already started or not yet
        /// started.
        /// </summary>
        public const string OmlEditSessionAlreadyStarted = "OML_EDIT_SESSION_ALREADY_STARTED";
        public const string OmlEditSessionNotStarted = "OML_EDIT_SESSION_NOT_STARTED";
    }
}
