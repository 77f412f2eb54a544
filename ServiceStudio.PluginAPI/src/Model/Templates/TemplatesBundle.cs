namespace ServiceStudio.PluginAPI.Model.Templates {
#pragma warning disable 1591

    /// <summary>
    /// Struct used to import a new template bundle into the IDE
    /// </summary>
    public struct TemplatesBundle {
        /// <summary>
        /// Holds the key, the module bytes and a hash for a bundle to import.
        /// </summary>
        public string Key { get; set; }
        public byte[] ESpace { get; set; }
        public string Hash { get; set; }
    }

    /// <summary>
    /// Struct used to set the templates bundle the one to use
    /// </summary>
    public struct TemplatesBundleKey {
        /// <summary>
        /// Names the bundle and use case to select. The Hash field identifies the bundle's content.
        /// </summary>
        public string Hash { get; set; }
        public string Key { get; set; }
        public string UseCase { get; set; }
    }

#pragma warning restore 1591
}
