using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Tells the model code generator how to write the accessors of a backing field: whether the
    /// property is saved with the element's attributes and whether it holds a lockable expression
    /// (Variables.WebReferenceGenericInputParameter.PropertyMetadata.cs).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public sealed class PropertyAccessorAttribute : Attribute
    {
        public PropertyAccessorAttribute(bool serializable = true, bool lockableExpression = false)
        {
            Serializable = serializable;
            LockableExpression = lockableExpression;
        }

        public bool Serializable { get; }

        public bool LockableExpression { get; }
    }
}
