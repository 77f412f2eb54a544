/*
 * Walks an expression with scope tracking and, for each referenced element that maps to debugger
 * data, builds a VariableContainer and passes it to the callback. A compound identifier, a
 * watchable model element and a watchable scope entry are the three routes to a container. Once a
 * compound identifier has produced a container, nested visitors created later are ScopeOnlyVisitor
 * instances. These still track scope but report nothing, so the parts of that path are not
 * reported on their own. IconVisitor supplies the icon shown for compound identifiers.
 */
using JetBrains.Annotations;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Scope;
using ServiceStudio.View.Debugger;

/// <summary>
///     Explores the tree structure requests the debugger to add debug information
///     to skipped items in the path of the expression being processed by this visitor.
/// </summary>
[UsedImplicitly]
sealed class VariableWatchVisitor : ExpressionElementVisitorWithScope
{
    readonly IAggregatorPresenter aggregator;
    readonly Action<VariableContainer> onDebugVariableFound;
    readonly AbstractExpression owner;

    /// <summary>
    /// Set once a compound identifier yields a container and never reset. From then on,
    /// CreateNewVisitor hands out only ScopeOnlyVisitor instances.
    /// </summary>
    bool traversedCompoundPath;

    /// <summary>
    /// Returns Icon.Empty when no identifier with a model-element or runtime-property reference is
    /// visited.
    /// </summary>
    static Icon GetIcon(ExpressionElement element)
    {
        var visitor = new IconVisitor();
        element.Accept(visitor);
        return visitor.Icon;
    }

    /// <summary>
    /// Used for nested visitors so that the aggregator, callback and owning expression carry over
    /// unchanged.
    /// </summary>
    VariableWatchVisitor(IAggregatorPresenter aggregator, ScopeEntryRoot ownerESpace, ScopeEntry sep,
        Action<VariableContainer> onDebugVariableFound, AbstractExpression owner) : base(ownerESpace, sep)
    {
        this.aggregator = aggregator;
        this.onDebugVariableFound = onDebugVariableFound;
        this.owner = owner;
    }

    /// <summary>
    /// The owner's scope serves as both the root and the current scope at the start of the walk.
    /// </summary>
    public VariableWatchVisitor(IAggregatorPresenter aggregator, Action<VariableContainer> onDebugVariableFound,
        AbstractExpression owner)
        : this(aggregator, owner.Scope, owner.Scope, onDebugVariableFound, owner)
    { }

    protected override void ProcessScopeEntry(ReferenceExpressionElement element, ref ScopeEntry scopeEntry)
    {
        // maintain the scope entry reference
        base.ProcessScopeEntry(element, ref scopeEntry);

        VariableContainer? debugContainer = null;
        // The branches are exclusive and checked in order, so a compound identifier is handled
        // here even when its reference is a model element.
        if (element is CompoundIdentifier id)
        {
            debugContainer = DebuggerManager.ToVariableContainer(aggregator, id, owner, GetIcon(element));
            if (debugContainer != null)
                traversedCompoundPath = true;
        }
        // find debug information
        else if (element.Reference.Type == ExpressionElementReferenceType.ModelElement)
        {
            // Only watchables that also confirm IsIndeedWatchable produce a container.
            if (element.ReferedObject is IWatchable watchable && watchable.IsIndeedWatchable)
                debugContainer = DebuggerManager.ToVariableContainer(aggregator, watchable);
        }
        else if (scopeEntry is IWatchableScopeEntry iWatchableScopeEntry)
        {
            // The scope entry's own eSpace is passed along with the entry.
            debugContainer = DebuggerManager.ToVariableContainer(aggregator, iWatchableScopeEntry,
                scopeEntry.OwnerESpace);
        }

        // The callback fires at most once per element, and only when some branch produced a
        // container.
        if (debugContainer != null)
            onDebugVariableFound(debugContainer);
    }

    protected override ExpressionElementVisitorWithScope CreateNewVisitor(ScopeEntryRoot ownerScope, ScopeEntry currentScope)
    {
        return traversedCompoundPath
            ? new ScopeOnlyVisitor(ownerScope, currentScope)
            : new VariableWatchVisitor(aggregator, ownerScope, currentScope, onDebugVariableFound, owner);
    }

    sealed class IconVisitor : ExpressionElementVisitor
    {
        IdentifierPart? rootId;

        public Icon Icon { get; private set; } = Icon.Empty;

        public override VisitorResult OnEnter(CompoundIdentifier element)
        {
            // Remembered so that a runtime property inside the compound can take its icon from the
            // compound's referenced object.
            rootId = element;
            return base.OnEnter(element);
        }

        public override VisitorResult OnEnter(Identifier element)
        {
            // Reference types other than these two leave Icon unchanged.
            switch (element.Reference.Type)
            {
                case ExpressionElementReferenceType.ModelElement:
                    Icon = element.ReferedObject.Icon;
                    break;
                case ExpressionElementReferenceType.RuntimeProperty:
                    Icon = RuntimeProperty.GetRuntimePropertyIcon(rootId!.ReferedObject);
                    break;
            }

            // Returns Abort for every identifier, whatever its reference type.
            return VisitorResult.Abort;
        }
    }

    /// <summary>
    ///     A special visitor that handles elements that are contained inside a compound path.
    /// </summary>
    sealed class ScopeOnlyVisitor : ExpressionElementVisitorWithScope
    {
        /// <summary>
        /// Keeps the base class's scope tracking but overrides no processing, so it reports no
        /// containers.
        /// </summary>
        public ScopeOnlyVisitor(ScopeEntryRoot ownerScope, ScopeEntry currentScope) : base(ownerScope, currentScope)
        { }

        protected override ExpressionElementVisitorWithScope CreateNewVisitor(ScopeEntryRoot ownerScope, ScopeEntry currentScope)
        {
            // Nesting stays scope-only, so nothing below a reported compound path reaches the
            // callback.
            return new ScopeOnlyVisitor(ownerScope, currentScope);
        }
    }
}
