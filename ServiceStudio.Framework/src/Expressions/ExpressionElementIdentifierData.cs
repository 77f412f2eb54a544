/*
 * Pairs a parsed expression with an element identifier as a mutable struct that can become an
 * ExpressionElementIdentifier and be written to or read back from a binary stream.
 */
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions {
    public partial struct ExpressionElementIdentifierData {
        public ParsedExpression Expression;
        public ElementIdentifier ElementIdentifier;

        public ExpressionElementIdentifierData(ParsedExpression expression, ElementIdentifier elementIdentifier) {
            Expression = expression;
            ElementIdentifier = elementIdentifier;
        }

        public ExpressionElementIdentifier GetIdentifier() {
            return new ExpressionElementIdentifier(Expression, ElementIdentifier);
        }

        /// <summary>
        /// Reads the expression before the identifier, the same order Serialize writes them, so
        /// changing one order without the other misreads the stream.
        /// </summary>
        public void Read(IUndoDeserializer reader) {
            reader.Read<ParsedExpression>(out Expression);
            ElementIdentifier.Read(reader);
        }

        public void Serialize(IBinarySerializer writer) {
            writer.Write(Expression);
            ElementIdentifier.Serialize(writer);
        }

        public override string ToString() {
            return ElementIdentifier.ToString();
        }
    }
}
