/*
 * The kinds of SQL expression element: attribute, entity, parameter, unbound or text.
 */
namespace ServiceStudio.SQLExpressions.SQLElements {
    public enum ElementKinds {
        AttributeKind,
        EntityKind,
        ParameterKind,
        UnboundKind,
        TextKind
    }
}
