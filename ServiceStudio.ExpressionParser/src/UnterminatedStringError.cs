/*
 * Adds no members to LexerNoViableAltException and forwards every constructor argument, so it
 * differs only by type.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;

namespace ServiceStudio.ExpressionParser
{
    class UnterminatedStringError : LexerNoViableAltException
    {
        public UnterminatedStringError(Lexer lexer,
                    ICharStream input,
                    int startIndex,
                    ATNConfigSet deadEndConfigs)
            : base(lexer, input, startIndex, deadEndConfigs)
        {
        }
    }

}
