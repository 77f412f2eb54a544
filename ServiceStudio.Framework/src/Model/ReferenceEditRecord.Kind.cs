/*
 * Lists the reference edit record kind's collections and its property descriptor/metadata pairs,
 * each as a static iterator that is evaluated again on every enumeration. The two iterators share
 * no state.
 */
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceEditRecord : AbstractReferenceSingleRecordTable, IEditRecord
        {
            public sealed new partial class Kind : AbstractReferenceSingleRecordTableKind<Kind>
            {
                /// <summary>
                /// Extended properties come first and rows second, and enumeration follows this
                /// yield order.
                /// </summary>
                private static IEnumerable<CollectionMetadata> IterateCollections()
                {
                    yield return ExtendedPropertiesCollectionMetadata;

                    yield return RowsCollectionMetadata;
                }

                /// <summary>
                /// The style pair leads. The casts fix Pair.Create's first type argument to
                /// PropertyDescriptor so each pair fits the declared element type.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> IterateProperties()
                {
                    yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);

                    // Width and margin properties, including effective width and effective left
                    // margin, make up the rest of the sequence.
                    yield return Pair.Create((PropertyDescriptor)WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                }
            }
        }
    }
}
