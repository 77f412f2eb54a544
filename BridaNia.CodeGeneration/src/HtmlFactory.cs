using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// Factory capable of generating HTML code.
    /// </summary>
    public class HtmlFactory : AbstractCodeFactory
    {
        /// <summary>
        /// Only these tags render as "&lt;tag/&gt;" when content is empty. The match is
        /// case-sensitive, so "BR" renders as "&lt;BR&gt;&lt;/BR&gt;".
        /// </summary>
        private static readonly List<string> AllowedSelfClosingTags = new List<string> { "br", "img", "link" };
        /// <summary>
        /// One shared instance, created on first access to Instance.
        /// </summary>
        private static readonly Lazy<HtmlFactory> lazy = new Lazy<HtmlFactory>(() => new HtmlFactory());

        public static HtmlFactory Instance
        {
            get { return lazy.Value; }
        }

        private HtmlFactory()
        {
        }

        public static string Escape(string original)
        {
            return WebUtility.HtmlEncode(original);
        }

        public Expression Text(string text)
        {
            string result = "";
            if (!StringUtils.IsEmpty(text))
            {
                //first replace \r by "" because it is not valid html. Then replace \n by <br>
                result = Escape(text.Replace("\r", "")).Replace("\n", "<br>");
            }

            return ExpressionFromString(result);
        }

        public override Expression String(string str)
        {
            // Written as given, with no escaping, unlike Text.
            return ExpressionFromString(str);
        }

        /// <summary>
        /// Builds a tag group composed by an opening tag, the optional content and ending tag.
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public ICollection<Expression> Tag(string tag, Expression content = null, IDictionary<string, string> attributes = null)
        {
            // The cast selects the collection overload, so null content takes the empty-content
            // path.
            return content == null ? Tag(tag, (ICollection<Expression>)null, attributes) : Tag(tag, new List<Expression> { content }, attributes);
        }

        public ICollection<Expression> Tag(string tag, ICollection<Expression> content, IDictionary<string, string> attributes = null)
        {
            List<Expression> tagExpressions = new List<Expression>();

            //avoid generating empty tags: <>
            if (tag.IsNullOrEmpty())
            {
                // A null or empty tag yields one empty expression, and any content and attributes
                // are dropped.
                tagExpressions.Add(ExpressionFromString(""));
                return tagExpressions;
            }

            if (content.IsNullOrEmpty())
            {
                //self enclosing tags shall not have the </tag>
                if (AllowedSelfClosingTags.Contains(tag))
                {
                    tagExpressions.Add(ExpressionFromString("<" + tag + GetAttributes(attributes) + "/>"));
                }
                else
                {
                    tagExpressions.Add(ExpressionFromString("<" + tag + GetAttributes(attributes) + ">"));
                    tagExpressions.Add(ExpressionFromString("</" + tag + ">"));
                }
            }
            else
            {
                tagExpressions.Add(ExpressionFromString("<" + tag + GetAttributes(attributes) + ">"));
                // Content expressions are inserted as they are, between the opening and closing
                // tags.
                tagExpressions.AddRange(content);
                tagExpressions.Add(ExpressionFromString("</" + tag + ">"));
            }

            return tagExpressions;
        }

        private string GetAttributes(IDictionary<string, string> attributes)
        {
            if (attributes.IsNullOrEmpty())
            {
                return string.Empty;
            }

            StringBuilder attributesBuilder = new StringBuilder();
            // Attributes appear in the dictionary's enumeration order. A null value renders as
            // name="".
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                // Each attribute consists of a space, the attribute name (trimmed of any surrounding quotes) and the attribute value (trimmed of any surrounding quotes) in quotes.
                attributesBuilder.AppendFormat(" {0}=\"{1}\"", attribute.Key.Trim(new char[] { '\"' }), attribute.Value?.Trim(new char[] { '\"' }));
            }
            return attributesBuilder.ToString();
        }

    }
}
