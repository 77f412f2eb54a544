/*
 * Gives platform crash-metadata services a shared keyword test that marks text as crash-related,
 * plus constants for a ten-minute window and a count of ten events, and a plain pair of file name
 * and contents.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter.Crash
{
    public abstract class BaseCrashMetadataService
    {
        /// <summary>
        /// 10 × 60 × 1000 = 600,000 milliseconds.
        /// </summary>
        protected const long TimeWindowMs = 10 * 60 * 1000;
        protected const int MaxCrashEvents = 10;

        protected bool IsCrashRelated(string crashDetails)
        {
            if (crashDetails.IsNullOrEmpty()) return false;

            // The match is case-insensitive and anywhere in the text, so "Errors" or "crashed"
            // also count; null or empty text never counts.
            return _CrashIndicators.Any(indicator => crashDetails.IndexOf(indicator, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static readonly string[] _CrashIndicators =
        {
            "Stack Trace",
            "Exception",
            "Error",
            "unhandled",
            "fatal",
            "crash"
        };
    }

    public struct CrashMetadataFile
    {
        public string FileName;
        public string Contents;

        public CrashMetadataFile(string fileName, string contents)
        {
            FileName = fileName;
            Contents = contents;
        }
    }
}
