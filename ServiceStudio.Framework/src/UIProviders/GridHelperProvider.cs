/*
 * Exposes grid-layout measure helpers through IGridHelperProvider by forwarding each call
 * unchanged to the static AbstractGridLayoutHelper, so results and edge-case handling are exactly
 * that helper's.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.UIProviders
{
    
    public sealed class GridHelperProvider : IGridHelperProvider
    {
        double IGridHelperProvider.GetMeasureValue(string measure, string unit)
        {
            return AbstractGridLayoutHelper.GetMeasureValue(measure, unit);
        }

        string IGridHelperProvider.FormatSize(int size, string unit)
        {
            return AbstractGridLayoutHelper.FormatSize(size, unit);
        }

        /// <summary>
        /// Unlike the two explicit interface members above, this one is public, so it can also be
        /// called on the class itself.
        /// </summary>
        public bool IsMeasureInSpecifiedUnit(string measure, string unit)
        {
            return AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(measure, unit);
        }
    }
}
