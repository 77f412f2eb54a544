/*
 * Web reference methods use the execute-action target name check.
 */
namespace ServiceStudio.Model.NameClashing {
    public sealed class WebReferenceMethodHandler : ExecuteActionTargetAbstractHandler<WebReferenceMethodHandler, WebReferenceMethod> {
    }
}
