/*
 * Describes a server web widget whose only added member is its template name, read as a string.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface ICustomPlaceholderWidget : IAbstractServerWebWidget
        {
            string TemplateName
            {
                get;
            }
        }
    }
}
