using System;
using Antlr4.Runtime.Misc;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;
using Antlr4.Runtime.Tree;

namespace ServiceStudio.ExpressionParser {
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;
using System.CodeDom.Compiler;
using Antlr4.Runtime;

/// <summary>
/// This class provides an empty implementation of <see cref="ISSExpressionsListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class SSExpressionsBaseListener : ISSExpressionsListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.parensExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParensExp([NotNull] SSExpressionsParser.ParensExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.parensExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParensExp([NotNull] SSExpressionsParser.ParensExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.unaryNotExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnaryNotExp([NotNull] SSExpressionsParser.UnaryNotExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.unaryNotExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnaryNotExp([NotNull] SSExpressionsParser.UnaryNotExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.unaryMinusExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnaryMinusExp([NotNull] SSExpressionsParser.UnaryMinusExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.unaryMinusExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnaryMinusExp([NotNull] SSExpressionsParser.UnaryMinusExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.multExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultExp([NotNull] SSExpressionsParser.MultExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.multExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultExp([NotNull] SSExpressionsParser.MultExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.addExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddExp([NotNull] SSExpressionsParser.AddExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.addExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddExp([NotNull] SSExpressionsParser.AddExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.relExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRelExp([NotNull] SSExpressionsParser.RelExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.relExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRelExp([NotNull] SSExpressionsParser.RelExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.eqExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEqExp([NotNull] SSExpressionsParser.EqExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.eqExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEqExp([NotNull] SSExpressionsParser.EqExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.likeExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLikeExp([NotNull] SSExpressionsParser.LikeExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.likeExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLikeExp([NotNull] SSExpressionsParser.LikeExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.andExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAndExp([NotNull] SSExpressionsParser.AndExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.andExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAndExp([NotNull] SSExpressionsParser.AndExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.orExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrExp([NotNull] SSExpressionsParser.OrExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.orExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrExp([NotNull] SSExpressionsParser.OrExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.callFuncExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCallFuncExp([NotNull] SSExpressionsParser.CallFuncExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.callFuncExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCallFuncExp([NotNull] SSExpressionsParser.CallFuncExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.lhsExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLhsExp([NotNull] SSExpressionsParser.LhsExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.lhsExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLhsExp([NotNull] SSExpressionsParser.LhsExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.scalarExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterScalarExp([NotNull] SSExpressionsParser.ScalarExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.scalarExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitScalarExp([NotNull] SSExpressionsParser.ScalarExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.funcLhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncLhs([NotNull] SSExpressionsParser.FuncLhsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.funcLhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncLhs([NotNull] SSExpressionsParser.FuncLhsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.funcIndexer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncIndexer([NotNull] SSExpressionsParser.FuncIndexerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.funcIndexer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncIndexer([NotNull] SSExpressionsParser.FuncIndexerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.funcIndexerLhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncIndexerLhs([NotNull] SSExpressionsParser.FuncIndexerLhsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.funcIndexerLhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncIndexerLhs([NotNull] SSExpressionsParser.FuncIndexerLhsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.simpleId"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSimpleId([NotNull] SSExpressionsParser.SimpleIdContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.simpleId"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSimpleId([NotNull] SSExpressionsParser.SimpleIdContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.compoundId"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCompoundId([NotNull] SSExpressionsParser.CompoundIdContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.compoundId"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCompoundId([NotNull] SSExpressionsParser.CompoundIdContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.index"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIndex([NotNull] SSExpressionsParser.IndexContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.index"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIndex([NotNull] SSExpressionsParser.IndexContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.compoundIndex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCompoundIndex([NotNull] SSExpressionsParser.CompoundIndexContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.compoundIndex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCompoundIndex([NotNull] SSExpressionsParser.CompoundIndexContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.indexerExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIndexerExp([NotNull] SSExpressionsParser.IndexerExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.indexerExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIndexerExp([NotNull] SSExpressionsParser.IndexerExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.unnamedArg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnnamedArg([NotNull] SSExpressionsParser.UnnamedArgContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.unnamedArg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnnamedArg([NotNull] SSExpressionsParser.UnnamedArgContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.namedArg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNamedArg([NotNull] SSExpressionsParser.NamedArgContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.namedArg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNamedArg([NotNull] SSExpressionsParser.NamedArgContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.stringScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStringScalar([NotNull] SSExpressionsParser.StringScalarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.stringScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStringScalar([NotNull] SSExpressionsParser.StringScalarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.boolScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBoolScalar([NotNull] SSExpressionsParser.BoolScalarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.boolScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBoolScalar([NotNull] SSExpressionsParser.BoolScalarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.decimalScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDecimalScalar([NotNull] SSExpressionsParser.DecimalScalarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.decimalScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDecimalScalar([NotNull] SSExpressionsParser.DecimalScalarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.intScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIntScalar([NotNull] SSExpressionsParser.IntScalarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.intScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIntScalar([NotNull] SSExpressionsParser.IntScalarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.dateScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDateScalar([NotNull] SSExpressionsParser.DateScalarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.dateScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDateScalar([NotNull] SSExpressionsParser.DateScalarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.timeScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTimeScalar([NotNull] SSExpressionsParser.TimeScalarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.timeScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTimeScalar([NotNull] SSExpressionsParser.TimeScalarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.datetimeScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDatetimeScalar([NotNull] SSExpressionsParser.DatetimeScalarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.datetimeScalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDatetimeScalar([NotNull] SSExpressionsParser.DatetimeScalarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.start"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStart([NotNull] SSExpressionsParser.StartContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.start"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStart([NotNull] SSExpressionsParser.StartContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.exp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExp([NotNull] SSExpressionsParser.ExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.exp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExp([NotNull] SSExpressionsParser.ExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.funcRhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncRhs([NotNull] SSExpressionsParser.FuncRhsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.funcRhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncRhs([NotNull] SSExpressionsParser.FuncRhsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.lhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLhs([NotNull] SSExpressionsParser.LhsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.lhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLhs([NotNull] SSExpressionsParser.LhsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.indexer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIndexer([NotNull] SSExpressionsParser.IndexerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.indexer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIndexer([NotNull] SSExpressionsParser.IndexerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.argList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgList([NotNull] SSExpressionsParser.ArgListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.argList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgList([NotNull] SSExpressionsParser.ArgListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.argExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgExp([NotNull] SSExpressionsParser.ArgExpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.argExp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgExp([NotNull] SSExpressionsParser.ArgExpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.scalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterScalar([NotNull] SSExpressionsParser.ScalarContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.scalar"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitScalar([NotNull] SSExpressionsParser.ScalarContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.recordLiteral"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecordLiteral([NotNull] SSExpressionsParser.RecordLiteralContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.recordLiteral"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecordLiteral([NotNull] SSExpressionsParser.RecordLiteralContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.recordLiteralField"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecordLiteralField([NotNull] SSExpressionsParser.RecordLiteralFieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.recordLiteralField"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecordLiteralField([NotNull] SSExpressionsParser.RecordLiteralFieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="SSExpressionsParser.listLiteral"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterListLiteral([NotNull] SSExpressionsParser.ListLiteralContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="SSExpressionsParser.listLiteral"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitListLiteral([NotNull] SSExpressionsParser.ListLiteralContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace ServiceStudio.ExpressionParser
