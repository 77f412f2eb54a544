using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        /// <summary>
        /// Adds a nullable int Height on top of IAbstractInput, where null means no height is set.
        /// </summary>
        public interface IInput : IAbstractInput
        {
            int? Height
            {
                get;
            }
        }
    }
}
