using System.Collections.Generic;
using System.Collections.Immutable;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.ExpressionParser;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.CrashAPI;
using BridaNia.SOAP.Introspection;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class If : AbstractTopLevelWidget, IIfWidget {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<If.Kind>, IBuiltinWidgetKind {
                /// <summary>
                /// The sequence is built by an iterator, so each enumeration yields fresh pairs in
                /// this fixed order: custom style, name, condition, animate, design mode.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AllPropertiesAndMetadata {
                    get {
                        // The cast makes Pair.Create infer PropertyDescriptor as the first type
                        // argument. A pair typed to the descriptor's own class would not match the
                        // element type of the sequence. The custom style metadata is taken from
                        // AbstractWidget, not from this kind.
                        yield return Pair.Create((PropertyDescriptor) CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) ConditionPropertyDescriptor, ConditionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AnimatePropertyDescriptor, AnimatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) DesignModePropertyDescriptor, DesignModePropertyMetadata);
                    }
                }
            }
        }

        public sealed partial class IfBranch : AbstractNRWebWidget, IIfBranchWidget {
            public sealed partial class Kind : AbstractNRWebWidgetKind<IfBranch.Kind>, IBuiltinWidgetKind {
                /// <summary>
                /// A branch holds metadata and child widgets. Nothing is declared here for extended
                /// properties or events, unlike the placeholder.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsMetadata {
                    get {
                        yield return MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }

                /// <summary>
                /// A branch offers only the custom style. Name and condition belong to the
                /// enclosing If kind, not to each branch.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AllPropertiesAndMetadata {
                    get {
                        yield return Pair.Create((PropertyDescriptor) CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }

        public sealed partial class Placeholder : AbstractTopLevelWidget, IClientPlaceholderWidget {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Placeholder.Kind>, IBuiltinWidgetKind {
                /// <summary>
                /// Besides the metadata and child widget collections that a branch also has, a
                /// placeholder holds extended properties and extended events.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsMetadata {
                    get {
                        yield return MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return ExtendedEventsCollectionMetadata;
                    }
                }

                /// <summary>
                /// The placeholder exposes the widest set here: its name, description, layout and
                /// style settings, plus the effective width and effective left margin next to the
                /// values set directly. Pairs come out in the order they are yielded, so moving a
                /// line changes the sequence callers receive.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AllPropertiesAndMetadata {
                    get {
                        yield return Pair.Create((PropertyDescriptor) CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AlignPropertyDescriptor, AlignPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) HeightPropertyDescriptor, HeightPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) EffectiveWidthPropertyDescriptor,
                            EffectiveWidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) EffectiveMarginLeftPropertyDescriptor,
                            EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <summary>
                /// A single entry with the values "Id", true and "Text", produced lazily like the
                /// other lists here. Any change to these values changes every caller of this
                /// property.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> DefaultPlaceholderProperties {
                    get { yield return Triplet.Create("Id", true, "Text"); }
                }
            }
        }
    }
}
