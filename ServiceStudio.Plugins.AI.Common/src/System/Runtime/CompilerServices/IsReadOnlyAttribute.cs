//Added for C# 7.2+ readonly struct support.

//Marked as internal so the plugin classes don't see it by mistake
namespace System.Runtime.CompilerServices {
    /// <summary>
    /// Internal so plugin classes cannot bind to it.
    /// </summary>
    internal sealed class IsReadOnlyAttribute : Attribute { }
}
