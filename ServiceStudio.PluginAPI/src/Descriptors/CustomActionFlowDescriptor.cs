/*
 * Base descriptors for two kinds of flow under a parent custom object. Each fixes its object type
 * in a sealed override. Callback flows also have read-only names, cannot be copied or pasted, and
 * take tree order index 0, while action flows take 1000.
 */
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public abstract class CustomCallbackFlowDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>, ICustomActionFlowCallbackDescriptor
        where ConcreteType : CustomCallbackFlowDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.CallbackFlow;
        }

        /// <summary>
        /// Callback flow names cannot be edited, whatever the object.
        /// </summary>
        public override bool NameIsReadOnly(ICustomObject obj)
        {
            return true;
        }

        public override bool AllowsCopyPaste()
        {
            return false;
        }

        /// <summary>
        /// The same index for every callback flow, so their order among themselves does not come
        /// from this value.
        /// </summary>
        public override int GetTreeOrderIndex(ICustomObject obj)
        {
            return 0;
        }
    }

    public abstract class CustomActionFlowDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>
        where ConcreteType : CustomActionFlowDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.ActionFlow;
        }

        public override int GetTreeOrderIndex(ICustomObject obj)
        {
            return 1000;
        }
    }
}
