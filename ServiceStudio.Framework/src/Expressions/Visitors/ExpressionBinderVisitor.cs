/*
 * Rebinds every reference element of a parsed expression to what it resolves to in the current
 * scope. It also recalculates element types and records whether anything changed. The
 * scope-walking base class drives the traversal and calls ProcessScopeEntry for references and
 * ProcessCallFunction for calls. Child visitors made for nested scopes share one boolean holder,
 * so a change found anywhere shows in ExpressionChanged of the visitor that started the walk. Call
 * arguments that could be matched to the wrong parameter are forced to print their name.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.Model.Concurrency;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Converts each element to a expression element of type "properties" or "variable", which has a reference to the
    /// element it represents and updates its name according to changes to the element. Should be used after the
    /// expression has been created and after parsing and building.
    /// </summary>
    internal sealed class ExpressionBinderVisitor : ExpressionElementVisitorWithScope
    {
        /// <summary>
        /// Runtime properties whose meaning depends on the enclosing iteration; only entries with
        /// these names get the iteration check.
        /// </summary>
        private static readonly string[] PropertiesWithIterationInfo = ["Current", "CurrentRowNumber"];

        private readonly ESpace ownerESpace;
        /// <summary>
        /// One holder is shared by this visitor and every child from CreateNewVisitor, so changes
        /// flagged in nested scopes are seen at the root.
        /// </summary>
        private readonly ValueHolder<bool> expressionChanged;

        private ExpressionBinderVisitor(ESpace ownerEspace, ScopeEntryRoot ownerScope, ScopeEntry currentScope, ValueHolder<bool> expressionChanged) : base(ownerScope, currentScope)
        {
            this.ownerESpace = ownerEspace;
            this.expressionChanged = expressionChanged;
        }

        /// <summary>
        /// The public entry point starts the shared flag at false; only the private constructor
        /// accepts an existing holder.
        /// </summary>
        public ExpressionBinderVisitor(ESpace ownerEspace, ScopeEntryRoot ownerScope, ScopeEntry currentScope) : this(ownerEspace, ownerScope, currentScope, ValueHolderFactory<bool>.Create(false)) { }

        protected override ExpressionElementVisitorWithScope CreateNewVisitor(ScopeEntryRoot ownerScope, ScopeEntry currentScope)
        {
            // Passing the same holder, not a new one, is what lets nested changes reach the outer
            // visitor.
            return new ExpressionBinderVisitor(ownerESpace, ownerScope, currentScope, expressionChanged);
        }

        /// <summary>
        /// There are three outcomes. A null entry clears the reference. An entry without an owner
        /// object becomes a by-name reference. A live owner becomes an object reference, unless the
        /// element already points at that object.
        /// </summary>
        protected override void ProcessScopeEntry(ReferenceExpressionElement element, ref ScopeEntry scopeEntry)
        {
            if (scopeEntry == null)
                ClearReferenceOfElement(element);

            else
            {
                AbstractObject scopeEntryOwnerObject = scopeEntry.OwnerObject;
                if (scopeEntryOwnerObject == null)
                {
                    // Iteration info is stored in the by-name reference, because entries without
                    // an owner object carry only a name.
                    bool isInsideIteration = IsInsideIteration(scopeEntry, element);

                    ExpressionElementReferenceByName reference = new ExpressionElementReferenceByName(scopeEntry.Name, isInsideIteration);
                    ChangeReferenceOfElement(element, reference);
                }
                else
                {
                    // If we got a zombie object, then a variable / entity / other object was likely removed,
                    // thus we need to translate this element into a PropertyElementReferenceByName or remove this element.
                    if (scopeEntryOwnerObject.IsZombie)
                    {
                        // A removed owner leaves nothing to bind to, so the element loses its
                        // reference and the expression is marked changed.
                        ClearReferenceOfElement(element);
                    }
                    else if (element.Reference is ObjectElementReference objectReference && objectReference.ReferedObject == scopeEntryOwnerObject)
                    {
                        // When we do not need to change the reference, don't.
                    }
                    else
                    {
                        // Otherwise we fallback to an ObjectElementReference.
                        ChangeReferenceOfElement(element, new ObjectElementReference(scopeEntryOwnerObject, false));
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the entry is a RuntimeProperty named Current or CurrentRowNumber
        /// and the expression sits inside the iteration of that property's root identifier.
        /// </summary>
        private static bool IsInsideIteration(ScopeEntry scopeEntry, ExpressionElement element)
        {
            if (scopeEntry is RuntimeProperty && scopeEntry.Name.IsOneOf(PropertiesWithIterationInfo))
            {
                string rootIdentifier = GetRootIdentifierPrefix(element);
                return ScopeUtils.IsInsideIterationOf(element.OwnerExpression, rootIdentifier);
            }
            return false;
        }

        private static string GetRootIdentifierPrefix(ExpressionElement elem)
        {
            FindIdentifierRootVisitor rootVisitor = new(elem);
            elem.OwnerExpression.RootExpressionElement.Accept(rootVisitor);

            if (rootVisitor.IdentifierRootElement != null)
            {
                string identifierText = rootVisitor.IdentifierRootElement.GetText();
                string elementText = elem.GetText();
                // The cut length is the element's text length plus one. For root text
                // "List.Current" and element "Current" that is 8, the length of ".Current".
                return identifierText.RightCut(elementText.Length + 1).WithoutWhiteSpace();
            }

            // A null prefix is handed on to IsInsideIterationOf when no root identifier encloses
            // the element.
            return null;
        }

        protected override void ProcessCallFunction(CallFunction element, IFunctionScopeEntry functionScopeEntry)
        {
            IEnumerable<ArgumentExpression> arguments = element.Arguments;
            // A call with no arguments has nothing to bind and no naming conflicts to detect.
            if (arguments.IsEmpty())
                return;

            // If the function is unresolved, each argument loses its parameter link. Its
            // subexpression is still visited, so inner references get rebound.
            if (functionScopeEntry == null)
            {
                //function not defined, SA will show an error in the fe
                foreach (ArgumentExpression arg in arguments)
                {
                    if (arg.ClearArgumentReference(true))
                        MarkExpressionAsChanged();

                    arg.Accept(this);
                }
            }
            else
            {
                // The positional index goes by ref to GetArgumentScopeEntry, so the lookup can
                // move it before the increment at the end of the loop.
                int i = 0;

                Dictionary<IParameterScopeEntry, ArgumentExpression> argumentParameterMapper = [];
                //Update the ScopeEntries
                foreach (ArgumentExpression arg in arguments)
                {
                    IParameterScopeEntry argumentScopeEntry = GetArgumentScopeEntry(arg, ref i, functionScopeEntry);
                    // A null entry here makes ProcessScopeEntry clear the argument's reference.
                    ScopeEntry argScopeEntry = (argumentScopeEntry == null) ? null : argumentScopeEntry.AsScopeEntry;//library scope references don't have scope entries
                    ProcessScopeEntry(arg, ref argScopeEntry);

                    if (argumentScopeEntry != null)
                    {
                        // Two arguments mapped to the same parameter are both forced to carry
                        // names. Neither one is dropped.
                        if (argumentParameterMapper.TryGetValue(argumentScopeEntry, out ArgumentExpression prevArg))
                        {
                            //signal both arguments to print its name since there is the risk of parsing problems (when whitespaces used as argument separator).
                            SetArgumentHasHavingName(arg);
                            SetArgumentHasHavingName(prevArg);
                        }
                        else
                        {
                            argumentParameterMapper.Add(argumentScopeEntry, arg);
                        }
                    }

                    // The argument's own subexpression is visited only after the argument itself
                    // has been bound.
                    arg.Accept(this);

                    i++;
                }

                //Detect having name flag problems
                if (functionScopeEntry.Parameters is { } parameters)
                {
                    IParameterScopeEntry prevParameterScopeEntry = null;
                    // Walks the parameters in declared order. If parameter b is not supplied for
                    // a, b, c, the unnamed argument for c is forced to carry its name, since by
                    // position it would read as b. The first parameter is never forced.
                    foreach (IParameterScopeEntry parameterScopeEntry in parameters)
                    {
                        if (prevParameterScopeEntry != null && argumentParameterMapper.TryGetValue(parameterScopeEntry, out ArgumentExpression arg)
                            && !arg.HasName && !argumentParameterMapper.ContainsKey(prevParameterScopeEntry))
                        {
                            SetArgumentHasHavingName(arg);
                        }
                        prevParameterScopeEntry = parameterScopeEntry;
                    }
                }
            }
        }

        private void ClearReferenceOfElement(ReferenceExpressionElement element)
        {
            // The expression is marked changed only when ClearReference reports that something was
            // actually cleared.
            if (element.ClearReference(string.Empty))
                MarkExpressionAsChanged();
        }

        private void ChangeReferenceOfElement(ReferenceExpressionElement element, ExpressionElementReference newReference)
        {
            // Comparing with Equals avoids flagging a change when an equal reference is rebuilt on
            // a later pass.
            if (!Equals(element.Reference, newReference))
            {
                element.Reference = newReference;
                MarkExpressionAsChanged();
            }
        }

        private void SetArgumentHasHavingName(ArgumentExpression arg)
        {
            // A name that is already set is left alone, so repeated duplicates do not mark the
            // expression again.
            if (!arg.HasName)
            {
                arg.HasName = true;
                MarkExpressionAsChanged();
            }
        }

        private void MarkExpressionAsChanged()
        {
            //We need to tell the expression changed because the logic text needs to be updated
            expressionChanged.SetValue(true);
        }

        public override void OnExitExpressionElement(ExpressionElement element)
        {
            // Types are recalculated on exit, after the children are bound. A true result means
            // the type changed, which counts as a change to the expression.
            if (ExpressionTypeCalculator.CalculateType(ownerESpace, element, CurrentScope))
            {
                MarkExpressionAsChanged();
            }
        }

        /// <summary>
        /// Has this express changed in any way.
        /// </summary>
        public bool ExpressionChanged => expressionChanged.GetValue();

        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            // An expression that has been removed aborts the whole traversal, so a zombie's
            // elements are never rebound.
            if (element.OwnerExpression != null && element.OwnerExpression.IsZombie)
                return VisitorResult.Abort;

            return base.OnEnterExpressionElement(element);
        }
    }
}
