/*
 * Collects watch variables from an object: any visited object that is itself a watchable variable
 * is reported through the callback. An Assign visits each of its assignments and then each
 * assignment's target variable, so assigned variables are reported. Expressions are searched by a
 * VariableWatchVisitor over their root element.
 */
using System;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.View.Debugger;
using BridaNia.RuntimeCommon;

internal sealed class WatchableVariableCollector : Visitor {

    readonly IAggregatorPresenter aggregator;
    private readonly Action<VariableContainer> addAutoVariable;

    public WatchableVariableCollector(IAggregatorPresenter aggregator, Action<VariableContainer> addAutoVariable) {
        this.aggregator = aggregator;
        this.addAutoVariable = addAutoVariable;
    }

    /// <summary>
    /// The Variable visited from an Assignment reaches this overload and is added here when
    /// IsIndeedWatchable is true.
    /// </summary>
    public override void Visit(AbstractObject obj) {
        base.Visit(obj);
        var subvar = obj as IWatchable;
        if (subvar != null && subvar.IsIndeedWatchable)
            addAutoVariable(DebuggerManager.ToVariableContainer(aggregator, subvar));

    }

    // This is for Assigments
    public override void Visit(Assign obj) {
        base.Visit(obj);
        obj.Assignments.Apply(assignment => Visit(assignment));
        
    }

    public override void Visit(Assignment obj) {
        base.Visit(obj);
        this.Visit(obj.Variable);
    }

    public override void Visit(AbstractExpression obj)
    {
        base.Visit(obj);
        if (obj.RootExpressionElement != null) {
            obj.RootExpressionElement.Accept(new VariableWatchVisitor(this.aggregator, vc => addAutoVariable(vc), obj));
        }
    }
}
