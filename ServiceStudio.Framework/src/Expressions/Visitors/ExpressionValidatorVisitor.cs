using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Collections.Immutable;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.Verify;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Verifies the integrity of an expression and produces its validation messages.
    /// </summary>
    internal sealed class ExpressionValidatorVisitor : ExpressionElementVisitorWithScope
    {
        internal AbstractObject ownerObject;
        /// <summary>
        /// Messages that, once added, clear every earlier message for the expression and stop the
        /// rest of the walk, so the developer sees only this one.
        /// </summary>
        private readonly static VerifyMessageId[] ExclusiveMessages = new VerifyMessageId[] {
            VerifyMessageId.ExpressionUnknownFunction,
            VerifyMessageId.ExpressionUnknownObject,
            VerifyMessageId.InvalidArgumentForExternalFunction,
            VerifyMessageId.ExpressionUnknownAttribute
        };

        /// <summary>
        /// Shared by reference with every child visitor made in CreateNewVisitor, so messages from
        /// nested scopes land in one list.
        /// </summary>
        private IList<TextualVerifyMessage> verifyMessages;

        /// <summary>
        /// Null until first read through ElementsPositions; child visitors get the value the parent
        /// holds when they are created, which may still be null.
        /// </summary>
        private ElementsPositions elementsPositions;
        private readonly ExpressionElement rootExpressionElement;

        // Holds the property that owns the expression.
        private readonly IExpressionPropertyDescriptor ownerProperty;

        // Holds whether this expression is part of a query condition.
        private readonly bool isInsideQuery;

        // Holds whether this visitor is validating an expression inside a traditional script.
        private readonly bool isInsideScript;

        // Holds whether we have a RuntimeError message that causes the interface to not support the other error messages.
        private bool hasExclusiveMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionValidatorVisitor" /> class.
        /// </summary>
        public ExpressionValidatorVisitor(ExpressionElement rootExpressionElement, AbstractObject ownerObject, IExpressionPropertyDescriptor ownerProperty, ScopeEntryRoot ownerScope, bool isInsideQuery, bool isInsideScript) :
            this(new List<TextualVerifyMessage>(), null, rootExpressionElement, ownerObject, ownerProperty, ownerScope, ownerScope, isInsideQuery, isInsideScript)
        {
        }

        /// <summary>
        /// Child visitors reuse the parent's message list; the public constructor passes the owner
        /// scope as both root and current scope.
        /// </summary>
        private ExpressionValidatorVisitor(IList<TextualVerifyMessage> verifyMessages, ElementsPositions elementsPositions, ExpressionElement rootExpressionElement, AbstractObject ownerObject, IExpressionPropertyDescriptor ownerProperty, ScopeEntryRoot ownerScope, ScopeEntry currentScope, bool isInsideQuery, bool isInsideScript) :
            base(ownerScope, currentScope)
        {
            // The list must be non-null because AddTextualVerifyMessage clears and appends to it
            // without checks.
            DebugExtensions.MustBeSet(verifyMessages);
            this.verifyMessages = verifyMessages;
            this.elementsPositions = elementsPositions;
            this.rootExpressionElement = rootExpressionElement;
            this.ownerObject = ownerObject;
            this.ownerProperty = ownerProperty;
            this.isInsideQuery = isInsideQuery;
            this.isInsideScript = isInsideScript;
        }

        /// <summary>
        /// Creates a new instance of ExpressionValidatorVisitor.
        /// </summary>
        protected override ExpressionElementVisitorWithScope CreateNewVisitor(ScopeEntryRoot ownerScope, ScopeEntry currentScope)
        {
            // Passing the same verifyMessages list keeps exclusive-message clearing effective
            // across scopes, but hasExclusiveMessage is per instance and starts false here.
            return new ExpressionValidatorVisitor(verifyMessages, this.elementsPositions, rootExpressionElement, this.ownerObject, this.ownerProperty, ownerScope, currentScope, this.isInsideQuery, isInsideScript);
        }

        /// <summary>
        /// Adds a verify message to the internal message list.
        /// </summary>
        private void AddTextualVerifyMessage(ExpressionElement element, VerifyMessageId messageId, params string[] messageParameters)
        {
             // An exclusive message clears all earlier messages, including an earlier exclusive
             // one, so after it only it and any messages added later in the same handler remain.
             if (ExclusiveMessages.Contains(messageId))
            {
                verifyMessages.Clear();
                hasExclusiveMessage = true;
            }

            // Reads the ElementsPositions property, not the field, so positions are computed on
            // the first message only.
            verifyMessages.Add(element.CreateTextualVerifyMessage(ownerObject, ownerProperty, this.ElementsPositions, messageId, messageParameters));
        }

        /// <summary>
        /// Checks the validity of the date and time literal value.
        /// </summary>
        private void ValidateDateValue(Literal element, string format)
        {
            // Check the earliest permitted date
            if (!(DateTime.TryParseExact(element.Value, format, Constants.DateTimeFormatProvider, DateTimeStyles.None, out DateTime value) && value >= ExpressionConstants.MinDate))
            {
                // Raised both when the text does not match the format and when the parsed date is
                // earlier than ExpressionConstants.MinDate.
                AddTextualVerifyMessage(element, VerifyMessageId.ExpressionDateOverflow);
            }
        }

        /// <summary>
        /// Verify an element type
        /// </summary>
        private void ValidateArgumentType(ArgumentExpression argument, IEnumerable<ExpressionTypeReference> expectedTypes)
        {

            // A null argument type reaches ValidateAgainstTypes as is; how that is judged is up to
            // the owner property.
            var argType = argument.Type;

            // With no expected types there is nothing to check against, so no message is raised.
            if (!expectedTypes.IsEmpty())
            {
                // The false flag is passed to RequiredTypes here, while ValidateElementType uses
                // its default.
                VerifyMessage errorMessage = ownerProperty.ValidateAgainstTypes(ownerObject, argType, new RequiredTypes(expectedTypes, false));
                if (errorMessage != null)
                {
                    AddTextualVerifyMessage(argument, errorMessage.MessageId, errorMessage.MessageParameters);
                }
            }
        }

        /// <summary>
        /// Outside a query this is always null, even if the owner object sits under one.
        /// </summary>
        private AbstractQuery OwnerQuery => isInsideQuery ? ownerObject.FindParentOrSelf<AbstractQuery>() : null;

        public IEnumerable<TextualVerifyMessage> VerifyMessages
        {
            get
            {
                return verifyMessages;
            }
        }

        /// <summary>
        /// Called when visiting a generic element: checks if the type is valid, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            // Once this visitor has raised an exclusive message, the walk stops so no further
            // messages follow it.
            if (hasExclusiveMessage)
            {
                return VisitorResult.Abort;
            }

            var elementType = element.Type;
            // Elements with an implicit parameter inside a query must resolve to a database type,
            // because the query runs in the database.
            if (isInsideQuery && elementType != null && element.ImplicitParameter != null && !(elementType.Type is AbstractDatabaseType))
            {
                // Trying to use type in a query that is not supported 
                AddTextualVerifyMessage(element, VerifyMessageId.InvalidDatabaseType, elementType.ToString());
            }
            return base.OnEnterExpressionElement(element);
        }

        /// <summary>
        /// Called when visiting a generic expression: calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.BinaryOperation element)
        {
            BinaryOperator binaryOperator = element.Operator;
            // The indexer throws if the operator has no display name, so every operator needs an
            // entry in BinaryOperatorToString.
            string operatorName = ExpressionConstants.BinaryOperatorToString[binaryOperator];

            // Operators outside ValidOperatorsOutsideQuery are reported as unexpected when the
            // expression is not part of a query.
            if (!isInsideQuery && !ExpressionConstants.ValidOperatorsOutsideQuery.Contains(binaryOperator))
            {
                AddTextualVerifyMessage(element, VerifyMessageId.ParserUnexpectedElement, operatorName);
            }

            ExpressionElement leftExpression = element.LeftSide;
            ExpressionTypeReference leftType = leftExpression.Type;
            ExpressionElement rightExpression = element.RightSide;
            ExpressionTypeReference rightType = rightExpression.Type;

            //In order to add null checked comparison, we have no choice but to allow this undesired behavior - (O11-22223).
            if (leftType != null && leftType.UnderlyingType == TypeKind.BinaryData && rightType != null && rightType.UnderlyingType == TypeKind.BinaryData)
            {
                //2 binary values may only be compared for equality or inequality against NullBinary, whether it's in queries or not.
                if (binaryOperator == BinaryOperator.Eq || binaryOperator == BinaryOperator.NEq)
                {
                    // Outside queries, binary values may be compared for equality only when one
                    // side is a NullBinary call.
                    if (rightExpression.TryGetBuiltinFunctionCall() != "NullBinary" && leftExpression.TryGetBuiltinFunctionCall() != "NullBinary" &&
                         !isInsideQuery)
                    {
                        AddTextualVerifyMessage(element, VerifyMessageId.OperatorInvalidBinaryComparison);
                    }
                }
            }

            // Same condition as the block above, repeated so the query-only check stands on its
            // own.
            if (leftType != null && leftType.UnderlyingType == TypeKind.BinaryData && rightType != null && rightType.UnderlyingType == TypeKind.BinaryData)
            {
                if (binaryOperator == BinaryOperator.Eq || binaryOperator == BinaryOperator.NEq)
                {
                    //In database, we really don't want this behavior, and thus resticting the comparison of 2 binary values. Either side expression restriction doesn't exist
                    //The restriction above, also verify this, but we can't lose this verification, if in the future they desire to alter it.
                    if (isInsideQuery)
                    {
                        //One need to place this comparison outside query to get it working
                        AddTextualVerifyMessage(element, VerifyMessageId.ExpressionBinaryComparisonInDatabase);
                    }
                }
            }

            // Both operand types are known but no result type was derived, meaning the operator
            // has no result for this pair.
            if (leftType != null && rightType != null && element.Type == null)
            {
                AddTextualVerifyMessage(element, VerifyMessageId.OperatorIncompatibleTypes, operatorName, leftType.GetTypeDisplayName(false), rightType.GetTypeDisplayName(false));
            }

            if (binaryOperator == BinaryOperator.Eq || binaryOperator == BinaryOperator.NEq)
            {
                // A cast warning on equality between entity, record or structure identifiers means
                // two different identifier types are compared; only the left type's kind is
                // checked.
                if (AbstractType.ImplicitCasting(leftType, rightType) == TypeCastResult.CastWarning)
                {
                    // leftType is dereferenced here without a null check, so this relies on
                    // ImplicitCasting never returning CastWarning for a null left type.
                    if (leftType.UnderlyingType == TypeKind.Entity || leftType.UnderlyingType == TypeKind.Record || leftType.UnderlyingType == TypeKind.Structure)
                    {
                        AddTextualVerifyMessage(element, VerifyMessageId.ExpressionComparingDifferentIdentifiers);
                    }
                }
            }

            if (binaryOperator == BinaryOperator.Div)
            {
                // Only a literal zero divisor is caught; a zero that comes from a variable or
                // calculation passes.
                if (rightExpression is IntegerLiteral integerLiteral && int.TryParse(integerLiteral.Value, NumberStyles.Integer, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider, out int value) && value == 0)
                {
                    AddTextualVerifyMessage(element, VerifyMessageId.ExpressionDivisionByZero);
                }
            }

            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting an function call: checks the types of the arguments, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.CallFunction element)
        {
            // A null scope entry or a scope entry without a function both mean the function is
            // unknown.
            ScopeEntry scopeEntry = element.GetReferedScope(this.CurrentScope);

            IFunctionScopeEntry functionScopeEntry = scopeEntry?.FunctionScopeEntry;
            string functionName = element.Reference.DisplayValue;

            if (functionScopeEntry == null)
            {
                //Case where function is not found
                AddTextualVerifyMessage(element, VerifyMessageId.ExpressionUnknownFunction, functionName);
            }
            else
            {
                // Keep track of arguments that are used in the call.
                HashSet<IParameterScopeEntry> usedArguments = new HashSet<IParameterScopeEntry>();

                // A call with no argument list skips per-argument checks but still gets the
                // missing mandatory parameter check below.
                if (element.Arguments != null)
                {
                    // First pass: pairs each typed argument with its parameter's required types,
                    // so generic parameters can be made concrete from the other arguments.
                    int position = 0;
                    var expressionsAndRequiredTypes = new List<Pair<ExpressionTypeReference, ExpressionTypeReference>>();
                    foreach (var arg in element.Arguments.Where(a => a.Type != null))
                    {
                        // GetArgumentScopeEntry takes position by ref and may change it, so the
                        // increment after it applies to the value it leaves.
                        IParameterScopeEntry parameterScopeEntry = GetArgumentScopeEntry(arg, ref position, functionScopeEntry);
                        if (parameterScopeEntry != null)
                        {
                            parameterScopeEntry.RequiredArgumentTypes.Apply(t => expressionsAndRequiredTypes.Add(Pair.Create(arg.Type, t)));
                        }
                        // Arguments without a type are skipped and do not advance position, so
                        // positions here can differ from the second pass.
                        position++;
                    }

                    // Second pass: reset so positions are counted again over all arguments,
                    // including untyped ones.
                    position = 0;
                    foreach (ArgumentExpression arg in element.Arguments)
                    {
                        IParameterScopeEntry parameterScopeEntry = GetArgumentScopeEntry(arg, ref position, functionScopeEntry);
                        if (parameterScopeEntry == null)
                        {
                            // Case where there's a problem in resolving the parameter.
                            if (arg.HasName)
                            {
                                AddTextualVerifyMessage(arg, VerifyMessageId.ExpressionInvalidParameter, arg.Reference.DisplayValue, functionName);
                            }
                            else
                            {
                                // Case where there is not a match in number of arguments and parameters
                                AddTextualVerifyMessage(arg, VerifyMessageId.ExpressionWrongNumberArguments, functionName);
                            }
                        }
                        else
                        {
                            // Empty arguments have no value to type-check; whether they are
                            // allowed is checked just below.
                            if (!(arg is EmptyArgumentExpression))
                            {
                                // Case where the argument found has the wrong type.
                                var requiredTypes = parameterScopeEntry.RequiredArgumentTypes;
                                if (requiredTypes.IsSingle())
                                {
                                    var requiredType = requiredTypes.Single();
                                    if (requiredType.Type is AbstractGenericType)
                                    {
                                        // First throws if no parameter has a generic type; the
                                        // parameter that matches it is checked against its
                                        // declared type instead of a concrete one.
                                        var typeParameters = functionScopeEntry.Parameters.First(param => param.Type is AbstractGenericType);
                                        if (!ReferenceEquals(parameterScopeEntry, typeParameters))
                                        {
                                            var requiredConcreteType = GenericTypeUtils.GetRequiredConcreteTypeBasedOnConcretizations(expressionsAndRequiredTypes, requiredType);
                                             // A concrete type that is weakly typed is not used,
                                             // so the generic required type stays.
                                             if (!requiredConcreteType.Type.AbstractTypeKind.IsWeaklyTyped)
                                                requiredType = requiredConcreteType;
                                        }
                                    }
                                    ValidateArgumentType(arg, requiredType.ToEnumerable());
                                }
                                else
                                {
                                    ValidateArgumentType(arg, requiredTypes);
                                }
                            }

                            // Ensure mandatory parameter is not passed as empty
                            if (parameterScopeEntry.IsMandatory && arg.ArgumentExpressionElement == null)
                            {
                                AddTextualVerifyMessage(arg, VerifyMessageId.ExpressionInvalidOptionalParameter, arg.Reference.DisplayValue, functionName);
                            }

                            // Case where a parameter is passed more than one time
                            if (!usedArguments.Contains(parameterScopeEntry))
                            {
                                usedArguments.Add(parameterScopeEntry);
                            }
                            else
                            {
                                // A parameter given twice, by position and by name or by name
                                // twice, is reported on the call.
                                AddTextualVerifyMessage(element, VerifyMessageId.ExpressionDuplicateParameter, parameterScopeEntry.AsScopeEntry.Name, functionName);
                            }
                        }

                        position++;
                    }
                }

                var parameterScopeEntries = functionScopeEntry.Parameters;
                if (parameterScopeEntries != null)
                {
                    foreach (IParameterScopeEntry parameterScopeEntry in parameterScopeEntries)
                    {
                        // Any mandatory parameter that no argument resolved to is reported once
                        // for the call.
                        if (parameterScopeEntry.IsMandatory && !usedArguments.Contains(parameterScopeEntry))
                        {
                            AddTextualVerifyMessage(element, VerifyMessageId.ExpressionInvalidOptionalParameter, parameterScopeEntry.AsScopeEntry.Name, functionName);
                        }
                    }
                }

                var builtinFunc = scopeEntry as BuiltinFunction;
                // In an isolated module, CheckRole may not be used in an expression inside a data
                // set.
                if (ownerObject.OwnerESpace.IsInIsolated && builtinFunc != null && builtinFunc.Name.Equals("CheckRole") && element.OwnerExpression.IsOrIsInside<AbstractDataSet>())
                {
                    var datasetWithCheckRole = element.OwnerExpression.FindParent<AbstractDataSet>();
                    AddTextualVerifyMessage(element, VerifyMessageId.CannotUseCheckRoleBuiltInFunction, datasetWithCheckRole.Name);
                }
            }

            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting a compound call: calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.CompoundCall element)
        {
            // Verify index
            if (element.Indexer != null)
            {
                ExpressionTypeReference type = element.Call.Type;
                // An indexer only makes sense on a list; a call of unknown type is left alone.
                if (type != null && type.Type.UnderlyingType != TypeKind.List)
                {
                    AddTextualVerifyMessage(element.Indexer, VerifyMessageId.ExpressionInvalidIndex);
                }
            }

            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting a compound identifier: checks if the object exists, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.CompoundIdentifier element)
        {
            // Verify index
            if (element.Indexer != null)
            {
                ExpressionTypeReference type = element.ElementType;

                if (type != null && type.Type.UnderlyingType != TypeKind.List)
                {
                    AddTextualVerifyMessage(element.Indexer, VerifyMessageId.ExpressionInvalidIndex);
                }
            }

            // Case where there's a problem in resolving the identifier
            if (CurrentScope != null && element.GetReferedScope(CurrentScope) == null)
            {
                AbstractEntity entity = CurrentScope.OwnerObject as AbstractEntity;
                if (entity != null && entity.IsStaticEntity)
                {
                    AddTextualVerifyMessage(element, VerifyMessageId.ExpressionUnknownAttribute, element.Reference.DisplayValue, entity.DisplayName);
                }
                else
                {
                    AddTextualVerifyMessage(element, VerifyMessageId.ExpressionUnknownObject, element.Reference.DisplayValue);
                }
            }

            // Only a session variable whose key is the fixed built-in key is deprecated; a user
            // variable with the same name is not reported.
            if (element.Reference.DisplayValue == "Session" && element.Rest.Reference.DisplayValue == "ExceptionMessage")
            {
                SessionVariable exceptionMessageSessionVariable = element.OwnerExpression.OwnerESpace.SessionVariables.SingleOrDefault(sessionVar => sessionVar.Name == "ExceptionMessage");
                if (exceptionMessageSessionVariable != null && exceptionMessageSessionVariable.Key == FixedKeys.Session_ExceptionMessage)
                {
                    AddTextualVerifyMessage(element.Rest, VerifyMessageId.DeprecatedSessionExceptionMessage);
                }
            }

            // Count is reported only for an advanced query that cannot supply a count.
            if (element.ReferedObject is AdvancedQuery advancedQuery && !advancedQuery.IsValidQueryForCount && element.Rest.Reference.DisplayValue == "Count")
            {
                AddTextualVerifyMessage(element.Rest, VerifyMessageId.SQL_InvalidQueryForCount, advancedQuery.Name);
            }
            VerifyUtils.ValidateListsFromOtherDataSources(element, AddTextualVerifyMessage);

            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting a date literal: checks if the value is valid for a date, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.DateLiteral element)
        {
            // Validate value
            ValidateDateValue(element, "#yyyy-M-d#");
            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting a date and time literal: checks if the value is valid for a date, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.DateTimeLiteral element)
        {
            // Validate value
            ValidateDateValue(element, "#yyyy-M-d H:m:s#");
            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting a decimal literal: checks if the value to large or to small, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.DecimalLiteral element)
        {
            // Parsed as double, so only values outside the double range fail, not values outside
            // the decimal range.
            if (!double.TryParse(element.Value, NumberStyles.Float, Constants.DoubleFormatProvider, out double value))
            {
                AddTextualVerifyMessage(element, VerifyMessageId.ExpressionDecimalOverflow);
            }
            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting an identifier: checks if the object exists, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.Identifier element)
        {
            if (CurrentScope != null)
            {
                // Case where there's a problem in resolving the identifier
                if (element.GetReferedScope(CurrentScope) == null && !this.ownerProperty.IsLiteralExpression && !this.ownerProperty.IsVariableExpression)
                {
                    AbstractEntity entity = CurrentScope.OwnerObject as AbstractEntity;
                    if (entity != null && entity.IsStaticEntity)
                    {
                        AddTextualVerifyMessage(element, VerifyMessageId.ExpressionUnknownAttribute, element.Reference.DisplayValue, entity.DisplayName);
                    }
                    else
                    {
                        AddTextualVerifyMessage(element, VerifyMessageId.ExpressionUnknownObject, element.Reference.DisplayValue);
                    }
                }

                // Verify index
                if (element.Indexer != null)
                {
                    // Looks up the scope again; when it did not resolve, no index message is added
                    // on top of the unknown name.
                    AbstractType referedObjectType = element.GetReferedScope(CurrentScope)?.Type;
                    if (referedObjectType != null && referedObjectType.UnderlyingType != TypeKind.List)
                    {
                        AddTextualVerifyMessage(element.Indexer, VerifyMessageId.ExpressionInvalidIndex);
                    }
                }
            }
            VerifyUtils.ValidateListsFromOtherDataSources(element, AddTextualVerifyMessage);

            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting an IndexerValue: checks if the type is valid, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.Indexer element)
        {
            ExpressionTypeReference type = element.IndexerExpressionElement.Type;
            // A null type is reported as not an integer, so an index that cannot be typed is
            // flagged too.
            if (type == null ||
                (type.Type.UnderlyingType != TypeKind.Integer &&
                 type.Type.UnderlyingType != TypeKind.LongInteger))
            {
                AddTextualVerifyMessage(element, VerifyMessageId.ExpressionIndexNotInteger);
            }

            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting an integer literal: checks if the value is too large, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.IntegerLiteral element)
        {
            // Parsed as long, so a value is only reported when it does not fit in a long integer.
            if (!long.TryParse(element.Value, NumberStyles.Integer, Constants.IntegerFormatProvider, out long value))
            {
                // Case where there's a problem converting the integer value
                AddTextualVerifyMessage(element, VerifyMessageId.ExpressionLongIntegerOverflow);
            }

            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting a time literal: checks if the value is valid for a time, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.TimeLiteral element)
        {
            // Validate value
            if (!DateTime.TryParseExact(element.Value, "#H:m:s#", Constants.DateTimeFormatProvider, DateTimeStyles.None, out var _))
            {
                AddTextualVerifyMessage(element, VerifyMessageId.ExpressionTimeOverflow);
            }
            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting an unary operation: checks if the types are valid, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(ExpressionElements.UnaryOperation element)
        {
            ExpressionTypeReference leftType = element.UnaryParameter.Type;
            UnaryOperator unaryOperator = element.Operator;

            // A known operand type with no result type means the operator cannot apply to that
            // type.
            if (leftType != null && element.Type == null)
            {
                AddTextualVerifyMessage(element, VerifyMessageId.UnaryOperatorIncompatibleType, ExpressionConstants.UnaryOperatorToString[unaryOperator], leftType.GetTypeDisplayName(false));
            }

            return base.OnEnter(element);
        }

        /// <summary>
        /// Called when visiting a record literal: checks if an attribute of the record has already been used, and calls the default implementation.
        /// </summary>
        public override VisitorResult OnEnter(RecordLiteralElement element)
        {
            // We must keep a list of used attributes to avoid duplicated names
            var usedAttributes = new HashSet<AbstractAttribute>();

            // Iterate through the fields to verify if they are duplicated
            foreach (RecordLiteralFieldElement field in element.Fields)
            {
                // Case where there's a problem in resolving the identifier
                if (!(field.Attribute is Identifier identifier) || !(identifier.ReferedObject is AbstractAttribute attribute))
                {
                    // Fields whose name does not resolve to an attribute are skipped; the
                    // identifier visit reports them.
                    continue;
                }

                if (attribute.AttributeType != null && field.Value != null)
                {
                    ValidateElementType(field.Value, attribute.AttributeType);
                }

                // The first use of an attribute is kept; every later one in the same literal is
                // reported as a duplicate.
                if (!usedAttributes.Contains(attribute))
                {
                    usedAttributes.Add(attribute);
                }
                else
                {
                    AddTextualVerifyMessage(field.Attribute, VerifyMessageId.ExpressionDuplicateAttribute, attribute.Name);
                }
            }

            return base.OnEnter(element);
        }

        private void ValidateElementType(ExpressionElement element, AbstractType requiredType)
        {
            VerifyMessage errorMessage = ownerProperty.ValidateAgainstTypes(ownerObject, element.Type, new RequiredTypes(new AbstractType[] { requiredType }));
            if (errorMessage != null)
            {
                AddTextualVerifyMessage(element, errorMessage.MessageId, errorMessage.MessageParameters);
            }
        }

        public override VisitorResult OnEnter(ListLiteralElement element)
        {
            // Items are checked only when the list literal has a known element type.
            ListType type = element.Type?.Type as ListType;
            if (type != null && type.ElementType != null)
            {
                foreach (ExpressionElement item in element.Items)
                {
                    ValidateElementType(item, type.ElementType);
                }
            }

            return base.OnEnter(element);
        }

        public ElementsPositions ElementsPositions
        {
            get
            {
                // Positions are found by generating the expression text once from the root
                // element, then cached.
                if (elementsPositions == null)
                {
                    var generateText = new GenerateTextVisitor(this.OwnerScope, false, false, false);
                    this.rootExpressionElement.Accept(generateText);
                    elementsPositions = generateText.ElementsPositions;
                }
                return elementsPositions;
            }
        }
    }
}
