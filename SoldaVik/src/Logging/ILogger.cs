/*
 * Logging contract with LogMessage for one-off events, paired LogStart and LogStop calls for
 * tracked operations, LogException, and CreateMessage for building messages.
 */
using BridaNia.Telemetry.Events;
using System;
using System.Collections.Generic;

#nullable disable

namespace SoldaVik.Logging
{
    internal interface ILogger
    {
        void LogMessage(Message message, Dictionary<string, string> extraInfo = null);

        TelemetryOperation LogStart(Message message);

        void LogStop(Message message, Version oldVersion = null, Version newVersion = null);

        void LogException(Exception exception);

        Message CreateMessage(string id, string msgText, string msgCode);
    }
}
