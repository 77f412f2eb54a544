/*
 * Grammar of the expression language, written back from the generated SSExpressionsParser.
 * Generate with Antlr4.CodeGenerator 4.6.6 (see the note at the end of this file).
 * Whitespace and comments go to the hidden channel; the parser's Consume keeps them on the
 * next token as its formatting. A string left open is still a STRING token, and the lexer
 * reports an UnterminatedStringError for it.
 */
grammar SSExpressions;

@parser::header {
using Antlr4.Runtime.Tree;
using BridaNia.RuntimeCommon;
using IToken = Antlr4.Runtime.IToken;
}

@parser::members {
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
}

@lexer::members {
	/// <summary>
	/// The name each operator token stands for in the XML ("operator" attribute), indexed by
	/// token type; the names are those of the model's BinaryOperator and UnaryOperator.
	/// </summary>
	public static readonly string[] OperatorNames = {
		null, null, null, null, null, "Or", "And", "Like", "Not", "Eq",
		"NEq", "LT", "LE", "GT", "GE", "Minus", "Plus", "Mul", "Div"
	};

	/// <summary>
	/// The value of a string literal: the text between the quotes, with each doubled quote
	/// made single.
	/// </summary>
	private string StringValue(bool closed)
	{
		string text = Text;
		return text.Substring(1, text.Length - (closed ? 2 : 1)).Replace("\"\"", "\"");
	}

	/// <summary>
	/// Tells the error listeners that a string literal runs to the end of the text unclosed.
	/// </summary>
	private void ReportUnterminatedString()
	{
		NotifyListeners(new UnterminatedStringError(this, (ICharStream)InputStream, _tokenStartCharIndex, null));
	}
}

start
	: exp EOF
	;

exp
	: LPAREN exp RPAREN                         # parensExp
	| NOT exp                                   # unaryNotExp
	| MINUS exp                                 # unaryMinusExp
	| left=exp op=(MUL | DIV) right=exp         # multExp
	| left=exp op=(PLUS | MINUS) right=exp      # addExp
	| left=exp op=(LT | LE | GE | GT) right=exp # relExp
	| left=exp op=(EQ | NEQ) right=exp          # eqExp
	| left=exp LIKE right=exp                   # likeExp
	| left=exp AND right=exp                    # andExp
	| left=exp OR right=exp                     # orExp
	| ID argList (rhs=funcRhs)?                 # callFuncExp
	| lhs                                       # lhsExp
	| scalar                                    # scalarExp
	;

funcRhs
	: DOT lhs           # funcLhs
	| indexer           # funcIndexer
	| indexer DOT lhs   # funcIndexerLhs
	;

lhs
	: ID                # simpleId
	| ID DOT lhs        # compoundId
	| ID indexer        # index
	| ID indexer DOT lhs # compoundIndex
	;

indexer
	: LSQRPAREN exp RSQRPAREN # indexerExp
	;

argList
	: LPAREN (args+=argExp (COMMA args+=argExp)*)? RPAREN
	;

argExp
	: exp                  # unnamedArg
	| ID COLON (namedExp=exp)? # namedArg
	;

scalar
	: STRING   # stringScalar
	| BOOLEAN  # boolScalar
	| DECIMAL  # decimalScalar
	| INT      # intScalar
	| DATE     # dateScalar
	| TIME     # timeScalar
	| DATETIME # datetimeScalar
	;

recordLiteral
	: LBRACE (fields+=recordLiteralField (COMMA fields+=recordLiteralField)*)? RBRACE
	;

recordLiteralField
	: ID COLON exp
	;

listLiteral
	: LSQRPAREN (items+=exp (COMMA items+=exp)*)? RSQRPAREN
	;

// Literals keep their text as written (#2024-3-5#, 12.5), except strings (see STRING).
DATE : DATEPART '#' ;
TIME : TIMEPART '#' ;
DATETIME : DATEPART SPACE+ TIME_BODY '#' ;

// A string is written between double quotes, a quote inside it doubled. Its token text is the
// value. One left open runs to the end of the text.
STRING
	: '"' ( '""' | ~'"' )* '"' { Text = StringValue(true); }
	| '"' ( '""' | ~'"' )*     { ReportUnterminatedString(); Text = StringValue(false); }
	;

OR : O R ;
AND : A N D ;
LIKE : L I K E ;
NOT : N O T ;
EQ : '=' ;
NEQ : '<>' ;
LT : '<' ;
LE : '<=' ;
GT : '>' ;
GE : '>=' ;
MINUS : '-' ;
PLUS : '+' ;
MUL : '*' ;
DIV : '/' ;
LSQRPAREN : '[' ;
RSQRPAREN : ']' ;
LPAREN : '(' ;
RPAREN : ')' ;
LBRACE : '{' ;
RBRACE : '}' ;
DOT : '.' ;
COMMA : ',' ;
COLON : ':' ;

BOOLEAN : T R U E | F A L S E ;
INT : DIGIT+ ;
DECIMAL : DIGIT+ '.' DIGIT+ ;

// A date or time whose closing '#' is missing: one token that the parser reports as
// unexpected.
DATEPART : '#' DIGIT+ '-' DIGIT+ '-' DIGIT+ ;
TIMEPART : '#' TIME_BODY ;

WS : SPACE+ -> channel(HIDDEN) ;
ID : ( LETTER | '_' ) ( LETTER | DIGIT | '_' )* ;
CATCHALL : . ;
MULTILINE_COMMENT : '/*' .*? '*/' -> channel(HIDDEN) ;
LINE_COMMENT : '//' ~[\r\n]* -> channel(HIDDEN) ;

fragment TIME_BODY : DIGIT+ ':' DIGIT+ ( ':' DIGIT+ )? ;
fragment SPACE : [ \t\r\n] ;
fragment DIGIT : [0-9] ;
fragment LETTER : [a-zA-Z\u00C0-\uFFFE] ;
fragment A : [aA] ; fragment D : [dD] ; fragment E : [eE] ; fragment F : [fF] ;
fragment I : [iI] ; fragment K : [kK] ; fragment L : [lL] ; fragment N : [nN] ;
fragment O : [oO] ; fragment R : [rR] ; fragment S : [sS] ; fragment T : [tT] ;
fragment U : [uU] ;

// java -jar antlr4-csharp-4.6.6-complete.jar -Dlanguage=CSharp_v4_5 -package ServiceStudio.ExpressionParser
//     -visitor -listener SSExpressions.g4
// (the jar ships in the Antlr4.CodeGenerator 4.6.6 package, tools/). Of the output, the lexer is
// SSExpressionsLexer.cs and the parser's _serializedATN is copied into SSExpressionsParser.cs.
