/*
 * Describes an argument widget that returns an IServerPlaceholderWidget through a read-only
 * Placeholder getter.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IPlaceholderArgument : IServerPlaceholderArgumentWidget,
            IAbstractServerWebWidget
        {
            IServerPlaceholderWidget Placeholder
            {
                get;
            }
        }
    }
}
