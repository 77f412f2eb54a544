/*
 * Base for platform event loggers. The constructor captures the updater's major version, channel
 * and update id, and FormatEventLogMessage prefixes any content with them so every subclass writes
 * entries tagged the same way.
 */
using System;

namespace SoldaVik.Logging
{
    internal abstract class AbstractEventLogger
    {
        private readonly string updaterMajorVersion;
        private readonly string updaterChannel;
        private readonly string updateId;

        protected AbstractEventLogger(UpdateParameters updaterInfo, string updateId)
        {
            this.updaterMajorVersion = updaterInfo.MajorVersion;
            this.updaterChannel = updaterInfo.Channel;
            this.updateId = updateId;
        }

        public abstract void CreateEventLog(Message message);

        public abstract void CreateExceptionLog(Exception exception);

        /// <summary>
        /// Example: version 3, channel beta, id 42 and content "done" end as "3 beta (#42): done"
        /// after the fixed prefix.
        /// </summary>
        protected string FormatEventLogMessage(string content) => $"BridaNia Updater {updaterMajorVersion} {updaterChannel} (#{updateId}): {content}";
    }
}
