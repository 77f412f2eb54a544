/*
 * Binary serializer used when recording undo snapshots. For each trackable object it hands the
 * embed-or-reference choice to SerializedObjects, which also queues child objects through the
 * supplied action. Type ids come from the same static table the deserializer uses to build
 * instances. Its flags mark the output as undo data and not any kind of hash.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Undo.Serialization
{
    internal sealed class UndoSerializer : BinarySerializer
    {
        private SerializedObjects allSerializedObjects;
        private SerializedObjects.ChildrenAddActionDelegate childrenAddAction;

        public UndoSerializer(SerializedObjects allSerializedObjects, SerializedObjects.ChildrenAddActionDelegate childrenAddAction)
        {
            this.allSerializedObjects = allSerializedObjects;
            this.childrenAddAction = childrenAddAction;
        }

        protected override bool ShouldEmbed(ISSSerializable obj)
        {
            // Objects that are not trackable are never embedded by this override.
            return obj is ITrackableObject && allSerializedObjects.CheckIfShouldEmbedAndHandleChildrenSerialization((ITrackableObject)obj, childrenAddAction);
        }

        protected override int GetTypeId(System.Type type)
        {
            // Sharing the static table keeps written type ids in step with
            // SerializedObjects.CreateInstance on the reading side.
            return SerializedObjects.GetTypeId(type);
        }

        public override bool ForUndo
        {
            get { return true; }
        }

        public override bool ForGeneralHash
        {
            get { return false; }
        }

        public override bool ForCompilationHash
        {
            get { return false; }
        }

        public override bool ForCompilationInterfaceHash
        {
            get { return false; }
        }

        public override bool ForDebuggerHash
        {
            get { return false; }
        }

        public override void Write(BridaNia.ObjectKeys.ObjectKey key)
        {
            // A null key is written as an empty string, so every key goes out as a plain string.
            Write(key == null ? string.Empty : key.ToString());
        }
    }
}
