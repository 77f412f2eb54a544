namespace ServiceStudio.Model.HtmlModel {
    /// <summary>
    /// Immutable record of one resolved CSS property value together with its origin (selectors,
    /// style sheet, position and specificity).
    /// </summary>
    public class CssPropertyValue {
        private readonly string value;
        private readonly string[] selectors;
        private readonly int index;
        private readonly int order;
        private readonly string styleSheetKey;
        private readonly PropertySource source;
        private readonly string specificity;

        public string Value {
            get { return value; }
        }

        public string[] Selectors {
            get { return selectors; }
        }

        public int Index {
            get { return index; }
        }

        public int Order {
            get { return order; }
        }

        public string StyleSheetKey {
            get { return styleSheetKey; }
        }

        public PropertySource Source {
            get { return source; }
        }

        public string Specificity {
            get { return specificity; }
        }

        /// <summary>
        /// <para>
        /// <paramref name="value"/> holds the CSS property value.
        /// </para>
        /// <para>
        /// <paramref name="selectors"/> holds the list of css class selectors that matches the property (defaults to an empty array).
        /// </para>
        /// <para>
        /// <paramref name="styleSheetKey"/> holds the key of the style sheet (defaults to <see cref="string.Empty"/>).
        /// </para>
        /// <para>
        /// <paramref name="index"/> holds the index of the css class selector that matches the property
        /// </para>
        /// <para>
        /// <paramref name="order"/> holds the order the property was declared on the css class or inline attribute
        /// </para>
        /// </summary>
        public CssPropertyValue(string value, string[] selectors = null, string styleSheetKey = null, int index = 0, int order = 0, PropertySource source = PropertySource.Class, string specificity = null) {
            this.value = value;
            // Null arguments are normalised so callers never see null Selectors, StyleSheetKey or
            // Specificity.
            this.selectors = selectors ?? new string[0];
            this.styleSheetKey = styleSheetKey ?? string.Empty;
            this.index = index;
            this.order = order;
            this.source = source;
            this.specificity = specificity ?? string.Empty;
        }

        /// <summary>
        /// Inline and Class mark values set directly on the element or by a class rule; Inherited
        /// marks values taken from an ancestor.
        /// </summary>
        public enum PropertySource {
            Inherited,
            Inline,
            Class,
            // chosen: the tree holds no value for this
            CascadingToClass,
            FromHtmlAttribute,
            FromIdentifier,
            Global,
            User
        }
    }
}
