/*
 * Keeps large values on disk and small ones in memory. SetValue measures the value with SizeOf;
 * above MaxSizeInMemory it serializes the value into a new storage made from the owner's instance
 * id and the type name, then clears the in-memory copy. GetValue reads from storage while its file
 * exists and otherwise returns the in-memory field. Dispose releases the current storage.
 */
using System;
using System.IO;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.WeakReferences
{
    internal abstract class ValueOnDiskHolder<T> : ValueHolder<T>, IValueOnDiskHolder<T>, IDisposable where T : class
    {
        internal const int MaxSizeInMemory = 262144; // 0x40 000;
        IStorage storage;
        T val;
        Func<Guid, string, IStorage> newStorage;
        readonly Guid OwnerGuid;

        protected abstract int SizeOf(T value);
        protected abstract void Serialize(Stream stream, T value);
        protected abstract T Deserialize(Stream stream);

        public ValueOnDiskHolder(AbstractObject owner, Func<Guid, string, IStorage> newStorage) : this(owner.OwnerESpace.InstanceId, newStorage)
        { }

        public ValueOnDiskHolder(Guid ownerEspaceInstanceId, Func<Guid, string, IStorage> newStorage)
        {
            this.newStorage = newStorage;
            OwnerGuid = ownerEspaceInstanceId;
        }

        public override T GetValue()
        {
            if (this.storage != null && this.storage.FilePathExists())
            {
                return this.storage.Read<T>(Deserialize);
            }
            return this.val;
        }

        public override void SetValue(T value)
        {
            // For strings, 300000 characters exceed 262144 and go to storage; exactly 262144 stays
            // in memory because the test is strict.
            if (SizeOf(value) > MaxSizeInMemory)
            {
                this.storage = NewStorage();
                this.storage.Write(stream => Serialize(stream, value));
                this.val = null;
            }
            else
            {
                this.val = value;
                // Dropping the storage makes GetValue return this in-memory value even if an older
                // file still exists.
                this.storage = null;
            }
        }


        public void Dispose()
        {
            if (storage != null)
            {
                storage.Dispose();
            }
        }

        public IStorage NewStorage()
        {
            return newStorage?.Invoke(OwnerGuid, typeof(T).Name);
        }
    }
}
