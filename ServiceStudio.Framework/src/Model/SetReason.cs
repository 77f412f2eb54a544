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
        Merge,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Default = 3,
        UserAction = 4,
        User = 5,
        AdjustWithinContext = 6,
        UI = 7,
        Parsing = 8,
        UserInput = 9,
        InitializingDefaultValue = 10,
        Propagation = 11,
        Normal = 12,
        FirstTimeCreation = 13,
        Creation = 14,
        EditProperty = 15,
        External = 16,
        WidgetCreationOnDesigner = 17,
        UserEdit = 18,
        UserSet = 19,
        UndoRedo = 20,
        Assign = 21,
        DialogSetValue = 22,
        Construction = 23,
        UserChange = 24,
        CreatedInEditor = 25,
        WholeConstruct = 26,
    }
}
