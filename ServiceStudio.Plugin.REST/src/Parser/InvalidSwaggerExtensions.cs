namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// Extension methods for invalid swagger exception.
    /// </summary>
    static class InvalidSwaggerExtensions
    {
        /// <summary>
        /// Checks a required property by the openapi specification.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertyValue">The actual value of the property.</param>
        /// <param name="propertyName">The property name.</param>
        /// <exception cref="InvalidSwaggerException">When the property value is missing.</exception>
        public static void CheckRequiredBySpec<T>(this T propertyValue, string propertyName)
        {
            // Only null fails. An empty string or an empty collection passes, and for a value type
            // T the check never fails.
            if (propertyValue == null)
            {
                throw new InvalidSwaggerException($"Property '{propertyName}' is required by the specification");
            }
        }
    }
}
