/*
 * Extension helpers for the view layer: an ancestry check on tree nodes, mappings from model
 * property types to editor highlighting and input modes, a test for merge-related decorations, and
 * conversion of model icons to view resources, with the image file extension looked up from the
 * runtime's image metadata.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using BridaNia.MetaModel.Enumerations;
using static BridaNia.RuntimeCommon.CollectionsExtensions;

namespace ServiceStudio.View
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Climbs recursively, so the result is true when parent is any ancestor, not only the
        /// direct parent; a node is never its own child, and top-level nodes always return false.
        /// </summary>
        public static bool IsChildOf<ObjectType>(this TreeViewNode<ObjectType> child, TreeViewNode<ObjectType> parent) where ObjectType : class, Commands.ICommandTarget
        {
            return child.Parent != null && (child.Parent == parent || child.Parent.IsChildOf(parent));
        }

        /// <summary>
        /// Both JavaScript property types share one highlighter. Unlisted types fall to the
        /// default: any other expression type gets expression highlighting except the two
        /// list-index types, and all the rest get none.
        /// </summary>
        public static SyntaxHighlightingType GetSyntaxHighlightingType(this BridaNia.MetaModel.Enumerations.PropertyType propertyType)
        {
            switch (propertyType)
            {
                case BridaNia.MetaModel.Enumerations.PropertyType.JavaScript:
                case BridaNia.MetaModel.Enumerations.PropertyType.JavascriptExpression:
                    return SyntaxHighlightingType.JavaScript;

                case BridaNia.MetaModel.Enumerations.PropertyType.StyleSheet:
                    return SyntaxHighlightingType.CSS;

                case BridaNia.MetaModel.Enumerations.PropertyType.XML:
                    return SyntaxHighlightingType.XML;

                case BridaNia.MetaModel.Enumerations.PropertyType.InteractionScript:
                    return SyntaxHighlightingType.InteractionScript;

                case BridaNia.MetaModel.Enumerations.PropertyType.CSharp:
                    return SyntaxHighlightingType.CSharp;

                case BridaNia.MetaModel.Enumerations.PropertyType.SQLExpression:
                    return SyntaxHighlightingType.BridaNiaSQLExpression;

                default:
                    return propertyType.IsExpression() && propertyType != BridaNia.MetaModel.Enumerations.PropertyType.List_Index_Expression && propertyType != BridaNia.MetaModel.Enumerations.PropertyType.LIST_INDEX
                        ? SyntaxHighlightingType.BridaNiaExpression
                        : SyntaxHighlightingType.None;
            }
        }

        /// <summary>
        /// Only three types map to an input mode; JavascriptExpression, though highlighted as
        /// JavaScript above, gets None here.
        /// </summary>
        public static LanguageInputMode GetLanguageInputMode(this BridaNia.MetaModel.Enumerations.PropertyType propertyType)
        {
            switch (propertyType)
            {
                case BridaNia.MetaModel.Enumerations.PropertyType.JavaScript:
                    return LanguageInputMode.JavaScript;

                case BridaNia.MetaModel.Enumerations.PropertyType.StyleSheet:
                    return LanguageInputMode.CSS;

                case BridaNia.MetaModel.Enumerations.PropertyType.JSON:
                    return LanguageInputMode.JSON;

                default:
                    return LanguageInputMode.None;

            }
        }

        /// <summary>
        /// True only for the four decorations Updated, Created, Deleted and Conflict.
        /// </summary>
        public static bool IsMergeDecoration(this Decoration decoration)
        {
            return decoration.IsOneOf(Decoration.Updated, Decoration.Created, Decoration.Deleted, Decoration.Conflict);
        }

        /// <summary>
        /// An icon without a binary gives no resource; the extension may be null when the runtime
        /// returns no metadata.
        /// </summary>
        public static ViewResource ToViewResource(this Model.Icon icon)
        {
            if (icon.Binary == null) {
                return null;
            }

            return new ViewResource(icon.Binary, icon.TryGetExtensionForBinaryIcon());
        }

        /// <summary>
        /// Saves the icon's binary with the same extension lookup that ToViewResource uses.
        /// </summary>
        public static void SaveInBinaryStore<TOwner>(this IWebView view, TOwner owner, Model.Icon icon) where TOwner : class 
        {
            view.SaveInBinaryStore<TOwner>(owner, icon.Binary, icon.TryGetExtensionForBinaryIcon());
        }

        /// <summary>
        /// Returns null when the runtime has no metadata for the image.
        /// </summary>
        private static string TryGetExtensionForBinaryIcon(this Model.Icon icon)
        {
            var imageMetadata = Runtime.Instance.GetImageMetadata(icon.Binary, icon.ImageFile, true);
            return imageMetadata?.FormatExtension;
        }
    }
}
