/*
 * Kinds of drop effect; None is zero and so the default value.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum DropEffect
    {
        None,
        Copy,
        Move,
        Link,
    }
}
