/*
 * Wraps the calling thread's current internal SAP context as a public handle. GetCurrent returns
 * null when no context is active on this thread, so callers must check before use.
 */
using BridaNia.Internal.SAP;
using SAP.Middleware.Connector;

namespace BridaNia.RuntimePublic.SAP
{
    public class SAPConnection
    {
        private SAPInternalContext sapContext;

        private SAPConnection(SAPInternalContext sapContext)
        {
            this.sapContext = sapContext;
        }

        public static SAPConnection GetCurrent()
        {
            var currentSapContext = SAPInternalContext.GetCurrent();
            if (currentSapContext != null)
            {
                return new SAPConnection(currentSapContext);
            }
            else
            {
                return null;
            }
        }

        public RfcConfigParameters GetRfcConfigParameters()
        {
            // Returns a new RfcConfigParameters object built from the stored one rather than the
            // stored instance. Changes are stored only through SetRfcConfigParameters.
            return new RfcConfigParameters(this.sapContext.GetRfcConfigParameters());
        }

        public void SetRfcConfigParameters(RfcConfigParameters rfcConfigParameters)
        {
            this.sapContext.SetRfcConfigParameters(rfcConfigParameters);
        }
    }
}
