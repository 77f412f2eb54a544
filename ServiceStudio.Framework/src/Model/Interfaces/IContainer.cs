namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        /// <summary>
        /// Container widget of web screens (emails have IEmailContainer).
        /// </summary>
        public interface IContainer : IAbstractContainer
        {
        }
    }
}
