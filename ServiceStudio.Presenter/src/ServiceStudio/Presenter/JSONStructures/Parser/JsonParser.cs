/*
 * Infers a tree of value types from JSON text. Parse(string) first rewrites text that starts with
 * one of two looked-up prefixes through ParserJsonTextReader, then deserializes it to a JToken
 * with date parsing off and walks that recursively. Objects become ParserObject with one field per
 * named property, arrays become ParserArray holding a single element type merged from all
 * elements, and scalars become ParserToken with a type and their text. Merge widens scalar types
 * and unions object fields, so mixed samples settle on one type, and TryParse wraps Parse and
 * reports failure as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiceStudio.Presenter.JSONStructures.Parser
{
    public static partial class JsonParser
    {
        public enum DateFormat
        {
            ISO,
            UNIX
        }

        /// <summary>
        /// Exact-match patterns tried in GetTextType with the invariant culture. The date form
        /// accepts one- or two-digit month and day, while the date-time form needs two-digit
        /// fields, a literal T, up to seven optional fraction digits and an optional zone.
        /// </summary>
        private const string PAT_ISO8601_DATE = "yyyy'-'M'-'d";
        private const string PAT_ISO8601_TIME = "h':'m':'s";
        private const string PAT_ISO8601_DATETIME = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFFFFFK";

        [System.Diagnostics.DebuggerNonUserCode()]
        public static Boolean TryParse(String json, HashSet<DateFormat> dateFormats, out ParserToken parsedToken)
        {
            parsedToken = null;
            if (string.IsNullOrEmpty(json) || string.IsNullOrEmpty(json.Trim()))
            {
                return false;
            }

            try
            {
                parsedToken = Parse(json, dateFormats);
                return true;
            }
            catch
            {
                return false;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public static ParserToken Parse(String json)
        {
            // An empty format set means no string is ever typed as a date or time.
            return Parse(json, new HashSet<DateFormat>());
        }

        public static ParserToken Parse(string json, HashSet<DateFormat> dateFormats)
        {
            // The trimmed copy is only used to test the prefix; the reader below is given the
            // untrimmed text.
            string trimmedJson = json.TrimStart();
            if (trimmedJson.StartsWith(StringResources.LookupString(258989)) || trimmedJson.StartsWith(StringResources.LookupString(258979)))
            {
                using (StringWriter stringWriter = new StringWriter())
                {
                    using (JsonTextWriter writer = new JsonTextWriter(stringWriter))
                    {
                        // This reader records read errors, puts an empty string in place of the
                        // bad token and continues, so damaged input can still be rewritten here
                        // into JSON that parses.
                        JsonTextReader reader = new ParserJsonTextReader(new StringReader(json));
                        writer.WriteToken(reader);
                    }

                    // Read after the JSON writer is disposed, so all written output is in the
                    // string.
                    json = stringWriter.ToString();
                }
            }

            // DateParseHandling.None keeps date-looking values as String tokens, so GetTextType
            // decides date types according to the requested formats.
            JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return Parse(JsonConvert.DeserializeObject<JToken>(json, settings), dateFormats);
        }

        /// <summary>
        /// Objects and arrays are parsed into their structures; a scalar gives its type: whole numbers are
        /// Integer, or LongInteger past the Integer range, other numbers Decimal, and a text in one of the ISO
        /// date formats (when ISO is among the formats) DateTime, Date or Time. Null gives Unknown, so merging
        /// with it keeps the other side.
        /// </summary>
        private static ParserToken Parse(JToken json, HashSet<DateFormat> dateFormats)
        {
            switch (json)
            {
                case JObject jObject:
                    return Parse(jObject, dateFormats);
                case JArray jArray:
                    return Parse(jArray, dateFormats);
            }

            string value = json?.ToString();
            switch (json?.Type)
            {
                case JTokenType.Integer:
                    // For example, 42 gives Integer, and 3000000000, which is above int.MaxValue,
                    // gives LongInteger.
                    return new ParserToken(long.TryParse(value, out long number) && (number < int.MinValue || number > int.MaxValue)
                        ? ParserType.LongInteger : ParserType.Integer, value);
                case JTokenType.Float:
                    return new ParserToken(ParserType.Decimal, value);
                case JTokenType.Boolean:
                    return new ParserToken(ParserType.Boolean, value);
                case JTokenType.Date:
                    return new ParserToken(ParserType.DateTime, value);
                case JTokenType.Bytes:
                    return new ParserToken(ParserType.BinaryData, value);
                case JTokenType.String:
                    return new ParserToken(GetTextType(value, dateFormats), value);
                // Both a null JToken, where value and type are null, and a JSON null land here as
                // Unknown.
                default:
                    return new ParserToken(ParserType.Unknown, value);
            }
        }

        private static ParserType GetTextType(string value, HashSet<DateFormat> dateFormats)
        {
            if (dateFormats != null && dateFormats.Contains(DateFormat.ISO))
            {
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                var styles = System.Globalization.DateTimeStyles.None;
                // The forms are checked from the longest down, so a full date-time string is never
                // reported as a date; anything matching no pattern is Text.
                if (DateTime.TryParseExact(value, PAT_ISO8601_DATETIME, culture, styles, out _))
                    return ParserType.DateTime;
                if (DateTime.TryParseExact(value, PAT_ISO8601_DATE, culture, styles, out _))
                    return ParserType.Date;
                if (DateTime.TryParseExact(value, PAT_ISO8601_TIME, culture, styles, out _))
                    return ParserType.Time;
            }

            return ParserType.Text;
        }

        /// <summary>
        /// Properties with a null or empty name are skipped; each other property becomes one field.
        /// </summary>
        private static ParserObject Parse(JObject json, HashSet<DateFormat> dateFormats)
        {
            ParserObject toRet = new ParserObject();
            var children = json.Children();
            foreach (JProperty child in children.OfType<JProperty>())
            {
                if (string.IsNullOrEmpty(child.Name))
                {
                    continue;
                }

                var parsedChild = Parse(child.Value, dateFormats);

                toRet.Fields.Add(child.Name, parsedChild);
            }

            return toRet;
        }

        private static bool TryGetNumericVal(object val)
        {
            try
            {
                System.Convert.ToInt32(val);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Element types fold left to right through Merge, starting from null. For [1, 2.5],
        /// Integer then Decimal gives Decimal, and an empty array leaves InnerToken null.
        /// </summary>
        private static ParserArray Parse(JArray json, HashSet<DateFormat> dateFormats)
        {
            var toRet = new ParserArray();

            ParserToken innerToken = null;

            foreach (JToken child in json.Children())
            {
                innerToken = Merge(innerToken, Parse(child, dateFormats));
            }

            toRet.InnerToken = innerToken;

            return toRet;
        }

        /// <summary>
        /// Unknown or null on either side yields the other side. Two objects merge into left in
        /// place, recursing into shared fields and adding the fields only right has, and two arrays
        /// merge their element types. An object or array on the left wins over any other right
        /// side, and a scalar on the left also wins over an object or array on the right. Between
        /// scalars, right wins only when it is Text or widens left along Integer to LongInteger to
        /// Decimal, Integer or Decimal to DateTime, or Date or Time to DateTime; otherwise left is
        /// kept, so ["a", 1] stays Text.
        /// </summary>
        private static ParserToken Merge(ParserToken left, ParserToken right)
        {
            if (left == null || left.Type == ParserType.Unknown)
                return right;
            if (right == null || right.Type == ParserType.Unknown)
                return left;

            ParserObject leftObject = left as ParserObject;
            ParserObject rightObject = right as ParserObject;
            if (leftObject != null && rightObject != null)
            {
                // Iterates a copy because the loop writes back into the same dictionary.
                foreach (KeyValuePair<string, ParserToken> item in leftObject.Fields.ToArray())
                {
                    ParserToken rightValue;
                    if (rightObject.Fields.TryGetValue(item.Key, out rightValue))
                        leftObject.Fields[item.Key] = Merge(item.Value, rightValue);
                }

                foreach (KeyValuePair<String, ParserToken> kvp in rightObject.Fields)
                {
                    if (!leftObject.Fields.ContainsKey(kvp.Key))
                        leftObject.Fields[kvp.Key] = kvp.Value;
                }

                return left;
            }

            if (leftObject != null)
                return leftObject;

            ParserArray leftArray = left as ParserArray;
            ParserArray rightArray = right as ParserArray;
            if (leftArray != null && rightArray != null)
            {
                leftArray.InnerToken = Merge(leftArray.InnerToken, rightArray.InnerToken);
                return leftArray;
            }

            if (leftArray != null)
                return leftArray;

            if (right.Type == ParserType.Text)
                return right;
            if (right.Type == ParserType.DateTime && left.Type == ParserType.Integer)
                return right;
            if (right.Type == ParserType.DateTime && left.Type == ParserType.Decimal)
                return right;
            if (right.Type == ParserType.Decimal && left.Type == ParserType.Integer)
                return right;
            if (right.Type == ParserType.DateTime && (left.Type == ParserType.Date || left.Type == ParserType.Time))
                return right;
            if (right.Type == ParserType.Decimal && left.Type == ParserType.LongInteger)
                return right;
            if (right.Type == ParserType.LongInteger && left.Type == ParserType.Integer)
                return right;

            return left;
        }
    }
}
