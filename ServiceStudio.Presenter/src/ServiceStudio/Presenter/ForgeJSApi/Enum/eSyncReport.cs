namespace ServiceStudio.Presenter.ForgeJSApi.Enum
{
    public enum eSyncReport
    {
        /// <summary>
        /// NA is the zero value and stands for no report yet.
        /// </summary>
        NA,
        OK,
        Failed,
        // chosen: the tree holds no value for this
        Synchronized
    }
}
