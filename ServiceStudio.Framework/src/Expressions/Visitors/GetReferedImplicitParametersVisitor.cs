using System.Collections.Generic;

using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Returns all image parameters refered by an element.
    /// Note: this visitor extends ExpressionElementVisitor, and not ReferenceExpressionElementVisitor,
    ///       on purpose, because some extra parameters can only be found by visiting some elements all the
    ///       way up their tree types.
    /// </summary>
    sealed internal partial class GetReferedImplicitParametersVisitor : ExpressionElementVisitor
    {
        private List<DataSetImplicitParameter> parameters;
        /// <summary>
        /// Parameters are collected in visit order and duplicates are kept, so one parameter
        /// referred by several elements appears several times.
        /// </summary>
        public IEnumerable<DataSetImplicitParameter> ImplicitParameters
        {
            get { return parameters; }
        }

        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            // Both the reference and its parameter can be null; only elements that resolve to an
            // actual parameter are added.
            if (element.ImplicitParameter != null && element.ImplicitParameter.Parameter != null)
            {
                parameters.Add(element.ImplicitParameter.Parameter);
            }

            // Calling the base keeps the default traversal, so children and parent-type elements
            // are also visited.
            return base.OnEnterExpressionElement(element);
        }

        public GetReferedImplicitParametersVisitor()
        {
            parameters = new List<DataSetImplicitParameter>();
        }
    }
}
