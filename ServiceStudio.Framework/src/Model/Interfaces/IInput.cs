using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        /// <summary>
        /// Adds a nullable int Height on top of IAbstractInput, where null means no height is set.
        /// </summary>
        public interface IInput : IAbstractInput, IWidgetWithMandatory
        {
            int? Height
            {
                get;
            }

            /// <summary>
            /// The hint shown in the empty input, as an expression.
            /// </summary>
            ServiceStudio.Expressions.AbstractExpression Prompt
            {
                get;
            }
        }
    }
}
