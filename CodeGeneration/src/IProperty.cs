/*
 * Declares what every property description exposes to code generation: name, descriptor text,
 * owning object, visibility flags, metadata and expression/object kind flags.
 */
namespace CodeGeneration {
    public interface IProperty
    {
        string Name { get; }
        string PropertyDescriptor { get; }
        ObjectDefinition Owner{get;}
        bool IsUserVisible { get; }
        bool IsVisibleInProperties { get; }
        bool IsBuiltinProperty { get; }
        string PropertyMetadata { get; }
        bool IsOverridable { get; }
        bool IsAnyExpression { get; }
        bool IsAnyObject { get; }
        bool IsAnyObjectPreviousValue { get; }
    }
}
