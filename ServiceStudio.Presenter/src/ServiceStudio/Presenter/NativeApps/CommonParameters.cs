namespace ServiceStudio.Presenter.NativeApps
{
    /// <summary>
    /// Keys of the native apps builder telemetry.
    /// </summary>
    internal static class CommonParameters
    {
        // chosen: the tree holds no value for this (each key is its own name)
        internal static class Send
        {
            public const string NativeMobileApp_ApplicationDescription = "NativeMobileApp_ApplicationDescription";
            public const string NativeMobileApp_ApplicationGuid = "NativeMobileApp_ApplicationGuid";
            public const string NativeMobileApp_ApplicationName = "NativeMobileApp_ApplicationName";
            public const string NativeMobileApp_ExceptionMessage = "NativeMobileApp_ExceptionMessage";
            public const string NativeMobileApp_Method = "NativeMobileApp_Method";
        }
    }
}
