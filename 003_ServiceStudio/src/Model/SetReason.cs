namespace ServiceStudio.Model
{
    /// <summary>
    /// Reason for setting a Property
    /// This is used when setting a property and informing observers of that change
    /// Example: 
    ///   By default, when a property is changed, the update reason sent to observers
    ///   is 'UpdateReason.PropertyChanged', unless the reason was given
    /// Example:
	///   An Observer may check if a certain property was changed because of an 
	///   entity replacement operation in a DataSource replace operation
	///   This is particularly useful when multiple observers need to check separately
	///   for property changes with different requisites, since we would support choosing reasons
    /// </summary>
    public enum SetReason
    {
        /// <summary>
        /// Default reason for setting a property
        /// </summary>
        PropertyChanged,

        /// <summary>
        /// Entity property of a DataSet object was replaced
        /// </summary>
        ReferenceReplaced,

        /// <summary>
        /// Reason for invoking OnPropertyChanged, for merge porpuses. Not an actual property change.
        /// </summary>
        Merge
    }
}
