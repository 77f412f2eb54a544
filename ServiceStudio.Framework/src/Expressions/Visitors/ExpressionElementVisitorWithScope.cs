/*
 * Walks an expression tree while carrying a current scope entry, so that each reference element
 * can be bound by name to the entry it denotes. Each OnEnter handler visits its own children by
 * hand and then returns SkipChildren (or Abort), so the base traversal does not walk them again.
 * Dotted chains are resolved one link at a time: the first part is bound in the current scope, and
 * the rest is visited by a new visitor from CreateNewVisitor whose scope is the entry just
 * resolved. Indexer and argument expressions start again from the owner root scope. Subclasses act
 * on each binding through ProcessScopeEntry and ProcessCallFunction.
 */
namespace ServiceStudio.Expressions.Visitors
{
    using System.Diagnostics.CodeAnalysis;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Expressions.ExpressionElements;
    using ServiceStudio.Model;
    using ServiceStudio.Scope;

    /// <summary>
    /// Visitor base class that allows to get the scope for any element in the Tree
    /// </summary>
    public abstract class ExpressionElementVisitorWithScope : ReferenceExpressionElementVisitor
    {
        /// <summary>
        /// Root scope passed unchanged to every nested visitor; indexer and argument expressions
        /// also use it as their current scope.
        /// </summary>
        internal ScopeEntryRoot ownerScope;
        /// <summary>
        /// Factory called wherever a sub-tree must be resolved against another scope: the rest of a
        /// dotted chain, record literal attributes, indexer expressions and argument values.
        /// </summary>
        protected abstract global::ServiceStudio.Expressions.Visitors.ExpressionElementVisitorWithScope CreateNewVisitor(global::ServiceStudio.Scope.ScopeEntryRoot ownerScope, global::ServiceStudio.Scope.ScopeEntry currentScope);
        private readonly ScopeEntry currentScope; // If there's no currentScope, the entire expression is a type expression

        protected ScopeEntry CurrentScope
        {
            get { return this.currentScope; }
        }

        protected ScopeEntryRoot OwnerScope
        {
            get { return this.ownerScope; }
        }

        protected ExpressionElementVisitorWithScope(ScopeEntryRoot ownerScope, ScopeEntry currentScope)
        {
            this.currentScope = currentScope;
            this.ownerScope = ownerScope;
        }

        /// <summary>
        /// Tries to bind the referemceExpressionElement to a ScopeEntry. It the element has a current scope, looks under that scope.
        /// Otherwise, looks up on the root scope.
        /// </summary>
        /// <param name="element">the element we are visiting</param>
        /// <returns>the scopeEntry the ReferenceExpressionElement was bound to</returns>
        private ScopeEntry BindReferenceExpressionElement(ReferenceExpressionElement element)
        {
            ScopeEntry scopeEntry;
            // Binding is skipped, leaving the entry null, when there is no current scope or the
            // reference is the empty invalid reference; ProcessScopeEntry still runs, so
            // subclasses also see elements that did not resolve.
            if (currentScope == null || element.Reference == InvalidElementReference.Empty)
            {
                scopeEntry = null;
            }
            else
            {
                // The lookup is told whether the element is a CallFunction, so the kind of entry
                // it searches for depends on the element kind.
                bool isFunctionCall = element is CallFunction;
                scopeEntry = this.currentScope.Lookup(element.Reference.DisplayValue, isFunctionCall);
            }

            // The entry is passed by ref, so an override can replace or clear it, and the replaced
            // value is what the callers of this method receive.
            this.ProcessScopeEntry(element, ref scopeEntry);
            return scopeEntry;
        }

        /// <summary>
        /// Does nothing by default; it is called once per bound reference element, with a null
        /// entry when nothing was found.
        /// </summary>
        protected virtual void ProcessScopeEntry(ReferenceExpressionElement element, ref ScopeEntry scopeEntry)
        {
        }

        /// <summary>
        /// checks for errors when there is a function call and calls accept on every argument
        /// </summary>
        protected virtual void ProcessCallFunction(CallFunction element, IFunctionScopeEntry functionScopeEntry)
        {
            // functionScopeEntry may be null when the call name did not resolve; each argument,
            // visited with this visitor, reaches VisitArgument, which resolves its value from the
            // owner scope.
            element.Arguments.Apply(arg => arg.Accept(this));
        }

        [ExcludeFromCodeCoverage]
        public override VisitorResult OnEnter(Identifier element)
        {
            this.BindReferenceExpressionElement(element);
            return base.OnEnter(element);
        }

        public override VisitorResult OnEnter(CompoundIdentifier element)
        {
            ScopeEntry currentScope = this.BindReferenceExpressionElement(element);
            if (element.Indexer != null)
            {
                // The indexer is visited first, and the chain then steps into the "Current" entry
                // of the indexed value; for x[1].y, y is looked up under x's Current entry, not
                // under x itself.
                element.Indexer.Accept(this);

                currentScope = currentScope == null
                                    ? null
                                    : currentScope.Lookup("Current", ScopeLookupKind.NotFunction);
            }

            ExpressionElementVisitorWithScope visitor = CreateNewVisitor(ownerScope, currentScope);
            element.Rest.Accept(visitor);

            // base.OnEnter runs only after the children were visited by hand, and its result is
            // kept only when it is Abort.
            return ReturnSkipChildrenIfNotAborted(base.OnEnter(element));
        }

        public override VisitorResult OnEnter(CompoundCall element)
        {
            // The call is visited with this visitor first, so its name and arguments are bound in
            // the current scope.
            element.Call.Accept(this);

            ScopeEntry currentScopeToUse = element.Call.GetReferedScope(this.currentScope);
            ExpressionTypeReference callResultType = element.Call.Type;
            AbstractType typeToBeUsed = callResultType == null
                                                ? null
                                                : callResultType.Type;

            // When the type stored on the call is a different object from the referred entry's
            // type, the entry is wrapped so that lookups in Rest see the call's result type while
            // every other property comes from the original entry.
            if (currentScopeToUse != null && !ReferenceEquals(typeToBeUsed, currentScopeToUse.Type))
            {
                currentScopeToUse = new ScopeEntryWrapperWithDifferentType(currentScopeToUse, typeToBeUsed);
            }

            if (element.Indexer != null)
            {
                element.Indexer.Accept(this);

                currentScopeToUse = currentScopeToUse == null
                                        ? null
                                        : currentScopeToUse.Lookup("Current", ScopeLookupKind.NotFunction);
            }

            // A call with no Rest ends the chain, so no nested visitor is created.
            if (element.Rest != null)
            {
                ExpressionElementVisitorWithScope visitor = CreateNewVisitor(ownerScope, currentScopeToUse);
                element.Rest.Accept(visitor);
            }

            return ReturnSkipChildrenIfNotAborted(base.OnEnter(element));
        }

        public override VisitorResult OnEnter(Indexer element)
        {
            #pragma warning disable S4457
            // For a.b[i].c, i is resolved from the root owner scope, not from the entry for a.b.
            element.IndexerExpressionElement.Accept(CreateNewVisitor(ownerScope, ownerScope)); //Hack for now because the children of the indexer are always numeric expressions.
            #pragma warning restore S4457
            return ReturnSkipChildrenIfNotAborted(base.OnEnter(element));
        }

        public override VisitorResult OnEnter(CallFunction element)
        {
            ScopeEntry scopeEntry = BindReferenceExpressionElement(element);
            // A null function entry is passed when the call name did not resolve, so overrides of
            // ProcessCallFunction must accept null.
            this.ProcessCallFunction(element, scopeEntry == null ? null : scopeEntry.FunctionScopeEntry);

            return ReturnSkipChildrenIfNotAborted(base.OnEnter(element));
        }

        /// <summary>
        /// Scope entry that reports a replacement Type and forwards name, icon, folder, aggregator
        /// and read-only flags, owner, function entry and scope exclusion to the wrapped entry;
        /// Parent and Context are taken from it at construction.
        /// </summary>
        private class ScopeEntryWrapperWithDifferentType : ScopeEntry
        {
            internal AbstractType type;
            private ScopeEntry innerScopeEntry;

            public ScopeEntryWrapperWithDifferentType(ScopeEntry innerScopeEntry, AbstractType type) : base(innerScopeEntry.Parent, innerScopeEntry.Context)
            {
                this.innerScopeEntry = innerScopeEntry;
                this.type = type;
            }

            public override string Name
            {
                get => innerScopeEntry.Name;
            }

            public override Icon Icon
            {
                get => innerScopeEntry.Icon;
            }

            public override bool IsAggregatorScopeEntry
            {
                get => innerScopeEntry.IsAggregatorScopeEntry;
            }

            public override string ScopeTreeFolder
            {
                get => innerScopeEntry.ScopeTreeFolder;
            }

            public override bool IsReadOnly
            {
                get => innerScopeEntry.IsReadOnly;
            }

            public override AbstractObject OwnerObject
            {
                get => innerScopeEntry.OwnerObject;
            }

            public override IFunctionScopeEntry FunctionScopeEntry
            {
                get => innerScopeEntry.FunctionScopeEntry;
            }

            public override AbstractType Type
            {
                get => type;
            }

            public override bool ExcludeFromScope()
            {
                return innerScopeEntry.ExcludeFromScope();
            }
        }

        private ExpressionElementVisitorWithScope GetVisitorForAttribute(RecordLiteralElement element)
        {
            // Attribute names in a record literal are resolved among the fields of its required
            // record type; when that type is not an AbstractRecord, null is returned and the
            // attributes are not visited at all.
            AbstractRecord record = element.GetRequiredType() as AbstractRecord;
            if (record != null)
            {
                ScopeEntry subScope = record.AsScopeEntry(CurrentScope, element.OwnerExpression);
                return CreateNewVisitor(ownerScope, subScope);
            }
            return null;
        }

        public override VisitorResult OnEnter(RecordLiteralElement element)
        {
            ExpressionElementVisitorWithScope visitor = GetVisitorForAttribute(element);
            foreach (RecordLiteralFieldElement field in element.Fields)
            {
                if (visitor != null)
                {
                    // Field names use the record sub-scope, while field values are visited with
                    // this visitor in the scope that encloses the literal.
                    field.Attribute.Accept(visitor);
                }

                if (field.Value != null)
                {
                    field.Value.Accept(this);
                }
            }

            return ReturnSkipChildrenIfNotAborted(base.OnEnter(element));
        }

        public override VisitorResult OnEnter(ListLiteralElement element)
        {
            // Every list item is resolved in the same scope as the literal itself.
            element.Items.Apply(item => item.Accept(this));
            
            return ReturnSkipChildrenIfNotAborted(base.OnEnter(element));
        }

        public override VisitorResult OnEnter(ArgumentWithValueExpression element)
        {
            this.VisitArgument(element);
            return ReturnSkipChildrenIfNotAborted(base.OnEnter(element));
        }

        public override VisitorResult OnEnter(EmptyArgumentExpression element)
        {
            this.VisitArgument(element);
            return ReturnSkipChildrenIfNotAborted(base.OnEnter(element));
        }

        private void VisitArgument(ArgumentExpression arg)
        {
            if (arg.ArgumentExpressionElement != null)
            {
                // Argument values are resolved from the owner root scope, whatever scope the call
                // itself was reached in.
                arg.ArgumentExpressionElement.Accept(CreateNewVisitor(this.ownerScope, this.ownerScope));
            }
        }

        /// <summary>
        /// Checks if an Argument is Empty or is a reference. If so, lookup by name. Otherwise by index.
        /// </summary>
        /// <param name="arg">The argument to lookup.</param>
        /// <param name="index">The index that will be updated if this is a lookup by index.</param>
        /// <param name="functionScopeEntry">The function scope entry in which the lookup will be performed.</param>
        /// <returns>The parameter scope entry for this argument.</returns>
        internal static IParameterScopeEntry GetArgumentScopeEntry(ArgumentExpression arg, ref int index, IFunctionScopeEntry functionScopeEntry)
        {
            // A named lookup is used when the argument has a reference, except for an invalid
            // reference on an argument with no name, which falls back to lookup by position.
            if (arg.Reference != null && !(arg.Reference is InvalidElementReference && !arg.HasName))
            {
                int foundIndex;
                IParameterScopeEntry scopeEntry = functionScopeEntry.LookupParameter(arg.Reference.DisplayValue, out foundIndex);
                if (scopeEntry != null)
                {
                    // A named match moves the caller's index to the matched position; a match at
                    // position 2, then the caller's increment, sends the next positional argument
                    // to parameter 3. A failed named lookup returns null and leaves the index as
                    // it was.
                    index = foundIndex;
                }
                return scopeEntry;
            }
            return functionScopeEntry.LookupParameter(index);
        }

        private static VisitorResult ReturnSkipChildrenIfNotAborted(VisitorResult baseResult)
        {
            // Abort is passed on; any other base result becomes SkipChildren because the handlers
            // have already visited the children themselves.
            return baseResult == VisitorResult.Abort
                ? baseResult
                : VisitorResult.SkipChildren;
        }
    }
}
