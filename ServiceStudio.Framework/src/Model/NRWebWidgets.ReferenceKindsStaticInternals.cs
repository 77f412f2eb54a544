using System.Collections.Generic;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    /// All native widget kinds. Due to a limitation with the static initialization of kind instances, it is not possible to fill the PossibleChildWidgets in the kind instance.
    ///   In order to do that with a set of objects, GetStaticPossibleChildWidgets should be overridden and return it directly.
    /// </summary>
    public static partial class NRWebWidgets
    {
        /// <summary>
        ///  Inline content placeholder that can be replaced by a reference (by name).
        /// </summary>
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, Interfaces.NRWebWidgetInterfaces.IPlaceholder, Interfaces.IReferencePlaceholder
        {
            /// <summary>
            /// Represents the kind of ReferencePlaceholder
            /// </summary>
            public new sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, Interfaces.IReferencePlaceholderKind
            {
                /// <summary>
                /// Property metadata for the reference placeholder kind, yielded lazily as
                /// descriptor and metadata pairs. The pairs are static, so every placeholder
                /// instance shares the same metadata objects.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> StaticPropertyInternals()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    // The effective width and effective left margin are listed next to the
                    // editable width and margin, so they are exposed as properties of their own.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                    // OriginalKey is the last entry. Any code that depends on the yield order will
                    // see it after Height.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                }
            }
        }

        /// <summary>
        /// Element used as the container of a reference
        /// </summary>
        public sealed partial class ReferencePlaceholderArgument : AbstractReferenceNRWebWidget, IPlaceholderArgument
        {
            /// <summary>
            /// Represents the kind of ReferencePlaceholderArgument
            /// </summary>
            public new sealed partial class Kind : AbstractReferenceNRWebWidgetKind<Kind>
            {
                /// <summary>
                /// The argument container owns only the child widgets collection, which holds the
                /// content placed inside the argument. If this entry is removed, the argument has
                /// nowhere to store child widgets.
                /// </summary>
                private static IEnumerable<CollectionMetadata> StaticOwnedCollectionInternals()
                {
                    yield return ChildWidgetsCollectionMetadata;
                }

                /// <summary>
                /// Only the custom style is declared here. The argument has no name, size or margin
                /// properties of its own.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> StaticPropertyInternals()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                }
            }
        }

        /// <summary>
        /// A simple text as an inline or block widget. Can have formatting applied.
        /// </summary>
        public sealed partial class ReferenceText : AbstractReferenceTopLevelWidget, Interfaces.NRWebWidgetInterfaces.IText
        {
            /// <summary>
            /// Represents the kind of ReferenceText
            /// </summary>
            public new sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// The text kind owns the extended properties collection but no child widgets, so a
                /// reference text never contains nested widgets.
                /// </summary>
                private static IEnumerable<CollectionMetadata> StaticOwnedCollectionInternals()
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }

                /// <summary>
                /// Custom style is the only property this kind declares itself.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> StaticPropertyInternals()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                }
            }
        }

        /// <summary>
        /// References a web block
        /// </summary>
        public sealed partial class ReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, Interfaces.NRWebWidgetInterfaces.IWebBlockInstance, Interfaces.IReferenceWebBlockInstance
        {
            /// <summary>
            /// Represents the kind of ReferenceWebBlockInstance
            /// </summary>
            public new sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// A block instance owns two separate collections: the argument values and the
                /// placeholder arguments that fill the block's placeholders.
                /// </summary>
                private static IEnumerable<CollectionMetadata> StaticOwnedCollectionInternals()
                {
                    // Arguments are yielded before placeholder arguments. Keep this order if
                    // consumers enumerate owned collections positionally.
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }

                /// <summary>
                /// Like the other reference kinds here, only the custom style is declared.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> StaticPropertyInternals()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                }
            }
        }
    }
}
