namespace ServiceStudio.Model
{
    /// <summary>
    /// Reason for updating a Collection
    /// This is used when updating a collection and informing observers of that change
    /// Example: 
    ///   By default, when a property is changed, the update reason sent to observers
    ///   is 'UpdateReason.PropertyChanged', unless the reason was given
	/// Example:
	///   An Observer may check if a collection element was moved or added in order to acquire
	///   the element and add it to another collection
	///   This is particularly useful when multiple observers need to check separately
	///   for collection updates with different requisites, since we would support choosing reasons
    /// </summary>
    public enum UpdateReason
    {
        /// <summary>
        /// Default reason for updating a collection or one of it's properties
        /// </summary>
        PropertyChanged,

        /// <summary>
        /// A property on a child element was updated and a notification was sent to remotes
        /// </summary>
        ChildUpdated,

        /// <summary>
        /// A child element was added to the collection
        /// </summary>
        ChildCreated,

        /// <summary>
        /// A child element was removed from the collection
        /// </summary>
        ChildDeleted,

        /// <summary>
        /// A child element was moved out of the collection
        /// </summary>
        ChildMoved
    }
}
