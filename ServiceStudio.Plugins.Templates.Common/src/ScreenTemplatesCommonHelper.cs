using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugins.Templates.Common
{
    internal static class ScreenTemplatesCommonHelper
    {
        internal class ScreenTemplatesMetadata : TemplatesHelper.TemplatesMetadata
        {
            /// <summary>
            /// Stored as one comma-separated text value.
            /// </summary>
            internal const string AcceleratorList = "Accelerators";
        }

        /// <summary>
        /// Regex used to convert label extended property to element name by deleting the whitespaces
        /// </summary>
        private static readonly Regex RegexWhitespace = new Regex(@"\s+");

        private static IEnumerable<string> GetAcceleratorList(this IScreen obj)
        {
            string acceleratorList = obj.GetTextMetadata(ScreenTemplatesMetadata.AcceleratorList);
            if (!string.IsNullOrEmpty(acceleratorList))
            {
                // Parts are not trimmed, so "a, b" gives "a" and " b"; use ExtractValues where
                // trimming is wanted.
                return acceleratorList.Split(',');
            }
            return Array.Empty<string>();
        }
 
        /// <summary>
        /// Conversion that extracts all the relevant data and metadata, creating an exportable screen template that can be added to the json file
        /// </summary>
        /// <typeparam name="T">type of node, can be any node that has a UI</typeparam>
        /// <param name="node">node we want to convert</param>
        /// <param name="parent">templates bundle, necessary to create the block object with the correct parameters</param>
        /// <returns>screen template object</returns>
        internal static ScreenTemplate ConvertToScreenTemplate<T>(this T node, TemplatesBundle parent)
            where T : IUIFlowNode
        {
            ScreenTemplate template = new()
            {
                Category = node.GetTemplateCategory(),
                Tags = node.GetTemplateTags(),
                Title = node.GetTemplateTitle(),
                Description = node.GetTemplateDescription(),
                PreviewImageBase64 = node.GetTemplatePreview() != null ? Convert.ToBase64String(node.GetTemplatePreview()) : null,
                Key = node.GlobalKey.ToString(),
                Parent = parent,
                ThemeKey = node.GetApplicableTheme()?.GlobalKey.ToString(),
                ThemeName = node.GetApplicableTheme()?.Name,
                ThemeAppName = node.GetApplicableTheme()?.GetESpace().Name,
                UseCase = parent.UseCase
            };
            
            if (node is IScreen screen)
            {
                template.AcceleratorList = screen.GetAcceleratorList();

                // Only screens get accelerators and composition elements; other UI nodes leave
                // both unset.
                var screenCompositionElements = screen.GetAllDescendantsOfType<IInputParameter>().Where(inputParameter => inputParameter.IsScreenCompositionComponent()).Select(
                    (inputParameter) =>
                        new TemplateScreenCompositionElement()
                        {
                            InputParameterName = inputParameter.Name,
                            TargetComponentLabel = inputParameter.GetMetadataScreenCompositionTargetComponentLabel(),
                            TargetComponentName = RegexWhitespace.Replace(
                                inputParameter.GetMetadataScreenCompositionTargetComponentLabel(),
                                string.Empty)
                        }).ToArray();

                // An empty result is stored as null rather than an empty array.
                template.ScreenCompositionElements = screenCompositionElements.Any()
                    ? screenCompositionElements
                    : null;
            }

            return template;
        }
    }
}
