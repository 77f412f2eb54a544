/*
 * Json.NET shapes for DevTools protocol traffic. ChromeCommand is the outgoing request,
 * ChromeCommandResult and its subclass read replies matched by id, and ChromeCommandErrorResult
 * reads an error reply. The ChromeEvent subclasses read incoming events. With
 * MemberSerialization.OptIn only members marked JsonProperty are read or written. Each event class
 * inherits the method field and adds its own params shape, so the same message text can be read
 * first as ChromeEvent and then as a specific event.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.Requests
{
    [JsonObject(MemberSerialization.OptIn)]
    class CallFrame
    {
        [JsonProperty("callFrameId")]
        public string CallFrameId { get; set; }

        [JsonProperty("functionName")]
        public string FunctionName { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class ChromeCommand
    {
        /// <summary>
        /// Parameterless constructor so Json.NET can create instances and callers can fill the
        /// properties themselves.
        /// </summary>
        public ChromeCommand() { }

        public ChromeCommand(int id, string method)
        {
            Id = id;
            Method = method;
        }

        [JsonProperty("method")]
        public string Method { get; set; }

        /// <summary>
        /// With DefaultValueHandling.Ignore, a null Params is left out of the JSON entirely instead
        /// of being written as "params": null.
        /// </summary>
        [JsonProperty("params", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Dictionary<string, object> Params { get; set; }

        /// <summary>
        /// The id is sent with the request and comes back in ChromeCommandResult.Id, which pairs a
        /// reply with its command.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class ChromeCommandResult
    {
        [JsonProperty("id")]
        public int Id { get; set; }
    }

    /// <summary>
    /// Reads the doubly nested result of an evaluation reply. For
    /// {"id":5,"result":{"result":{"type":"number","value":3}}} with T as int, Id is 5,
    /// Result.Result.Type is "number" and Result.Result.Value is 3.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    class EvalCommand<T> : ChromeCommandResult
    {
        [JsonProperty("result")]
        public EvalCommandResult<T> Result { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class EvalCommandResult<T>
    {
        [JsonProperty("result")]
        public JSValueType<T> Result { get; set; }
    }

    /// <summary>
    /// Value is bound straight to T, so a JSON value that cannot convert to T makes deserialization
    /// fail. A missing value leaves default(T).
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    class JSValueType<T>
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public T Value { get; set; }

        [JsonProperty("subtype")]
        public string SubType { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }


    /// <summary>
    /// Read when a reply carries an error object with a code and message in place of a result.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    class ChromeCommandErrorResult
    {
        [JsonProperty("error")]
        public ChromeCommandError Error { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class ChromeCommandError
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class ChromeEvent
    {
        [JsonProperty("method")]
        public string Method { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class DebuggerPausedEvent : ChromeEvent
    {
        [JsonProperty("params")]
        public DebuggerPausedEventArgs Params { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class DebuggerPausedEventArgs
    {
        [JsonProperty("callFrames")]
        public List<CallFrame> CallFrames { get; set; }

        /// <summary>
        /// Ids of the breakpoints that caused the pause, if any.
        /// </summary>
        [JsonProperty("hitBreakpoints")]
        public List<string> HitBreakpoints { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class FrameNavigatedEvent : ChromeEvent
    {
        [JsonProperty("params")]
        public FrameNavigatedEventArgs Params { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class FrameNavigatedEventArgs
    {
        [JsonProperty("frame")]
        public Frame Frame { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class Frame
    {
        /// <summary>
        /// In the DevTools protocol parentId is absent for a top-level frame, so it reads as null
        /// here.
        /// </summary>
        [JsonProperty("parentId")]
        public string ParentId { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class InspectorDetachedEvent : ChromeEvent
    {
        [JsonProperty("params")]
        public InspectorDetachedEventArgs Params { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class InspectorDetachedEventArgs
    {
        [JsonProperty("reason")]
        public string Reason { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class TargetCreatedEvent : ChromeEvent
    {
        [JsonProperty("params")]
        public TargetCreatedEventArgs Params { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class TargetCreatedEventArgs
    {
        [JsonProperty("targetInfo")]
        public TargetInfo TargetInfo { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class TargetInfo
    {
        [JsonProperty("targetId")]
        public string TargetId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class TargetDestroyedEvent : ChromeEvent
    {
        [JsonProperty("params")]
        public TargetDestroyedEventArgs Params { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class TargetDestroyedEventArgs
    {
        [JsonProperty("targetId")]
        public string TargetId { get; set; }
    }

    /// <summary>
    /// Message is kept as a raw string, so a protocol message nested inside it has to be parsed
    /// separately.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    class TargetGenericMsg : ChromeEvent
    {
        [JsonProperty("params")]
        public TargetGenericParam Params { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    class TargetGenericParam
    {
        [JsonProperty("targetId")]
        public string TargetId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
