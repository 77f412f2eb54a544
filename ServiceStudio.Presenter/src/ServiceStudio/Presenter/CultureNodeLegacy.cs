/*
 * Builds a tree of culture nodes. Each constructor records a language code and display name and,
 * when given a parent, appends the new node to that parent's child list. A child must therefore be
 * built after its parent, and construction alone wires the tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public sealed class CultureNodeLegacy : ICommandTarget
    {
        public readonly String LanguageCode;
        public readonly String DisplayName;

        public readonly CultureInfo Culture;

        public readonly CultureNodeLegacy Parent;

        public IEnumerable<CultureNodeLegacy> Children
        {
            get { return children; }
        }

        private IList<CultureNodeLegacy> children = new List<CultureNodeLegacy>();

        private const string DUMMY_LANGUAGE_CODE = "Dummy-";

        /// <summary>
        /// The code comes from the culture's two-letter ISO name, so cultures that share a language
        /// get the same LanguageCode.
        /// </summary>
        public CultureNodeLegacy(CultureInfo culture, CultureNodeLegacy parent)
        {
            LanguageCode = culture.TwoLetterISOLanguageName;
            Culture = culture;
            DisplayName = culture.GetLongName();
            Parent = parent;

            parent?.AddChild(this);
        }

        /// <summary>
        /// Nodes built this way leave Culture null.
        /// </summary>
        public CultureNodeLegacy(string languageCode, string displayName, CultureNodeLegacy parent)
        {
            LanguageCode = languageCode;
            DisplayName = displayName;
            Parent = parent;

            parent?.AddChild(this);
        }

        private void AddChild(CultureNodeLegacy child)
        {
            children.Add(child);
        }

        public override String ToString()
        {
            return DisplayName;
        }

        #region ICommandTarget Members

        ESpace ICommandTarget.OwnerESpace { get { return null; } }

        #endregion
    }
}
