// Marker attributes that node classes carry (SendEmail.NRNodesArgumentsAndName.cs, TestNodes.ExecuteQueryAndAsserts.cs, Nodes.AbstractQueueSMSContentNode.Arguments.cs,
// Nodes.AbstractWebInteractiveContentNode.Partial.cs); no code in this project reads them. They only
// carry the values written at the use site.
using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Kinds of generated code that GeneratorKillSwitchAttribute names.
    /// </summary>
    [Flags]
    public enum GenerationFlags
    {
        XamlCode = 1,
    }

    /// <summary>
    /// Marks a hand-written model class for which the generator leaves out the given kinds of code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GeneratorKillSwitchAttribute : Attribute
    {
        public GenerationFlags Flags { get; set; }
    }

    /// <summary>
    /// Marks a hand-written member that needs the generator's output path to be set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class GeneratedCodeNeedsOutputPathSetAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a node class whose instances open a scope of their own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class HasScopeAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the type whose property plug-ins the class supports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class PropertyPluginSupportAttribute : Attribute
    {
        public PropertyPluginSupportAttribute(Type supportedType)
        {
            SupportedType = supportedType;
        }

        public Type SupportedType { get; }
    }

    /// <summary>
    /// The model identifier (a GUID text) of the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModelIdentifierAttribute : Attribute
    {
        public ModelIdentifierAttribute(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }
    }

    /// <summary>
    /// Contexts that ObjectContextAttribute names.
    /// </summary>
    public enum ObjectContextKind
    {
        WebRuntime,
    }

    /// <summary>
    /// The context in which objects of the class live.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ObjectContextAttribute : Attribute
    {
        public ObjectContextAttribute(ObjectContextKind kind)
        {
            Kind = kind;
        }

        public ObjectContextKind Kind { get; }
    }
}
