using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.JSONStructures.Parser
{
    /// <summary>
    /// Reader that records read errors instead of throwing, so a malformed document still yields a
    /// token stream.
    /// </summary>
    public class ParserJsonTextReader : JsonTextReader
    {
        public List<string> ParsingExceptions;
        private int _lastErrorLine = -1;
        private int _lastErrorPosition = -1;
        public ParserJsonTextReader(TextReader reader) : base(reader)
        {
            // Keeps date-like strings as plain strings so date detection stays with the parser
            // rather than the reader.
            base.DateParseHandling = DateParseHandling.None;
            ParsingExceptions = new List<string>();
        }

        public override bool Read()
        {
            try
            {
                // On a read failure the message is kept, the current token becomes an empty
                // string and reading continues unless the reader is stuck at the same position as
                // the previous failure; returning true means the caller keeps reading and
                // must check ParsingExceptions to see that input was bad.
                return base.Read();
            }
            catch (System.Exception ex)
            {
                if (LineNumber == _lastErrorLine && LinePosition == _lastErrorPosition)
                {
                    return false;
                }
                _lastErrorLine = LineNumber;
                _lastErrorPosition = LinePosition;
                ParsingExceptions.Add(ex.Message);
                base.SetToken(JsonToken.String, "");
                return true;
            }
        }
    }
}
