using ServiceStudio.Properties;
using ServiceStudio.Merge;
using ServiceStudio.Framework.Merge;

namespace ServiceStudio.Framework.DependencyInjection.KnownServices
{
    /// <summary>
    /// Checks asked before a property is set or something is pasted.
    /// </summary>
    public interface IInteractionConfirmationService
    {
        /// <returns>
        /// <c>True</c> if the given property can be set on the given object value, <c>False</c> otherwise. 
        /// </returns>
        bool CanSetPropertyValue(global::ServiceStudio.Model.Interfaces.IObject obj, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyDescriptor, object propValue);

        /// <summary>
        /// Returns whether the clipboard contents can be pasted into the target.
        /// </summary>
        bool CanPasteObjectInTarget(CopyPaste.IPasteTarget target, CopyPaste.ClipboardManager clipboardManager);
    }
}
