/*
 * Describes one screen template: its descriptive and theme data, the accelerators it lists, and
 * the composition elements that link input parameters to target components. Key is its LiteDB id.
 */
#pragma warning disable

namespace ServiceStudio.Plugins.Templates.Common.Model
{
    using LiteDB;

    using Newtonsoft.Json;

    using System.Collections.Generic;

    internal class ScreenTemplate
    {
        [BsonId]
        public string Key { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Tags { get; set; }

        public string Category { get; set; }

        public string PreviewImageBase64 { get; set; }

        public string ThemeKey { get; set; }

        public string ThemeName { get; set; }

        public string ThemeAppName { get; set; }

        [BsonIgnore][JsonIgnore]
        public TemplatesBundle Parent { get; set; }

        /// <summary>
        /// Unlike the block template's flag, this one is never stored, so a template read back from
        /// JSON has it false until something sets it again.
        /// </summary>
        [BsonIgnore][JsonIgnore]
        public bool ThemeCompatible { get; set; }

        public string UseCase { get; set; }

        public IEnumerable<string> AcceleratorList { get; set; }

        public IEnumerable<TemplateScreenCompositionElement> ScreenCompositionElements { get; set; }
    }

    /// <summary>
    /// Pairs an input parameter name with the name and label of the component it targets.
    /// </summary>
    internal class TemplateScreenCompositionElement
    {
        public string InputParameterName { get; set; }

        public string TargetComponentName { get; set; }

        public string TargetComponentLabel { get; set; }
    }
}
