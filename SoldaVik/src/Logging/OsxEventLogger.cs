/*
 * macOS event logger that accepts the base class's version, channel and update id but discards
 * every event and exception, because both overrides are empty.
 */
using System;

namespace SoldaVik.Logging
{
    internal sealed class OsxEventLogger : AbstractEventLogger
    {
        internal OsxEventLogger(UpdateParameters updaterInfo, string updateId) : base(updaterInfo, updateId) { }

        public override void CreateEventLog(Message message)
        {
            //NOTE NO-OP
        }

        public override void CreateExceptionLog(Exception exception)
        {
            //NOTE NO-OP
        }
    }
}
