/*
 * Computes and stores the Type of expression elements: each OnExit handler derives an element's
 * type from the types already stored on its child elements, from the kind of literal, or from the
 * scope entry a reference resolves to under the given scope. Basic types come from the owner
 * eSpace, and operator result kinds come from lookup tables keyed by operator. Generic function
 * results are made concrete from the types of their arguments. CalculateType is the entry point:
 * it runs one new visitor over the tree and reports whether any element's Type or ElementType was
 * assigned a different value.
 */
namespace ServiceStudio.Expressions.Visitors
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Expressions.ExpressionElements;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;

    internal sealed class ExpressionTypeCalculator : ExpressionElementVisitor
    {
        /// <summary>
        /// eSpace that supplies the basic types and the unknown record type.
        /// </summary>
        internal ESpace ownerESpace;
        /// <summary>
        /// Scope used to resolve every reference, call and identifier; it stays the same for the
        /// whole walk.
        /// </summary>
        private readonly ScopeEntry parentScopeForElement;
        /// <summary>
        /// Set by each assignment that actually changes a Type or ElementType, and returned by
        /// CalculateType.
        /// </summary>
        private bool expressionHasChanged = false;

        private ExpressionTypeCalculator(ESpace ownerESpace, ScopeEntry parentScopeForElement)
        {
            this.ownerESpace = ownerESpace;
            this.parentScopeForElement = parentScopeForElement;
        }

        private ExpressionTypeReference GetBasicType(TypeKind typeKind)
        {
            // An Undefined kind means there is no valid type, so it is stored as null rather than
            // as a type reference.
            return typeKind == TypeKind.Undefined
                       ? null
                       : ExpressionTypeReference.Create(this.ownerESpace.GetBasicTypeForUnderlyingType(typeKind));
        }

        private ExpressionTypeReference GetTypeInReference(ReferenceExpressionElement element)
        {
            // getting the scope entry of the first element
            ScopeEntry scopeEntry = element.GetReferedScope(parentScopeForElement);

            // A reference that does not resolve gets a null type.
            return scopeEntry == null
                        ? null
                        : ExpressionTypeReference.Create(scopeEntry.Type);
        }

        private ExpressionTypeReference GetTypeOfIdentifier(ReferenceExpressionElement firstPart, Indexer indexer)
        {
            ExpressionTypeReference type = this.GetTypeInReference(firstPart);
            // Without an indexer, or when the reference did not resolve, the referenced type is
            // used as it is.
            if (indexer == null || type == null)
            {
                return type;
            }

            AbstractType abstractType = type.Type;
            if (abstractType == null || abstractType.UnderlyingType != TypeKind.RecordList)
            {
                // indexers are only available for Record Lists
                return null;
            }

            IRecordListType recordList = (IRecordListType)abstractType;
            // Indexing a record list gives its element type, so orders[1] gets the record type,
            // not the list type; a list with no element type gives the eSpace's unknown record
            // type.
            AbstractType recordType = recordList.ElementType == null ? BasicTypes.GetUnknownRecordType(this.ownerESpace) : recordList.ElementType;
            if (recordType == null || recordType.IsZombie)
            {
                return null;
            }

            return ExpressionTypeReference.Create(recordType);
        }

        private void ChangeElementType(ExpressionElement element, ExpressionTypeReference newType)
        {
            // The != comparison keeps the flag false when a walk reassigns the same values, so
            // repeated runs over a settled tree report no change.
            if (element.Type != newType)
            {
                element.Type = newType;
                expressionHasChanged = true;
            }
        }

        /// <summary>
        /// The generic entry hook returns SkipChildren; all types here are assigned in the OnExit
        /// handlers.
        /// </summary>
        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            return VisitorResult.SkipChildren;
        }

        public override void OnExit(ArgumentWithValueExpression element)
        {
            this.ChangeElementType(element, element.ArgumentExpressionElement.Type);
        }

        public override void OnExit(BinaryOperation element)
        {
            TypeKind leftSideTypeKind = ExpressionTypeReference.GetUnderlyingType(element.LeftSide.Type);
            TypeKind rightSideTypeKind = ExpressionTypeReference.GetUnderlyingType(element.RightSide.Type);

            // The operator's table entry maps the two side kinds to a result kind, and an
            // Undefined result becomes a null type.
            ExpressionTypeReference binaryOperationType = this.GetBasicType(FrameworkConstants.OperationResults.BinaryOperation[element.Operator](leftSideTypeKind, rightSideTypeKind));
            this.ChangeElementType(element, binaryOperationType);

            // Check if sides are record based compatible
            if (binaryOperationType != null && AbstractType.ImplicitCasting(element.LeftSide.Type, element.RightSide.Type) == TypeCastResult.CastInvalidRecords)
            {
                // A result that is otherwise defined is cleared when implicit casting between the
                // two sides reports CastInvalidRecords.
                this.ChangeElementType(element, null);
            }
        }

        public override void OnExit(BooleanLiteral element)
        {
            this.ChangeElementType(element, this.GetBasicType(TypeKind.Boolean));
        }

        public override void OnExit(CallFunction element)
        {
            ScopeEntry functionReferredScope = element.GetReferedScope(this.parentScopeForElement);
            if (functionReferredScope != null)
            {
                var type = functionReferredScope.Type;
                // Only a generic result type is made concrete; any other type is stored as it is.
                if (type is AbstractGenericType)
                {
                    var functionScopeEntry = functionReferredScope.FunctionScopeEntry;
                    if (functionScopeEntry != null)
                    {
                        // Pairs each typed argument's type with the declared type of the parameter
                        // it binds to; arguments with a null Type are filtered out before the
                        // loop, so they do not advance getTypesIndex.
                        var getTypes = new List<Pair<ExpressionTypeReference, ExpressionTypeReference>>();
                        int getTypesIndex = 0;
                        foreach (ArgumentExpression arg in element.Arguments.Where(a => a.Type != null))
                        {
                            IParameterScopeEntry argumentScopeEntry = ExpressionElementVisitorWithScope.GetArgumentScopeEntry(arg, ref getTypesIndex, functionScopeEntry);
                            if (argumentScopeEntry != null)
                            {
                                getTypes.Add(Pair.Create(arg.Type, new ExpressionTypeReference(argumentScopeEntry.Type)));
                            }
                            // The index advances even when no parameter matched, so the positional
                            // arguments after it stay in line.
                            getTypesIndex++;
                        }
                        // The collected pairs decide which concrete type replaces the generic
                        // result type.
                        type = GenericTypeUtils.GetRequiredConcreteTypeBasedOnConcretizations(getTypes, new ExpressionTypeReference(type)).Type;
                    }
                }
                this.ChangeElementType(element, ExpressionTypeReference.Create(type));
            }
            else
            {
                // A call whose name did not resolve has no type.
                this.ChangeElementType(element, null);
            }
        }

        public override void OnExit(RecordLiteralElement element)
        {
            // The required type is used only when it is a record; any other required type leaves
            // the literal with no type.
            this.ChangeElementType(element, element.GetRequiredType() is AbstractRecord ? ExpressionTypeReference.Create(element.GetRequiredType()) : null);
        }

        public override void OnExit(ListLiteralElement element)
        {
            this.ChangeElementType(element, element.GetRequiredType() is ListType ? ExpressionTypeReference.Create((ListType)element.GetRequiredType()) : null);
        }

        public override void OnExit(CompoundCall element)
        {
            if (element.Rest != null)
            {
                // With a Rest, the compound call takes the type of the last link of the chain.
                this.ChangeElementType(element, element.Rest.Type);
            }
            else
            {
                // Without a Rest, the call's own referenced type is used, moved to the element
                // type when there is an indexer.
                this.ChangeElementType(element, this.GetTypeOfIdentifier(element.Call, element.Indexer));
            }
        }

        public override void OnExit(CompoundIdentifier element)
        {
            // Type comes from the end of the chain, while ElementType is the type of the first
            // part as resolved in the scope.
            this.ChangeElementType(element, element.Rest.Type);
            ExpressionTypeReference elementType = this.GetTypeInReference(element);
            if (element.ElementType != elementType)
            {
                element.ElementType = elementType;
                expressionHasChanged = true;
            }
        }

        public override void OnExit(DateLiteral element)
        {
            this.ChangeElementType(element, this.GetBasicType(TypeKind.Date));
        }

        public override void OnExit(DateTimeLiteral element)
        {
            this.ChangeElementType(element, this.GetBasicType(TypeKind.DateTime));
        }

        public override void OnExit(DecimalLiteral element)
        {
            this.ChangeElementType(element, this.GetBasicType(TypeKind.Decimal));
        }

        public override void OnExit(EmptyArgumentExpression element)
        {
            this.ChangeElementType(element, null);
        }

        public override void OnExit(Identifier element)
        {
            // Type includes the indexer step, while ElementType is the type of the referenced
            // entry itself; for list[1], Type is the record type and ElementType is the list type.
            this.ChangeElementType(element, this.GetTypeOfIdentifier(element, element.Indexer));
            ExpressionTypeReference elementType = this.GetTypeInReference(element);
            if (element.ElementType != elementType)
            {
                element.ElementType = elementType;
                expressionHasChanged = true;
            }
        }

        public override void OnExit(Indexer element)
        {
            this.ChangeElementType(element, element.IndexerExpressionElement.Type);
        }

        public override void OnExit(IntegerLiteral element)
        {
            int intValue;
            // "2147483647" fits int.MaxValue and gets Integer, while "2147483648" does not and
            // gets LongInteger, as does any text that fails to parse as an int.
            if (int.TryParse(element.Value, NumberStyles.Integer, Constants.IntegerFormatProvider, out intValue))
            {
                this.ChangeElementType(element, this.GetBasicType(TypeKind.Integer));
            }
            else
            {
                this.ChangeElementType(element, this.GetBasicType(TypeKind.LongInteger));
            }
        }

        public override void OnExit(TextLiteral element)
        {
            this.ChangeElementType(element, this.GetBasicType(TypeKind.Text));
        }

        public override void OnExit(TimeLiteral element)
        {
            this.ChangeElementType(element, this.GetBasicType(TypeKind.Time));
        }

        public override void OnExit(UnaryOperation element)
        {
            TypeKind leftSideTypeKind = ExpressionTypeReference.GetUnderlyingType(element.UnaryParameter.Type);

            // The unary table maps the operand kind to a result kind, and an Undefined result
            // becomes a null type.
            this.ChangeElementType(element, this.GetBasicType(FrameworkConstants.OperationResults.UnaryOperation[element.Operator](leftSideTypeKind)));
        }

        public static bool CalculateType(ESpace ownerESpace, ExpressionElement element, ScopeEntry scopeForElement)
        {
            // Each call uses a new visitor, so the change flag always starts false.
            ExpressionTypeCalculator visitor = new ExpressionTypeCalculator(ownerESpace, scopeForElement);
            element.Accept(visitor);

            return visitor.expressionHasChanged;
        }
    }
}
