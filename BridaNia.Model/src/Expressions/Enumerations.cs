// Enumerations of the model API: the values of the model enum of the same name, which the
// implementations convert by name.

namespace BridaNia.Model.Expressions {
    public enum BinaryOperator {
        Plus,
        Minus,
        Mul,
        Div,
        Like,
        Eq,
        NEq,
        LT,
        LE,
        GT,
        GE,
        And,
        Or,
        Divide,
        Equal,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        Modulo,
        NotEqual,
        Times,
    }

    public enum UnaryOperator {
        Minus,
        Not,
    }
}
