namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for a controller presenter that may comment lines of code
    /// </summary>
    public interface IEditorWithComments
    {
        /// <summary>
        /// Return if the element support comments using Ctrl-K shortcut
        /// </summary>
        /// <returns><c>true</c> if the presenter should support this option, i.e. return <see cref="CanCommentLines"/> value when asked for the element status</returns>
        bool AllowsComments();

        /// <summary>
        /// Determines if the element can currently comment lines
        /// </summary>
        bool CanCommentLines { get; }

        /// <summary>
        /// Comments all the selected lines
        /// </summary>
        void CommentLines();

        /// <summary>
        /// Determines if the element can currently uncomment lines
        /// </summary>
        bool CanUncommentLines { get; }

        /// <summary>
        /// Uncomments all selected lines
        /// </summary>
        void UncommentLines();
    }
}
