/*
 * Appends each log call as a block of entry lines to a file in the local application data folder,
 * opening and closing the file per call. Each instance names its file with a new GUID, so
 * instances never share a file, and an optional whitelist of key fragments limits which entries
 * get written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.ServerCommunications
{
    public class FileLoggerSource : ILoggerSource, IDisposable
    {
        public FileLoggerSource(IEnumerable<string> whiteList = null)
        {
            if (!File.Exists(LogFilePath))
            {
                File.Create(LogFilePath).Dispose();
            }

            _whiteList = whiteList ?? Enumerable.Empty<string>();
        }

        public void Log(string title, Dictionary<string, string> data)
        {
            // Locks on this instance's path string, so concurrent Log calls on one instance write
            // whole blocks one after another.
            lock (LogFilePath)
            {
                using (var writer = new StreamWriter(LogFilePath, true))
                {
                    writer.WriteLine(string.Empty);
                    writer.WriteLine($" --- BEGIN --- {title} ({DateTime.Now}) ---");
                    data?.Where(this.WhiteListFilter).Apply((x, i) => writer.WriteLine($"[{x}][{i}"));
                    writer.WriteLine(" --- END --- ");
                    writer.Close();
                }
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// An empty whitelist passes every entry; otherwise a key passes if it contains any
        /// fragment ignoring case, so fragment "url" lets key "ServerUrl" through.
        /// </summary>
        private bool WhiteListFilter(KeyValuePair<string, string> kv) => _whiteList.IsEmpty() || _whiteList.Any(x => kv.Key.ToLower().Contains(x.ToLower()));

        private readonly IEnumerable<string> _whiteList;

        private readonly string LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            "Logger" + Guid.NewGuid().ToString() + ".log");
    }
}
