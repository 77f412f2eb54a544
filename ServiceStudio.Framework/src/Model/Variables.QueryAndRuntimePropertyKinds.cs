/*
 * Lists, for two variable kinds, which property descriptors they carry and which metadata goes
 * with each, as fixed sequences of pairs; the runtime property kind also lists one collection
 * metadata entry. Each method is a static iterator, so nothing is built until a caller enumerates
 * it, and every enumeration starts again from the first yield. The pairs come out in the order
 * they are written.
 */
#nullable disable

/* Begin Imports *************************************************************/
#region Using Directives

using C5;
using BridaNia.RuntimeCommon;

using System.Collections;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;


#endregion
/* End Imports ***************************************************************/

namespace ServiceStudio.Model {
    public static partial class Variables {
        #region SimpleQueryParameter
        public sealed partial class SimpleQueryParameter : AbstractQueryParameter {
            public sealed partial class Kind : AbstractQueryParameterKind<Kind> {
                /// <summary>
                /// Yields ten descriptor–metadata pairs lazily, in source order: the name pair
                /// taken from AbstractVariable with its default metadata, eight pairs from
                /// AbstractQueryParameter, then one declared on this class.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryParameter.DescriptionPropertyDescriptor, AbstractQueryParameter.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryParameter.TypePropertyDescriptor, AbstractQueryParameter.TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryParameter.TestValuePropertyDescriptor, AbstractQueryParameter.TestValuePropertyMetadata);
                    // The five pairs from here through the last merged date give the query
                    // parameter creator, modifier and merge fields; the runtime property kind
                    // below lists none of them.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryParameter.CreatedByPropertyDescriptor, AbstractQueryParameter.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryParameter.LastModifiedByPropertyDescriptor, AbstractQueryParameter.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryParameter.LastModifiedDatePropertyDescriptor, AbstractQueryParameter.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryParameter.LastMergedByPropertyDescriptor, AbstractQueryParameter.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryParameter.LastMergedDatePropertyDescriptor, AbstractQueryParameter.LastMergedDatePropertyMetadata);
                    // This is the only pair declared on SimpleQueryParameter itself, and it comes
                    // last.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SimpleQueryParameter.IsSearchParamPropertyDescriptor, SimpleQueryParameter.IsSearchParamPropertyMetadata);
                }
            }
        }
        #endregion

        #region ValidRuntimeProperty
        public sealed partial class ValidRuntimeProperty : AbstractValidRuntimeProperty {

            public sealed partial class Kind : AbstractValidRuntimePropertyKind<Kind> {

                /// <summary>
                /// Yields exactly one item; because this is an iterator, the static field is read
                /// when the sequence is enumerated, not when the method is called.
                /// </summary>
                public static IEnumerable<CollectionMetadata> GetCollectionMetadata() {
                    yield return Variables.ValidRuntimeProperty.MetadataCollectionMetadata;
                }
                /// <summary>
                /// Yields three pairs lazily, in source order: name from AbstractVariable,
                /// description from AbstractVariableWithoutStorage, and type from
                /// AbstractNonBuiltinRuntimeProperty.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariableWithoutStorage.DescriptionPropertyDescriptor, AbstractVariableWithoutStorage.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNonBuiltinRuntimeProperty.TypePropertyDescriptor, AbstractNonBuiltinRuntimeProperty.TypePropertyMetadata);
                }
            }

        }
        #endregion
    }
}
