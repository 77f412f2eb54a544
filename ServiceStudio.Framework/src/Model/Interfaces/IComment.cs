namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        /// <summary>
        /// Comment widget: a note on the screen that is not rendered.
        /// </summary>
        public interface IComment : IAbstractTopLevelWidget, IExpandableWidget
        {
            /// <summary>
            /// The comment's text.
            /// </summary>
            string Text { get; }
        }
    }
}
