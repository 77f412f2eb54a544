/*
 * Base node of the inferred type tree. Type holds the ParserType and StrValue holds the scalar's
 * JSON text, which stays null for object and array nodes built with the one-argument constructor;
 * ToString gives only the type name.
 */
namespace ServiceStudio.Presenter.JSONStructures.Parser
{
    public class ParserToken
    {
        private ParserType _knownStructureType;
        private string _strValue;

        public ParserType Type { get { return this._knownStructureType; } set { this._knownStructureType = value; } }

        public string StrValue { get { return this._strValue; } set { this._strValue = value; } }

        public ParserToken(ParserType type)
        {
            this.Type = type;
        }

        public ParserToken(ParserType type, string value)
        {
            this.Type = type;
            this.StrValue = value;
        }

        public override string ToString()
        {
            return Type.ToString();
        }
    }
}
