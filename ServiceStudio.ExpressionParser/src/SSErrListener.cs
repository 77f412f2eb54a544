using System.Xml.Linq;
using Antlr4.Runtime;
using static ServiceStudio.ExpressionParser.SSExpressionsVisitor;

namespace ServiceStudio.ExpressionParser
{
    /// <summary>
    /// Keeps the parser's first syntax error as an error element, in the forms the visitor uses
    /// for a rule that failed: the offending token's text, or "end of line" when the text ran out.
    /// </summary>
    internal class SSErrListener : IAntlrErrorListener<IToken>
    {
        public XElement Error { get; set; }

        public void SyntaxError(IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine,
                                string msg, RecognitionException e)
        {
            if (Error != null)
                return;
            Error = offendingSymbol.Type == TokenConstants.Eof
                ? CreateError(ParserUnexpectedElementError, offendingSymbol.SSStartIndex(), ParserExpectedElementEndOfLine)
                : CreateErrorWithoutEndOfLine(ParserUnexpectedElementError, offendingSymbol.SSStartIndex(), offendingSymbol.Text);
        }
    }
}
