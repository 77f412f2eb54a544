/*
 * Keeps strings in memory until their length in characters passes the on-disk threshold, and
 * writes larger ones with BinaryWriter as a length-prefixed string.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using System.IO;
using System;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.WeakReferences
{
    internal sealed class StringValueHolder : ValueOnDiskHolder<string>
    {
        public StringValueHolder(AbstractObject owner)
            : base(owner, Storage.NewStorageWithExtension)
        { }

        public StringValueHolder(Guid ownerEspaceInstanceId)
            : base(ownerEspaceInstanceId, Storage.NewStorageWithExtension)
        { }

        protected override int SizeOf(string value)
        {
            // Null counts as size 0, so it always stays in memory and never reaches writer.Write,
            // which throws on null.
            return value != null ? value.Length : 0;
        }

        protected override void Serialize(Stream stream, string value)
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
                writer.Write(value);
        }

        protected override string Deserialize(Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream))
                return reader.ReadString();
        }
    }
}
