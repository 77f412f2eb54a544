namespace ServiceStudio.WPFExtensions
{
    /// <summary>
    /// Marks an object as an enumeration value.
    /// An implementing object is converted to its JS enumeration value when passed into the EvaluateScript method
    /// </summary>
    public interface IJSEnumValue
    {
        /// <summary>
        /// Returns the value used in place of this object inside the script.
        /// </summary>
        string ToJSEnumValue();
    }
}
