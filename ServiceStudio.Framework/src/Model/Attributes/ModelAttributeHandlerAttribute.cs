using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Declares, on a model class, an attribute type that its members may carry and that the model handles, with the
    /// types of that attribute's constructor arguments (Model/NRWebWidgets.CustomWidget.AggregateCollectionMetadata.cs).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ModelAttributeHandlerAttribute : Attribute
    {
        public ModelAttributeHandlerAttribute(Type attributeType)
            : this(attributeType, new object[0])
        {
        }

        public ModelAttributeHandlerAttribute(Type attributeType, object[] argumentTypes)
        {
            AttributeType = attributeType;
            ArgumentTypes = argumentTypes;
        }

        public Type AttributeType { get; }
        public object[] ArgumentTypes { get; }
    }
}
