/*
 * Groups the screen, email and block templates shipped together, identified by Key and Hash.
 * ComposedKey serves as the LiteDB id, and ScreenTemplates is stored under the field name
 * "Templates".
 */
#pragma warning disable

namespace ServiceStudio.Plugins.Templates.Common.Model
{
    using LiteDB;

    using Newtonsoft.Json;

    using BridaNia.Model.Enumerations;

    using System.Collections.Generic;
    using System.Linq;

    internal class TemplatesBundle
    {
        public TemplatesBundle()
        {
            // Sample blocks and email templates start empty rather than null, while
            // ScreenTemplates stays null until assigned.
            SampleBlocks = Enumerable.Empty<BlockTemplate>();
            EmailTemplates = Enumerable.Empty<ScreenTemplate>();
        }

        public string Key { get; set; }

        /// <summary>
        /// Never stored or serialized, so a bundle read back from storage carries no ESpace bytes.
        /// </summary>
        [BsonIgnore][JsonIgnore]
        public byte[] ESpace { get; set; }

        [BsonField("Templates")]
        public IEnumerable<ScreenTemplate> ScreenTemplates { get; set; }

        public IEnumerable<ScreenTemplate> EmailTemplates { get; set; }

        public IEnumerable<BlockTemplate> SampleBlocks { get; set; }

        public SegmentationKind RuntimeKind { get; set; }

        public string Hash { get; set; }

        public string FileName { get; set; }

        [BsonId]
        public TemplatesBundleKey ComposedKey { get; set; }

        public string UseCase { get; set; }
    }
}
