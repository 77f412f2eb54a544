/*
 * Decides whether an expression denotes a writable variable by walking it while narrowing a scope
 * entry. Identifiers and compound identifiers look up their name in the current entry, an indexer
 * steps into "Current", and calls and binary or unary operations clear the entry and abort.
 * Whatever entry remains at the end is the result. IsVariable requires it to be non-null and not
 * read-only, while GetAssociatedObject and GetAssociatedScopeEntry return it, or its owner object,
 * whether read-only or not. Each static call builds a fresh visitor because the entry is mutable
 * walk state.
 */
using System.Linq;

using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Expressions.Visitors
{
    sealed internal class IsVariableVisitor : ExpressionElementVisitor
    {
        /// <summary>
        /// Current position in the scope while walking. Null means a lookup failed or an operator
        /// or call reset it.
        /// </summary>
        private ScopeEntry currentScopeEntry;

        private static bool IsVariable(ExpressionElement element, ScopeEntry scope, out ScopeEntry resultEntry)
        {
            // A null element yields false and a null entry without any visit.
            if (element == null)
            {
                resultEntry = null;
                return false;
            }
            var v = new IsVariableVisitor(scope);
            element.Accept(v);

            resultEntry = v.currentScopeEntry;

            // For example, if the names resolve to an entry that is not read-only, the result is
            // true. A read-only entry still comes back through resultEntry but gives false.
            return v.currentScopeEntry != null && !v.currentScopeEntry.IsReadOnly;
        }

        public static bool IsVariable(ExpressionElement element, ScopeEntry scope)
        {
            ScopeEntry resultEntry;
            return IsVariable(element, scope, out resultEntry);
        }

        public static AbstractObject GetAssociatedObject(ExpressionElement element, ScopeEntry scope)
        {
            ScopeEntry entry;
            IsVariable(element, scope, out entry);

            // Returns null when no entry was resolved.
            return entry != null ? entry.OwnerObject : null;
        }

        public static ScopeEntry GetAssociatedScopeEntry(ExpressionElement element, ScopeEntry scope)
        {
            ScopeEntry entry;
            IsVariable(element, scope, out entry);

            return entry;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="currentScope">Initial scope entry where should start searching variables definitions in the expression tree found.
        /// For example, the binary '&&' expression ($Parameters.Param1 != null) && ($Parameters.Param1.ID > 0)), should start with initial scope pointing to Scope Root. While
        /// for expression $Parameters.Param1.ID > 0, should start with an initial scope that has the properties of 'Param1'.</param>
        public IsVariableVisitor(ScopeEntry currentScope)
        {
            currentScopeEntry = currentScope;
        }

        #region Private Methods

        /// <summary>
        /// Clears the entry and aborts, so any expression containing a call or an operator, such as
        /// "a + b", resolves to no entry.
        /// </summary>
        private VisitorResult ResetScope()
        {
            currentScopeEntry = null;
            return VisitorResult.Abort;
        }

        private bool Lookup(ReferenceExpressionElement element)
        {
            return InnerLookup(element.Reference.DisplayValue, ref currentScopeEntry, element);
        }

        private bool Lookup(string elementName)
        {
            return InnerLookup(elementName, ref currentScopeEntry, null);
        }

        /// <summary>
        /// The ref parameter shadows the field, and callers pass the field itself, so the lookup
        /// updates the walk state. Once the entry is null it stays null and every later lookup
        /// returns false.
        /// </summary>
        private bool InnerLookup(string elementName, ref ScopeEntry currentScopeEntry, ReferenceExpressionElement element)
        {
            if (elementName == null)
            {
                return false;
            }

            if(currentScopeEntry != null)
            {
                currentScopeEntry = currentScopeEntry.Lookup(elementName, ScopeLookupKind.NotFunction);
            }

            return currentScopeEntry != null;
        }

        #endregion

        public override VisitorResult OnEnter(Identifier element)
        {
            // The lookup result is ignored and the walk continues. A failed lookup leaves the
            // entry null, and that null carries to the end.
            Lookup(element);
            return VisitorResult.Continue;
        }

        public override VisitorResult OnEnter(Indexer element)
        {
            // An indexer moves into the "Current" entry. On success its children, the index
            // expression, are skipped so they cannot move the scope; on failure the walk aborts
            // with the entry null.
            if (Lookup("Current"))
            {
                return VisitorResult.SkipChildren;
            }
            else
            {
                return VisitorResult.Abort;
            }
        }

        public override VisitorResult OnEnter(CallFunction element)
        {
            return ResetScope();
        }

        public override VisitorResult OnEnter(CompoundIdentifier element)
        {
            // A compound identifier whose name is not found ends the walk, leaving the entry null.
            if (!Lookup(element))
            {
                return VisitorResult.Abort;
            }
            return VisitorResult.Continue;
        }

        public override VisitorResult OnEnter(BinaryOperation element)
        {
            return ResetScope();
        }

        public override VisitorResult OnEnter(UnaryOperation element)
        {
            return ResetScope();
        }
    }
}
