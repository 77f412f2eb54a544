/// <summary>
/// Turns a byte array into a string, or stores the bytes on a target typed only as object.
/// </summary>
internal interface IByteArrayConverter
{
    string ToStringFromBytes(byte[] bytes);
    void StoreBytes(object target, byte[] bytes);
}
