/*
 * JSON messages exchanged over the pipes with Newtonsoft.Json: CommandRequest carries the mode,
 * the sender's IDE version and the arguments, CommandResponse carries only a status, and
 * ToResponse wraps a status in a response.
 */
using System;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;

internal class PipeMessages
{
    public abstract class MessageBase
    {
        public string Serialize() => JsonConvert.SerializeObject(this);
        public static T Deserialize<T>(string json)
            where T : MessageBase
        {
            // Any parse error returns null instead of throwing, so callers must check for null.
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch { }
            return default!;
        }
    }

    internal class CommandRequest : MessageBase
    {
        public ToggleState Mode { get; set; }
        public string IdeVersion { get; set; }
        public string[] Arguments { get; set; }

        public Version GetVersion()
        {
            // Null or empty strings and unparsable ones such as "abc" give null; "1.2" parses.
            if (!CollectionsExtensions.IsNullOrEmpty(IdeVersion))
            {
                try
                {
                    return new Version(IdeVersion);
                }
                catch { }
            }
            return null;
        }
    }

    internal class CommandResponse : MessageBase
    {
        public ResolutionChoice Status { get; set; }
    }
}

internal static class StatusExtensions
{
    public static PipeMessages.CommandResponse ToResponse(this ResolutionChoice status)
        => new PipeMessages.CommandResponse
        {
            Status = status
        };
}
