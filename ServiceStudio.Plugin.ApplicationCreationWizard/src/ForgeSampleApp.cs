/*
 * Maps one sample app entry of a Forge JSON response onto an object. JSON names map to the
 * properties, the segmentation kind is read as its enum name, and screenshots arrive as objects
 * that each hold a url field. Two properties that the serializer ignores parse the key and decode
 * the base64 icon on every read. Equality and hashing use AppKey alone, so two entries with the
 * same key count as equal, which also drives List.Remove.
 */
using Newtonsoft.Json;
using BridaNia.ObjectKeys;
using Newtonsoft.Json.Converters;
using System;

namespace ServiceStudio.Plugin.ApplicationCreationWizard
{
    internal class ForgeSampleApp
    {
        [JsonProperty("name")]
        internal string Name { get; set; }

        [JsonProperty("appKey")]
        internal string AppKey { get; set; }

        [JsonProperty("icon")]
        internal string Icon { get; set; }

        [JsonProperty("description")]
        internal string Description { get; set; }

        [JsonProperty("documentationUrl")]
        internal string DocumentationUrl { get; set; }

        [JsonProperty("livePreviewUrl")]
        internal string LivePreviewUrl { get; set; }

        [JsonProperty("segmentationKind")]
        [JsonConverter(typeof(StringEnumConverter))]
        internal SegmentationKind SegmentationKind { get; set; }

        [JsonProperty("screenshotsUrls")]
        internal ScreenshotUrl[] ScreenshotUrls { get; set; }

        [JsonIgnore]
        internal ObjectKey AppKeyObject
        {
            // Parsed again on every read; nothing is cached.
            get { return ObjectKey.Parse(AppKey); }
        }

        [JsonIgnore]
        internal byte[] IconBytes
        {
            // Decodes on every read. Convert.FromBase64String throws on a null or non-base64 Icon,
            // so check Icon first.
            get { return Convert.FromBase64String(Icon); }
        }

        public override bool Equals(object otherObj)
        {
            ForgeSampleApp other = otherObj as ForgeSampleApp;
            // An ordinal key comparison; two apps whose AppKey is null compare equal.
            return other != null && this.AppKey == other.AppKey;
        }

        public override int GetHashCode()
        {
            // A null key hashes to 0, which keeps this consistent with Equals treating null keys
            // as equal.
            return AppKey == null ? 0 : AppKey.GetHashCode();
        }
    }

    /// <remarks>
    /// The reason for this to exist is that currently Service Studio's 
    /// native code does not support deserializing this class.
    /// </remarks>
    internal class ScreenshotUrl
    {
        [JsonProperty("url")]
        internal string screenshotUrl { get; set; }
    }
}
