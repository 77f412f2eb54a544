using System;

namespace ServiceStudio.Model
{
    // Markers another model generator design left on the classes it wrote (Model/NRWebWidgets.24.cs,
    // Model/NRWebWidgets.ReferencePlaceholder.cs, Model/NRWebWidgets.19.cs, Model/WebBlock.2.cs, Model/WebFlow.10.cs,
    // Model/ReferenceCustomWidget.6.cs). They only carry the values written at the use site; nothing reads them at
    // run time.

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class StableNativeExportAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModelGroupAttribute : Attribute
    {
        public ModelGroupAttribute(string group)
        {
            Group = group;
        }

        public string Group { get; }
    }

    /// <summary>
    /// The icon resource path of a model class (written as [Icon("...")]).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class IconAttribute : Attribute
    {
        public IconAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SmartCastAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GenerateComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class StableIdentifierAttribute : Attribute
    {
        public StableIdentifierAttribute(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }
    }

    public enum CollectionImplOptions
    {
        Never
    }

    /// <summary>
    /// Binds a collection interface type to the implementation type the generator writes for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class BindingWithImplementationComponentAttribute : Attribute
    {
        public BindingWithImplementationComponentAttribute(CollectionImplOptions options, string interfaceType, string implementationType, bool isCollection, bool isPublic)
        {
            Options = options;
            InterfaceType = interfaceType;
            ImplementationType = implementationType;
            IsCollection = isCollection;
            IsPublic = isPublic;
        }

        public CollectionImplOptions Options { get; }
        public string InterfaceType { get; }
        public string ImplementationType { get; }
        public bool IsCollection { get; }
        public bool IsPublic { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AllowUndoChangesComponentAttribute : Attribute
    {
        public AllowUndoChangesComponentAttribute(bool allow)
        {
            Allow = allow;
        }

        public bool Allow { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DuplicatableComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DuplicationOriginKeyComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XmlSerializableComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GenerateRawUIMetadataAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class HiddenAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class CollectionMetadataGetterAttribute : Attribute
    {
    }

    public enum NullabilityInvocationsUsage
    {
        MustContainOnlyObjectsFromNonNullableCollections
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false)]
    public sealed class NullabilityMethodsAttribute : Attribute
    {
        public NullabilityMethodsAttribute(NullabilityInvocationsUsage usage)
        {
            Usage = usage;
        }

        public NullabilityInvocationsUsage Usage { get; }
    }

    // Member attributes that NRWebWidgets.CustomWidget declares it handles ([ModelAttributeHandler(typeof(...))]).

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class ForcePropertiesSerializationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class ForceAllBindingsSerializationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class ForceValidationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class StringCommandTargetAttribute : Attribute
    {
        public StringCommandTargetAttribute(string command)
        {
            Command = command;
        }

        public string Command { get; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class SideEffectMembersAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class HelpKeywordAttribute : Attribute
    {
        public HelpKeywordAttribute(string keyword)
        {
            Keyword = keyword;
        }

        public string Keyword { get; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class CustomFormattingPropertiesAttribute : Attribute
    {
    }
}
