#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 1591
namespace ServiceStudio.ExpressionParser {
using System;
using System.Linq;
using System.Collections.Generic;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;

using Antlr4.Runtime.Tree;
using BridaNia.RuntimeCommon;
using IToken = Antlr4.Runtime.IToken;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class SSExpressionsParser : Parser {
	public override IToken Consume()
	{
	    IToken consumed = base.Consume();
	    CommonTokenStream stream = (CommonTokenStream)this.InputStream;
	    SSToken token = (SSToken)consumed;
	    IList<IToken> hiddenTokensToLeft = ((BufferedTokenStream)stream).GetHiddenTokensToLeft(consumed.TokenIndex);
	    if (hiddenTokensToLeft != null)
	        token.FormattingCharsBefore = hiddenTokensToLeft.Select(tok => tok.Text).StrCat("");
	    return token;
	}
	public const int
		DATE=1, TIME=2, DATETIME=3, STRING=4, OR=5, AND=6, LIKE=7, NOT=8, EQ=9, 
		NEQ=10, LT=11, LE=12, GT=13, GE=14, MINUS=15, PLUS=16, MUL=17, DIV=18, 
		LSQRPAREN=19, RSQRPAREN=20, LPAREN=21, RPAREN=22, LBRACE=23, RBRACE=24, 
		DOT=25, COMMA=26, COLON=27, BOOLEAN=28, INT=29, DECIMAL=30, DATEPART=31, 
		TIMEPART=32, WS=33, ID=34, CATCHALL=35, MULTILINE_COMMENT=36, LINE_COMMENT=37;
	public const int
		RULE_start = 0, RULE_exp = 1, RULE_funcRhs = 2, RULE_lhs = 3, RULE_indexer = 4, 
		RULE_argList = 5, RULE_argExp = 6, RULE_scalar = 7, RULE_recordLiteral = 8, 
		RULE_recordLiteralField = 9, RULE_listLiteral = 10;
	public static readonly string[] ruleNames = {
		"start", "exp", "funcRhs", "lhs", "indexer", "argList", "argExp", "scalar", 
		"recordLiteral", "recordLiteralField", "listLiteral"
	};

	private static readonly string[] _LiteralNames = {
		null, null, null, null, null, null, null, null, null, "'='", "'<>'", "'<'", 
		"'<='", "'>'", "'>='", "'-'", "'+'", "'*'", "'/'", "'['", "']'", "'('", 
		"')'", "'{'", "'}'", "'.'", "','", "':'"
	};
	private static readonly string[] _SymbolicNames = {
		null, "DATE", "TIME", "DATETIME", "STRING", "OR", "AND", "LIKE", "NOT", 
		"EQ", "NEQ", "LT", "LE", "GT", "GE", "MINUS", "PLUS", "MUL", "DIV", "LSQRPAREN", 
		"RSQRPAREN", "LPAREN", "RPAREN", "LBRACE", "RBRACE", "DOT", "COMMA", "COLON", 
		"BOOLEAN", "INT", "DECIMAL", "DATEPART", "TIMEPART", "WS", "ID", "CATCHALL", 
		"MULTILINE_COMMENT", "LINE_COMMENT"
	};
	public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

	[NotNull]
	public override IVocabulary Vocabulary
	{
		get
		{
			return DefaultVocabulary;
		}
	}

	[Obsolete("Use Vocabulary instead.")]
	public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

	private static string[] GenerateTokenNames(IVocabulary vocabulary, int length)
	{
		string[] tokenNames = new string[length];
		for (int i = 0; i < tokenNames.Length; i++) {
			tokenNames[i] = vocabulary.GetLiteralName(i);
			if (tokenNames[i] == null) {
				tokenNames[i] = vocabulary.GetSymbolicName(i);
			}

			if (tokenNames[i] == null) {
				tokenNames[i] = "<INVALID>";
			}
		}

		return tokenNames;
	}

	[Obsolete("Use IRecognizer.Vocabulary instead.")]
	public override string[] TokenNames
	{
		get
		{
			return tokenNames;
		}
	}

	public override string GrammarFileName { get { return "SSExpressions.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	public SSExpressionsParser(ITokenStream input)
		: base(input)
	{
		_interp = new ParserATNSimulator(this, _ATN);
	}
	[RuleVersion(0)]
	public StartContext start() {
		StartContext _localctx = new StartContext(_ctx, State);
		EnterRule(_localctx, 0, RULE_start);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 22; exp(0);
			State = 23; Match(Eof);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ExpContext exp() {
		return exp(0);
	}

	private ExpContext exp(int _p) {
		ParserRuleContext _parentctx = _ctx;
		int _parentState = State;
		ExpContext _localctx = new ExpContext(_ctx, _parentState);
		ExpContext _prevctx = _localctx;
		int _startState = 2;
		EnterRecursionRule(_localctx, 2, RULE_exp, _p);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 41;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,1,_ctx) ) {
			case 1:
				{
				_localctx = new ParensExpContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;

				State = 26; Match(LPAREN);
				State = 27; exp(0);
				State = 28; Match(RPAREN);
				}
				break;
			case 2:
				{
				_localctx = new UnaryNotExpContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 30; Match(NOT);
				State = 31; exp(12);
				}
				break;
			case 3:
				{
				_localctx = new UnaryMinusExpContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 32; Match(MINUS);
				State = 33; exp(11);
				}
				break;
			case 4:
				{
				_localctx = new CallFuncExpContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 34; Match(ID);
				State = 35; argList();
				State = 37;
				_errHandler.Sync(this);
				switch ( Interpreter.AdaptivePredict(_input,0,_ctx) ) {
				case 1:
					{
					State = 36; ((CallFuncExpContext)_localctx).rhs = funcRhs();
					}
					break;
				}
				}
				break;
			case 5:
				{
				_localctx = new LhsExpContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 39; lhs();
				}
				break;
			case 6:
				{
				_localctx = new ScalarExpContext(_localctx);
				_ctx = _localctx;
				_prevctx = _localctx;
				State = 40; scalar();
				}
				break;
			}
			_ctx.stop = _input.Lt(-1);
			State = 66;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input,3,_ctx);
			while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber ) {
				if ( _alt==1 ) {
					if ( _parseListeners!=null )
						TriggerExitRuleEvent();
					_prevctx = _localctx;
					{
					State = 64;
					_errHandler.Sync(this);
					switch ( Interpreter.AdaptivePredict(_input,2,_ctx) ) {
					case 1:
						{
						_localctx = new MultExpContext(new ExpContext(_parentctx, _parentState));
						((MultExpContext)_localctx).left = _prevctx;
						PushNewRecursionContext(_localctx, _startState, RULE_exp);
						State = 43;
						if (!(Precpred(_ctx, 10))) throw new FailedPredicateException(this, "Precpred(_ctx, 10)");
						State = 44;
						((MultExpContext)_localctx).op = _input.Lt(1);
						_la = _input.La(1);
						if ( !(_la==MUL || _la==DIV) ) {
							((MultExpContext)_localctx).op = _errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof) matchedEOF = true;
							_errHandler.ReportMatch(this);
						    Consume();
						}
						State = 45; ((MultExpContext)_localctx).right = exp(11);
						}
						break;
					case 2:
						{
						_localctx = new AddExpContext(new ExpContext(_parentctx, _parentState));
						((AddExpContext)_localctx).left = _prevctx;
						PushNewRecursionContext(_localctx, _startState, RULE_exp);
						State = 46;
						if (!(Precpred(_ctx, 9))) throw new FailedPredicateException(this, "Precpred(_ctx, 9)");
						State = 47;
						((AddExpContext)_localctx).op = _input.Lt(1);
						_la = _input.La(1);
						if ( !(_la==MINUS || _la==PLUS) ) {
							((AddExpContext)_localctx).op = _errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof) matchedEOF = true;
							_errHandler.ReportMatch(this);
						    Consume();
						}
						State = 48; ((AddExpContext)_localctx).right = exp(10);
						}
						break;
					case 3:
						{
						_localctx = new RelExpContext(new ExpContext(_parentctx, _parentState));
						((RelExpContext)_localctx).left = _prevctx;
						PushNewRecursionContext(_localctx, _startState, RULE_exp);
						State = 49;
						if (!(Precpred(_ctx, 8))) throw new FailedPredicateException(this, "Precpred(_ctx, 8)");
						State = 50;
						((RelExpContext)_localctx).op = _input.Lt(1);
						_la = _input.La(1);
						if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LT) | (1L << LE) | (1L << GT) | (1L << GE))) != 0)) ) {
							((RelExpContext)_localctx).op = _errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof) matchedEOF = true;
							_errHandler.ReportMatch(this);
						    Consume();
						}
						State = 51; ((RelExpContext)_localctx).right = exp(9);
						}
						break;
					case 4:
						{
						_localctx = new EqExpContext(new ExpContext(_parentctx, _parentState));
						((EqExpContext)_localctx).left = _prevctx;
						PushNewRecursionContext(_localctx, _startState, RULE_exp);
						State = 52;
						if (!(Precpred(_ctx, 7))) throw new FailedPredicateException(this, "Precpred(_ctx, 7)");
						State = 53;
						((EqExpContext)_localctx).op = _input.Lt(1);
						_la = _input.La(1);
						if ( !(_la==EQ || _la==NEQ) ) {
							((EqExpContext)_localctx).op = _errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof) matchedEOF = true;
							_errHandler.ReportMatch(this);
						    Consume();
						}
						State = 54; ((EqExpContext)_localctx).right = exp(8);
						}
						break;
					case 5:
						{
						_localctx = new LikeExpContext(new ExpContext(_parentctx, _parentState));
						((LikeExpContext)_localctx).left = _prevctx;
						PushNewRecursionContext(_localctx, _startState, RULE_exp);
						State = 55;
						if (!(Precpred(_ctx, 6))) throw new FailedPredicateException(this, "Precpred(_ctx, 6)");
						State = 56; Match(LIKE);
						State = 57; ((LikeExpContext)_localctx).right = exp(7);
						}
						break;
					case 6:
						{
						_localctx = new AndExpContext(new ExpContext(_parentctx, _parentState));
						((AndExpContext)_localctx).left = _prevctx;
						PushNewRecursionContext(_localctx, _startState, RULE_exp);
						State = 58;
						if (!(Precpred(_ctx, 5))) throw new FailedPredicateException(this, "Precpred(_ctx, 5)");
						State = 59; Match(AND);
						State = 60; ((AndExpContext)_localctx).right = exp(6);
						}
						break;
					case 7:
						{
						_localctx = new OrExpContext(new ExpContext(_parentctx, _parentState));
						((OrExpContext)_localctx).left = _prevctx;
						PushNewRecursionContext(_localctx, _startState, RULE_exp);
						State = 61;
						if (!(Precpred(_ctx, 4))) throw new FailedPredicateException(this, "Precpred(_ctx, 4)");
						State = 62; Match(OR);
						State = 63; ((OrExpContext)_localctx).right = exp(5);
						}
						break;
					}
					} 
				}
				State = 68;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input,3,_ctx);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			UnrollRecursionContexts(_parentctx);
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public FuncRhsContext funcRhs() {
		FuncRhsContext _localctx = new FuncRhsContext(_ctx, State);
		EnterRule(_localctx, 4, RULE_funcRhs);
		try {
			State = 76;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,4,_ctx) ) {
			case 1:
				_localctx = new FuncLhsContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 69; Match(DOT);
				State = 70; lhs();
				}
				break;
			case 2:
				_localctx = new FuncIndexerContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 71; indexer();
				}
				break;
			case 3:
				_localctx = new FuncIndexerLhsContext(_localctx);
				EnterOuterAlt(_localctx, 3);
				{
				State = 72; indexer();
				State = 73; Match(DOT);
				State = 74; lhs();
				}
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public LhsContext lhs() {
		LhsContext _localctx = new LhsContext(_ctx, State);
		EnterRule(_localctx, 6, RULE_lhs);
		try {
			State = 89;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,5,_ctx) ) {
			case 1:
				_localctx = new SimpleIdContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 78; Match(ID);
				}
				break;
			case 2:
				_localctx = new CompoundIdContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 79; Match(ID);
				State = 80; Match(DOT);
				State = 81; lhs();
				}
				break;
			case 3:
				_localctx = new IndexContext(_localctx);
				EnterOuterAlt(_localctx, 3);
				{
				State = 82; Match(ID);
				State = 83; indexer();
				}
				break;
			case 4:
				_localctx = new CompoundIndexContext(_localctx);
				EnterOuterAlt(_localctx, 4);
				{
				State = 84; Match(ID);
				State = 85; indexer();
				State = 86; Match(DOT);
				State = 87; lhs();
				}
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public IndexerContext indexer() {
		IndexerContext _localctx = new IndexerContext(_ctx, State);
		EnterRule(_localctx, 8, RULE_indexer);
		try {
			_localctx = new IndexerExpContext(_localctx);
			EnterOuterAlt(_localctx, 1);
			{
			State = 91; Match(LSQRPAREN);
			State = 92; exp(0);
			State = 93; Match(RSQRPAREN);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ArgListContext argList() {
		ArgListContext _localctx = new ArgListContext(_ctx, State);
		EnterRule(_localctx, 10, RULE_argList);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 95; Match(LPAREN);
			State = 104;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << DATE) | (1L << TIME) | (1L << DATETIME) | (1L << STRING) | (1L << NOT) | (1L << MINUS) | (1L << LPAREN) | (1L << BOOLEAN) | (1L << INT) | (1L << DECIMAL) | (1L << ID))) != 0)) {
				{
				State = 96; _localctx._argExp = argExp();
				_localctx._args.Add(_localctx._argExp);
				State = 101;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la==COMMA) {
					{
					{
					State = 97; Match(COMMA);
					State = 98; _localctx._argExp = argExp();
					_localctx._args.Add(_localctx._argExp);
					}
					}
					State = 103;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				}
			}

			State = 106; Match(RPAREN);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ArgExpContext argExp() {
		ArgExpContext _localctx = new ArgExpContext(_ctx, State);
		EnterRule(_localctx, 12, RULE_argExp);
		int _la;
		try {
			State = 114;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,9,_ctx) ) {
			case 1:
				_localctx = new UnnamedArgContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 108; exp(0);
				}
				break;
			case 2:
				_localctx = new NamedArgContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 109; Match(ID);
				State = 110; Match(COLON);
				State = 112;
				_errHandler.Sync(this);
				_la = _input.La(1);
				if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << DATE) | (1L << TIME) | (1L << DATETIME) | (1L << STRING) | (1L << NOT) | (1L << MINUS) | (1L << LPAREN) | (1L << BOOLEAN) | (1L << INT) | (1L << DECIMAL) | (1L << ID))) != 0)) {
					{
					State = 111; ((NamedArgContext)_localctx).namedExp = exp(0);
					}
				}

				}
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ScalarContext scalar() {
		ScalarContext _localctx = new ScalarContext(_ctx, State);
		EnterRule(_localctx, 14, RULE_scalar);
		try {
			State = 123;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case STRING:
				_localctx = new StringScalarContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 116; Match(STRING);
				}
				break;
			case BOOLEAN:
				_localctx = new BoolScalarContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 117; Match(BOOLEAN);
				}
				break;
			case DECIMAL:
				_localctx = new DecimalScalarContext(_localctx);
				EnterOuterAlt(_localctx, 3);
				{
				State = 118; Match(DECIMAL);
				}
				break;
			case INT:
				_localctx = new IntScalarContext(_localctx);
				EnterOuterAlt(_localctx, 4);
				{
				State = 119; Match(INT);
				}
				break;
			case DATE:
				_localctx = new DateScalarContext(_localctx);
				EnterOuterAlt(_localctx, 5);
				{
				State = 120; Match(DATE);
				}
				break;
			case TIME:
				_localctx = new TimeScalarContext(_localctx);
				EnterOuterAlt(_localctx, 6);
				{
				State = 121; Match(TIME);
				}
				break;
			case DATETIME:
				_localctx = new DatetimeScalarContext(_localctx);
				EnterOuterAlt(_localctx, 7);
				{
				State = 122; Match(DATETIME);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public RecordLiteralContext recordLiteral() {
		RecordLiteralContext _localctx = new RecordLiteralContext(_ctx, State);
		EnterRule(_localctx, 16, RULE_recordLiteral);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 125; Match(LBRACE);
			State = 134;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if (_la==ID) {
				{
				State = 126; _localctx._recordLiteralField = recordLiteralField();
				_localctx._fields.Add(_localctx._recordLiteralField);
				State = 131;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la==COMMA) {
					{
					{
					State = 127; Match(COMMA);
					State = 128; _localctx._recordLiteralField = recordLiteralField();
					_localctx._fields.Add(_localctx._recordLiteralField);
					}
					}
					State = 133;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				}
			}

			State = 136; Match(RBRACE);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public RecordLiteralFieldContext recordLiteralField() {
		RecordLiteralFieldContext _localctx = new RecordLiteralFieldContext(_ctx, State);
		EnterRule(_localctx, 18, RULE_recordLiteralField);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 138; Match(ID);
			State = 139; Match(COLON);
			State = 140; exp(0);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ListLiteralContext listLiteral() {
		ListLiteralContext _localctx = new ListLiteralContext(_ctx, State);
		EnterRule(_localctx, 20, RULE_listLiteral);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 142; Match(LSQRPAREN);
			State = 151;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << DATE) | (1L << TIME) | (1L << DATETIME) | (1L << STRING) | (1L << NOT) | (1L << MINUS) | (1L << LPAREN) | (1L << BOOLEAN) | (1L << INT) | (1L << DECIMAL) | (1L << ID))) != 0)) {
				{
				State = 143; _localctx._exp = exp(0);
				_localctx._items.Add(_localctx._exp);
				State = 148;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la==COMMA) {
					{
					{
					State = 144; Match(COMMA);
					State = 145; _localctx._exp = exp(0);
					_localctx._items.Add(_localctx._exp);
					}
					}
					State = 150;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				}
			}

			State = 153; Match(RSQRPAREN);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public override bool Sempred(RuleContext _localctx, int ruleIndex, int predIndex) {
		switch (ruleIndex) {
		case 1: return exp_sempred((ExpContext)_localctx, predIndex);
		}
		return true;
	}
	private bool exp_sempred(ExpContext _localctx, int predIndex) {
		switch (predIndex) {
		case 0: return Precpred(_ctx, 10);
		case 1: return Precpred(_ctx, 9);
		case 2: return Precpred(_ctx, 8);
		case 3: return Precpred(_ctx, 7);
		case 4: return Precpred(_ctx, 6);
		case 5: return Precpred(_ctx, 5);
		case 6: return Precpred(_ctx, 4);
		}
		return true;
	}

	public static readonly string _serializedATN =
		"\x3\xAF6F\x8320\x479D\xB75C\x4880\x1605\x191C\xAB37\x3\'\x9E\x4\x2\t\x2"+
		"\x4\x3\t\x3\x4\x4\t\x4\x4\x5\t\x5\x4\x6\t\x6\x4\a\t\a\x4\b\t\b\x4\t\t"+
		"\t\x4\n\t\n\x4\v\t\v\x4\f\t\f\x3\x2\x3\x2\x3\x2\x3\x3\x3\x3\x3\x3\x3\x3"+
		"\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x5\x3(\n\x3\x3\x3\x3"+
		"\x3\x5\x3,\n\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3"+
		"\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3"+
		"\x3\a\x3\x43\n\x3\f\x3\xE\x3\x46\v\x3\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3"+
		"\x4\x3\x4\x5\x4O\n\x4\x3\x5\x3\x5\x3\x5\x3\x5\x3\x5\x3\x5\x3\x5\x3\x5"+
		"\x3\x5\x3\x5\x3\x5\x5\x5\\\n\x5\x3\x6\x3\x6\x3\x6\x3\x6\x3\a\x3\a\x3\a"+
		"\x3\a\a\a\x66\n\a\f\a\xE\ai\v\a\x5\ak\n\a\x3\a\x3\a\x3\b\x3\b\x3\b\x3"+
		"\b\x5\bs\n\b\x5\bu\n\b\x3\t\x3\t\x3\t\x3\t\x3\t\x3\t\x3\t\x5\t~\n\t\x3"+
		"\n\x3\n\x3\n\x3\n\a\n\x84\n\n\f\n\xE\n\x87\v\n\x5\n\x89\n\n\x3\n\x3\n"+
		"\x3\v\x3\v\x3\v\x3\v\x3\f\x3\f\x3\f\x3\f\a\f\x95\n\f\f\f\xE\f\x98\v\f"+
		"\x5\f\x9A\n\f\x3\f\x3\f\x3\f\x2\x2\x3\x4\r\x2\x2\x4\x2\x6\x2\b\x2\n\x2"+
		"\f\x2\xE\x2\x10\x2\x12\x2\x14\x2\x16\x2\x2\x6\x3\x2\x13\x14\x3\x2\x11"+
		"\x12\x3\x2\r\x10\x3\x2\v\f\xB2\x2\x18\x3\x2\x2\x2\x4+\x3\x2\x2\x2\x6N"+
		"\x3\x2\x2\x2\b[\x3\x2\x2\x2\n]\x3\x2\x2\x2\f\x61\x3\x2\x2\x2\xEt\x3\x2"+
		"\x2\x2\x10}\x3\x2\x2\x2\x12\x7F\x3\x2\x2\x2\x14\x8C\x3\x2\x2\x2\x16\x90"+
		"\x3\x2\x2\x2\x18\x19\x5\x4\x3\x2\x19\x1A\a\x2\x2\x3\x1A\x3\x3\x2\x2\x2"+
		"\x1B\x1C\b\x3\x1\x2\x1C\x1D\a\x17\x2\x2\x1D\x1E\x5\x4\x3\x2\x1E\x1F\a"+
		"\x18\x2\x2\x1F,\x3\x2\x2\x2 !\a\n\x2\x2!,\x5\x4\x3\xE\"#\a\x11\x2\x2#"+
		",\x5\x4\x3\r$%\a$\x2\x2%\'\x5\f\a\x2&(\x5\x6\x4\x2\'&\x3\x2\x2\x2\'(\x3"+
		"\x2\x2\x2(,\x3\x2\x2\x2),\x5\b\x5\x2*,\x5\x10\t\x2+\x1B\x3\x2\x2\x2+ "+
		"\x3\x2\x2\x2+\"\x3\x2\x2\x2+$\x3\x2\x2\x2+)\x3\x2\x2\x2+*\x3\x2\x2\x2"+
		",\x44\x3\x2\x2\x2-.\f\f\x2\x2./\t\x2\x2\x2/\x43\x5\x4\x3\r\x30\x31\f\v"+
		"\x2\x2\x31\x32\t\x3\x2\x2\x32\x43\x5\x4\x3\f\x33\x34\f\n\x2\x2\x34\x35"+
		"\t\x4\x2\x2\x35\x43\x5\x4\x3\v\x36\x37\f\t\x2\x2\x37\x38\t\x5\x2\x2\x38"+
		"\x43\x5\x4\x3\n\x39:\f\b\x2\x2:;\a\t\x2\x2;\x43\x5\x4\x3\t<=\f\a\x2\x2"+
		"=>\a\b\x2\x2>\x43\x5\x4\x3\b?@\f\x6\x2\x2@\x41\a\a\x2\x2\x41\x43\x5\x4"+
		"\x3\a\x42-\x3\x2\x2\x2\x42\x30\x3\x2\x2\x2\x42\x33\x3\x2\x2\x2\x42\x36"+
		"\x3\x2\x2\x2\x42\x39\x3\x2\x2\x2\x42<\x3\x2\x2\x2\x42?\x3\x2\x2\x2\x43"+
		"\x46\x3\x2\x2\x2\x44\x42\x3\x2\x2\x2\x44\x45\x3\x2\x2\x2\x45\x5\x3\x2"+
		"\x2\x2\x46\x44\x3\x2\x2\x2GH\a\x1B\x2\x2HO\x5\b\x5\x2IO\x5\n\x6\x2JK\x5"+
		"\n\x6\x2KL\a\x1B\x2\x2LM\x5\b\x5\x2MO\x3\x2\x2\x2NG\x3\x2\x2\x2NI\x3\x2"+
		"\x2\x2NJ\x3\x2\x2\x2O\a\x3\x2\x2\x2P\\\a$\x2\x2QR\a$\x2\x2RS\a\x1B\x2"+
		"\x2S\\\x5\b\x5\x2TU\a$\x2\x2U\\\x5\n\x6\x2VW\a$\x2\x2WX\x5\n\x6\x2XY\a"+
		"\x1B\x2\x2YZ\x5\b\x5\x2Z\\\x3\x2\x2\x2[P\x3\x2\x2\x2[Q\x3\x2\x2\x2[T\x3"+
		"\x2\x2\x2[V\x3\x2\x2\x2\\\t\x3\x2\x2\x2]^\a\x15\x2\x2^_\x5\x4\x3\x2_`"+
		"\a\x16\x2\x2`\v\x3\x2\x2\x2\x61j\a\x17\x2\x2\x62g\x5\xE\b\x2\x63\x64\a"+
		"\x1C\x2\x2\x64\x66\x5\xE\b\x2\x65\x63\x3\x2\x2\x2\x66i\x3\x2\x2\x2g\x65"+
		"\x3\x2\x2\x2gh\x3\x2\x2\x2hk\x3\x2\x2\x2ig\x3\x2\x2\x2j\x62\x3\x2\x2\x2"+
		"jk\x3\x2\x2\x2kl\x3\x2\x2\x2lm\a\x18\x2\x2m\r\x3\x2\x2\x2nu\x5\x4\x3\x2"+
		"op\a$\x2\x2pr\a\x1D\x2\x2qs\x5\x4\x3\x2rq\x3\x2\x2\x2rs\x3\x2\x2\x2su"+
		"\x3\x2\x2\x2tn\x3\x2\x2\x2to\x3\x2\x2\x2u\xF\x3\x2\x2\x2v~\a\x6\x2\x2"+
		"w~\a\x1E\x2\x2x~\a \x2\x2y~\a\x1F\x2\x2z~\a\x3\x2\x2{~\a\x4\x2\x2|~\a"+
		"\x5\x2\x2}v\x3\x2\x2\x2}w\x3\x2\x2\x2}x\x3\x2\x2\x2}y\x3\x2\x2\x2}z\x3"+
		"\x2\x2\x2}{\x3\x2\x2\x2}|\x3\x2\x2\x2~\x11\x3\x2\x2\x2\x7F\x88\a\x19\x2"+
		"\x2\x80\x85\x5\x14\v\x2\x81\x82\a\x1C\x2\x2\x82\x84\x5\x14\v\x2\x83\x81"+
		"\x3\x2\x2\x2\x84\x87\x3\x2\x2\x2\x85\x83\x3\x2\x2\x2\x85\x86\x3\x2\x2"+
		"\x2\x86\x89\x3\x2\x2\x2\x87\x85\x3\x2\x2\x2\x88\x80\x3\x2\x2\x2\x88\x89"+
		"\x3\x2\x2\x2\x89\x8A\x3\x2\x2\x2\x8A\x8B\a\x1A\x2\x2\x8B\x13\x3\x2\x2"+
		"\x2\x8C\x8D\a$\x2\x2\x8D\x8E\a\x1D\x2\x2\x8E\x8F\x5\x4\x3\x2\x8F\x15\x3"+
		"\x2\x2\x2\x90\x99\a\x15\x2\x2\x91\x96\x5\x4\x3\x2\x92\x93\a\x1C\x2\x2"+
		"\x93\x95\x5\x4\x3\x2\x94\x92\x3\x2\x2\x2\x95\x98\x3\x2\x2\x2\x96\x94\x3"+
		"\x2\x2\x2\x96\x97\x3\x2\x2\x2\x97\x9A\x3\x2\x2\x2\x98\x96\x3\x2\x2\x2"+
		"\x99\x91\x3\x2\x2\x2\x99\x9A\x3\x2\x2\x2\x9A\x9B\x3\x2\x2\x2\x9B\x9C\a"+
		"\x16\x2\x2\x9C\x17\x3\x2\x2\x2\x11\'+\x42\x44N[gjrt}\x85\x88\x96\x99";
	public static readonly ATN _ATN =
		new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());

	public class FuncRhsContext : ParserRuleContext {
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			return visitor.Visit(this);
		}
		public FuncRhsContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_funcRhs; } }
		public FuncRhsContext() { }
		public virtual void CopyFrom(FuncRhsContext context) {
			base.CopyFrom(context);
		}
	}
	public class ExpContext : ParserRuleContext {
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			return visitor.Visit(this);
		}
		public ExpContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_exp; } }
		public ExpContext() { }
		public virtual void CopyFrom(ExpContext context) {
			base.CopyFrom(context);
		}
	}
	public class LhsContext : ParserRuleContext {
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			return visitor.Visit(this);
		}
		public LhsContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_lhs; } }
		public LhsContext() { }
		public virtual void CopyFrom(LhsContext context) {
			base.CopyFrom(context);
		}
	}
	public class ArgExpContext : ParserRuleContext {
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			return visitor.Visit(this);
		}
		public ArgExpContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_argExp; } }
		public ArgExpContext() { }
		public virtual void CopyFrom(ArgExpContext context) {
			base.CopyFrom(context);
		}
	}
	public class StartContext : ParserRuleContext {
		public ExpContext exp() {
			return GetRuleContext<ExpContext>(0);
		}
		public ITerminalNode Eof() { return GetToken(SSExpressionsParser.Eof, 0); }
		public StartContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_start; } }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterStart(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitStart(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStart(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ParensExpContext : ExpContext {
		public ITerminalNode LPAREN() { return GetToken(SSExpressionsParser.LPAREN, 0); }
		public ExpContext exp() {
			return GetRuleContext<ExpContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(SSExpressionsParser.RPAREN, 0); }
		public ParensExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterParensExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitParensExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitParensExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class UnaryNotExpContext : ExpContext {
		public ITerminalNode NOT() { return GetToken(SSExpressionsParser.NOT, 0); }
		public ExpContext exp() {
			return GetRuleContext<ExpContext>(0);
		}
		public UnaryNotExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterUnaryNotExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitUnaryNotExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUnaryNotExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class UnaryMinusExpContext : ExpContext {
		public ITerminalNode MINUS() { return GetToken(SSExpressionsParser.MINUS, 0); }
		public ExpContext exp() {
			return GetRuleContext<ExpContext>(0);
		}
		public UnaryMinusExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterUnaryMinusExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitUnaryMinusExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUnaryMinusExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class MultExpContext : ExpContext {
		public ExpContext left;
		public IToken op;
		public ExpContext right;
		public ExpContext[] exp() {
			return GetRuleContexts<ExpContext>();
		}
		public ExpContext exp(int i) {
			return GetRuleContext<ExpContext>(i);
		}
		public ITerminalNode MUL() { return GetToken(SSExpressionsParser.MUL, 0); }
		public ITerminalNode DIV() { return GetToken(SSExpressionsParser.DIV, 0); }
		public MultExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterMultExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitMultExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMultExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class AddExpContext : ExpContext {
		public ExpContext left;
		public IToken op;
		public ExpContext right;
		public ExpContext[] exp() {
			return GetRuleContexts<ExpContext>();
		}
		public ExpContext exp(int i) {
			return GetRuleContext<ExpContext>(i);
		}
		public ITerminalNode PLUS() { return GetToken(SSExpressionsParser.PLUS, 0); }
		public ITerminalNode MINUS() { return GetToken(SSExpressionsParser.MINUS, 0); }
		public AddExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterAddExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitAddExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitAddExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class RelExpContext : ExpContext {
		public ExpContext left;
		public IToken op;
		public ExpContext right;
		public ExpContext[] exp() {
			return GetRuleContexts<ExpContext>();
		}
		public ExpContext exp(int i) {
			return GetRuleContext<ExpContext>(i);
		}
		public ITerminalNode LT() { return GetToken(SSExpressionsParser.LT, 0); }
		public ITerminalNode LE() { return GetToken(SSExpressionsParser.LE, 0); }
		public ITerminalNode GE() { return GetToken(SSExpressionsParser.GE, 0); }
		public ITerminalNode GT() { return GetToken(SSExpressionsParser.GT, 0); }
		public RelExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterRelExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitRelExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRelExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class EqExpContext : ExpContext {
		public ExpContext left;
		public IToken op;
		public ExpContext right;
		public ExpContext[] exp() {
			return GetRuleContexts<ExpContext>();
		}
		public ExpContext exp(int i) {
			return GetRuleContext<ExpContext>(i);
		}
		public ITerminalNode EQ() { return GetToken(SSExpressionsParser.EQ, 0); }
		public ITerminalNode NEQ() { return GetToken(SSExpressionsParser.NEQ, 0); }
		public EqExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterEqExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitEqExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitEqExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class LikeExpContext : ExpContext {
		public ExpContext left;
		public ExpContext right;
		public ITerminalNode LIKE() { return GetToken(SSExpressionsParser.LIKE, 0); }
		public ExpContext[] exp() {
			return GetRuleContexts<ExpContext>();
		}
		public ExpContext exp(int i) {
			return GetRuleContext<ExpContext>(i);
		}
		public LikeExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterLikeExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitLikeExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLikeExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class AndExpContext : ExpContext {
		public ExpContext left;
		public ExpContext right;
		public ITerminalNode AND() { return GetToken(SSExpressionsParser.AND, 0); }
		public ExpContext[] exp() {
			return GetRuleContexts<ExpContext>();
		}
		public ExpContext exp(int i) {
			return GetRuleContext<ExpContext>(i);
		}
		public AndExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterAndExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitAndExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitAndExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class OrExpContext : ExpContext {
		public ExpContext left;
		public ExpContext right;
		public ITerminalNode OR() { return GetToken(SSExpressionsParser.OR, 0); }
		public ExpContext[] exp() {
			return GetRuleContexts<ExpContext>();
		}
		public ExpContext exp(int i) {
			return GetRuleContext<ExpContext>(i);
		}
		public OrExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterOrExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitOrExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitOrExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class CallFuncExpContext : ExpContext {
		public FuncRhsContext rhs;
		public ITerminalNode ID() { return GetToken(SSExpressionsParser.ID, 0); }
		public ArgListContext argList() {
			return GetRuleContext<ArgListContext>(0);
		}
		public FuncRhsContext funcRhs() {
			return GetRuleContext<FuncRhsContext>(0);
		}
		public CallFuncExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterCallFuncExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitCallFuncExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitCallFuncExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class LhsExpContext : ExpContext {
		public LhsContext lhs() {
			return GetRuleContext<LhsContext>(0);
		}
		public LhsExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterLhsExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitLhsExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLhsExp(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class ScalarExpContext : ExpContext {
		public ScalarContext scalar() {
			return GetRuleContext<ScalarContext>(0);
		}
		public ScalarExpContext(ExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterScalarExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitScalarExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitScalarExp(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class FuncLhsContext : FuncRhsContext {
		public ITerminalNode DOT() { return GetToken(SSExpressionsParser.DOT, 0); }
		public LhsContext lhs() {
			return GetRuleContext<LhsContext>(0);
		}
		public FuncLhsContext(FuncRhsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterFuncLhs(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitFuncLhs(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFuncLhs(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FuncIndexerContext : FuncRhsContext {
		public IndexerContext indexer() {
			return GetRuleContext<IndexerContext>(0);
		}
		public FuncIndexerContext(FuncRhsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterFuncIndexer(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitFuncIndexer(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFuncIndexer(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FuncIndexerLhsContext : FuncRhsContext {
		public IndexerContext indexer() {
			return GetRuleContext<IndexerContext>(0);
		}
		public ITerminalNode DOT() { return GetToken(SSExpressionsParser.DOT, 0); }
		public LhsContext lhs() {
			return GetRuleContext<LhsContext>(0);
		}
		public FuncIndexerLhsContext(FuncRhsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterFuncIndexerLhs(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitFuncIndexerLhs(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFuncIndexerLhs(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class SimpleIdContext : LhsContext {
		public ITerminalNode ID() { return GetToken(SSExpressionsParser.ID, 0); }
		public SimpleIdContext(LhsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterSimpleId(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitSimpleId(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSimpleId(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class CompoundIdContext : LhsContext {
		public ITerminalNode ID() { return GetToken(SSExpressionsParser.ID, 0); }
		public ITerminalNode DOT() { return GetToken(SSExpressionsParser.DOT, 0); }
		public LhsContext lhs() {
			return GetRuleContext<LhsContext>(0);
		}
		public CompoundIdContext(LhsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterCompoundId(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitCompoundId(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitCompoundId(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class IndexContext : LhsContext {
		public ITerminalNode ID() { return GetToken(SSExpressionsParser.ID, 0); }
		public IndexerContext indexer() {
			return GetRuleContext<IndexerContext>(0);
		}
		public IndexContext(LhsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterIndex(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitIndex(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIndex(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class CompoundIndexContext : LhsContext {
		public ITerminalNode ID() { return GetToken(SSExpressionsParser.ID, 0); }
		public IndexerContext indexer() {
			return GetRuleContext<IndexerContext>(0);
		}
		public ITerminalNode DOT() { return GetToken(SSExpressionsParser.DOT, 0); }
		public LhsContext lhs() {
			return GetRuleContext<LhsContext>(0);
		}
		public CompoundIndexContext(LhsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterCompoundIndex(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitCompoundIndex(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitCompoundIndex(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class IndexerContext : ParserRuleContext {
		public IndexerContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_indexer; } }
		public IndexerContext() { }
		public virtual void CopyFrom(IndexerContext context) {
			base.CopyFrom(context);
		}
	}
	public class IndexerExpContext : IndexerContext {
		public ITerminalNode LSQRPAREN() { return GetToken(SSExpressionsParser.LSQRPAREN, 0); }
		public ExpContext exp() {
			return GetRuleContext<ExpContext>(0);
		}
		public ITerminalNode RSQRPAREN() { return GetToken(SSExpressionsParser.RSQRPAREN, 0); }
		public IndexerExpContext(IndexerContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterIndexerExp(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitIndexerExp(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIndexerExp(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ArgListContext : ParserRuleContext {
		public ArgExpContext _argExp;
		public IList<ArgExpContext> _args = new List<ArgExpContext>();
		public ITerminalNode LPAREN() { return GetToken(SSExpressionsParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(SSExpressionsParser.RPAREN, 0); }
		public ArgExpContext[] argExp() {
			return GetRuleContexts<ArgExpContext>();
		}
		public ArgExpContext argExp(int i) {
			return GetRuleContext<ArgExpContext>(i);
		}
		public ITerminalNode[] COMMA() { return GetTokens(SSExpressionsParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(SSExpressionsParser.COMMA, i);
		}
		public ArgListContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_argList; } }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterArgList(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitArgList(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitArgList(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class UnnamedArgContext : ArgExpContext {
		public ExpContext exp() {
			return GetRuleContext<ExpContext>(0);
		}
		public UnnamedArgContext(ArgExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterUnnamedArg(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitUnnamedArg(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUnnamedArg(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class NamedArgContext : ArgExpContext {
		public ExpContext namedExp;
		public ITerminalNode ID() { return GetToken(SSExpressionsParser.ID, 0); }
		public ITerminalNode COLON() { return GetToken(SSExpressionsParser.COLON, 0); }
		public ExpContext exp() {
			return GetRuleContext<ExpContext>(0);
		}
		public NamedArgContext(ArgExpContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterNamedArg(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitNamedArg(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitNamedArg(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ScalarContext : ParserRuleContext {
		public ScalarContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_scalar; } }
		public ScalarContext() { }
		public virtual void CopyFrom(ScalarContext context) {
			base.CopyFrom(context);
		}
	}
	public class StringScalarContext : ScalarContext {
		public ITerminalNode STRING() { return GetToken(SSExpressionsParser.STRING, 0); }
		public StringScalarContext(ScalarContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterStringScalar(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitStringScalar(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStringScalar(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class BoolScalarContext : ScalarContext {
		public ITerminalNode BOOLEAN() { return GetToken(SSExpressionsParser.BOOLEAN, 0); }
		public BoolScalarContext(ScalarContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterBoolScalar(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitBoolScalar(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBoolScalar(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class DecimalScalarContext : ScalarContext {
		public ITerminalNode DECIMAL() { return GetToken(SSExpressionsParser.DECIMAL, 0); }
		public DecimalScalarContext(ScalarContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterDecimalScalar(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitDecimalScalar(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDecimalScalar(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class IntScalarContext : ScalarContext {
		public ITerminalNode INT() { return GetToken(SSExpressionsParser.INT, 0); }
		public IntScalarContext(ScalarContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterIntScalar(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitIntScalar(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIntScalar(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class DateScalarContext : ScalarContext {
		public ITerminalNode DATE() { return GetToken(SSExpressionsParser.DATE, 0); }
		public DateScalarContext(ScalarContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterDateScalar(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitDateScalar(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDateScalar(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class TimeScalarContext : ScalarContext {
		public ITerminalNode TIME() { return GetToken(SSExpressionsParser.TIME, 0); }
		public TimeScalarContext(ScalarContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterTimeScalar(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitTimeScalar(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitTimeScalar(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class DatetimeScalarContext : ScalarContext {
		public ITerminalNode DATETIME() { return GetToken(SSExpressionsParser.DATETIME, 0); }
		public DatetimeScalarContext(ScalarContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterDatetimeScalar(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitDatetimeScalar(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDatetimeScalar(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class RecordLiteralContext : ParserRuleContext {
		public RecordLiteralFieldContext _recordLiteralField;
		public IList<RecordLiteralFieldContext> _fields = new List<RecordLiteralFieldContext>();
		public ITerminalNode LBRACE() { return GetToken(SSExpressionsParser.LBRACE, 0); }
		public ITerminalNode RBRACE() { return GetToken(SSExpressionsParser.RBRACE, 0); }
		public RecordLiteralFieldContext[] recordLiteralField() {
			return GetRuleContexts<RecordLiteralFieldContext>();
		}
		public RecordLiteralFieldContext recordLiteralField(int i) {
			return GetRuleContext<RecordLiteralFieldContext>(i);
		}
		public ITerminalNode[] COMMA() { return GetTokens(SSExpressionsParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(SSExpressionsParser.COMMA, i);
		}
		public RecordLiteralContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_recordLiteral; } }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterRecordLiteral(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitRecordLiteral(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRecordLiteral(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class RecordLiteralFieldContext : ParserRuleContext {
		public ITerminalNode ID() { return GetToken(SSExpressionsParser.ID, 0); }
		public ITerminalNode COLON() { return GetToken(SSExpressionsParser.COLON, 0); }
		public ExpContext exp() {
			return GetRuleContext<ExpContext>(0);
		}
		public RecordLiteralFieldContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_recordLiteralField; } }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterRecordLiteralField(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitRecordLiteralField(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRecordLiteralField(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ListLiteralContext : ParserRuleContext {
		public ExpContext _exp;
		public IList<ExpContext> _items = new List<ExpContext>();
		public ITerminalNode LSQRPAREN() { return GetToken(SSExpressionsParser.LSQRPAREN, 0); }
		public ITerminalNode RSQRPAREN() { return GetToken(SSExpressionsParser.RSQRPAREN, 0); }
		public ExpContext[] exp() {
			return GetRuleContexts<ExpContext>();
		}
		public ExpContext exp(int i) {
			return GetRuleContext<ExpContext>(i);
		}
		public ITerminalNode[] COMMA() { return GetTokens(SSExpressionsParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(SSExpressionsParser.COMMA, i);
		}
		public ListLiteralContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_listLiteral; } }
		public override void EnterRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.EnterListLiteral(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			ISSExpressionsListener typedListener = listener as ISSExpressionsListener;
			if (typedListener != null) typedListener.ExitListLiteral(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			ISSExpressionsVisitor<TResult> typedVisitor = visitor as ISSExpressionsVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitListLiteral(this);
			else return visitor.VisitChildren(this);
		}
	}
}
} // namespace ServiceStudio.ExpressionParser
