/*
 * Serializes debugger client payload events into an XML string with one element named after the
 * event's runtime type. The public ToXml finds by reflection the overload for that runtime type
 * and lets it write into an XmlWriter over a StringWriter. Each overload writes its own fields and
 * the shared event fields as attributes. Events with a stack then get a nested Stack element.
 * Failures are logged and give an empty string.
 */
using System;
using System.Xml;
using System.IO;
using BridaNia.DebuggerClient.Payloads;
using System.Diagnostics;
using ServiceStudio.Common;

namespace ServiceStudio.ServerCommunications.API
{
    public static class DebuggerPayloadToXmlExtensions
    {
        private static readonly TraceSwitch Trace = new OSTraceSwitch("DebuggerPayloadToXmlExtensions", String.Empty);

        /// <summary>
        /// Returns the XML text, or "" when anything throws.
        /// </summary>
        public static String ToXml(this DebuggerEvent evt)
        {
            try
            {
                using (StringWriter stringWriter = new StringWriter())
                {
                    // The writer is disposed before stringWriter.ToString runs, and disposing
                    // flushes its buffered output into the StringWriter. Reading any earlier could
                    // return incomplete text.
                    using (XmlWriter writer = XmlWriter.Create((TextWriter)stringWriter))
                    {
                        // The lookup needs an exact match on (runtime type, XmlWriter). If no
                        // overload matches, the null-conditional skips the call and no event
                        // element is written. The target given to Invoke is ignored because the
                        // overloads are static.
                        typeof(DebuggerPayloadToXmlExtensions).GetMethod("ToXml", new[] { evt.GetType(), typeof(XmlWriter) })?.Invoke(evt, new object[] { evt, writer });
                    }
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                TraceExtensions.WriteLineError(Trace, "Error converting debugger application event to Xml: " + ex.Message);
                return "";
            }
        }

        public static void ToXml(this ApplicationIsBeingRedeployedEvent evt, XmlWriter writer)
        {
            // Boolean fields are written through ToString, so they appear as "True" or "False".
            writer.WriteStartElement(evt.GetType().Name);
            WriteStringValue(writer, evt.FromRedeployEvent.ToString(), "fromRedeployEvent");
            WriteStringValue(writer, evt.HasSuspendedThreads.ToString(), "hasSuspendedThreads");
            evt.WriteDebuggerEventFields(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this AtBreakpointEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            WriteStringValue(writer, evt.BreakpointType.ToString(), "breakpointType");
            WriteStringValue(writer, evt.ExtraInfo, "extraInfo");
            evt.WriteDebuggerEventFields(writer);
            // All attributes must be written before the first child element, because XmlWriter
            // cannot add attributes once element content has started. That is why the shared
            // fields come before WriteStack in every overload that has one.
            evt.WriteStack(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this BeforeSuspendEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            evt.WriteDebuggerEventFields(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this ConcurrentAtBreakpointEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            WriteStringValue(writer, evt.Username, "username");
            evt.WriteDebuggerEventFields(writer);
            evt.WriteStack(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this ContinueEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            evt.WriteDebuggerEventFields(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this DebugSessionStartedEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            WriteStringValue(writer, evt.EspaceHash, "eSpaceHash");
            WriteStringValue(writer, evt.EspaceVersionId.ToString(), "eSpaceVersionId");
            evt.WriteDebuggerEventFields(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this ExceptionThrownEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            WriteStringValue(writer, evt.Message.ToString(), "message");
            evt.WriteDebuggerEventFields(writer);
            evt.WriteStack(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this LoggedInUsersChangedEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            WriteStringValue(writer, evt.LoggedInUsers, "loggedInUsers");
            evt.WriteDebuggerEventFields(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this StopDebugSessionEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            // A null MsgId produces no msgId attribute, since WriteStringValue skips null values.
            WriteStringValue(writer, evt.MsgId, "msgId");
            evt.WriteDebuggerEventFields(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this ThreadEndEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            WriteStringValue(writer, evt.Username, "username");
            WriteStringValue(writer, evt.LastBreakpoint, "lastBreakpoint");
            WriteStringValue(writer, evt.LastCommand.ToString(), "lastCommand");
            evt.WriteDebuggerEventFields(writer);
            writer.WriteEndElement();
        }

        public static void ToXml(this ThreadHandledByAnotherUserEvent evt, XmlWriter writer)
        {
            writer.WriteStartElement(evt.GetType().Name);
            evt.WriteDebuggerEventFields(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Fields common to every event, written as attributes on the event's own element, with
        /// numeric and boolean values passed through ToString.
        /// </summary>
        private static void WriteDebuggerEventFields(this DebuggerEvent evt, XmlWriter writer)
        {
            WriteStringValue(writer, evt.RequestId, "requestId");
            WriteStringValue(writer, evt.ThreadId, "threadId");
            WriteStringValue(writer, evt.ThreadName, "threadName");
            WriteStringValue(writer, evt.IsLongLivedRequest.ToString(), "isLongLivedRequest");
            WriteStringValue(writer, evt.ClientThreadId.ToString(), "clientThreadId");
            WriteStringValue(writer, evt.EventId.ToString(), "eventId");
            WriteStringValue(writer, evt.InPTA.ToString(), "inPTA");
        }

        /// <summary>
        /// Frames are nested rather than listed: each StackElem element contains the next frame's
        /// element. A three-frame stack therefore gives Stack &gt; StackElem &gt; StackElem &gt;
        /// StackElem.
        /// </summary>
        private static void WriteStack(this DebuggerEventWithStack evt, XmlWriter writer)
        {
            writer.WriteStartElement("Stack");
            WriteStackElement(writer, evt.Stack.StackElem);
            writer.WriteEndElement();
        }

        private static void WriteStackElement(XmlWriter writer, StackElement StackElem)
        {
            writer.WriteStartElement("StackElem");
            WriteStringValue(writer, StackElem.EspaceName, "espaceName");
            WriteStringValue(writer, StackElem.FunctionName, "functionName");
            WriteStringValue(writer, StackElem.FunctionId, "functionId");
            WriteStringValue(writer, StackElem.FunctionType, "functionType");
            WriteStringValue(writer, StackElem.Breakpoint, "breakpoint");
            WriteStringValue(writer, StackElem.PreviousBreakpoint, "previousBreakpoint");
            WriteStringValue(writer, StackElem.BreakpointType.ToString(), "breakpointType");
            WriteStringValue(writer, StackElem.FunctionLeft, "functionLeft");
            // Recursion stops at the frame whose StackElem is null, so recursion depth equals the
            // number of frames.
            if (StackElem.StackElem != null)
            {
                WriteStackElement(writer, StackElem.StackElem);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A null value omits the attribute entirely, while an empty string writes it with an empty
        /// value, so readers can tell the two apart. A null or empty field name also writes
        /// nothing.
        /// </summary>
        private static void WriteStringValue(XmlWriter writer, String val, String fieldName)
        {
            if (val != null && !String.IsNullOrEmpty(fieldName))
            {
                writer.WriteAttributeString(fieldName, val);
            }
        }
    }
}
