/*
 * Walks an expression and retargets type references from fromType to toType. It checks Type on
 * every element, plus ElementType on compound identifiers and identifiers. ProcessReferedType
 * performs the comparison and hands a new reference to a lambda that writes the property being
 * replaced.
 */
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Searches for refered Types (of type E), and replaces by another type (of type E).
    /// </summary>
    sealed internal partial class ReplaceTypesVisitor : ExpressionElementVisitor
    {
        internal AbstractType toType;
        internal AbstractType fromType;
        public ReplaceTypesVisitor(AbstractType fromType, AbstractType toType)
        {
            this.fromType = fromType;
            this.toType = toType;
        }

        private void ProcessReferedType(ExpressionTypeReference referedType, System.Action<ExpressionTypeReference> changeTypeAction)
        {
            // Null references and references to any other type are left unchanged.
            if (referedType != null && referedType.Type == fromType)
            {
                // Every match receives its own new reference object.
                var newType = new ExpressionTypeReference(toType);
                changeTypeAction(newType);
            }
        }

        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            ProcessReferedType(element.Type, (ExpressionTypeReference newType) => element.Type = newType);

            return base.OnEnterExpressionElement(element);
        }

        public override VisitorResult OnEnter(CompoundIdentifier element)
        {
            // ElementType is a separate reference from Type, so it is checked here in addition to
            // the generic element handler.
            ProcessReferedType(element.ElementType, (ExpressionTypeReference newType) => element.ElementType = newType);

            return base.OnEnter(element);
        }

        public override VisitorResult OnEnter(Identifier element)
        {
            ProcessReferedType(element.ElementType, (ExpressionTypeReference newType) => element.ElementType = newType);

            return base.OnEnter(element);
        }
    }
}
