/*
 * Extension point for web reference calls: sets a call timeout in milliseconds on a binding object
 * and restores a message context when asked.
 */
using BridaNia.RuntimeCommon;

namespace BridaNia.Extensibility {
    [ST(ImportOnDeclaration = "javax.xml.ws.handler.MessageContext")]
    public abstract class WebReferenceExtensionPoint : BridaNiaExtensionPoint {
        public abstract void SetTimeout(object bindingProvider, int timeoutInMillis);
        public abstract void RestoreMessageContext([ST(ReplaceBy = "MessageContext messageContext")] object messageContext, bool shouldRestore); 
    }
}
