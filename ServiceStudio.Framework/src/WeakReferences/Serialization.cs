using BridaNia.MetaModel;
using ServiceStudio.Model;
using ServiceStudio.Serialization;

namespace ServiceStudio.WeakReferences {

    /// <summary>
    /// Object with a stable identifier that lives beyond the object in memory.
    /// </summary>
    public interface IObjectWithIdentifier {
        IObjectIdentifier Id { get; }
    }

    public interface IObjectIdentifier {

        /// <summary>
        /// GetObject can load the object; the Try forms may return null, and the IfLoaded form
        /// never loads.
        /// </summary>
        IObjectWithIdentifier GetObjectForDefaultHandler();

        IObjectWithIdentifier TryGetObjectForDefaultHandler();

        IObjectWithIdentifier TryGetObjectIfLoadedForDefaultHandler();

        /// <summary>
        /// Read or write the identifier of this identifier to/from disk.
        /// </summary>
        void Serialize(IBinarySerializer serializer);

        /// <summary>
        /// Instance id of the e-space owning the object; see OverrideESpaceInstanceId in presenter
        /// state.
        /// </summary>
        System.Guid OwnerESpaceInstanceId { get; }

        /// <remarks>
        /// Don't add more <code>Save</code> methods to this interface unless strictly necessary, as we don't want multiple
        /// way of doing the same thing. E.g. one great use case to add a <code>Save</code> method would be
        /// support non-default XML attribute naming..
        /// </remarks>
        void Save(IPropertyMetadata keyProperty, IXmlSerializer saver);
    }
}
