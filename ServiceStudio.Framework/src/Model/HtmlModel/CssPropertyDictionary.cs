/*
 * A string-keyed map from CSS property names to values. Its overloads accept a CssProperty and
 * convert it with ToHtml first, so typed and string lookups reach the same entries.
 */
namespace ServiceStudio.Model.HtmlModel
{
    using System.Collections.Generic;

    public class CssPropertyDictionary : Dictionary<string, string>
    {
        public CssPropertyDictionary()
        {
        }

        public CssPropertyDictionary(IDictionary<string, string> otherDictionary) : base(otherDictionary)
        {
        }

        /// <summary>
        /// Goes through Dictionary.Add, so a property that is already present throws
        /// ArgumentException instead of being overwritten; use the indexer to replace a value.
        /// </summary>
        public void Add(CssProperty property, string value)
        {
            this.Add(property.ToHtml(), value);
        }

        public new bool Remove(CssProperty property)
        {
            return base.Remove(property.ToHtml());
        }

        public new bool TryGetValue(CssProperty key, out string value)
        {
            return base.TryGetValue(key.ToHtml(), out value);
        }

        /// <summary>
        /// The string argument inside selects the base overload, so this call does not recurse.
        /// </summary>
        public bool ContainsKey(CssProperty property)
        {
            return this.ContainsKey(property.ToHtml());
        }

        public new string this[CssProperty property]
        {
            // Throws KeyNotFoundException when the property is absent; TryGetValue avoids that.
            get => base[property.ToHtml()];
            set => base[property.ToHtml()] = value;
        }
    }
}
