/*
 * Action signature kind layer for custom events, with no overrides.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Model {
    public abstract class AbstractCustomEventKind : AbstractActionSignatureKind
    {

        protected AbstractCustomEventKind() : base() { }
    }
}
