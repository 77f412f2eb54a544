/*
 * Declares, for the Kind classes nested in four parameter types, static iterator properties that
 * list each kind's collection metadata and its pairs of property descriptor and property metadata.
 * Each getter is an iterator, so every read starts a fresh lazy sequence that rebuilds its pairs
 * from static fields, in the order written. Every property is marked new and hides a same-named
 * static member on the base kind. Static members bind to the type named at compile time, so a
 * caller that reads through the base type gets the base list instead.
 */
namespace ServiceStudio.Model
{
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.PluginAPI;
    using ExpressionParser;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using ServiceStudio.Model.Interfaces;
    using IOutputParameter = BridaNia.Model.IOutputParameter;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Common;
    using ServiceStudio.Import;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Model.PropertyDescriptors;


    public static partial class Variables
    {
        public sealed partial class ReferenceSerializableOutputParameter : AbstractSerializableOutputParameter, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement, IReferenceElementWithUsage
        {
            public sealed new partial class Kind : AbstractSerializableOutputParameterKind<Kind>
            {
                /// <summary>
                /// Yields five pairs: name, default value, description, type and original key. The
                /// name row uses the default name metadata. The cast to PropertyDescriptor makes
                /// Pair.Create infer Pair&lt;PropertyDescriptor, PropertyMetadata&gt;. Without it,
                /// a descriptor field declared with a more derived type would produce a pair of
                /// that derived type. Generic classes are not covariant, so such a pair would not
                /// match the declared element type.
                /// </summary>
                internal new static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> RuntimePropertiesDataSource { get {
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractOutputParameter.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractSerializableOutputParameter.TypePropertyDescriptor, AbstractSerializableOutputParameter.TypePropertyMetadata);
                    // The original key descriptor and metadata have no type prefix, so they
                    // resolve through this Kind, its bases or the enclosing classes. The other
                    // four rows come from the abstract variable and parameter bases.
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield break;
                } }}
            
        }
        public sealed partial class ScriptTaskOutputParameter : AbstractGenericOutputParameter
        {
            public sealed new partial class Kind : AbstractGenericOutputParameterKind<Kind>
            {
                /// <summary>
                /// Yields one entry, the metadata collection of ScriptTaskOutputParameter, and then
                /// ends.
                /// </summary>
                internal new static System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionsDataSource { get {
                    yield return ScriptTaskOutputParameter.MetadataCollectionMetadata;
                    yield break;
                } }

                /// <summary>
                /// Yields four pairs: name, default value, description and type, with no original
                /// key row. The type row is taken from AbstractGenericOutputParameter rather than
                /// the serializable base, which matches this class's own base.
                /// </summary>
                internal new static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> RuntimePropertiesDataSource { get {
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractOutputParameter.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractGenericOutputParameter.TypePropertyDescriptor, AbstractGenericOutputParameter.TypePropertyMetadata);
                    yield break;
                } }}
            
        }
        public sealed partial class SerializableInputParameter : AbstractSerializableInputParameter, IUserVisibleReferenceableElement, IObjectWithChangeTracking, IViewDataSource, IObjectWithWritableName
        {
            public sealed new partial class Kind : AbstractSerializableInputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// Yields one entry, the input parameter's metadata collection. The class-name
                /// prefix names the field on the outer class from inside Kind.
                /// </summary>
                internal new static System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionsDataSource { get {
                    yield return SerializableInputParameter.MetadataCollectionMetadata;
                    yield break;
                } }

                /// <summary>
                /// Yields eleven pairs. The first six describe the parameter itself: name, default
                /// value, lambda parameter type, description, type and mandatory flag. Five
                /// change-tracking rows follow.
                /// </summary>
                internal new static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> RuntimePropertiesDataSource { get {
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractInputParameter.LambdaParameterTypePropertyDescriptor, AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractSerializableInputParameter.DescriptionPropertyDescriptor, AbstractSerializableInputParameter.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractSerializableInputParameter.TypePropertyDescriptor, AbstractSerializableInputParameter.TypePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractInputParameter.IsMandatoryPropertyDescriptor, AbstractInputParameter.IsMandatoryPropertyMetadata);
                    // The last five rows have no prefix. They cover who created the parameter, and
                    // who last modified or merged it and when. They sit alongside the
                    // IObjectWithChangeTracking interface the class implements, and they do not
                    // appear in the reference or script task lists.
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield break;
                } }}
            
        }
        public sealed partial class SerializableOutputParameter : AbstractSerializableOutputParameter, IUserVisibleReferenceableElement, IObjectWithChangeTracking
        {
            public sealed new partial class Kind : AbstractSerializableOutputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// Yields one entry, SerializableOutputParameter's own metadata collection, and
                /// then ends. Each enumeration creates a new iterator over the same static field.
                /// </summary>
                internal new static System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionsDataSource { get {
                    yield return SerializableOutputParameter.MetadataCollectionMetadata;
                    yield break;
                } }
            }
        }
    }
}
