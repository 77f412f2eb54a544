/*
 * A property showing a text resource's translation behaviour, built only through Create. The
 * getter looks up the resource by name on the object's TextResources. If TextResources, the
 * resource or its behaviour is null, it falls back to the enum's default value. No setter delegate
 * is supplied, and values display through DisplayName.
 */
#nullable disable
using System;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class TextResourceTranslationBehaviorPropertyDescriptor : PropertyDescriptor<ServiceStudio.Model.AbstractObject, BridaNia.MetaModel.Enumerations.TranslationBehavior>
    {
        private readonly AbstractObject owner;
        private readonly string resourceName;
        /// <summary>The properties group the translation properties are shown under.</summary>
        private const string GroupName = "Translations";

        public AbstractObject Owner { get { return owner; } }
        public string ResourceName { get { return resourceName; } }

        private TextResourceTranslationBehaviorPropertyDescriptor(AbstractObject owner, string resourceName, PropertyDescriptorInfo info, Func<AbstractObject, PropertyMetadata> metadataGetter)
            : base(info, metadataGetter, obj => obj.TextResources?.GetTextResource(resourceName)?.TranslationBehavior ?? default, null)
        {
            this.owner = owner;
            this.resourceName = resourceName;
        }

        protected override string InnerGetStringRepresentation(AbstractObject obj, BridaNia.MetaModel.Enumerations.TranslationBehavior propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            // Uses the enum's DisplayName extension instead of the base representation, and
            // ignores the context and the other flags.
            return propValue.DisplayName();
        }

        public static PropertyDescriptor Create(AbstractObject owner, string resourceName)
        {
            // The serialized name is the bare resource name, unlike translations, which append
            // ".culture". Example: "Title" serializes as "Title" and displays as "Title
            // (Translation Behavior)".
            var nameToSerialize = resourceName;
            var displayName = resourceName + " (Translation Behavior)";
            var info = new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, nameToSerialize, displayName, null, GroupName, true, false, false, true, true, true, false, (_) => null, null);
            var metadata = new PropertyMetadata(nameToSerialize, null, false, "", false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
            // Every object shares this single metadata instance.
            return new TextResourceTranslationBehaviorPropertyDescriptor(owner, resourceName, info, obj => metadata);
        }
    }
}
