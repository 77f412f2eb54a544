/*
 * Enumerations for callback kind, default-value sending, and the ABAP origin of a structure.
 */
namespace ServiceStudio.Plugin.SAP.Enumerations;

public enum CallbackType
{
    Unknown = 0,
    OnBeforeConnection = 1,
    OnBeforeCall = 2,
    OnAfterCall = 3
}

public enum DefaultValueBehavior
{
    Send = 0,
    DontSend = 1
}

public enum OriginalABAPStructureType
{
    Table = 0,
    Structure = 1,
    Class = 2
}
