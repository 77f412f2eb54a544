namespace ServiceStudio.Model.Interfaces
{
    public interface ITextWidget : IWidget
    {
        /// <summary>
        /// The widget's text (the Value of the text widgets).
        /// </summary>
        string Text { get; set; }
        string[] CssClasses { get; }
    }
}
