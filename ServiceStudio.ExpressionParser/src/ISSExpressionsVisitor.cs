using System;
using Antlr4.Runtime.Tree;
using Antlr4.Runtime.Misc;

namespace ServiceStudio.ExpressionParser;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface ISSExpressionsVisitor<Result> : IParseTreeVisitor<Result> {
	Result VisitParensExp([NotNull] SSExpressionsParser.ParensExpContext context);
	Result VisitUnaryNotExp([NotNull] SSExpressionsParser.UnaryNotExpContext context);
	Result VisitUnaryMinusExp([NotNull] SSExpressionsParser.UnaryMinusExpContext context);
	Result VisitMultExp([NotNull] SSExpressionsParser.MultExpContext context);
	Result VisitAddExp([NotNull] SSExpressionsParser.AddExpContext context);
	Result VisitRelExp([NotNull] SSExpressionsParser.RelExpContext context);
	Result VisitEqExp([NotNull] SSExpressionsParser.EqExpContext context);
	Result VisitLikeExp([NotNull] SSExpressionsParser.LikeExpContext context);
	Result VisitAndExp([NotNull] SSExpressionsParser.AndExpContext context);
	Result VisitOrExp([NotNull] SSExpressionsParser.OrExpContext context);
	Result VisitCallFuncExp([NotNull] SSExpressionsParser.CallFuncExpContext context);
	Result VisitLhsExp([NotNull] SSExpressionsParser.LhsExpContext context);
	Result VisitScalarExp([NotNull] SSExpressionsParser.ScalarExpContext context);
	Result VisitFuncLhs([NotNull] SSExpressionsParser.FuncLhsContext context);
	Result VisitFuncIndexer([NotNull] SSExpressionsParser.FuncIndexerContext context);
	Result VisitFuncIndexerLhs([NotNull] SSExpressionsParser.FuncIndexerLhsContext context);
	Result VisitSimpleId([NotNull] SSExpressionsParser.SimpleIdContext context);
	Result VisitCompoundId([NotNull] SSExpressionsParser.CompoundIdContext context);
	Result VisitIndex([NotNull] SSExpressionsParser.IndexContext context);
	Result VisitCompoundIndex([NotNull] SSExpressionsParser.CompoundIndexContext context);
	Result VisitIndexerExp([NotNull] SSExpressionsParser.IndexerExpContext context);
	Result VisitUnnamedArg([NotNull] SSExpressionsParser.UnnamedArgContext context);
	Result VisitNamedArg([NotNull] SSExpressionsParser.NamedArgContext context);
	Result VisitStringScalar([NotNull] SSExpressionsParser.StringScalarContext context);
	Result VisitBoolScalar([NotNull] SSExpressionsParser.BoolScalarContext context);
	Result VisitDecimalScalar([NotNull] SSExpressionsParser.DecimalScalarContext context);
	Result VisitIntScalar([NotNull] SSExpressionsParser.IntScalarContext context);
	Result VisitDateScalar([NotNull] SSExpressionsParser.DateScalarContext context);
	Result VisitTimeScalar([NotNull] SSExpressionsParser.TimeScalarContext context);
	Result VisitDatetimeScalar([NotNull] SSExpressionsParser.DatetimeScalarContext context);
	Result VisitStart([NotNull] SSExpressionsParser.StartContext context);
	Result VisitExp([NotNull] SSExpressionsParser.ExpContext context);
	Result VisitFuncRhs([NotNull] SSExpressionsParser.FuncRhsContext context);
	Result VisitLhs([NotNull] SSExpressionsParser.LhsContext context);
	Result VisitIndexer([NotNull] SSExpressionsParser.IndexerContext context);
	Result VisitArgList([NotNull] SSExpressionsParser.ArgListContext context);
	Result VisitArgExp([NotNull] SSExpressionsParser.ArgExpContext context);
	Result VisitScalar([NotNull] SSExpressionsParser.ScalarContext context);
	Result VisitRecordLiteral([NotNull] SSExpressionsParser.RecordLiteralContext context);
	Result VisitRecordLiteralField([NotNull] SSExpressionsParser.RecordLiteralFieldContext context);
	Result VisitListLiteral([NotNull] SSExpressionsParser.ListLiteralContext context);
}
