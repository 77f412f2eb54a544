namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Telemetry parameters of the login environment check.
    /// </summary>
    public static class TelemetryPropertyNames
    {
        // chosen: the tree holds no value for this
        public const string KEY_ENVIRONMENT_STATE = "KEY_ENVIRONMENT_STATE";
        public const string KEY_ENVIRONMENT_URL = "KEY_ENVIRONMENT_URL";
        public const string KEY_ERROR_INFO = "KEY_ERROR_INFO";
        public const string KEY_LOGIN_API_TYPE = "KEY_LOGIN_API_TYPE";
        public const string KEY_LOGIN_ERROR_MESSAGE_LOCAL_DATA = "KEY_LOGIN_ERROR_MESSAGE_LOCAL_DATA";
        public const string KEY_TRY_GET_ENVIRONMENT_ERROR_TYPE_CHANGED = "KEY_TRY_GET_ENVIRONMENT_ERROR_TYPE_CHANGED";
    }
}
