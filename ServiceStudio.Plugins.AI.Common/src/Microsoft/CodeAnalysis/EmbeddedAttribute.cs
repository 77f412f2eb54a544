/*
 * Declares an internal marker attribute with no state, allowed once per class, interface,
 * delegate, enum or struct declaration.
 */
namespace Microsoft.CodeAnalysis {
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Interface | System.AttributeTargets.Delegate | System.AttributeTargets.Enum | System.AttributeTargets.Struct, AllowMultiple = false)]

    internal sealed class EmbeddedAttribute : System.Attribute {

        public EmbeddedAttribute() { }

    }
}
