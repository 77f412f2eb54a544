/*
 * Whether a signature is invalid, valid, or not needed.
 */
namespace ServiceStudio.Model
{
    public enum SignatureState
    {
        Invalid = 0,
        Valid = 1,
        NotNeeded = 2
    }
}
