/*
 * Lists the bundle keys a server offers, with the hostname as the LiteDB document id.
 */
#pragma warning disable

namespace ServiceStudio.Plugins.Templates.Common.Model
{
    using LiteDB;

    using System.Collections.Generic;

    internal class ServerTemplates
    {
        [BsonId]
        public string ServerHostname { get; set; }

        public IEnumerable<TemplatesBundleKey> BundleKeys { get; set; }
    }
}
