using System;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo.ObjectLookups;

namespace ServiceStudio.Undo.Serialization
{
    /// <summary>
    /// One serialized snapshot of a trackable object: its type id, its identifier and its bytes.
    /// </summary>
    internal sealed class Data : IDisposable
    {
        private int typeId; // must not be stored in a way that we can turn into a ValueHolder
        private IObjectIdentifier id; // should not be stored in a way that we can turn into a ValueHolder
        private ByteArrayValueHolder data;
        
        public IObjectIdentifier Id
        {
            get { return id; }
        }

        public Data(ITrackableObject obj, SerializedObjects allSerializedObjects, SerializedObjects.ChildrenAddActionDelegate childrenAddAction)
        {
            typeId = SerializedObjects.GetTypeId(obj.GetType());
            id = obj.Id;
            // The byte holder is created with the owning eSpace instance id before the bytes are
            // stored.
            data = new ByteArrayValueHolder(id.OwnerESpaceInstanceId);

            var serializer = new UndoSerializer(allSerializedObjects, childrenAddAction);
            obj.Serialize(serializer);
            data.SetValue(serializer.GetData());
        }

        public ITrackableObject Deserialize(SerializedObjects allSerializedObjects, IUndoAndRedoObjectLookup objectLookup)
        {
            // Rebuilding goes through the constructor registered for typeId, so ids must come from
            // the same process-wide table that wrote them.
            var deserializer = new UndoDeserializer(allSerializedObjects, objectLookup, data.GetValue());
            return allSerializedObjects.CreateInstance(typeId, deserializer);
        }

        public void Dispose()
        {
            data.Dispose();
        }
    }
}
