/*
 * Identity-service failure tagged with the OperationFailType of the step that failed, so callers
 * can branch on it. The tag stays settable after construction.
 */
using System;

using BridaNia.Communication.Identity.Identity.IdentityService;

namespace BridaNia.Communication.Identity.Exceptions {

    public class IdentityServiceException : Exception {

        private const string DEFAULT_MESSAGE = "Failed to perform operation: ";

        private OperationFailType operationType;
        public OperationFailType OperationType {
            get {
                return operationType;
            }
            set {
                operationType = value;
            }
        }

        /// <summary>
        /// The message is the fixed prefix plus the enum name, for example "Failed to perform
        /// operation: MissingAccessToken".
        /// </summary>
        public IdentityServiceException(OperationFailType operationType, Exception innerException) : base(DEFAULT_MESSAGE + operationType.ToString(), innerException) {
            OperationType = operationType;
        }

        /// <summary>
        /// Uses the given text verbatim and sets no inner exception.
        /// </summary>
        public IdentityServiceException(OperationFailType operationType, string message) : base(message) {
            OperationType = operationType;
        }
    }
}
