/*
 * Records an error element in Error only when a lexer error carries an unterminated-string
 * exception; other syntax errors are ignored.
 */
using System.Xml.Linq;
using Antlr4.Runtime.Tree;
using static ServiceStudio.ExpressionParser.SSExpressionsVisitor;
using Antlr4.Runtime;
namespace ServiceStudio.ExpressionParser
{
    internal class SSUnterminatedStringLiteralListener : IAntlrErrorListener<int>
    {

        public XElement Error {
            get;   set; }

        public void SyntaxError(IRecognizer recognizer,
                                int offendingSymbol,
                                int line, int charPositionInLine,
                                string msg, RecognitionException e)
        {
            // ANTLR columns are zero-based, so a quote at column 0 is reported as position 1; a
            // later error overwrites Error.
            if (e is UnterminatedStringError)
                Error = CreateError("ParserUnterminatedStringLiteral", charPositionInLine+1, "");
        }

    }

}
