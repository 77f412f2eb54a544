/*
 * A text property for one text resource in one culture. Its getter reads obj.GetTranslation and
 * its setter calls CreateOrUpdateTranslation, both on the object passed in, not on the stored
 * owner. Instances come only from Create, which builds the serialized and display names and one
 * metadata object that every call returns.
 */
#nullable disable
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class TextResourceTranslationPropertyDescriptor : PropertyDescriptor<ServiceStudio.Model.AbstractObject, string>
    {
        /// <summary>
        /// Kept only to be exposed through Owner. The getter and setter delegates act on the object
        /// they are given.
        /// </summary>
        private readonly AbstractObject owner;
        private readonly string resourceName;
        private readonly System.Globalization.CultureInfo culture;
        /// <summary>The properties group the translation properties are shown under.</summary>
        private const string GroupName = "Translations";

        public AbstractObject Owner { get { return owner; } }
        public string ResourceName { get { return resourceName; } }
        public System.Globalization.CultureInfo Culture { get { return culture; } }

        private TextResourceTranslationPropertyDescriptor(AbstractObject owner, string resourceName, System.Globalization.CultureInfo culture, PropertyDescriptorInfo info, Func<AbstractObject, PropertyMetadata> metadataGetter)
            : base(info, metadataGetter, (AbstractObject obj) => obj.GetTranslation(resourceName, culture), (obj, value) => obj.CreateOrUpdateTranslation(culture, resourceName, value))
        {
            this.owner = owner;
            this.resourceName = resourceName;
            this.culture = culture;
        }

        public static PropertyDescriptor Create(AbstractObject owner, string resourceName, System.Globalization.CultureInfo culture)
        {
            // Example: resource "Title" in culture "pt-PT" serializes as "Title.pt-PT" and
            // displays as "Title (pt-PT)".
            var nameToSerialize = resourceName + "." + culture.Name;
            var displayName = resourceName + " (" + culture.Name + ")";

            var info = new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, nameToSerialize, displayName, null, GroupName, false, false, false, true, true, true, false, (_) => null, null);
            var metadata = new PropertyMetadata(nameToSerialize, null, false, "", false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
            // The metadata getter ignores its argument, so all objects share this one
            // PropertyMetadata instance.
            return new TextResourceTranslationPropertyDescriptor(owner, resourceName, culture, info, obj => metadata);
        }
    }
}
