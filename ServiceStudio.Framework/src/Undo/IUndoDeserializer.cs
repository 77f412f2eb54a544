/*
 * A binary deserializer that also accepts registrations of trackable objects; readers can test for
 * this type to behave accordingly.
 */
using ServiceStudio.Serialization;

namespace ServiceStudio.Undo {

    public interface IUndoDeserializer : IBinaryDeserializer {
        void Register(ITrackableObject obj);
    }
}
