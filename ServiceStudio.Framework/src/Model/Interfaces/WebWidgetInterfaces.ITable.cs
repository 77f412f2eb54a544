/*
 * Describes a plain table: IAbstractTable plus an Align value, a Style string and a Height string,
 * placed in a grid that supports height.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface ITable : IAbstractTable,
            ILegacyWidgetWithFormatting,
            IGridChildWidgetWithHeight
        {
            Align Align
            {
                get;
            }

            string Style
            {
                get;
            }

            string Height
            {
                get;
            }
        }
    }
}
