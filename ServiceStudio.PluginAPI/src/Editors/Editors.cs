/*
 * Declares plugin-facing data shapes: an abstract Editor whose subclasses must supply ReturnType,
 * a mutable ApplicationInfo bag of settable properties with no validation, and a context carrying
 * one boolean flag.
 */
using System;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.PluginAPI.Editors {
    public abstract class Editor : IDiscoverable {
        public abstract Type ReturnType { get; }
    }

    public class ApplicationInfo {
        public SegmentationKind ApplicationKind { get; set; }
        public string AppKey { get; set; }
        public string TemplateKey { get; set; }
        public string PrimaryColor { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Icon and PreProcessedIcon are independent auto-properties, so setting one leaves the
        /// other unchanged.
        /// </summary>
        public byte[] Icon { get; set; }
        public byte[] PreProcessedIcon { get; set; }
        public string AppInfoDocumentationUrl { get; set; }
    }

    public class ApplicationInfoEditorContext {
        public bool ShouldJumpToNewAppInfo { get; set; }
    }
}
