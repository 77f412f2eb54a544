/*
 * Error kinds passed with HandleErrorEvent; GenericJsError is zero and the default.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum JsErrorType
    {
        GenericJsError,
        ImageLoadFailed
    };
}
