using BridaNia.Internal.SAP;
using SAP.Middleware.Connector;

namespace BridaNia.RuntimePublic.SAP
{
    /// <summary>
    /// Read-only view over the thread's current internal context, exposing the function called
    /// there.
    /// </summary>
    public class SAPRequest
    {
        private SAPInternalContext sapInternalContext;

        private SAPRequest(SAPInternalContext sapInternalContext)
        {
            this.sapInternalContext = sapInternalContext;
        }

        /// <summary>
		/// Returns the current SAP request The current SAP request corresponds to the last SAP Endpoint invoked in the current action call stack, or to the last one invoked, if no SAP Endpoint is in the current call stack.
		/// </summary>
        public static SAPRequest GetCurrent()
        {
            // Returns null when no action context is active on this thread; a request wraps the
            // context current at this call and does not follow later changes.
            var currentSapInternalContext = SAPInternalContext.GetCurrent();
            if (currentSapInternalContext != null)
            {
                return new SAPRequest(currentSapInternalContext);
            }

            return null;
        }

        /// <summary>
		/// Returns the current SAP remote function object of the current SAP request The current SAP request corresponds to the last SAP Endpoint invoked in the current action call stack, or to the last one invoked, if no SAP Endpoint is in the current call stack.
		/// </summary>
        public IRfcFunction GetIRfcFunction()
        {
            // May be null if no function has been stored in the context yet.
            return this.sapInternalContext.GetIRfcFunction();
        }
    }
}
