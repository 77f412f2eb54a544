namespace ServiceStudio.Model
{
    /// <summary>
    /// Outcome of casting a value to another type.
    /// </summary>
    public enum TypeCastResult
    {
        CastOK,
        CastWarning,
        CastError,
        CastInvalidRecords,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        CastSuccess = 4,
        // chosen: the tree holds no value for this
        Incompatible = 5,
        Supported = 6
    }
}
