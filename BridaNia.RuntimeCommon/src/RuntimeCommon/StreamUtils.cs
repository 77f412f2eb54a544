using System.IO;
using System.Text;

namespace BridaNia.RuntimeCommon {

    public static class StreamUtils {

        /// <summary>
        /// Copies the rest of the source stream into the destination.
        /// </summary>
        public static void PumpStream(this Stream source, Stream destination) {
            source.CopyTo(destination);
        }

        /// <summary>
        /// The rest of the stream as a byte array.
        /// </summary>
        public static byte[] ToArray(this Stream stream) {
            if (stream is MemoryStream memoryStream && memoryStream.Position == 0) {
                return memoryStream.ToArray();
            }
            using (var ms = new MemoryStream()) {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Writes the text as UTF-8 preceded by its byte length (7-bit encoded, as BinaryWriter
        /// does), so that ReadString can read it back from a stream that goes on with other data.
        /// </summary>
        public static void WriteString(this Stream stream, string text) {
            using (var writer = new BinaryWriter(stream, new UTF8Encoding(false), leaveOpen: true)) {
                writer.Write(text ?? string.Empty);
            }
        }

        /// <summary>
        /// Reads a string written by WriteString.
        /// </summary>
        public static string ReadString(this Stream stream) {
            using (var reader = new BinaryReader(stream, new UTF8Encoding(false), leaveOpen: true)) {
                return reader.ReadString();
            }
        }
    }
}
