/*
 * Adds a fixed set of template metadata entries to sample blocks in a template bundle, and turns
 * such a block into an exportable BlockTemplate record. The name-to-type table drives
 * AddSampleBlockMetadata, which creates only the entries that are missing. ConvertToSampleBlock
 * reads those values back through the TemplatesHelper getters and takes theme details from the
 * block's flow or from the app defaults. Creation happens only when the MetadataHelper feature
 * checks pass and the eSpace is a template bundle.
 */
using ServiceStudio.Plugins.Templates.Common.Model;
using BridaNia.Model;
using BridaNia.Model.UI;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;

using System;
namespace ServiceStudio.Plugins.Templates.Common
{
    internal static class BlockTemplateHelper
    {
        /// <summary>
        /// Metadata-related names
        /// </summary>
        internal class BlockMetadata : TemplatesHelper.TemplatesMetadata
        {
            /// <summary>
            /// Name of the text entry that GetMetadataAppType reads back.
            /// </summary>
            internal const string AppType = "App Type";

            internal const string IsAccelerator = "Is Accelerator";
        }

        /// <summary>
        /// AddSampleBlockMetadata walks this table, and each value picks the metadata kind created
        /// under that name; Preview is the only binary entry.
        /// </summary>
        private static readonly Dictionary<string, MetadataType> TemplatesMetadataConstructors = new ()
        {
            { TemplatesHelper.TemplatesMetadata.Title, MetadataType.String },
            { TemplatesHelper.TemplatesMetadata.Description, MetadataType.String },
            { TemplatesHelper.TemplatesMetadata.Tags, MetadataType.String },
            { TemplatesHelper.TemplatesMetadata.Category, MetadataType.String },
            { BlockMetadata.AppType, MetadataType.String },
            { BlockMetadata.IsAccelerator, MetadataType.Boolean },
            { TemplatesHelper.TemplatesMetadata.Preview, MetadataType.Binary },
        };

        internal static void AddSampleBlockMetadata(this IBlock block)
        {
            // Outside a template bundle, or when the feature checks are off, the block is left
            // unchanged.
            if (!block.IsAddedToTemplateBundle())
            {
                return;
            }

            foreach (var pair in TemplatesMetadataConstructors)
            {
                // An entry counts as present when its name matches among user-owned entries (empty
                // ManagedBy), whatever its type. A second call therefore creates nothing new.
                if (!block.Metadata.Any(metadata => metadata.Name == pair.Key && string.IsNullOrEmpty(metadata.ManagedBy)))
                {
                    block.CreateMetadataObject(pair.Key, pair.Value);
                }
            }
        }

        private static bool IsAddedToTemplateBundle(this IBlock block)
        {
            // Both feature checks in MetadataHelper and the owning eSpace's IsTemplateBundle flag
            // must be true.
            return MetadataHelper.SupportsSampleBlockMetadata() && block.GetESpace().IsTemplateBundle;
        }

        internal static string GetMetadataAppType(this IBlock block)
        {
            // Reads the user-owned text entry; a missing entry yields the getter's default, not
            // null.
            return block.GetTextMetadata(BlockMetadata.AppType);
        }

        internal static bool GetMetadataIsAccelerator(this IBlock block)
        {
            // A missing entry reads as false.
            return block.GetBooleanMetadata(BlockMetadata.IsAccelerator);
        }

        /// <summary>
        /// Conversion that extracts all the relevant data and metadata, creating an exportable block that can be added to the json file
        /// </summary>
        /// <param name="block">block we want to convert</param>
        /// <param name="parent">templates bundle, necessary to create the block object with the correct parameters</param>
        internal static BlockTemplate ConvertToSampleBlock(this IBlock block, Model.TemplatesBundle parent)
        {
            // The text fields come from the block's metadata, but UseCase comes from the bundle. A
            // missing icon or preview gives null rather than an empty Base64 string. When
            // GetApplicableTheme finds no theme, all three theme fields are null.
            return new BlockTemplate
            {
                Key = block.GlobalKey.ToString(),
                IconBase64 = block.Icon == null ? null : Convert.ToBase64String(block.Icon),
                Parent = parent,
                Title = block.GetTemplateTitle(),
                Description = block.GetTemplateDescription(),
                Tags = block.GetTemplateTags(),
                Category = block.GetTemplateCategory(),
                PreviewImageBase64 = block.GetTemplatePreview() != null ? Convert.ToBase64String(block.GetTemplatePreview()) : null,
                UseCase = parent.UseCase,
                ThemeKey = block.GetApplicableTheme()?.GlobalKey.ToString(),
                ThemeName =  block.GetApplicableTheme()?.Name,
                ThemeAppName = block.GetApplicableTheme()?.GetESpace().Name,
            };
        }
    }
}
