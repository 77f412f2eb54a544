/*
 * Decides whether an HTML tag name may be used and whether that element may hold children, with
 * both answers driven by one table that maps each listed tag to whether it accepts children.
 * IsValidTag accepts any listed tag, and otherwise only names that match a lowercase
 * letter-and-digit pattern and also contain a dash. AcceptsChildren gives the table's answer for
 * listed tags and treats every unlisted tag as able to hold children.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.NRWidgets
{
    static class HtmlValidator
    {
        /// <summary>
        /// The first character must be a lowercase letter or digit, and matching is case-sensitive,
        /// so "Div" fails here.
        /// </summary>
        private static Regex ValidTagRegex = new Regex("^[0-9a-z]+[0-9a-z-]*");
        /// <summary>
        /// A value of true means the element may contain children and false means it may not.
        /// Lookups use the default string comparer, so they are case-sensitive and "IMG" is not
        /// found.
        /// </summary>
        private static Dictionary<string, bool> TagsWhiteListAndAcceptsChildren = new Dictionary<string, bool>{
    {"a", true},
    {"abbr", true},
    {"address", true},
    {"area", false},
    {"article", true},
    {"aside", true},
    {"audio", true},
    {"b", true},
    {"bdi", true},
    {"bdo", true},
    {"blockquote", true},
    {"button", true},
    {"canvas", true},
    {"caption", true},
    {"cite", true},
    {"code", true},
    {"col", false},
    {"colgroup", true},
    {"command", false},
    {"data", true},
    {"datalist", true},
    {"dd", true},
    {"del", true},
    {"details", true},
    {"dfn", true},
    {"div", true},
    {"dl", true},
    {"dt", true},
    {"em", true},
    {"embed", false},
    {"fieldset", true},
    {"figcaption", true},
    {"figure", true},
    {"footer", true},
    {"form", true},
    {"h1", true},
    {"h2", true},
    {"h3", true},
    {"h4", true},
    {"h5", true},
    {"h6", true},
    {"header", true},
    {"hgroup", true},
    {"hr", false},
    {"i", true},
    {"iframe", false},
    {"img", false},
    {"input", false},
    {"ins", true},
    {"kbd", true},
    {"keygen", false},
    {"label", true},
    {"legend", true},
    {"li", true},
    {"link", false},
    {"main", true},
    {"map", true},
    {"mark", true},
    {"menu", true},
    {"meter", true},
    {"nav", true},
    {"noscript", false},
    {"object", true},
    {"ol", true},
    {"optgroup", true},
    {"option", true},
    {"output", true},
    {"p", true},
    {"param", false},
    {"picture", true},
    {"pre", true},
    {"progress", true},
    {"q", true},
    {"rp", true},
    {"rt", true},
    {"ruby", true},
    {"s", true},
    {"samp", true},
    {"section", true},
    {"select", true},
    {"small", true},
    {"source", false},
    {"span", true},
    {"strong", true},
    {"style", false},
    {"sub", true},
    {"summary", true},
    {"sup", true},
    {"table", true},
    {"tbody", true},
    {"td", true},
    {"textarea", false},
    {"tfoot", true},
    {"th", true},
    {"thead", true},
    {"time", true},
    {"tr", true},
    {"track", false},
    {"u", true},
    {"ul", true},
    {"var", true},
    {"video", true},
    {"wbr", false}
};

        //
        // Resumo:
        //     Check if a tag is whitelisted, or is made of valid characters and contains
        //     the - (dash).
        public static bool IsValidTag(string tag)
        {
            // Null is rejected before the lookup because Dictionary.ContainsKey throws
            // ArgumentNullException on a null key.
            if (tag == null)
            {
                return false;
            }

            if (TagsWhiteListAndAcceptsChildren.ContainsKey(tag))
            {
                return true;
            }

            // For example, "my-widget" matches and contains a dash, so it is valid; "widget" has
            // no dash, so it is rejected; "Div" is unlisted and fails the pattern.
            return ValidTagRegex.IsMatch(tag) && tag.Contains("-");
        }


        //
        // Resumo:
        //     Check if a tag accepts content, such as img not accepting children.
        public static bool AcceptsChildren(string tag)
        {
            // There is no null check here, so a null tag makes TryGetValue throw. For example,
            // "img" is found with false, giving false; "my-widget" is not found, giving true;
            // "div" gives true.
            bool childrenAllowed;
            // If not in the whitelist, allow children
            return !TagsWhiteListAndAcceptsChildren.TryGetValue(tag, out childrenAllowed) || childrenAllowed;
        }
    }
}
