// Stand-in for the GOLD parsing engine: what one step of Parser.Parse() reports.
namespace GoldParser
{
    public enum ParseMessage
    {
        Empty,
        /// <summary>A token was read; TokenSymbol, TokenText and TokenCharPosition describe it.</summary>
        TokenRead,
        /// <summary>A rule was reduced.</summary>
        Reduction,
        /// <summary>The whole input was accepted.</summary>
        Accept,
        /// <summary>The grammar holds no tables.</summary>
        NotLoadedError,
        /// <summary>The input holds text that no terminal matches; the current token is that text.</summary>
        LexicalError,
        /// <summary>The current token is not expected here.</summary>
        SyntaxError,
        /// <summary>The input ends inside a block comment.</summary>
        CommentError,
        /// <summary>The tables lead to a state they don't hold.</summary>
        InternalError,
        /// <summary>A block comment was read; CommentText holds it.</summary>
        CommentBlockRead,
        /// <summary>A line comment was read; CommentText holds it.</summary>
        CommentLineRead
    }
}
