/*
 * Parses advanced SQL query text with a grammar from the GoldParser library, read from an embedded
 * resource. It turns the text into expression elements bound to the query's entities, attributes
 * and parameters. ParseSQL walks the token stream and files object-like tokens by position, as
 * either inside the outermost SELECT list or elsewhere; it also notes comments and literals. The
 * ParseResult it returns has already resolved those tokens to model objects in CreateMappings,
 * together with '@name' parameters found by regex. CreateParsedSQLList then rebuilds the text as
 * an ordered list of text and reference elements.
 */
namespace ServiceStudio.SQLExpressions
{
    using GoldParser;
    using BridaNia.RuntimeCommon;
    using ServiceStudio;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Nodes;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.SQLExpressions.SQLElements;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;

    public class SQLParser
    {
        /// <summary>
        /// Single shared parser: the grammar is loaded once when the type initializes, and each
        /// call builds its own Parser over it.
        /// </summary>
        private static readonly SQLParser Instance = new SQLParser();
        /// <summary>
        /// Grammar symbol names that are recorded together with their position; Index maps each one
        /// to a PossibleSymbols value.
        /// </summary>
        private static string[] possibleObjectSymbols = { "ComposedId", "SimpleId", "SimpleIdDotStar", "VirtualTableDotStar", "Parameter", "VirtualTable", "NULL", "StringLiteral", "IntegerLiteral" };

        private readonly Grammar grammar;

        public class ParseResult
        {
            /// <summary>
            /// Character position of the token where parsing failed; it is 0 when parsing stopped
            /// without a lexical or syntax error.
            /// </summary>
            private readonly int startElementIndex;
            private readonly bool parseSuccessful;
            /// <summary>
            /// The failing token's text in quotes, or empty when no lexical or syntax error was
            /// reported.
            /// </summary>
            private readonly string element;
            /// <summary>
            /// Position of the FROM that closes the outermost SELECT list; it is 0 when no such
            /// FROM was seen.
            /// </summary>
            private readonly int fromPosition;
            /// <summary>
            /// Starts as the parser's raw '*' flag and is narrowed by CreateParsedSQLList.
            /// parsedStar keeps the raw value, so 'SELECT COUNT(*) FROM {A}' is still a select
            /// after the narrowed flag is cleared.
            /// </summary>
            private bool containsStar;
            private readonly bool parsedStar;

            /// <summary>
            /// Tokens seen while the nesting level is above zero (inside a SELECT list), grouped by
            /// symbol as (position, text) pairs.
            /// </summary>
            private IDictionary<PossibleSymbols, IList<Pair<int, string>>> outputStructures;
            /// <summary>
            /// All other recorded tokens, grouped the same way; AddParameters appends regex-found
            /// parameters here.
            /// </summary>
            private IDictionary<PossibleSymbols, IList<Pair<int, string>>> tokens;
            // key: position within the text; value: object that was resolved by the parser
            private IDictionary<int, Triplet<AbstractObject, PossibleSymbols, string>> outputStructureMappings;
            // key: position within the text; value: object that was resolved by the parser
            private IDictionary<int, Triplet<AbstractObject, PossibleSymbols, string>> tokenMappings;
            // key: position within the text; value: unknown attribute entity
            private IDictionary<int, string> unknownAttributeEntity;

            /// <summary>
            /// Created lazily and shared by all results.
            /// </summary>
            private static Regex parameterRegex;

            //Element caches, needed for performance
            private IDictionary<string, Model.Variables.AdvancedQueryParameter> parametersCache = null;
            private IDictionary<string, AbstractEntity> entitiesCache = null;
            private IDictionary<string, AbstractEntityAttribute> attributesCache = null;

            /// <summary>
            /// Index in the element list where the FROM clause starts; only CreateParsedSQLList
            /// sets it.
            /// </summary>
            private int fromElementIndex;

            internal ParseResult(string element, int startElementIndex, int fromPosition, bool parseSuccessful, IDictionary<PossibleSymbols, IList<Pair<int, string>>> tokens, IDictionary<PossibleSymbols, IList<Pair<int, string>>> outputStructure, bool containsStar)
            {
                this.startElementIndex = startElementIndex;
                this.fromPosition = fromPosition;
                this.parseSuccessful = parseSuccessful;
                this.element = element;
                this.tokens = tokens;
                this.outputStructures = outputStructure;
                this.containsStar = containsStar;
                this.parsedStar = containsStar;

                this.unknownAttributeEntity = new Dictionary<int, string>();
            }

            internal void CreateMappings(AdvancedQuery query, string text, IList<Pair<int, string>> commentsAndLiterals)
            {
                // Each token occupies a distinct position, so these position-keyed maps get one
                // entry per token.
                this.outputStructureMappings = new Dictionary<int, Triplet<AbstractObject, PossibleSymbols, string>>();
                this.tokenMappings = new Dictionary<int, Triplet<AbstractObject, PossibleSymbols, string>>();

                // GetObject and AddParameters read the caches, so the caches must exist before the
                // loops run. They are dropped at the end so lookups are not kept past this call.
                CreateCaches();

                foreach (KeyValuePair<PossibleSymbols, IList<Pair<int, string>>> pair in outputStructures)
                {
                    var key = pair.Key;
                    foreach (Pair<int, string> position in pair.Value)
                    {
                        outputStructureMappings.Add(position.First, Triplet.Create<AbstractObject, PossibleSymbols, string>(GetObject(key, position, query), key, position.Second));
                    }
                }

                foreach (KeyValuePair<PossibleSymbols, IList<Pair<int, string>>> pair in tokens)
                {
                    var key = pair.Key;
                    foreach (Pair<int, string> position in pair.Value)
                    {
                        tokenMappings.Add(position.First, Triplet.Create<AbstractObject, PossibleSymbols, string>(GetObject(key, position, query), key, position.Second));
                    }
                }

                // Runs after the token loops so that parameters the grammar already reported are
                // not added twice.
                AddParameters(text, commentsAndLiterals, query);
                DeleteCaches();
            }

            private void CreateCaches()
            {
                parametersCache = new Dictionary<string, Model.Variables.AdvancedQueryParameter>();
                entitiesCache = new Dictionary<string, AbstractEntity>();
                attributesCache = new Dictionary<string, AbstractEntityAttribute>();
            }

            private void DeleteCaches()
            {
                parametersCache = null;
                entitiesCache = null;
                attributesCache = null;
            }

            /// <summary>
            /// Resolves one token to a model object, or to null. Only parameters, composed ids and
            /// virtual tables are looked up, all through the caches. The caches also keep null
            /// results, so a missing name is queried only once.
            /// </summary>
            private AbstractObject GetObject(PossibleSymbols symbol, Pair<int, string> pair, AdvancedQuery query)
            {
                string match = pair.Second;
                switch (symbol)
                {
                    case PossibleSymbols.Parameter:
                        string parameter = Parameter(match);

                        Model.Variables.AdvancedQueryParameter parameterInstance;
                        //Cache
                        if (!parametersCache.TryGetValue(parameter, out parameterInstance))
                        {
                            parameterInstance = query.GetParameter(parameter);
                            parametersCache.Add(parameter, parameterInstance);
                        }

                        return parameterInstance;
                    case PossibleSymbols.ComposedId:
                        // For '{Customer}.[Name]' the entity is 'Customer' and the attribute is
                        // 'Name', so the attribute cache key is 'Customer.Name'.
                        string entity = Entity(match);
                        string attribute = Attribute(match);

                        AbstractEntity entityInstance;
                        //Cache
                        if (!entitiesCache.TryGetValue(entity, out entityInstance))
                        {
                            entityInstance = query.GetEntity(entity, true);
                            entitiesCache.Add(entity, entityInstance);
                        }

                        if (entityInstance != null)
                        {
                            string fullAttributeName = entity + "." + attribute;

                            AbstractEntityAttribute entityAttributeInstance;
                            //Cache
                            if (!attributesCache.TryGetValue(fullAttributeName, out entityAttributeInstance))
                            {
                                entityAttributeInstance = query.GetEntityAttribute(entityInstance, attribute);
                                attributesCache.Add(fullAttributeName, entityAttributeInstance);
                            }

                            if (entityAttributeInstance != null)
                            {
                                return entityAttributeInstance;
                            }
                        }
                        else
                        {
                            unknownAttributeEntity.Add(pair.First, entity);
                        }
                        // Reached when the attribute was not found, which returns the entity, or
                        // when the entity was not found, which returns null.
                        return entityInstance;
                    case PossibleSymbols.VirtualTableDotStar:
                    case PossibleSymbols.VirtualTable:
                        // '{A}' and '{A}.*' both resolve through the entity name 'A'.
                        string ent = Entity(match);

                        AbstractEntity e;
                        //Cache
                        if (!entitiesCache.TryGetValue(ent, out e))
                        {
                            e = query.GetEntity(ent, true);
                            entitiesCache.Add(ent, e);
                        }

                        return e;
                    default:
                        return null;
                }
            }

            public bool HasExpandInline(AdvancedQuery query)
            {
                // Only parameters inside the SELECT list are checked; the mappings from
                // CreateMappings must already exist.
                IList<Pair<int, string>> pairs = outputStructures.GetValueOrDefault(PossibleSymbols.Parameter);
                if (pairs != null)
                {
                    foreach (Pair<int, string> position in pairs)
                    {
                        // The mapped object is null when the query has no parameter of that name.
                        var parameter = (Model.Variables.AdvancedQueryParameter)outputStructureMappings[position.First].First;
                        if (parameter != null && parameter.ExpandInline)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            internal void AddParameters(string text, IList<Pair<int, string>> commentsAndLiterals, AdvancedQuery query)
            {
                if (parameterRegex == null)
                {
                    // Matches '@' followed by word characters, for example '@Id' in 'WHERE x =
                    // @Id'.
                    parameterRegex = new Regex(@"@\w+", RegexOptions.Compiled);
                }

                var matches = parameterRegex.Matches(text);
                foreach (Match match in matches)
                {
                    // Skips matches that lie inside a string literal or comment recorded by the
                    // parser.
                    if (!IsInsideCommentOrLiteral(match.Index, commentsAndLiterals))
                    {
                        string s = Parameter(match.Value);

                        Model.Variables.AdvancedQueryParameter parameterInstance;
                        //Cache
                        if (!parametersCache.TryGetValue(s, out parameterInstance))
                        {
                            parameterInstance = query.GetParameter(s);
                            parametersCache.Add(s, parameterInstance);
                        }

                        // Adds only parameters the grammar did not already report, for example
                        // those after the point where a failed parse stopped. They join tokens and
                        // tokenMappings, so CreateParsedSQLList emits them as ParameterElements.
                        if (!tokenMappings.ContainsKey(match.Index) && !outputStructureMappings.ContainsKey(match.Index))
                        {
                            IList<Pair<int, string>> arrayList = null;
                            if (!tokens.TryGetValue(PossibleSymbols.Parameter, out arrayList))
                            {
                                arrayList = new List<Pair<int, string>>();
                                tokens.Add(PossibleSymbols.Parameter, arrayList);
                            }
                            arrayList.Add(Pair.Create(match.Index, match.Value));
                            tokenMappings.Add(match.Index, Triplet.Create<AbstractObject, PossibleSymbols, string>(parameterInstance, PossibleSymbols.Parameter, match.Value));
                        }
                    }
                }
            }

            private bool IsInsideCommentOrLiteral(int index, IList<Pair<int, string>> commentsAndLiterals)
            {
                foreach (Pair<int, string> commentsAndLiteral in commentsAndLiterals)
                {
                    int startPosition = commentsAndLiteral.First;
                    int endPosition = commentsAndLiteral.First + commentsAndLiteral.Second.Length;

                    if (index < startPosition)
                        return false;
                    else if (index >= startPosition && index < endPosition)
                        return true;
                }

                return false;
            }

            /// <summary>
            /// This is where the parser failed.
            /// </summary>
            public int StartElementIndex
            {
                get
                {
                    DebugExtensions.MustBeFalse(parseSuccessful);
                    return startElementIndex;
                }
            }

            /// <summary>
            /// And this is the actual text that the parser left unparsed when it failed.
            /// </summary>
            public string Element
            {
                get
                {
                    DebugExtensions.MustBeFalse(parseSuccessful);
                    return element;
                }
            }

            /// <summary>
            /// Shows whether the query contains the '*' symbol or not.
            /// </summary>
            public bool ContainsStar
            {
                get
                {
                    DebugExtensions.MustBeTrue(parseSuccessful);
                    return containsStar;
                }
            }

            /// <summary>
            /// Shows whether the query was parsed successfully or not.
            /// </summary>
            public bool ParseSuccessful
            {
                get
                {
                    return parseSuccessful;
                }
            }

            /// <summary>
            /// If the SQL that we're parsing was a select query, it's IsSelect returns true.
            /// </summary>
            public bool IsSelect
            {
                get
                {
                    return !outputStructures.IsEmpty() || ContainsStar || parsedStar;
                }
            }

            /// <summary>
            /// If the SQL that we're parsing was a select query, FromElementIndex returns the index
            /// of the parsed element where the 'FROM' clause starts. If the SQL was not a Select query,
            /// then FromElementIndex returns -1.
            /// </summary>
            public int FromElementIndex
            {
                get
                {
                    return IsSelect ? fromElementIndex : -1;
                }
            }

            /// <summary>
            /// Splits text into elements in three passes: the SELECT-list tokens with the text
            /// between them, then the text up to the outer FROM, then the remaining tokens and
            /// trailing text. startIndex marks where the previous element ended. For 'SELECT
            /// {A}.[x] FROM {A}' the list is 'SELECT ', the attribute at 7 to 13, ' '
            /// (fromElementIndex becomes 3), 'FROM ' and the entity at 20. The pass also decides
            /// whether '*' means select-all and stores that in containsStar.
            /// </summary>
            internal IList<SQLExpressionElement> CreateParsedSQLList(string text, AdvancedQuery query)
            {
                IList<SQLExpressionElement> list = new List<SQLExpressionElement>();
                int startIndex = 0;

                var star = false;
                // OrderBy is needed because dictionary enumeration does not follow text order.
                foreach (int position in outputStructureMappings.Keys.OrderBy(val => val))
                {
                    //Preceded plain text
                    if (startIndex < position)
                    {
                        var textElement = new TextElement(text.Substring((int)startIndex, (int)(position - startIndex)));
                        list.Add(textElement);

                        // Check if the plain text in the query has a '*'
                        // If it has a '*' and it's the first one (not within a Count(*) clause)
                        // then we set the '*' flag to true
                        if (containsStar && !star)
                        {
                            var count = textElement.Text.CountOccurrences("*");
                            // 'COUNT(*), ' has one '*' inside '(*)', so star stays false; 'SELECT
                            // * ' has one '*' outside it, so star becomes true; two or more always
                            // count.
                            if (count > 0)
                                star = count > 1 || !textElement.Text.Replace(" ", "").Contains("(*)");
                        }
                    }
                    //Token
                    list.Add(CreateElement(position, outputStructureMappings));
                    // Moves past the token by its text length, for example 7 + 7 = 14 after
                    // '{A}.[x]' at position 7.
                    startIndex = outputStructureMappings[position].Third.Length + position;
                }

                if (IsSelect)
                {
                    // When the last SELECT-list token ends right at FROM, nothing is added and
                    // fromElementIndex is not set.
                    if (fromPosition > startIndex)
                    {
                        var textElement = new TextElement(text.Substring((int)startIndex, (int)(fromPosition - startIndex)));
                        list.Add(textElement);
                        startIndex += textElement.Text.Length;

                        // Check if the plain text in the query has a '*'
                        // If it has a '*' and it's the first one (not within a Count(*) clause)
                        // then we set the '*' flag to true
                        if (containsStar && !star)
                        {
                            var count = textElement.Text.CountOccurrences("*");
                            if (count > 0)
                                star = count > 1 || !textElement.Text.Replace(" ", "").Contains("(*)");
                        }

                        // The next element added starts at FROM, so its index equals the current
                        // count.
                        fromElementIndex = list.Count;
                    }

                    // A '*' between two bound elements is a multiplication, not a select-all
                    if (star)
                    {
                        var elements = list.ToArray();
                        for (int i = 1; i < elements.Length; ++i)
                        {
                            // Looks for an element that is just '*' once parentheses are ignored
                            // and that has something after it. The last such element decides the
                            // flag, which stays true only if a neighbour is plain text. In
                            // '{A}.[x] * {A}.[y]' the ' * ' between two attributes sets it to
                            // false.
                            if (RemoveParenthesis(elements[i].Text).Trim() == "*" && elements.Length > i + 1)
                            {
                                star = (elements[i - 1] is TextElement || elements[i + 1] is TextElement);
                            }
                        }
                    }
                }

                // Tokens outside the SELECT list, including regex-found parameters, follow with
                // the text between them.
                foreach (int position in tokenMappings.Keys.OrderBy(val => val))
                {
                    //Preceded plain text
                    if (startIndex < position)
                    {
                        list.Add(new TextElement(text.Substring((int)startIndex, (int)(position - startIndex))));
                    }

                    //Token
                    list.Add(CreateElement(position, tokenMappings));
                    startIndex = tokenMappings[position].Third.Length + position;
                }

                // From here on, ContainsStar reports the narrowed flag rather than the parser's
                // raw one.
                containsStar = star;

                // Keeps any text after the last element, such as a trailing clause with no tokens.
                if (startIndex < text.Length)
                {
                    list.Add(new TextElement(text.Substring((int)startIndex, (int)(text.Length - startIndex))));
                }

                return list;
            }

            /// <summary>
            /// Builds the element for one mapped token. The raw match text supplies the names, and
            /// the mapped object, which may be null, supplies the binding.
            /// </summary>
            private SQLExpressionElement CreateElement(int position, IDictionary<int, Triplet<AbstractObject, PossibleSymbols, string>> mappings)
            {
                string match = mappings[position].Third;
                switch (mappings[position].Second)
                {
                    case PossibleSymbols.Parameter:
                        return new ParameterElement(Parameter(match), mappings[position].First);
                    case PossibleSymbols.VirtualTable:
                        return new EntityElement(Entity(match), (AbstractEntity)mappings[position].First, false);
                    case PossibleSymbols.VirtualTableDotStar:
                        return new EntityElement(Entity(match), (AbstractEntity)mappings[position].First, true);
                    case PossibleSymbols.SimpleId:
                    case PossibleSymbols.SimpleIdDotStar:
                    case PossibleSymbols.Literal:
                        return new UnboundElement(match);
                    case PossibleSymbols.ComposedId:
                        AbstractObject value = mappings[position].First;
                        // Only the '{Entity}.attribute' form becomes an AttributeElement; other
                        // composed ids stay unbound.
                        if (ContainsParsableEntity(match))
                        {
                            string entity = Entity(match);
                            string attribute = Attribute(match);
                            // Each 'as' cast yields null unless the mapped object is of that type.
                            // The last argument is true when the attribute was written in
                            // brackets.
                            return new AttributeElement(entity, value as AbstractEntity, attribute, value as AbstractEntityAttribute, match.Contains(']'));
                        }
                        else
                        {
                            return new UnboundElement(match);
                        }                    
                    default:
                        throw new InvalidOperationException(match + " had some problem!!");
                }
            }

            private static string Parameter(string match)
            {
                return match.TrimStart('@');
            }

            private static string Entity(string match)
            {
                // '{A}.[x]' gives 'A'; text without braces is returned whole, up to any '}'.
                return match.TrimStart('{').Split('}')[0];
            }

            private static bool ContainsParsableEntity(string match)
            {
                return match.StartsWith("{") && match.Contains("}");
            }

            private static string Attribute(string match)
            {
                // Takes the part after the first '.', for example '[x]' from '{A}.[x]', and strips
                // the brackets to give 'x'.
                return match.Split('.')[1].TrimStart('[').TrimEnd(']');
            }

            private static string RemoveParenthesis(string match)
            {
                return match.Replace("(", "").Replace(")", "");
            }
        }

        public enum PossibleSymbols
        {
            ComposedId,        // {A}.[x]
            SimpleId,          // [SomeVariable]
            SimpleIdDotStar,   // SimpleId.*
            VirtualTableDotStar, // {A}.*
            Parameter,         // @X
            VirtualTable,       // {A}
            Literal            // 'StringLiteral'
        }

        /// <summary>
        /// Loads the compiled grammar table from the one embedded resource whose name ends with the
        /// given suffix; SingleOrDefault throws if several resources match.
        /// </summary>
        private SQLParser()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resource = assembly.GetManifestResourceNames().SingleOrDefault(r => r.EndsWith(".Model.Grammars.SQLTokens.cgt"));
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                if (stream == null)
                    // I'd rather fail 
                    throw new InvalidOperationException($"Cannot read internal resource '{resource}'.");
                var reader = new BinaryReader(stream);
                this.grammar = new Grammar(reader);
            }
        }

        /// <summary>
        /// Maps a recorded grammar symbol name to PossibleSymbols; NULL, string literals and
        /// integer literals all become Literal.
        /// </summary>
        private SQLParser.PossibleSymbols Index(string name)
        {
            switch (name)
            {
                case "ComposedId":
                    return SQLParser.PossibleSymbols.ComposedId;
                case "SimpleId":
                    return SQLParser.PossibleSymbols.SimpleId;
                case "SimpleIdDotStar":
                    return SQLParser.PossibleSymbols.SimpleIdDotStar;
                case "VirtualTableDotStar":
                    return SQLParser.PossibleSymbols.VirtualTableDotStar;
                case "Parameter":
                    return SQLParser.PossibleSymbols.Parameter;
                case "VirtualTable":
                    return SQLParser.PossibleSymbols.VirtualTable;
                case "NULL":
                case "StringLiteral":
                case "IntegerLiteral":
                    return SQLParser.PossibleSymbols.Literal;
                default:
                    return SQLParser.PossibleSymbols.Literal;
            }
        }

        /// <summary>
        /// Drives the parser token by token until it accepts, reports an error or throws. A SELECT
        /// as the first token opens nesting level 1; while the level is above zero, each further
        /// SELECT raises it and each FROM lowers it. In 'SELECT {A}.[x], (SELECT COUNT(*) FROM {B})
        /// FROM {A}' only the second FROM brings the level back to 0 and sets fromPosition.
        /// Object-like tokens go to outputStructures while the level is above zero, and to tokens
        /// otherwise.
        /// </summary>
        private ParseResult ParseSQL(string textToParse, AdvancedQuery query)
        {
            bool parseSuccessful = false;
            int startElementIndex = 0;
            int fromPosition = 0;
            string elementThatFailedToParse = string.Empty;
            IDictionary<PossibleSymbols, IList<Pair<int, string>>> tokens = new Dictionary<PossibleSymbols, IList<Pair<int, string>>>();
            IDictionary<PossibleSymbols, IList<Pair<int, string>>> outputStructures = new Dictionary<PossibleSymbols, IList<Pair<int, string>>>();
            IList<Pair<int, string>> commentsAndLiterals = new List<Pair<int, string>>();
            bool possibleObject = true;
            int nestingLevel = 0;
            var startOfSelect = true;
            var star = false;

            Parser parser = new Parser(new StringReader(textToParse), grammar);
            parser.TrimReductions = true;

            ParseMessage message = ParseMessage.InternalError;
            bool parse = true;
            while (parse)
            {
                // An exception from the parser ends the loop as a failure, with no error position
                // recorded.
                var result = InnerParse(parser);
                if (result == null)
                {
                    parse = false;
                    parseSuccessful = false;
                    break;
                }
                message = result.Value;
                switch (message)
                {
                    case ParseMessage.LexicalError:
                    case ParseMessage.SyntaxError:
                        parse = false;
                        parseSuccessful = false;
                        // Records where the failing token starts and its quoted text, for
                        // ParseResult.StartElementIndex and Element.
                        startElementIndex = parser.TokenCharPosition;
                        elementThatFailedToParse = "'" + parser.TokenText + "'";
                        break;
                    case ParseMessage.Accept:
                        parse = false;
                        parseSuccessful = true;
                        break;
                    case ParseMessage.TokenRead:
                        if (possibleObject)
                        {
                            // We get the token type
                            string symbol = parser.TokenSymbol.ToString();
                            if (startOfSelect || nestingLevel > 0)
                            {
                                startOfSelect = false;
                                if (symbol == "SELECT")
                                    ++nestingLevel;
                            }
                            if (possibleObjectSymbols.Contains(symbol))
                            {
                                PossibleSymbols possibleObj = Index(symbol);
                                Pair<int, string> tokenAndPosition = Pair.Create(parser.TokenCharPosition, parser.TokenText);
                                // We check whether the token is in a select's output or elsewhere in the query.
                                AddToDictionary(nestingLevel > 0 ? outputStructures : tokens, possibleObj, tokenAndPosition);
                                // Literals are also kept alongside comments, so that AddParameters
                                // ignores any '@' inside them.
                                if (possibleObj == PossibleSymbols.Literal)
                                    commentsAndLiterals.Add(tokenAndPosition);
                            }
                            // If it's not a token, we check whether it ends a SELECT..FROM which might be nested or not
                            else if (symbol == "FROM")
                            {
                                --nestingLevel;
                                if (nestingLevel == 0)
                                    fromPosition = parser.TokenCharPosition;
                            }
                            // Last, we check if the '*' select is before the 'FROM'
                            else
                            {
                                // Only a '*' directly in the outermost SELECT list counts; one
                                // inside a nested SELECT, at level 2, does not.
                                if (nestingLevel == 1 && symbol == "'*'")
                                    star = true;
                            }
                        }
                        break;
                    case ParseMessage.InternalError:
                    case ParseMessage.NotLoadedError:
                    case ParseMessage.CommentError:
                        // parseSuccessful is still false here, because only Accept sets it.
                        parse = false;
                        break;
                    case ParseMessage.CommentBlockRead:
                    case ParseMessage.CommentLineRead:
                        // Records the comment's text and position; failing to read them ends the
                        // parse as unsuccessful.
                        if (!InnerParseSQLComments(parser, commentsAndLiterals))
                        {
                            parse = false;
                            parseSuccessful = false;
                        }
                        break;
                }
            }

            // Mappings are built even after a failed parse, so the tokens read before the failure
            // and any '@name' parameters are still resolved.
            ParseResult result2 = new ParseResult(elementThatFailedToParse, startElementIndex, fromPosition, parseSuccessful, tokens, outputStructures, star);
            result2.CreateMappings(query, textToParse, commentsAndLiterals);
            return result2;
        }

        /// <summary>
        /// Any exception from Parse becomes null; DebuggerNonUserCode stops the debugger from
        /// treating this wrapper as user code.
        /// </summary>
        [DebuggerNonUserCode]
        private static ParseMessage? InnerParse(Parser parser)
        {
            try
            {
                return parser.Parse();
            }
            catch
            {
                return null;
            }
        }

        [DebuggerNonUserCode]
        private static bool InnerParseSQLComments(Parser parser, IList<Pair<int, string>> commentsAndLiterals)
        {
            try
            {
                Pair<int, string> tokenAndPosition = Pair.Create(parser.TokenCharPosition, parser.CommentText);
                commentsAndLiterals.Add(tokenAndPosition);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the symbol's list on first use and then appends, so pairs stay in reading order.
        /// </summary>
        private void AddToDictionary(IDictionary<PossibleSymbols, IList<Pair<int, string>>> dict, PossibleSymbols key, Pair<int, string> value)
        {
            IList<Pair<int, string>> arrayList = null;
            if (!dict.TryGetValue(key, out arrayList))
            {
                arrayList = new List<Pair<int, string>>();
                dict.Add(key, arrayList);
            }
            arrayList.Add(value);
        }

        public static ParseResult SQLParse(AdvancedQuery query, string text)
        {
            // Null text is parsed as an empty string.
            return Instance.ParseSQL(text ?? string.Empty, query);
        }
    }
}
