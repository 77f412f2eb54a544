/*
 * Holds one block template's descriptive, theme and use-case data. Key is the LiteDB document id,
 * and the Parent back-reference to its owning bundle is kept out of both LiteDB and JSON
 * serialization.
 */
#pragma warning disable
namespace ServiceStudio.Plugins.Templates.Common.Model
{
    using LiteDB;

    using Newtonsoft.Json;

    internal class BlockTemplate
    {
        [BsonId]
        public string Key { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string IconBase64 { get; set; }

        public string Tags { get; set; }

        public string Category { get; set; }

        public string PreviewImageBase64 { get; set; }

        public string ThemeKey { get; set; }

        public string ThemeName { get; set; }

        public string ThemeAppName { get; set; }

        /// <summary>
        /// Excluding it stops a bundle's templates, which point back to that bundle, from forming a
        /// serialization cycle.
        /// </summary>
        [BsonIgnore][JsonIgnore]
        public TemplatesBundle Parent { get; set; }

        public bool ThemeCompatible { get; set; }

        public string UseCase { get; set; }
    }
}
