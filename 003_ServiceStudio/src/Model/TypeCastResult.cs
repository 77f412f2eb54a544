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
        CastInvalidRecords
    }
}
