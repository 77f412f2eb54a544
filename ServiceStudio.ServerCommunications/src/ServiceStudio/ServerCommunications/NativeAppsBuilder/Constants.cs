namespace ServiceStudio.ServerCommunications.NativeAppsBuilder
{
    /// <summary>
    /// Names of the Native Apps Builder service on the platform host (its REST routes sit under
    /// <c>&lt;proto&gt;://&lt;host&gt;/&lt;MODULE_NAME&gt;/</c>).
    /// </summary>
    internal static class Constants
    {
        internal static class NativeAppsBuilder
        {
            internal const string MODULE_NAME = "NativeAppsBuilder"; // chosen: the tree holds no value for this
        }
    }
}
