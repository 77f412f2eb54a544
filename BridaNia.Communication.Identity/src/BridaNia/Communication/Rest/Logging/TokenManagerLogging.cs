namespace BridaNia.Communication.Rest.Logging
{
    /// <summary>Names the trace source the token managers write to.</summary>
    public static class TokenManagerLogging
    {
        public const string SourceName = "BridaNia.Communication.TokenManager";

        public static string SourceLogKey()
        {
            return SourceName;
        }
    }
}
