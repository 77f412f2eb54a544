namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        /// <summary>
        /// Link widget (a submit widget shown as a link).
        /// </summary>
        public interface ILink : IAbstractSubmitWidget
        {
        }
    }
}
