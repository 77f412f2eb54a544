/*
 * Array node: InnerToken holds the one type merged from all elements, or null when the array is
 * empty.
 */
namespace ServiceStudio.Presenter.JSONStructures.Parser
{
    public class ParserArray : ParserToken
    {
        private ParserToken _innerToken;
        public ParserToken InnerToken { get { return this._innerToken; } set { this._innerToken = value; } }

        public ParserArray() : base(ParserType.Array) { }
    }
}
