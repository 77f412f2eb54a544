using System;
using System.ComponentModel;
using SoldaVik.Exceptions;

#nullable disable

namespace SoldaVik
{
    /// <summary>
    /// The CPU architecture of the machine hosting this Bridania component
    /// </summary>
    public enum Architecture
    {
        X86,
        X64,
        Arm,
        Arm64,
        Unknown
    }

    /// <summary>
    /// Platform string enumerator, used together with DescriptionAttribute
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// Each Description gives the platform string used in requests, for example "macosx_arm64"
        /// for MacOSARM64.
        /// </summary>
        [Description("windows")]
        Windows,
        [Description("macosx")]
        MacOSX64,
        [Description("macosx_arm64")]
        MacOSARM64
    }

    internal interface IParser
    {
        /// <summary>
        /// action is null when the arguments do not name an action.
        /// </summary>
        UpdateParameters ParseCommandLineArguments(string[] arguments, out Action? action);

        /// <summary>
        /// Parses the text output of the component info command into ComponentInfo.
        /// </summary>
        ComponentInfo ParseComponentInfo(string output);
    }
}
