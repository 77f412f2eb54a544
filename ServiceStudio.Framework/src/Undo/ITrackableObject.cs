namespace ServiceStudio.Undo {

    /// <summary>
    /// Defines the operations that an object should implement to be able to undo
    /// actions made upon it.
    /// </summary>
    public interface ITrackableObject : ServiceStudio.Serialization.ISSSerializable, WeakReferences.IObjectWithIdentifier {
        /// <summary>
        /// True while the object was created and not yet committed, so undo treats it as a
        /// creation.
        /// </summary>
        bool New { get; set; }
    }
}
