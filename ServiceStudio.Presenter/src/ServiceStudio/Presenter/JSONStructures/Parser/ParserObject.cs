/*
 * Object node: Fields maps each non-empty property name to its inferred token, and Merge adds to
 * it in place.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.JSONStructures.Parser
{
    public class ParserObject : ParserToken
    {
        public Dictionary<String, ParserToken> Fields { get { return this.fields; } }

        private readonly Dictionary<String, ParserToken> fields = new Dictionary<String, ParserToken>();

        public ParserObject() : base(ParserType.Object) { }
    }
}
