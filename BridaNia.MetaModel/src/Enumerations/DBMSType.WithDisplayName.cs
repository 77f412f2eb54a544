namespace BridaNia.MetaModel.Enumerations
{
    using BridaNia.FrameworkExtensions;

    /// <summary>
    /// The display text comes from DBMSTypeExtensions.DisplayName rather than the member name.
    /// </summary>
    [DisplayNameMethod(typeof(DBMSTypeExtensions), nameof(DBMSTypeExtensions.DisplayName))]
    public enum DBMSType
    {
        /// <summary>
        /// All is zero, so it is the default value of an uninitialized field.
        /// </summary>
        All = 0,
        MySQL = 1,
        Oracle = 2,
        SqlServer = 3,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Undefined = 4,
        None = 5,
        BridaNia = 6
    }
}
