/*
 * Read-only configuration covering component identity and directories, how the updates endpoint
 * URL is composed, and the timeouts for download, updater finish and certificate validation.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web;
using static System.Char;
using static System.StringSplitOptions;
using Path = System.IO.Path;

#nullable disable

namespace SoldaVik
{
    internal interface ISettings
    {
        string Component { get; }

        string ComponentInfoCommandLine { get; }

        string ComponentExecFileName { get; }

        string ComponentAppFileName { get; }

        string ComponentRootDirectory { get; }

        string ComponentDirectory { get; }

        /// <summary>
        /// UpdaterFeatureToggles uses this when it is non-empty. Otherwise it uses
        /// ComponentAppFileName, or failing that Component, as a subfolder under the common data
        /// directory's BridaNia folder.
        /// </summary>
        string FeaturesOverrideDirectory { get; }

        string EndpointBase { get; }

        string EndpointVersion { get; }

        string EndpointName { get; }

        string EndpointChannel { get; }

        TimeSpan DownloadTimeout { get; }

        TimeSpan UpdaterFinishTimeout { get; }

        TimeSpan CertificateValidationTimeout { get; }
    }
}
