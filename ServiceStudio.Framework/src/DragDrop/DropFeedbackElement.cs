using ServiceStudio.Model;

namespace ServiceStudio.DragDrop
{
    #region Public

    // Individual feedback from a drag that generates more than 1 feedback
    public sealed class DropFeedbackElement
    {
        /// <summary>
        /// One icon and text pair; neither value is checked, so both may be null.
        /// </summary>
        public DropFeedbackElement(Icon icon, string text)
        {
            this.Icon = icon;
            this.Text = text;
        }

        public Icon Icon { get; }
        public string Text { get; }
    }

    #endregion // Public
}
