using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Concurrency;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// This visitor generates the full textual representation of the expression.
    /// It also tracks where the text for each element starts and ends, in the generated text, using the method
    /// ChangeElementStartPosition and ChangeElementEndPosition.
    /// To watch out for, since the text can be generated either as a string, or as a list of LCSAtoms, the calls to change the elements positions must
    /// happen regardless of the output type being requested, be there a new line in the text, or a new atom in the list.
    /// </summary>
    public class GenerateTextVisitor : ExpressionElementVisitor
    {
        internal ScopeEntryRoot ownerScope;
        #region Private Members

        private readonly StringBuilder textBuffer = new StringBuilder();

        private readonly ElementsPositions elementsPositions = new ElementsPositions();

        private readonly bool trimFormatting;

        // this flag means that we want to generate LCSAtoms, while generating the text, instead of generating only text atoms
        private readonly bool createLCSAtomsList;

        private readonly List<LCSAtom> atoms;
        private readonly LCSStringMinimumDetailLevel detailLevel;
        
        // indicates if the printing of the expression must be on character based atoms.
        private readonly bool stopOnIndexer;

        private readonly bool skipFormatting;

        private int BufferLength => textBuffer.Length;

        // used when printing expression resets, to track the indexer object in a compound call or compound identifier
        private Indexer indexer;
        public Indexer Indexer => indexer;

        // used when printing expression resets, to track the indexer's rest in a compound call or compound identifier
        private ExpressionElement indexerRest;

        public ExpressionElement IndexerRestExpression => indexerRest;

        #endregion

        #region CS_ONLY

        /// <summary>
        /// In atom mode the text goes through Append, so it is also split into atoms. Calling
        /// textBuffer.AppendFormat directly would leave the atoms list out of step with the text.
        /// </summary>
        private void AppendFormat(string formatString, params object[] args)
        {
            if (createLCSAtomsList)
            {
                Append(formatString.F(args));

                return;
            }

            textBuffer.AppendFormat(formatString, args);
        }
        #endregion

        #region Append

        protected void Append(string text)
        {
            if (text.IsEmpty())
            {
                return;
            }

            if (createLCSAtomsList)
            {
                atoms.AddRange(text.AsLCSAtomEnumerable(detailLevel));
            }

            textBuffer.Append(text);
        }

        private void Append(LCSAtom atom)
        {
            if (createLCSAtomsList)
            {
                atoms.Add(atom);
            }

            textBuffer.Append(atom.DisplayValue);
        }
        #endregion

        #region AddElementPosition

        protected void AddElementPositionBefore(ExpressionElement element)
        {
            Append(CleanupFormatting(element.FormattingBefore));
        }


        /// <summary>
        /// The start position is recorded after the leading formatting, so an element's span
        /// excludes the whitespace in front of it.
        /// </summary>
        protected void AddElementPosition(ExpressionElement element)
        {
            Append(CleanupFormatting(element.FormattingBefore));

            elementsPositions.ChangeElementStartPosition(element.ElementId, BufferLength);
        }


        protected void AddElementPositionAfter(ExpressionElement element)
        {
            Append(CleanupFormatting(element.FormattingAfter));
        }

        #endregion

        #region PrintLiteral

        private void PrintLiteral(Literal literal)
        {
            AddElementPosition(literal);

            Append(literal.Value);
        }

        #endregion

        #region PrintArgument

        /// <summary>
        /// Prints the value of valueArgument using the formatting of formattingArgument. The two
        /// can differ because arguments are reordered while the formatting stays in its original
        /// written slot.
        /// </summary>
        private void PrintArgument(ArgumentExpression valueArgument, ArgumentExpression formattingArgument, ref bool first)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                Append(",");
            }

            valueArgument.Accept(new ArgumentTextGenerator(this, formattingArgument, CleanupFormatting));
        }

        #endregion

        #region GetInputParameterIndex

        /// <summary>
        /// Returns -1 when the parameter cannot be resolved. For an unlinked call with a Name
        /// reference, the written position is used instead.
        /// </summary>
        private int GetInputParameterIndex(CallFunction element, ArgumentExpression arg)
        {
            if (element.Reference == null)
            {
                return -1;
            }

            ScopeEntry targetScopeEntry = element.GetReferedScope(ownerScope);
            IFunctionScopeEntry targetFunctionScopeEntry = targetScopeEntry == null ? null : targetScopeEntry.FunctionScopeEntry;
            if (targetFunctionScopeEntry == null)
            {
                if (element.Reference.Type == ExpressionElementReferenceType.Name)
                {
                    // If the function has a Name reference, it's not linked but we continue the generation so that
                    // someone can send the expression to the server even with broken invocations. The function
                    // might be broken but not the rest of the expression!
                    return element.Arguments.IndexOf(arg);
                }

                return -1;
            }

            targetFunctionScopeEntry.LookupParameter(arg.Reference.DisplayValue, out int inputParameterIndex);

            return inputParameterIndex;
        }
        #endregion



        #region Constructor

        public GenerateTextVisitor(ScopeEntryRoot ownerScope, bool trimFormatting = false, bool stopOnIndexer = false, bool skipFormatting = false)
            : this(ownerScope, trimFormatting, false, LCSStringMinimumDetailLevel.Character, stopOnIndexer, skipFormatting)
        { }


        public GenerateTextVisitor(ScopeEntryRoot ownerScope, bool trimFormatting, bool createLCSAtomsList, LCSStringMinimumDetailLevel detailLevel, bool stopOnIndexer = false, bool skipFormatting = false)
        {
            this.stopOnIndexer = stopOnIndexer;

            this.ownerScope = ownerScope;
            this.trimFormatting = trimFormatting;

            this.createLCSAtomsList = createLCSAtomsList;
            this.skipFormatting = skipFormatting;
            if (createLCSAtomsList)
            {
                atoms = new List<LCSAtom>();
            }
            this.detailLevel = detailLevel;
        }

        #endregion


        #region Public Members

        public string Text => textBuffer.ToString();


        public IEnumerable<LCSAtom> Atoms
        {
            get
            {
                DebugExtensions.MustBeTrue(createLCSAtomsList);

                return atoms;
            }
        }
        #endregion

        #region ExpressionElementVisitor
    
        // it's automatically called after visiting any element.
        public override void OnExitExpressionElement(ExpressionElement element)
        {
            if (!(element is BinaryOperation || element is UnaryOperation || element is CompoundIdentifier || element is CompoundCall))
            {
                //CompoundIdentifier and CompoundCall calculate their own end position while we process their children identifier and call.
                //Also, BinaryOperation and UnaryOperation already calculate the end position after we process all their parts. 
                elementsPositions.ChangeElementEndPosition(element.ElementId, BufferLength);
            }

            Append(CleanupFormatting(element.FormattingAfter));

            base.OnExitExpressionElement(element);
        }


        public override VisitorResult OnEnter(ArgumentWithValueExpression element)
        {
            throw new InvalidOperationException("We should use the inner visitor instead");
        }



        /// <summary>
        /// The operator is the element's own span. Start and end are both set around the operator
        /// text, and the left operand is printed before the start is recorded.
        /// </summary>
        public override VisitorResult OnEnter(BinaryOperation element)
        {
            element.LeftSide.Accept(this);

            AddElementPosition(element);

            Append(ExpressionConstants.BinaryOperatorToString[element.Operator]);

            elementsPositions.ChangeElementEndPosition(element.ElementId, BufferLength);

            element.RightSide.Accept(this);

            base.OnEnter(element);

            return VisitorResult.SkipChildren;
        }


        public override VisitorResult OnEnter(BooleanLiteral element)
        {
            AddElementPosition(element);

            Append(ExpressionConstants.BooleanValueToString[bool.Parse(element.Value)].AsLCSAtom());

            elementsPositions.ChangeElementEndPosition(element.ElementId, BufferLength);

            return base.OnEnter(element);
        }


        public override VisitorResult OnEnter(CallFunction element)
        {
            // The expression is sorted, first the unnamed arguments and then the named ones, in descending order
            // Example:
            //      Sorting(Sorting(Param1, Order := BinaryPropertiesConstant.ASC), ValueToSort, Order := ValueToSort)
            //      The first CallFunction would be: Sorting(Param1, Order := BinaryPropertiesConstant.ASC)
            //      The first two arguments are unnamed, the Order is named

            // If the expression is not sorted, order the expression before calling this method

            // Only used in the case where a function has an invalid reference. We use this in order to be able to send
            // an expression for the server, that has an invalid reference (e.g. expression with a broken call)

            AddElementPosition(element);

            // The first Append writes the function name. The AppendFormat call after it writes the
            // formatting between the name and "(", then the parenthesis itself.
            Append(element.Reference.AsLCSAtom);

            AppendFormat("{0}(", CleanupFormatting(element.FormattingBetween));

            List<ArgumentExpression> undefinedArguments = new List<ArgumentExpression>();
            Dictionary<int, ArgumentExpression> inputParameters = new Dictionary<int, ArgumentExpression>();
            Queue<Pair<ArgumentExpression, int>> defaultValueParameters = new Queue<Pair<ArgumentExpression, int>>();
            // This queue supplies formatting in the written order. Each printed argument dequeues
            // one entry, so the written formatting slots are reused in sequence no matter how the
            // values are reordered.
            Queue<ArgumentExpression> arguments = new Queue<ArgumentExpression>(element.Arguments);


            foreach (ArgumentExpression arg in arguments)
            {
                AbstractObject referedObject = element.ReferedObject;

                // if the referedObject is in a blocking state, or the reference of the function call is invalid, the elements will not have the correct default values
                // so we just add the arguments in the order they are written in the expression
                if (arg.Reference is InvalidElementReference || (referedObject != null && (referedObject.IsZombie || referedObject.NameClashPending)))
                {
                    undefinedArguments.Add(arg);
                }
                else
                {
                    int inputParameterIndex = GetInputParameterIndex(element, arg);

                    // as of Vision 2 P8, in rare cases where circular dependencies cause functions and calculated properties to get deleted, we might lose track of the
                    // function's input parameters, and this will allow us to keep the same arguments order as in the original expression
                    if (inputParameterIndex < 0)
                    {
                        // the argument order will remain the same
                        undefinedArguments.Add(arg);
                    }
                    else if (arg.HasName)
                    {
                        defaultValueParameters.Enqueue(Pair.Create(arg, inputParameterIndex));
                    }
                    else
                    {
                        inputParameters.Add(inputParameterIndex, arg);
                    }
                }
            }

            // Get the arguments in the function declaration and in the expression and order them in the right order
            // e.g. Param1, Order := BinaryPropertiesConstant.ASC; Param1 -> 0, Order -> 2
            //          Order := BinaryPropertiesConstant.ASC, Param1; Param1 -> 0, Order -> 2
            // In both cases, the DefaultValueParams queue will be:
            //          0 -> Parameters
            //          2 -> Parameters.ASC

            bool first = true;

            // Order all the arguments with name
            for (int it = 0; inputParameters.Count > 0; it++)
            {
                if (inputParameters.TryGetValue(it, out ArgumentExpression argument))
                {
                    PrintArgument(argument, arguments.Dequeue(), ref first);

                    inputParameters.Remove(it);
                }

                else if (defaultValueParameters.Count > 0)
                {
                    Pair<ArgumentExpression, int> argIndexPair = defaultValueParameters.Dequeue();

                    PrintArgument(argIndexPair.First, arguments.Dequeue(), ref first);

                    //Increment it to the first non-default value argument
                    it = argIndexPair.Second;
                }
            }

            // Order all the undefined arguments that don't have name and the function arguments that don't have name
            defaultValueParameters.Select(argIndexPair => argIndexPair.First).Concat(undefinedArguments).Apply((arg) =>
            {
                PrintArgument(arg, arguments.Dequeue(), ref first);
            });

            AppendFormat("{0})", CleanupFormatting(element.FormattingBetweenParenthesis));

            base.OnEnter(element);

            return VisitorResult.SkipChildren;
        }


        public override VisitorResult OnEnter(CompoundCall element)
        {
            AddElementPosition(element);

            element.Call.Accept(this);

            elementsPositions.ChangeElementEndPosition(element.ElementId, BufferLength);

            // With stopOnIndexer, the indexer and the rest of the chain are recorded instead of
            // printed. Text generation stops there, so the caller can continue from Indexer and
            // IndexerRestExpression.
            if (stopOnIndexer && element.Indexer != null)
            {
                indexer = element.Indexer;
                indexerRest = element.Rest;
            }
            else
            {
                element.Indexer?.Accept(this);

                if (element.Rest != null)
                {
                    AppendFormat("{0}.", CleanupFormatting(element.FormattingBetween));

                    element.Rest.Accept(this);
                }
            }

            base.OnEnter(element);

            return VisitorResult.SkipChildren;
        }


        public override VisitorResult OnEnter(CompoundIdentifier element)
        {
            AddElementPosition(element);

            Append(element.Reference.AsLCSAtom);

            // The end is set right after the name, so the span covers only this segment and not
            // the indexer or the rest of the chain.
            elementsPositions.ChangeElementEndPosition(element.ElementId, BufferLength);

            if (stopOnIndexer && element.Indexer != null)
            {
                indexer = element.Indexer;
                indexerRest = element.Rest;
            }
            else
            {
                element.Indexer?.Accept(this);

                AppendFormat("{0}.", CleanupFormatting(element.FormattingBetween));

                element.Rest.Accept(this);
            }

            base.OnEnter(element);

            return VisitorResult.SkipChildren;
        }


        public override VisitorResult OnEnter(DateLiteral element)
        {
            PrintLiteral(element);

            return base.OnEnter(element);
        }


        public override VisitorResult OnEnter(DateTimeLiteral element)
        {
            PrintLiteral(element);

            return base.OnEnter(element);
        }


        public override VisitorResult OnEnter(DecimalLiteral element)
        {
            PrintLiteral(element);

            return base.OnEnter(element);
        }


        public override VisitorResult OnEnter(EmptyArgumentExpression element)
        {
            throw new InvalidOperationException("We should use the inner visitor instead");
        }


        public override VisitorResult OnEnter(Identifier element)
        {
            AddElementPosition(element);

            Append(element.Reference.AsLCSAtom);

            if (stopOnIndexer && element.Indexer != null)
            {
                indexer = element.Indexer;
                indexerRest = null;
            }
            else
            {
                element.Indexer?.Accept(this);
            }

            base.OnEnter(element);

            return VisitorResult.SkipChildren;
        }


        public override VisitorResult OnEnter(Indexer element)
        {
            AddElementPosition(element);

            Append("[");

            return base.OnEnter(element);
        }


        public override void OnExit(Indexer element)
        {
            AppendFormat("{0}]", CleanupFormatting(element.FormattingBeforeIndexerClosing));

            base.OnExit(element);
        }


        public override VisitorResult OnEnter(IntegerLiteral element)
        {
            PrintLiteral(element);

            return base.OnEnter(element);
        }


        public override VisitorResult OnEnter(TextLiteral element)
        {
            AddElementPosition(element);

            string value = element.Value;
            // Embedded quotes are doubled. For example, a"b becomes "a""b". A null value prints as
            // "".
            AppendFormat("\"{0}\"",
                value == null
                    ? string.Empty
                    : value.Replace("\"", "\"\""));

            return base.OnEnter(element);
        }


        public override VisitorResult OnEnter(TimeLiteral element)
        {
            PrintLiteral(element);

            return base.OnEnter(element);
        }


        public override VisitorResult OnEnter(UnaryOperation element)
        {
            AddElementPosition(element);

            Append(ExpressionConstants.UnaryOperatorToString[element.Operator]);

            return base.OnEnter(element);
        }


        public override void OnExit(UnaryOperation element)
        {
            elementsPositions.ChangeElementEndPosition(element.ElementId, BufferLength);

            base.OnExit(element);
        }


        public override VisitorResult OnEnter(RecordLiteralElement element)
        {
            AddElementPosition(element);

            Append("{");

            bool first = true;

            foreach (RecordLiteralFieldElement field in element.Fields)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    Append(",");
                }

                field.Accept(this);
            }

            // The closing formatting bypasses CleanupFormatting, so it is kept even when trimming
            // is on or formatting is skipped.
            Append(element.FormattingBeforeClosing);
            Append("}");

            return VisitorResult.SkipChildren;
        }


        public override VisitorResult OnEnter(RecordLiteralFieldElement element)
        {
            element.Attribute.Accept(this);

            AppendFormat("{0}:", CleanupFormatting(element.FormattingBetween));

            element.Value?.Accept(this);
    
            return VisitorResult.SkipChildren;
        }


        public override VisitorResult OnEnter(ListLiteralElement element)
        {
            AddElementPosition(element);

            Append("[");

            bool first = true;

            foreach(ExpressionElement expression in element.Items)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    Append(",");
                }

                expression.Accept(this);
            }

            Append(element.FormattingBeforeClosing);
            Append("]");

            return VisitorResult.SkipChildren;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// skipFormatting takes priority over trimFormatting. Trimming removes all whitespace from
        /// the formatting, and an empty string passes through unchanged.
        /// </summary>
        private string CleanupFormatting(string formatting)
        {
            if (skipFormatting)
            {
                return "";
            }
            else if (trimFormatting && !StringUtils.IsEmpty(formatting))
            {
                return formatting.WithoutWhiteSpace();
            }

            return formatting;
        }

        #endregion

        #region ArgumentTextGenerator

        /// <summary>
        /// Prints one argument using the formatting taken from another argument's slot. The inner
        /// value expression is delegated back to the owner visitor, so its positions land in the
        /// same buffer.
        /// </summary>
        private class ArgumentTextGenerator : ExpressionElementVisitor
        {
            private GenerateTextVisitor ownerVisitor;
            private ArgumentExpression formattingArgument;
            private Func<string, string> cleanupFormatting;

            private void AddElementPosition(ExpressionElement element)
            {
                ownerVisitor.Append(cleanupFormatting(formattingArgument.FormattingBefore));

                ownerVisitor.elementsPositions.ChangeElementStartPosition(element.ElementId, ownerVisitor.BufferLength);
            }


            public ArgumentTextGenerator(GenerateTextVisitor ownerVisitor, ArgumentExpression formattingArgument, Func<string, string> cleanupFormatting)
            {
                this.ownerVisitor = ownerVisitor;
                this.formattingArgument = formattingArgument;
                this.cleanupFormatting = cleanupFormatting;
            }


            public override void OnExitExpressionElement(ExpressionElement element)
            {
                ownerVisitor.elementsPositions.ChangeElementEndPosition(element.ElementId, ownerVisitor.BufferLength);

                ownerVisitor.Append(cleanupFormatting(formattingArgument.FormattingAfter));
            }


            public override VisitorResult OnEnter(ArgumentWithValueExpression element)
            {
                AddElementPosition(element);

                // Named arguments whose reference prints as empty text are written as values only,
                // without the "name:" prefix.
                if (element.HasName)
                {
                    LCSAtom functionName = element.Reference.AsLCSAtom;
                    if (!functionName.DisplayValue.IsEmpty())
                    {
                        // Print the argument reference as is
                        ownerVisitor.Append(functionName);

                        ownerVisitor.AppendFormat("{0}:", cleanupFormatting(element.FormattingBetween));
                    }
                }

                // The GenerateTextVisitor will deal with cleaning the formatting of the inner expression
                element.ArgumentExpressionElement.Accept(ownerVisitor);

                return VisitorResult.SkipChildren;
            }


            public override VisitorResult OnEnter(EmptyArgumentExpression element)
            {
                AddElementPosition(element);

                // Print the argument reference as is
                ownerVisitor.Append(element.Reference.AsLCSAtom);
                ownerVisitor.AppendFormat("{0}:", cleanupFormatting(element.FormattingBetween));
             
                return VisitorResult.SkipChildren;
            }
        }

        #endregion

        public ElementsPositions ElementsPositions => elementsPositions;
    }
}
