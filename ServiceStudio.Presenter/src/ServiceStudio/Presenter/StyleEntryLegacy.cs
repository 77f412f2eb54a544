/*
 * Models the legacy style picker as a two-level tree of command targets. The root, built from a
 * list of style names, shows the style sheet category label and owns one child per style. Each
 * child shows its style name and points back to the root. Identity is based only on the style
 * string, and the entries belong to no eSpace.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{

    public sealed class StyleEntryLegacy : ICommandTarget
    {

        public readonly string DisplayName;
        public readonly Icon Icon;
        public readonly string Style;
        public readonly StyleEntryLegacy Parent;
        public readonly StyleEntryLegacy[] Children;

        public StyleEntryLegacy(StyleEntryLegacy parent, string style)
        {
            this.DisplayName = style;
            this.Icon = new Icon(ModelFrameworkConstants.Icons.QueryCondition);
            this.Style = style;
            this.Parent = parent;
            this.Children = new StyleEntryLegacy[0];
        }

        public StyleEntryLegacy(IEnumerable<string> styles)
        {
            this.DisplayName = I18NSR.Strings.BlockProperties_Categories_StyleSheets;
            this.Icon = new Icon(ModelFrameworkConstants.Icons.CSS);
            this.Style = null;
            this.Parent = null;
            // Each child receives this root as its parent while the root's constructor is still
            // running.
            this.Children =
                styles
                    .Select(style => new StyleEntryLegacy(this, style))
                    .ToArray();
        }

        public override int GetHashCode()
        {
            // Hashes the same field that Equals compares, keeping the two consistent.
            return ObjectUtils.SafeGetHashCode(Style);
        }

        public override bool Equals(object obj)
        {
            // Only Style is compared, so two roots (both with a null Style) are equal, and
            // children with the same style name are equal whatever their parent.
            return (obj is StyleEntryLegacy other) ? object.Equals(Style, other.Style) : false;
        }

        ESpace ICommandTarget.OwnerESpace {
            get { return null; }
        }
        
    }

}
