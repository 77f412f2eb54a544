/*
 * Lists, for three variable kinds (a JS output parameter, a local variable and a process input),
 * which metadata collection and which ordered pairs of property descriptor and property metadata
 * each kind has. Each nested Kind class exposes two static iterator properties: one yields the
 * owning class's single metadata collection, and the other yields the descriptor pairs one by one
 * in a fixed order. The three pair lists share a common core. The JS output parameter adds a
 * Folder pair at the end, and the process input adds mandatory and lambda-parameter-type pairs
 * right after the default value. Nothing is cached, so every enumeration runs the iterator again
 * from the start.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.UserSettings;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.ExpressionParser;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model {
    public static partial class Variables {

        public sealed partial class JSOutputParameter: AbstractOutputParameter {

            public sealed new partial class Kind: AbstractOutputParameterKind<Kind> {

                /// <summary>
                /// Declared new, so it hides the inherited static member of the same name. Code
                /// that reaches it through this Kind gets exactly one item: the collection metadata
                /// of the enclosing JSOutputParameter.
                /// </summary>
                public static new IEnumerable<CollectionMetadata> MetadataCollectionMetadata {
                    get {
                        yield return JSOutputParameter.MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Yields ten pairs, and callers see them in this order. Enumerating twice runs the
                /// getter twice and creates new Pair instances each time.
                /// </summary>
                public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDescriptors {
                    get {
                        // The cast to PropertyDescriptor fixes the type Pair.Create infers, so
                        // each pair matches the declared element type whatever the descriptor
                        // field's own type is.
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create((PropertyDescriptor)AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        // Folder is yielded only for this kind; the local variable and process
                        // input lists in this file stop at the last-merged date.
                        yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata);
                    }
                }
            }
        }

        public sealed partial class LocalVariable: AbstractScopedVariableWithDefaultValue {
            public sealed partial class Kind: AbstractScopedVariableWithDefaultValueKind<Kind>, IHasSiblingCreationCommandKind {
                /// <summary>
                /// Has no new modifier, unlike the other two kinds. It yields one item, the
                /// LocalVariable class's collection metadata.
                /// </summary>
                public static IEnumerable<CollectionMetadata> MetadataCollectionMetadata {
                    get {
                        yield return LocalVariable.MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Yields nine pairs. It is the JS output parameter list without the Folder pair.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDescriptors {
                    get {
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadataDefault);
                        // The default-value pair is read from
                        // AbstractScopedVariableWithDefaultValue, as in the other two lists, so
                        // all three kinds use the same descriptor and metadata objects for it.
                        yield return Pair.Create((PropertyDescriptor)AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }
            }
        }

        public sealed partial class ProcessInput: AbstractProcessInput {
            public sealed new partial class Kind: AbstractProcessInputKind<Kind>, IHasSiblingCreationCommandKind {
                /// <summary>
                /// Hides the inherited static member. It yields one item, the ProcessInput class's
                /// collection metadata.
                /// </summary>
                public static new IEnumerable<CollectionMetadata> MetadataCollectionMetadata {
                    get {
                        yield return ProcessInput.MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Yields eleven pairs: the nine from the local variable list plus two inserted
                /// after the default value. Consumers that depend on position see those two extra
                /// entries at the third and fourth places.
                /// </summary>
                public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDescriptors {
                    get {
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create((PropertyDescriptor)AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        // IsMandatory and LambdaParameterType appear only in this kind's list.
                        yield return Pair.Create((PropertyDescriptor)IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        // This last-merged date entry closes the list, so no Folder pair is
                        // yielded for process inputs.
                        yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }
            }
        }
    }


}
