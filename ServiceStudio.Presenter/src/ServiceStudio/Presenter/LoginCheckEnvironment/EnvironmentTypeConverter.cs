namespace ServiceStudio.Presenter.LoginCheckEnvironment
{
    using System;
    using Newtonsoft.Json;
    using static BridaNia.Communication.Identity.HostInfo;

    /// <summary>
    /// Reads an environment type given either as its name (any letter case) or as its number, and
    /// writes it as its name. Null, an unknown name or an undefined number read as NotDefined, so a
    /// new type sent by the server does not fail the whole lookup.
    /// </summary>
    public sealed class EnvironmentTypeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) =>
            objectType == typeof(EnvironmentType) || objectType == typeof(EnvironmentType?);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    return objectType == typeof(EnvironmentType?) ? null : (object)EnvironmentType.NotDefined;
                case JsonToken.Integer:
                    {
                        long number = Convert.ToInt64(reader.Value);
                        return Enum.IsDefined(typeof(EnvironmentType), (int)number) ? (EnvironmentType)(int)number : EnvironmentType.NotDefined;
                    }
                case JsonToken.String:
                    {
                        string text = ((string)reader.Value)?.Trim();
                        if (int.TryParse(text, out int number))
                        {
                            return Enum.IsDefined(typeof(EnvironmentType), number) ? (EnvironmentType)number : EnvironmentType.NotDefined;
                        }
                        return Enum.TryParse(text, true, out EnvironmentType parsed) ? parsed : EnvironmentType.NotDefined;
                    }
                default:
                    reader.Skip();
                    return EnvironmentType.NotDefined;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteValue(((EnvironmentType)value).ToString());
        }
    }
}
