/*
 * Declares the reference custom widget kind's collections and its property descriptor/metadata
 * pairs, and declares that it has no kind conversions. Each list is a static lazy iterator that
 * shares no state with the others and is re-run on every enumeration.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public partial class ReferenceCustomWidget {
            public new partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind> {
                /// <summary>
                /// Yields three collections in a fixed order: custom properties, then child
                /// placeholders, then extended properties.
                /// </summary>
                private static IEnumerable<CollectionMetadata> IterateCollections() {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }

                /// <summary>
                /// The casts make Pair.Create infer PropertyDescriptor as the first type argument,
                /// so every pair matches the declared element type.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> IterateProperties() {
                    yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);

                    // Layout properties come after the style and implementation key: width and
                    // margins, then effective width and effective left margin.
                    yield return Pair.Create((PropertyDescriptor)WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                }
                /// <summary>
                /// With yield break, this returns an empty sequence rather than null, so callers
                /// can enumerate it without a check.
                /// </summary>
                private static IEnumerable<IKindConversion> IterateConversions() {
                    yield break;
                }
            }
        }
    }
}
