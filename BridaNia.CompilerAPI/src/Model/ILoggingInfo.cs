using BridaNia.RuntimeCommon;
using System.IO;

namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// Passed to DumpActionImplementation alongside a TextWriter. Each setter also takes a writer,
    /// so logging changes can be written into the generated code.
    /// </summary>
    public interface ILoggingInfo
    {
        /// <summary>
        /// Update the original logging endpoint to a certain value.
        /// </summary>
        [STAttribute(Throws = "java.io.IOException")]
        void SetLoggingEndpoint(TextWriter writer, string endpoint);

        /// <summary>
        /// Update the log record source to a certain value.
        /// </summary>
        [STAttribute(Throws = "java.io.IOException")]
        void SetLoggingSource(TextWriter writer, string source);

        /// <summary>
        /// Update the log record detail to a certain value.
        /// </summary>
        [STAttribute(Throws = "java.io.IOException")]
        void SetLoggingDetail(TextWriter writer, string message, string detail, string detailLabel);
    }
}
