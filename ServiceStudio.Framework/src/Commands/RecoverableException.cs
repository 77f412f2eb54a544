/*
 * Exception that carries an action; RunRecoveryActions runs that action for each such exception
 * found in an inner-exception chain.
 */
using System;

namespace ServiceStudio.Commands {

    public class RecoverableException : Exception {
        readonly Action recoveryAction;

        public RecoverableException(string message, Exception innerException, Action recoveryAction)
            : base(message, innerException) {
            this.recoveryAction = recoveryAction;
        }

        public void Recover() {
            recoveryAction();
        }

        public static void RunRecoveryActions(Exception originalException) {
            // Walks from the outermost exception inward, so outer recovery actions run first;
            // other exception types are skipped.
            for (Exception ex = originalException; ex != null; ex = ex.InnerException) {
                if (ex is RecoverableException rEx) {
                    rEx.Recover();
                }
            }
        }
    }
}
