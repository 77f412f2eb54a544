/*
 * Keeps a per-thread chain of nested action contexts: each new context becomes the thread's
 * current one and remembers the one it replaced, and Dispose puts that earlier one back. Each
 * context carries an action name, SAP configuration parameters and a remote function object, which
 * other code sets and reads through plain accessors.
 */
using SAP.Middleware.Connector;

namespace BridaNia.Internal.SAP
{
    public class SAPInternalContext : System.IDisposable
    {
        /// <summary>
        /// With ThreadStatic, each thread sees only its own current context, so contexts never leak
        /// across threads.
        /// </summary>
        [System.ThreadStatic()]
        private static SAPInternalContext currentContext = null;

        private SAPInternalContext previousContext;
        private readonly string actionName;
        private RfcConfigParameters rfcConfigParameters = null;
        private IRfcFunction rfcFunction = null;

        public SAPInternalContext(string actionName)
        {
            this.previousContext = SAPInternalContext.currentContext;
            SAPInternalContext.currentContext = this;

            this.actionName = actionName;
        }

        public void Dispose()
        {
            // This restores the context saved at construction, not the current one, so contexts
            // must be disposed in reverse order of creation.
            SAPInternalContext.currentContext = this.previousContext;
        }
        
        internal static SAPInternalContext GetCurrent()
        {
            return SAPInternalContext.currentContext;
        }

        public string GetActionName()
        {
            return this.actionName;
        }

        public RfcConfigParameters GetRfcConfigParameters()
        {
            return this.rfcConfigParameters;
        }

        public void SetRfcConfigParameters(RfcConfigParameters rfcConfigParameters)
        {
            this.rfcConfigParameters = rfcConfigParameters;
        }

        public IRfcFunction GetIRfcFunction()
        {
            return this.rfcFunction;
        }

        public void SetIRfcFunction(IRfcFunction rfcFunction)
        {
            this.rfcFunction = rfcFunction;
        }
    }
}
