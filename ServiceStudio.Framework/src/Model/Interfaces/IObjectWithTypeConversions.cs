namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTypeConversions : IObject
    {
        /// <summary>
        /// Recomputes the type conversions of the object's expressions (all of them when force).
        /// </summary>
        void RefreshTypeConversions(bool force);

        /// <summary>
        /// The expression property whose value the object's type conversions map (Assignment's and Argument's Value).
        /// </summary>
        ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor PropertyForMapping { get; }
    }
}
