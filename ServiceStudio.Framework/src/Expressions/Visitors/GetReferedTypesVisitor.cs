using System.Collections.Generic;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Returns all types refered by an element.
    /// Note: this visitor extends ExpressionElementVisitor, and not ReferenceExpressionElementVisitor,
    ///       on purpose, because some extra Types can only be found by visiting some elements all the
    ///       way up their tree types.
    /// </summary>
    sealed internal partial class GetReferedTypesVisitor : ExpressionElementVisitor
    {
        private List<AbstractType> types;
        /// <summary>
        /// Types are collected in visit order with duplicates kept; callers that need distinct
        /// types must filter them.
        /// </summary>
        public IEnumerable<AbstractType> Types
        {
            get { return types; }
        }      

        /// <summary>
        /// A null reference or a reference whose Type is null is ignored rather than added.
        /// </summary>
        private void ProcessReferedType(ExpressionTypeReference referedType)
        {
            if (referedType != null)
            {
                AbstractType type = referedType.Type;

                if (type != null)
                {
                    types.Add(type);
                }
            }
        }

        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            ProcessReferedType(element.Type);

            return base.OnEnterExpressionElement(element);
        }

        /// <summary>
        /// Compound identifiers and identifiers carry a separate element type besides the
        /// expression type, so both are gathered.
        /// </summary>
        public override VisitorResult OnEnter(CompoundIdentifier element)
        {
            ProcessReferedType(element.ElementType);

            return base.OnEnter(element);
        }

        public override VisitorResult OnEnter(Identifier element)
        {
            ProcessReferedType(element.ElementType);

            return base.OnEnter(element);      
        }

        public GetReferedTypesVisitor()
        {
            types = new List<AbstractType>();
        }
    }
}
