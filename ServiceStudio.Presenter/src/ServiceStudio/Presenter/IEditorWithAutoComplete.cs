namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for a controller presenter that supports element autocomplete
    /// </summary>
    public interface IEditorWithAutoComplete
    {
        /// <summary>
        /// Return if the element support autocomplete using Ctrl-space shortcut
        /// </summary>
        /// <returns><c>true</c> if the presenter should support this option, i.e. return <see cref="CanAutoComplete"/> value when asked for the element status</returns>
        bool AllowsAutoComplete();

        /// <summary>
        /// Determines if the element can currently autocomplete
        /// </summary>
        bool CanAutoComplete { get; }

        /// <summary>
        /// Asks element to autocomplete its value based on what is allowed pre and post the cursor
        /// </summary>
        void AutoComplete();
    }
}
