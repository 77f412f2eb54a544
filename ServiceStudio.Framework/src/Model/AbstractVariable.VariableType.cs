namespace ServiceStudio.Model
{
    public abstract partial class AbstractVariable
    {
        /// <summary>
        /// The data type of the variable; each variable class maps it to its own type property.
        /// </summary>
        public abstract AbstractType VariableType { get; }

        /// <summary>
        /// The metadata of the property that holds <see cref="VariableType"/>, so a change of it can be told apart.
        /// </summary>
        public abstract PropertyMetadata VariableTypePropertyMetadata { get; }
    }
}
