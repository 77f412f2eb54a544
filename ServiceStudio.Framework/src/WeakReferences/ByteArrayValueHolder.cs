/*
 * Keeps a byte-array property on disk through ValueOnDiskHolder. The size is the array length (0
 * for null), and the stream holds the raw bytes.
 */
using System.IO;
using ServiceStudio.Common;
using ServiceStudio.Model;


namespace ServiceStudio.WeakReferences
{
  /// <summary>
  /// Holds a property value on disk.
  /// </summary>
  sealed class ByteArrayValueHolder : ValueOnDiskHolder<byte[]>
  {
    public ByteArrayValueHolder(AbstractObject owner) : base(owner, Common.Storage.NewStorageWithExtension) { }
    public ByteArrayValueHolder(System.Guid ownerEspaceInstanceId) : base(ownerEspaceInstanceId, Common.Storage.NewStorageWithExtension) { }

    protected override int SizeOf(byte[] value)
    {
      if (value == null)
        return 0;
      return value.Length;
    }

    protected override void Serialize(System.IO.Stream stream, byte[] value)
    {
      using (BinaryWriter writer = new BinaryWriter(stream))
        writer.Write(value);
    }

    protected override byte[] Deserialize(Stream stream)
    {
      using (BinaryReader reader = new BinaryReader(stream))
        return reader.ReadBytes((int)stream.Length);
    }
  }
}
