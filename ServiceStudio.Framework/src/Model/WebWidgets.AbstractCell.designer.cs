namespace ServiceStudio.Model {
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using global::BridaNia.ObjectKeys;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
    public static partial class WebWidgets {
        public sealed partial class Image : AbstractTopLevelWidget {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind> {
                /// This enumerable includes all property descriptors.
                private new static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> _PropertyDescriptors {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ActualImagePropertyDescriptor, ActualImagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(URLPropertyDescriptor, URLPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FilenamePropertyDescriptor, FilenamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CachePropertyDescriptor, CachePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttributePropertyDescriptor, AttributePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EntityIdentifierPropertyDescriptor, EntityIdentifierPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }

                private new static IEnumerable<Triplet<string, bool, string>> _TranslationScreenTextConstants {
                    get {
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }
            }

            private partial class ImageScopeEntry : AbstractTopLevelWidgetScopeEntry {
                public override IEnumerable<ScopeEntry> Nodes {
                    get {
                        yield return new RuntimeProperty(this, this.context, "Id", true, TypeKind.Identifier);
                    }
                }
            }
        }

        public sealed partial class InlineExpression : AbstractTopLevelWidget {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind> {
                private new static IEnumerable<CollectionMetadata> _Metadata {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return InlineExpression.ExtendedPropertiesCollectionMetadata;
                    }
                }

                /// This enumerable includes all property descriptors.
                private new static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> _PropertyDescriptors {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExamplePropertyDescriptor, ExamplePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EscapeContentPropertyDescriptor, EscapeContentPropertyMetadata);
                    }
                }

                private new static IEnumerable<Triplet<string, bool, string>> _TranslationScreenTextConstants {
                    get {
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }
            }
        }
    }
}
