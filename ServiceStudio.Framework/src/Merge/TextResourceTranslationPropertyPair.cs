/*
 * Pairs the translation of one text resource in one culture across the merge sources. A value is
 * the owner's translation for that resource name and culture, or null when the owner or its text
 * resources are missing, and it is displayed as its string form.
 */
using System.Globalization;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Merge
{
    public class TextResourceTranslationPropertyPair : PropertyPair, ITextResourcePropertyPair
    {
        private readonly string resourceName;
        private readonly CultureInfo culture;
        private readonly PropertyDescriptor property;

        public string ResourceName => this.resourceName;

        public CultureInfo Culture => this.culture;

        /// <summary>
        /// The pair name is the resource name followed by the culture name in parentheses, for
        /// example "Title (pt-PT)".
        /// </summary>
        public TextResourceTranslationPropertyPair(Match match, string resourceName, CultureInfo culture)
            : base(match, resourceName + " (" +  culture.Name + ")")
        {
            this.culture = culture;
            this.resourceName = resourceName;
            this.property = TextResourceTranslationPropertyDescriptor.Create(this.Match.AnyObject, resourceName, culture);
        }

        internal override object GetValue(MergeSource source)
        {
            var ownerObject = GetOwnerObject(source);
            // Null when this source has no owner object or the owner has no text resources.
            if (ownerObject == null || ownerObject.TextResources == null)
                return null;

            return ownerObject.GetTranslation(this.ResourceName, this.Culture);
        }

        internal override string GetDisplayValue(MergeSource source)
        {
            object value = GetValue(source);
            if (value == null)
                return null;

            return value.ToString();
        }

        public override PropertyDescriptor Property => this.property;

        /// <summary>
        /// Corresponds only to a translation descriptor with the same resource name and an equal
        /// culture.
        /// </summary>
        public override bool CorrespondsTo(PropertyDescriptor propDesc)
        {
            var textResourceTranslationPropDesc = propDesc as TextResourceTranslationPropertyDescriptor;
            return textResourceTranslationPropDesc != null && textResourceTranslationPropDesc.ResourceName == this.ResourceName && textResourceTranslationPropDesc.Culture.Equals(this.Culture);
        }

        public override bool IsActualObjectProperty => true;
    }
}
