/*
 * Records an uploaded file's link, type, name and description as a FileUpload event. The typed
 * constructor stores the given type as is, while CreateFromFileName derives the type from the
 * file's extension.
 */
using System;
using System.IO;

using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    public class TelemetryFileUpload : TelemetryEvent
    {
        [JsonProperty("ver")] private const string Version = "0.1";

        [JsonProperty("fileType")]
        public string FileType;

        [JsonProperty("url")]
        public string Url;

        [JsonProperty("description")]
        public string Description;

        [JsonProperty("filename")]
        public string Filename;

        public TelemetryFileUpload() : base(EventType.FileUpload)
        {}

        public TelemetryFileUpload(EventType relatedEventType) : base(EventType.FileUpload, relatedEventType)
        {}

        public TelemetryFileUpload(string downloadUrl, string fileType, string filename, string description = "") : this()
        {
            Url = downloadUrl;
            FileType = fileType;
            Filename = filename;
            Description = description;
        }

        /// <summary>
        /// Takes the text after the last dot of the name: "logs/run.tar.gz" gives ".gz", then "gz".
        /// A null name, or one Path rejects, throws inside the try, which is swallowed and leaves
        /// the type empty. The initializer uses the parameterless constructor, so no related type
        /// is set.
        /// </summary>
        public static TelemetryFileUpload CreateFromFileName(string downloadUrl, string filename, string description = "")
        {
            string extension = "";
            try
            {
                extension = Path.GetExtension(filename).Replace(".", "");
            }
            catch
            {}

            // A name with no extension, such as "README", falls back to "bin".
            if (extension.Length == 0)
                extension = "bin";

            return new TelemetryFileUpload
            {
                Url = downloadUrl,
                FileType = extension,
                Filename = filename,
                Description = description,
            };
        }

    }
}
