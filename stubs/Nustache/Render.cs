// Stand-in for the Nustache.Core library (not served as a package): a small Mustache renderer.
// Tags: {{name}} (HTML-escaped), {{{name}}} and {{& name}} (as is), {{#name}}...{{/name}} (shown when the value is
// true or non-empty; a list repeats it once per item, with the item as the context), {{^name}}...{{/name}} (shown
// when the value is missing, false or empty) and {{! comment}}. Names are looked up in the contexts from the
// innermost out: a dictionary by key, any other object by public property; "." is the current context itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;

namespace Nustache.Core
{
    public static class Render
    {
        public static string StringToString(string template, object data)
        {
            var output = new StringBuilder();
            var contexts = new List<object> { data };
            RenderSection(template ?? string.Empty, 0, (template ?? string.Empty).Length, contexts, output);
            return output.ToString();
        }

        private static void RenderSection(string template, int start, int end, List<object> contexts, StringBuilder output)
        {
            int position = start;
            while (position < end)
            {
                int open = template.IndexOf("{{", position, end - position, StringComparison.Ordinal);
                if (open < 0)
                {
                    output.Append(template, position, end - position);
                    return;
                }
                output.Append(template, position, open - position);

                bool triple = open + 2 < end && template[open + 2] == '{';
                string closeMark = triple ? "}}}" : "}}";
                int close = template.IndexOf(closeMark, open + (triple ? 3 : 2), StringComparison.Ordinal);
                if (close < 0)
                {
                    throw new FormatException("Unclosed tag at position " + open.ToString(CultureInfo.InvariantCulture) + ".");
                }
                string tag = template.Substring(open + (triple ? 3 : 2), close - open - (triple ? 3 : 2)).Trim();
                position = close + closeMark.Length;

                if (triple)
                {
                    output.Append(ToText(Lookup(tag, contexts)));
                    continue;
                }
                if (tag.Length == 0)
                {
                    continue;
                }
                switch (tag[0])
                {
                    case '!':
                        break;
                    case '&':
                        output.Append(ToText(Lookup(tag.Substring(1).Trim(), contexts)));
                        break;
                    case '#':
                    case '^':
                        {
                            string name = tag.Substring(1).Trim();
                            int innerEnd = FindSectionEnd(template, position, end, name, out int afterEnd);
                            object value = Lookup(name, contexts);
                            if (tag[0] == '^')
                            {
                                if (!IsTruthy(value))
                                {
                                    RenderSection(template, position, innerEnd, contexts, output);
                                }
                            }
                            else if (value is IEnumerable list && !(value is string) && !(value is IDictionary))
                            {
                                foreach (object item in list)
                                {
                                    contexts.Add(item);
                                    RenderSection(template, position, innerEnd, contexts, output);
                                    contexts.RemoveAt(contexts.Count - 1);
                                }
                            }
                            else if (IsTruthy(value))
                            {
                                bool pushesContext = !(value is bool);
                                if (pushesContext)
                                {
                                    contexts.Add(value);
                                }
                                RenderSection(template, position, innerEnd, contexts, output);
                                if (pushesContext)
                                {
                                    contexts.RemoveAt(contexts.Count - 1);
                                }
                            }
                            position = afterEnd;
                            break;
                        }
                    case '/':
                        throw new FormatException("Unexpected closing tag '" + tag + "'.");
                    default:
                        output.Append(WebUtility.HtmlEncode(ToText(Lookup(tag, contexts))));
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the {{/name}} that closes the section opened just before position, skipping nested sections of the
        /// same name; returns where the section's content ends and sets afterEnd past the closing tag.
        /// </summary>
        private static int FindSectionEnd(string template, int position, int end, string name, out int afterEnd)
        {
            int depth = 1;
            int search = position;
            while (search < end)
            {
                int open = template.IndexOf("{{", search, end - search, StringComparison.Ordinal);
                if (open < 0)
                {
                    break;
                }
                int close = template.IndexOf("}}", open + 2, StringComparison.Ordinal);
                if (close < 0)
                {
                    break;
                }
                string tag = template.Substring(open + 2, close - open - 2).Trim();
                if (tag.Length > 1 && (tag[0] == '#' || tag[0] == '^') && tag.Substring(1).Trim() == name)
                {
                    depth++;
                }
                else if (tag.Length > 1 && tag[0] == '/' && tag.Substring(1).Trim() == name)
                {
                    depth--;
                    if (depth == 0)
                    {
                        afterEnd = close + 2;
                        return open;
                    }
                }
                search = close + 2;
            }
            throw new FormatException("Section '" + name + "' is not closed.");
        }

        private static object Lookup(string name, List<object> contexts)
        {
            if (name == ".")
            {
                return contexts[contexts.Count - 1];
            }
            string[] parts = name.Split('.');
            for (int i = contexts.Count - 1; i >= 0; i--)
            {
                if (TryGet(contexts[i], parts[0], out object value))
                {
                    for (int p = 1; p < parts.Length; p++)
                    {
                        if (!TryGet(value, parts[p], out value))
                        {
                            return null;
                        }
                    }
                    return value;
                }
            }
            return null;
        }

        private static bool TryGet(object context, string name, out object value)
        {
            value = null;
            if (context == null)
            {
                return false;
            }
            if (context is IDictionary<string, object> dictionary)
            {
                return dictionary.TryGetValue(name, out value);
            }
            if (context is IDictionary plainDictionary)
            {
                if (plainDictionary.Contains(name))
                {
                    value = plainDictionary[name];
                    return true;
                }
                return false;
            }
            PropertyInfo property = context.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null)
            {
                value = property.GetValue(context);
                return true;
            }
            FieldInfo field = context.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                value = field.GetValue(context);
                return true;
            }
            return false;
        }

        private static bool IsTruthy(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool flag:
                    return flag;
                case string text:
                    return text.Length > 0;
                case IEnumerable list:
                    return list.GetEnumerator().MoveNext();
                default:
                    return true;
            }
        }

        private static string ToText(object value)
        {
            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value?.ToString() ?? string.Empty;
        }
    }
}
