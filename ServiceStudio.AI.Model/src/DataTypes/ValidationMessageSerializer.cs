/*
 * Turns a verification message into a Json.NET record, resolving the object it points at into
 * text. Message and detail come from the message definition, and the target is looked up from its
 * identifier and described by its expression text or display name.
 */
using System;
using Newtonsoft.Json;
using ServiceStudio.Model;
using ServiceStudio.Verify;

namespace ServiceStudio.AI.Model.DataTypes
{
    public static class ValidationMessageSerializer
    {
        public static ValidationMessageInfo Serialize(VerifyMessage msg)
        {
            // The lookup may give null, which leaves TargetObject and TargetObjectKind null
            // instead of throwing.
            AbstractObject targetObject = msg.ObjectIdentifier.TryGetAbstractObject();
            return new ValidationMessageInfo
            {
                Message = msg.MessageDefinition.Message,
                Detail = msg.MessageDefinition.Detail,
                TargetObject = (targetObject is BridaNia.Model.IExpression expression)
                    ? expression.Serialize()
                    : targetObject?.DisplayName,
                TargetObjectKind = targetObject?.KindDisplayName(),
                TargetProperties = msg.PropertyNames
            };
        }

        [Serializable]
        public class ValidationMessageInfo
        {
            [JsonProperty("msg")] public string Message { get; set; }

            [JsonProperty("msgDetail")] public string Detail { get; set; }

            [JsonProperty("targetObject")] public string TargetObject { get; set; }

            [JsonProperty("targetObjectKind")] public string TargetObjectKind { get; set; }

            [JsonProperty("targetProperties")] public string[] TargetProperties { get; set; }
        }
    }
}
