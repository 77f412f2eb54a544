/*
 * Walks a model object and the expressions it holds to gather the variables shown as automatic
 * watches, passing each one as a VariableContainer to the callback given at construction. The
 * general Visit for any object also visits its direct Argument children and every expression
 * stored in its expression properties. Type-specific overloads add what each node contributes:
 * assignments, switch conditions, dataset implicit parameters, input parameters at a Start, output
 * parameters at a terminal node and the error variable at an error handler. Variables referenced
 * inside expressions are found by running a VariableWatchVisitor over the expression's root
 * element.
 */
using System;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.View.Debugger;
using BridaNia.RuntimeCommon;
using Switch = ServiceStudio.Model.Nodes.Switch;

namespace ServiceStudio.Presenter.Debugger {
    public sealed class CollectAutoVariables : Visitor {

        private readonly IAggregatorPresenter aggregator;
        private readonly Action<VariableContainer> addAutoVariable;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectAutoVariables"/> class. 
        /// Creates an instance of the class and receives type of action and the action itself.
        /// </summary>
        /// <param name="aggregator">Aggregator.</param>
        public CollectAutoVariables(IAggregatorPresenter aggregator, Action<VariableContainer> addAutoVariable) {
            this.aggregator = aggregator;
            this.addAutoVariable = addAutoVariable;
        }

        /// <summary>
        /// Only properties that are both IExpressionPropertyDescriptor and PropertyDescriptor are
        /// read, and any value that is not an AbstractExpression, including null, is skipped.
        /// </summary>
        public override void Visit(AbstractObject obj) {

            base.Visit(obj);
            obj.GetDirectChildrenOfType<Argument>().Apply(arg => Visit(arg));

            obj.Properties.OfType<IExpressionPropertyDescriptor>().OfType<PropertyDescriptor>().Apply(pd => {
                var expr = pd.GetValue(obj) as AbstractExpression;
                if (expr != null) Visit(expr);
            });
        }

        public override void Visit(Argument obj) {
            base.Visit(obj);
            if (obj.Value != null) Visit(obj.Value);
        }

        public override void Visit(Assign obj) {
            base.Visit(obj);
            obj.Assignments.Apply(assignment =>  Visit(assignment));
        }

        public override void Visit(Switch obj) {
            base.Visit(obj);
            obj.Conditions.Apply(condition => Visit(condition));
        }

        public override void Visit(Start obj) {
            base.Visit(obj);
            // The Start node's parent holds the input parameters; when that parent is a
            // preparation flow, the input parameters of the preparation's own parent are gathered
            // as well, so both sets appear.
            var inputParams = obj.Parent.AsAbstractObject;
            this.InternalVisit<AbstractInputParameter>(inputParams);
            if (obj.Parent is AbstractPreparationFlow) {
                inputParams = obj.Parent.AsAbstractObject.GetParent();
                this.InternalVisit<AbstractInputParameter>(inputParams);
            }
        }

        public override void Visit(AbstractTerminalNode obj) {
            base.Visit(obj);
            // The parent of a terminal node is the object whose output parameters are reported.
            this.InternalVisit<AbstractOutputParameter>(obj.Parent.AsAbstractObject);
        }

        public override void Visit(ErrorHandler obj) {
            base.Visit(obj);
            // ToVariableContainer may return null for an error handler, so the callback receives a
            // container only when one was built.
            var errorvc = DebuggerManager.ToVariableContainer(aggregator, obj, BridaNia.RuntimeCommon.Constants.Debugger.ErrorTypeBultinVariableName);
            if (errorvc != null)
                this.addAutoVariable(errorvc);
        }

        public override void Visit(DataSet obj) {
            base.Visit(obj);
            obj.ImplicitParameters.Apply(param => Visit(param));
        }

        public override void Visit(AbstractExpression obj) {
            base.Visit(obj);

            // Each list item or record field is visited on its own, so expressions nested inside
            // literals also reach the watch visitor below.
            if (obj is ListLiteralExpression) {
                var literals = (ListLiteralExpression)obj;
                literals.Items.Apply(item => Visit(item));
            }
            else if (obj is RecordLiteralExpression) {
                var literals = (RecordLiteralExpression)obj;
                literals.Fields.Apply(item => Visit(item));
            }

            if (obj.RootExpressionElement != null) {
                // The watch visitor reports every variable it finds through the same callback and
                // receives the enclosing expression as context.
                obj.RootExpressionElement.Accept(new VariableWatchVisitor(this.aggregator, vc => this.addAutoVariable(vc), obj));
            }
        }

        private void InternalVisit<Type>(AbstractObject obj) where Type : class, IWatchable {

            // Reports only the direct children of the requested type whose IsIndeedWatchable is
            // true; deeper descendants are not searched.
            obj.GetDirectChildrenOfType<Type>().Where(p => p.IsIndeedWatchable).Apply(data => this.addAutoVariable(DebuggerManager.ToVariableContainer(this.aggregator, data)));
        }

    }
}
