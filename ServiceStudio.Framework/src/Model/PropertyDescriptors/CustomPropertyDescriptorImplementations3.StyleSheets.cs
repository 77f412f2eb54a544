/*
 * Provides the string property descriptor for style sheet objects. The display name comes from the
 * style sheet itself. The text shown for a style sheet under a reference web block also carries
 * the style sheets of the blocks it includes.
 */
#nullable disable
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class StyleSheetPropertyDescriptor<ObjectType> : StringPropertyDescriptor<ObjectType> where ObjectType : AbstractStyleSheet
    {
        public StyleSheetPropertyDescriptor(PropertyDescriptorInfo info, System.Func<ObjectType, PropertyMetadata> metadataGetter, System.Func<ObjectType, string> propertyGetter, System.Action<ObjectType, string> propertySetter, bool translateByDefault)
            : base(info, metadataGetter, propertyGetter, propertySetter, translateByDefault)
        {
        }

        public override string GetDisplayName(ServiceStudio.Model.Interfaces.IObject obj)
        {
            if (obj == null)
            {
                // A null object has no style sheet to ask, so the base display name is used.
                return base.GetDisplayName(obj);
            }
            // Any non-null object is cast to AbstractStyleSheet, so another IObject here throws
            // InvalidCastException.
            return ((AbstractStyleSheet)obj).DisplayName;
        }

        /// <summary>
        /// For a style sheet inside a reference web block, appends the non-empty effective style
        /// sheets of included blocks, separated by blank lines, after a comment header. If all are
        /// empty the value is returned unchanged.
        /// </summary>
        protected override string InnerGetStringRepresentation(ObjectType obj, string propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            string result = propValue;
            // With no parent, or a parent that is not a ReferenceWebBlock, propValue is returned
            // as is.
            ReferenceWebBlock parentWebBlock = obj.GetParent() as ReferenceWebBlock;
            if (parentWebBlock != null)
            {
                // Empty effective values are dropped before joining, e.g. "a", "", "b" becomes
                // "a\n\nb".
                string stylesheets = parentWebBlock.GetIncludedBlocksStyleSheets().Select(styleSheet => styleSheet.EffectiveValue).Where(styleSheet => !BridaNia.RuntimeCommon.StringUtils.IsEmpty(styleSheet)).StrCat("\n\n");

                if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(stylesheets))
                {
                    result += "\n\n/* Style Sheets indirectly included by this web block: */\n\n" + stylesheets;
                }
            }
            return result;
        }
    }
}
