using System.Collections.Generic;

namespace ServiceStudio.WPFExtensions
{
    /// <summary>
    /// Marks an object as an object ready for JSon Serialization
    /// An implementing object is converted to its JS object map when passed into the EvaluateScript method
    /// </summary>
    public interface IJSObject
    {
        /// <summary>
        /// Generates a Dictionary containing all the properties of the object
        /// </summary>
        /// <returns></returns>
        Dictionary<string, object> ToJSObject();
    }
}
