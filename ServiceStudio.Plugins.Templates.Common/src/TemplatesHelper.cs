/*
 * Shared helpers for the templates plugin. They cover trace logging behind a configurable switch,
 * getters for the standard template metadata names, and theme resolution for a UI node. Small
 * utilities split lists, point bundle children back at their bundle, build composed bundle keys,
 * read embedded resources and name an app kind. The metadata getters go through MetadataHelper, so
 * their defaults for missing values come from there.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.Plugins.Templates.Common.Model;

using System;
using System.IO;
using System.Diagnostics;
using BridaNia.Model;
using BridaNia.Model.UI;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using BridaNia.Model.Applications;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Enumerations;
namespace ServiceStudio.Plugins.Templates.Common
{
    internal static class TemplatesHelper
    {
        /// <summary>
        /// The level comes from configuration under this name. When it is not configured the switch
        /// is Off, and Log writes nothing.
        /// </summary>
        private static readonly TraceSwitch TemplatesPluginTrace = new TraceSwitch("TemplatesCommonPlugin", string.Empty);

        /// <summary>
        /// Tace Log function
        /// </summary>
        /// <param name="componentName">name of the component running the function</param>
        /// <param name="message">message</param>
        /// <param name="args">tags to be placed in message</param>
        internal static void Log(string componentName, string message, params string[] args)
        {
            // ref https://msdn.microsoft.com/en-us/library/Cc738391.aspx
            if (TemplatesPluginTrace.Level > TraceLevel.Off)
            {
                // The timestamp and component are interpolated first, and the result is then used
                // as a format string for args. For example, Log("Svc", "Loaded {0}", "x") writes
                // "<now> [Svc] Loaded x". A message with stray braces makes string.Format throw
                // FormatException.
                System.Diagnostics.Trace.WriteLine(string.Format($"{DateTime.Now} [{componentName}] {message}", args), TemplatesPluginTrace.DisplayName);
                // Flushing pushes each entry to the listeners at once.
                Trace.Flush();
            }
        }

        /// <summary>
        /// Trace Log function that logs exception
        /// </summary>
        /// <param name="e">exception to log</param>
        /// <param name="componentName">name of the component running the function</param>
        /// <param name="message">message</param>
        /// <param name="args">tags to be placed in message</param>
        internal static void Log(Exception e, string componentName, string message, params string[] args)
        {
            Log(componentName, $"ERROR {message}", args);
            // The exception text goes in as an argument to "{0}", so braces inside it are never
            // read as format items.
            Log(componentName, "{0}", $"{e}");
        }

        /// <summary>
        /// Metadata-related names
        /// </summary>
        internal class TemplatesMetadata
        {
            internal const string Title = "Title";

            internal const string Description = "Description";

            internal const string Preview = "Preview";

            internal const string Tags = "Tags";

            internal const string Category = "Category";

            /// <summary>
            /// Read from the eSpace through GetTemplateUseCase, not from individual nodes.
            /// </summary>
            internal const string UseCase = "Use Case";
        }

        /// <summary>
        /// Given a node checks if it is added to templates bundle
        /// </summary>
        /// <param name="node">Node to check if it is added to bundle</param>
        /// <returns>Indicates whether node is added to templates bundle</returns>
        internal static bool IsTemplate(this IUIFlowNode node)
            => node.GetESpace().IsTemplateBundle;

        /// <summary>
        /// Returns an empty string when the bundle has no user-owned Use Case entry.
        /// </summary>
        internal static string GetTemplateUseCase(this IESpace obj)
            => obj.GetTextMetadata(TemplatesMetadata.UseCase);

        internal static string GetTemplateTitle(this IUIFlowNode node)
            => node.GetTextMetadata(TemplatesMetadata.Title);

        internal static string GetTemplateDescription(this IUIFlowNode node)
            => node.GetTextMetadata(TemplatesMetadata.Description);

        internal static string GetTemplateCategory(this IUIFlowNode node)
            => node.GetTextMetadata(TemplatesMetadata.Category);

        internal static string GetTemplateTags(this IUIFlowNode node)
            => node.GetTextMetadata(TemplatesMetadata.Tags);

        /// <summary>
        /// Returns null when no preview is stored.
        /// </summary>
        internal static byte[] GetTemplatePreview(this IUIFlowNode node)
            => node.GetBinaryMetadata(TemplatesMetadata.Preview);

        /// <summary>
        /// Only an object whose parent is a UI flow has a theme; anything else gives null.
        /// </summary>
        internal static IThemeSignature GetApplicableTheme(this IObjectSignature obj)
        {
            if (obj.Parent is IUIFlow flow)
                return flow.GetApplicableTheme();
            return null;
        }

        /// <summary>
        /// An explicit flow theme wins. Otherwise Mobile and Tablet apps both use
        /// DefaultMobileTheme, Web uses DefaultWebTheme, and any other kind gives null.
        /// </summary>
        internal static IThemeSignature GetApplicableTheme(this IUIFlow flow)
        {
            if (flow.Theme != null)
                return flow.Theme;

            IESpace app = flow.GetESpace();
            return app.Kind switch
            {
                SegmentationKind.Mobile => app.DefaultMobileTheme,
                SegmentationKind.Tablet => app.DefaultMobileTheme,
                SegmentationKind.Web => app.DefaultWebTheme,
                _ => null
            };
        }

        /// <summary>
        /// Null text gives an empty array. "a, b ,c" gives ["a","b","c"], and empty pieces are
        /// kept: "a,,b" gives ["a","","b"], while "" gives one empty string.
        /// </summary>
        internal static string[] ExtractValues(this string text, char separator = ',')
            => text?.Split(separator).Select(x => x.Trim()).ToArray() ?? EmptyArray<string>.Instance;

        internal static IList<TemplatesBundle> SetParent(this IEnumerable<TemplatesBundle> templatesBundles)
        {
            // The input is materialised once, so the parents are set on the same instances that
            // are returned. A lazy sequence enumerated again could yield new objects.
            List<TemplatesBundle> templatesBundlesList = templatesBundles.ToList();

            // Each bundle's ScreenTemplates, EmailTemplates and SampleBlocks must be non-null,
            // because every one of them is enumerated.
            foreach (TemplatesBundle templatesBundle in templatesBundlesList)
            {
                foreach (ScreenTemplate screenTemplate in templatesBundle.ScreenTemplates)
                {
                    screenTemplate.Parent = templatesBundle;
                }

                foreach (ScreenTemplate emailTemplate in templatesBundle.EmailTemplates)
                {
                    emailTemplate.Parent = templatesBundle;
                }

                foreach (BlockTemplate blockTemplate in templatesBundle.SampleBlocks)
                {
                    blockTemplate.Parent = templatesBundle;
                }
            }

            return templatesBundlesList;
        }

        internal static TemplatesBundle SetBundleKey(this TemplatesBundle templatesBundle)
        {
            // Only Key and Hash are copied into the composed key, and UseCase stays unset. The
            // same instance is returned so calls can be chained.
            templatesBundle.ComposedKey = new TemplatesBundleKey
            {
                Key = templatesBundle.Key,
                Hash = templatesBundle.Hash
            };

            return templatesBundle;
        }

        /// <summary>
        /// resourceName must be an exact manifest resource name. An unknown name gives a null
        /// stream, and CopyTo then throws.
        /// </summary>
        internal static byte[] GetEmbeddedResource(Assembly assembly, string resourceName)
        {
            using Stream resource = assembly.GetManifestResourceStream(resourceName);
            using MemoryStream ms = new MemoryStream();
            resource.CopyTo(ms);
            return ms.ToArray();
        }

        internal static string AppType(this IESpace templatebundle)
        {
            // Only Mobile maps to "Mobile"; Tablet and every other kind give "Web", although
            // GetApplicableTheme gives Tablet the mobile theme.
            return templatebundle.Kind == SegmentationKind.Mobile ? "Mobile" : "Web";
        }
    }
}
