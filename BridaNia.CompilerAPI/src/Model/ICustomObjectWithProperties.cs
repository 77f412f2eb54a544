using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using BridaNia.ModelPlugins;

namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// Property&lt;T&gt; finds values in GetCustomObjectProperties by PropertyName and uses the
    /// first match, so a duplicate name hides later entries.
    /// </summary>
    public interface ICustomObjectWithProperties : IModelObject
    {
        /// <summary>
        /// This method should return a string identifier that is unique per instance of the object
        /// In the context of an action, using current getRowId() is an acceptable solution
        /// </summary>
        [STAttribute(Throws = "java.sql.SQLException")]
        string GetCustomObjectKey();

        /// <summary>
        /// Returns a parent object if available, otherwise returns null.
        /// </summary>
        /// <returns>The parent object.</returns>
        ICustomObjectWithProperties GetCustomObjectParent();

        /// <summary>
        /// Returns the properties of the object generated using the object's descriptor
        /// </summary>
        /// <returns>Plugin properties</returns>
        [STAttribute(Throws = "java.lang.Exception")]
        IEnumerable<ICustomProperty> GetCustomObjectProperties();

        AbstractCustomObjectDescriptor GetCustomObjectDescriptor();

        /// <summary>
        /// Gives descriptors compilation-wide state such as InTestMode.
        /// </summary>
        ICompilationContext GetContext();
    }
}
