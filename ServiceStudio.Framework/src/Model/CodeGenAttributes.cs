/*
 * Declares internal sealed attribute classes for the model classes of this assembly; none has
 * logic beyond keeping what it is given. Positional constructor arguments go into get-only
 * properties, and settable properties take named arguments.
 * PropertyMetadataGenerationModeAttribute and StorageAttribute mainly host nested enums, which the
 * properties of CodeGenAttribute and CodeGenRuntimePropertyAttribute use as their types. Where
 * AttributeUsage is given, it leaves AllowMultiple and Inherited at their defaults, so each such
 * attribute may appear once per target and passes to derived classes. Three types have no
 * AttributeUsage, so they accept any target.
 */
using System;

namespace ServiceStudio.Model
{
    // Annotations that the model code generator reads from the model classes (CodeGen*, OSEPInclude,
    // NotSerialized, PartialSerialization, PartialCommandManager, ImageResource, IconResourceKey,
    // OriginalNameCode, OriginalTypeName, SimpleCommandTarget, ScopeEntryInfo, ModelObject,
    // BridaNiaExtension, Cached, XmlSerializeElement, Index). At run time they only describe the
    // class or member they sit on; they hold the values given to them.

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenAttribute : Attribute
    {
        /// <summary>
        /// Typed by the enum nested in PropertyMetadataGenerationModeAttribute, whose only member
        /// is Partial. A use site writes PropertyMetadataGenerationMode =
        /// PropertyMetadataGenerationModeAttribute.Mode.Partial, and if the property is left unset
        /// it holds that same value, since Partial is the enum's default 0.
        /// </summary>
        public PropertyMetadataGenerationModeAttribute.Mode PropertyMetadataGenerationMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class PropertyMetadataGenerationModeAttribute : Attribute
    {
        public enum Mode { Partial }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenSimpleObjectAttribute : Attribute
    {
        /// <summary>
        /// Kept as the text written at the use site; nothing here parses it as a Guid.
        /// </summary>
        public string MetaDataDataGuid { get; set; }
        public string DiagramsKind { get; set; }
        public bool VisionaryDesign { get; set; }
        public bool PluginAPIVisible { get; set; }
        public bool EssentialForInstallationProject { get; set; }
        public bool SkipMetaVerificationValidation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenDiagramSettingsCopyTargetAttribute : Attribute
    {
        public bool PasteAsReferenceElement { get; set; }
        public string Subfolder { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenDiagramSettingsAttribute : Attribute
    {
        public string Default { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenUsagesAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenCheckChangesForMergesAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenClientContextAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenDisableExportAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenHasVerificationMessagesAttribute : Attribute
    {
        /// <summary>
        /// The string is stored whole; nothing here splits it into separate ids.
        /// </summary>
        public CodeGenHasVerificationMessagesAttribute(string messageIds)
        {
            MessageIds = messageIds;
        }

        public string MessageIds { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenImportFlagsAttribute : Attribute
    {
        /// <summary>
        /// With [CodeGenImportFlags("A", "B")], Flags is the array {"A", "B"}. With no arguments
        /// the compiler passes an empty array, so Flags is empty rather than null.
        /// </summary>
        public CodeGenImportFlagsAttribute(params string[] flags)
        {
            Flags = flags;
        }

        public string[] Flags { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeGenRuntimePropertyAttribute : Attribute
    {
        /// <summary>
        /// Like CodeGenAttribute, this property borrows an enum nested in another attribute.
        /// StorageMode has the single member CUSTOM, which is also its value when Storage is left
        /// unset.
        /// </summary>
        public StorageAttribute.StorageMode Storage { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class StorageAttribute : Attribute
    {
        public enum StorageMode { CUSTOM }
    }

    /// <summary>
    /// Without AttributeUsage this may be placed on any kind of target, once per target, and it is
    /// inherited.
    /// </summary>
    internal sealed class CodeGenMethodAttribute : Attribute
    {
        public bool MetadataVisibilityWorkaround { get; set; }
    }

    internal sealed class CodeGenPropertyGetterAttribute : Attribute { }

    internal sealed class OSEPIncludeAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class NotSerializedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class PartialSerializationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class PartialCommandManagerAttribute : Attribute
    {
        public bool TargetProperties { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class ImageResourceAttribute : Attribute
    {
        /// <summary>
        /// The six arguments are stored unchanged and in the same order; none is checked for null
        /// or empty.
        /// </summary>
        public ImageResourceAttribute(string imageBundle, string ownerName, string smallImageName, string largeImageName, string defaultImageName, bool isShared)
        {
            ImageBundle = imageBundle;
            OwnerName = ownerName;
            SmallImageName = smallImageName;
            LargeImageName = largeImageName;
            DefaultImageName = defaultImageName;
            IsShared = isShared;
        }

        public string ImageBundle { get; }
        public string OwnerName { get; }
        public string SmallImageName { get; }
        public string LargeImageName { get; }
        public string DefaultImageName { get; }
        public bool IsShared { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class IconResourceKeyAttribute : Attribute
    {
        public IconResourceKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class OriginalNameCodeAttribute : Attribute
    {
        public OriginalNameCodeAttribute(int code)
        {
            Code = code;
        }

        public int Code { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class OriginalTypeNameAttribute : Attribute
    {
        public OriginalTypeNameAttribute(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class SimpleCommandTargetAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class ScopeEntryInfoAttribute : Attribute
    {
        public ScopeEntryInfoAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class ModelObjectAttribute : Attribute
    {
        /// <summary>
        /// As with CodeGenImportFlags, giving only the id yields an empty Interfaces array. The
        /// listed Types are stored as given, with no check that they are interfaces.
        /// </summary>
        public ModelObjectAttribute(int id, params Type[] interfaces)
        {
            Id = id;
            Interfaces = interfaces;
        }

        public int Id { get; }
        public Type[] Interfaces { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class BridaNiaExtensionAttribute : Attribute { }

    /// <summary>
    /// Only fields may carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class CachedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class XmlSerializeElementAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class IndexAttribute : Attribute
    {
        /// <summary>
        /// Takes the same CollectionIndex type whose member numbers ChildrenProperties reuses, so a
        /// use site passes a CollectionIndex member directly.
        /// </summary>
        public IndexAttribute(BridaNia.Model.Implementation.CollectionIndex index)
        {
            Index = index;
        }

        public BridaNia.Model.Implementation.CollectionIndex Index { get; }
    }
}
