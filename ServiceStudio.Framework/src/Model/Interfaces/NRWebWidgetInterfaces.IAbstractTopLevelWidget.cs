namespace ServiceStudio.Model.Interfaces
{
    public static partial class NRWebWidgetInterfaces
    {
        /// <summary>
        /// The top-level reactive web widgets; WidgetVisitor and RecursiveWidgetVisitor hand them on
        /// as IAbstractNRWebWidget.
        /// </summary>
        public interface IAbstractTopLevelWidget : IAbstractNRWebWidget
        {
        }
    }
}
