using System;

namespace ServiceStudio.Model
{
    // Markers the model code generator leaves on what it writes (Model/NRNodes.JavascriptNodePropertyMetadata.cs): [user] on a class and on the
    // members written by hand inside generated code, [captured] on the storage fields it captured from the
    // definition. Nothing reads them at run time.

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class userAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public sealed class capturedAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks property metadata that is not part of the public model API.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
    public sealed class NotPublicAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member that changes the model, so it must run inside a model transaction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false)]
    public sealed class ModelModifierAttribute : Attribute
    {
    }

    /// <summary>
    /// Records why a finding of a code check is waived on the member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public sealed class WaivedAttribute : Attribute
    {
        public WaivedAttribute(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; }
    }

    /// <summary>
    /// Names a lifecycle pipeline (e.g. "Element Lifecycle") that the element takes part in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class LifecyclePipelineAttribute : Attribute
    {
        public LifecyclePipelineAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Kinds of model content that LocalizableInModelAttribute names.
    /// </summary>
    public enum LocalizableContentType
    {
        ObjectName,
    }

    /// <summary>
    /// Marks a field whose content is localizable in the model (NewRuntime/AbstractTheme.cs).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
    public sealed class LocalizableInModelAttribute : Attribute
    {
        public LocalizableInModelAttribute(LocalizableContentType contentType)
        {
            ContentType = contentType;
        }

        public LocalizableContentType ContentType { get; }
    }

    /// <summary>
    /// Marks a model class with its tag, display name, full-name property and the type name of its
    /// details configuration in the model browser (Model/Reference.MergeableCollections.cs). Nothing reads it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class StudioModelAttribute : Attribute
    {
        public StudioModelAttribute(string tagName, string displayName, string fullNamePropertyName, string detailsConfigurationTypeName, bool isShownInBrowser)
        {
        }
    }

    /// <summary>
    /// Marks a method, in debug builds only, as one whose exceptions the debugger should see unhandled by the
    /// command exception handler (Model/Flows.ProcessAndWebFlowKinds.cs). Nothing reads it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class DebuggerDisableCommandExceptionHandlerAttribute : Attribute
    {
    }
}
