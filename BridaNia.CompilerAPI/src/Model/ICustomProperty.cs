namespace BridaNia.CompilerAPI.Model
{
    public interface ICustomProperty
    {
        /// <summary>
        /// Property&lt;T&gt; compares this name with its own Name using ordinal equality, so case
        /// must match.
        /// </summary>
        string PropertyName { get; }

        /// <summary>
        /// Returns the property value depending on the property's type
        /// </summary>
        /// <returns>Value of the property instance (MUST be a valid Java class literal)</returns>
        object GetPropertyValue();

        /// <summary>
        /// Returns the parent object which owns this property instance
        /// </summary>
        /// <returns>Property parent</returns>
        ICustomObjectWithProperties GetCustomObjectParent();

        string GetEncryptedValue();
    }
}
