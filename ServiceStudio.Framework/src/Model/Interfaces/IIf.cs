/*
 * Describes an If widget that adds a DesignMode getter to its If, design-mode and top-level bases.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IIf : IIfWidget, IWidgetWithDesignMode, IAbstractTopLevelWidget
        {
            DesignMode DesignMode
            {
                get;
            }
        }
    }

}
