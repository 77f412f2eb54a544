/*
 * Pairs the translation behavior of one named text resource across the merge sources, so it can be
 * compared and shown like any other property. A value comes from the owner's text resource and is
 * null when the owner, its text resources, or the named resource is missing; display uses the
 * behavior's display name.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Merge
{
    public class TextResourceTranslationBehaviorPropertyPair : PropertyPair, ITextResourcePropertyPair
    {
        public readonly string resourceName;
        public readonly PropertyDescriptor property;
        
        public string ResourceName => this.resourceName;

        /// <summary>
        /// The pair name is the resource name with a fixed suffix, and the descriptor is built from
        /// whichever object the match has.
        /// </summary>
        public TextResourceTranslationBehaviorPropertyPair(Match match, string resourceName)
            : base(match, resourceName + " (Translation Behavior)")
        {
            this.resourceName = resourceName;
            this.property = TextResourceTranslationBehaviorPropertyDescriptor.Create(match.AnyObject, resourceName);
        }

        internal override object GetValue(MergeSource source)
        {
            AbstractObject ownerObject = GetOwnerObject(source);

            if (ownerObject == null || ownerObject.TextResources == null)
                return null;

            return ownerObject.GetTextResource(ResourceName)?.TranslationBehavior;
        }

        internal override string GetDisplayValue(MergeSource source)
        {
            object value = GetValue(source);
            if (value == null)
                return null;

            return ((TranslationBehavior)value).DisplayName();
        }

        public override PropertyDescriptor Property => this.property;

        /// <summary>
        /// Corresponds only to a translation-behavior descriptor for the same resource name.
        /// </summary>
        public override bool CorrespondsTo(PropertyDescriptor propDesc)
        {
            var textResourceTranslationBehaviorPropDesc = propDesc as TextResourceTranslationBehaviorPropertyDescriptor;
            return textResourceTranslationBehaviorPropDesc != null && textResourceTranslationBehaviorPropDesc.ResourceName == ResourceName;
        }

        public override bool IsActualObjectProperty => true;
    }
}
