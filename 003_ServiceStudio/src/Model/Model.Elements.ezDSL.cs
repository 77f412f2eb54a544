using System.Collections;
using System.Collections.Generic;
using static ServiceStudio.Model.NRProperties;

using Metadata = ServiceStudio.Model.ObjectMetadata;
using CollectionMetadata = ServiceStudio.Model.CollectionMetadata;
using PropertyMetadata = ServiceStudio.Model.PropertyMetadata;

using BridaNia.RuntimeCommon;

using ServiceStudio.Scope;
using ServiceStudio.Commands;

using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.CopyPaste;
using ServiceStudio.WeakReferences;
using ServiceStudio.Resources;
using ServiceStudio.Plugins;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets {

        public sealed partial class ReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, IClientWebBlockInstanceWidget {

            /// <summary>
            /// Reference block instances add no properties of their own; they expose only the
            /// descriptors that the reference top-level widget kind supplies.
            /// </summary>
            public sealed partial class Kind : NRWebWidgets.AbstractReferenceTopLevelWidgetKind<Kind> {
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDescriptors {
                    get {
                        //Component properties
                        foreach (Pair<PropertyDescriptor, PropertyMetadata> propertyDescriptor in base.PropertiesDescriptors) {
                            yield return propertyDescriptor;
                        }
                    }
                }
            }
        }

        public sealed partial class WebBlockInstance : AbstractTopLevelWidget, IClientWebBlockInstanceWidget, IPlaceholdersConsumer, IWidgetWithDesignMode {

            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind> {
                /// <summary>
                /// Block instances carry the shared metadata collection plus three of their own,
                /// for arguments, placeholder arguments and custom event handlers, and these are
                /// yielded in that order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsDescriptors {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return NRWebWidgets.WebBlockInstance.ArgumentsCollectionMetadata;
                        yield return NRWebWidgets.WebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                        yield return NRWebWidgets.WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    }
                }

                /// <summary>
                /// The custom style property comes first, ahead of the block's own properties; any
                /// code that reads these descriptors by position relies on this order.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDescriptors {
                    get {
                        yield return Pair.Create((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NRWebWidgets.WebBlockInstance.NamePropertyDescriptor, NRWebWidgets.WebBlockInstance.NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NRWebWidgets.WebBlockInstance.SourceWebBlockPropertyDescriptor, NRWebWidgets.WebBlockInstance.SourceWebBlockPropertyMetadata);
                        // Design mode is listed among the editable properties, in line with this
                        // class implementing IWidgetWithDesignMode.
                        yield return Pair.Create((PropertyDescriptor)NRWebWidgets.WebBlockInstance.DesignModePropertyDescriptor, NRWebWidgets.WebBlockInstance.DesignModePropertyMetadata);
                        // The custom name and its is-suffix flag are declared as a pair, one after
                        // the other.
                        yield return Pair.Create((PropertyDescriptor)NRWebWidgets.WebBlockInstance.CustomNamePropertyDescriptor, NRWebWidgets.WebBlockInstance.CustomNamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NRWebWidgets.WebBlockInstance.CustomNameIsSuffixPropertyDescriptor, NRWebWidgets.WebBlockInstance.CustomNameIsSuffixPropertyMetadata);
                    }
                }

                /// <summary>
                /// A block instance has a single key, "Id", with the same flag and "Text" type as
                /// the Text widget's key.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> KeyDescriptors {
                    get {
                        yield return Triplet.Create<string, bool, string>("Id", true, "Text");
                        yield break;
                    }
                }
            }
        }

        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget {

            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind> {

                /// <summary>
                /// Custom style is yielded before name, value and style, so the base widget
                /// property leads here just as it does for block instances.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDescriptors {
                    get {
                        yield return Pair.Create((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NRWebWidgets.Text.NamePropertyDescriptor, NRWebWidgets.Text.NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NRWebWidgets.Text.ValuePropertyDescriptor, NRWebWidgets.Text.ValuePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NRWebWidgets.Text.StylePropertyDescriptor, NRWebWidgets.Text.StylePropertyMetadata);
                    }
                }
                
                /// <summary>
                /// Text has only the shared metadata collection and its extended properties; it
                /// declares no arguments, placeholders or event handlers.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsDescriptors {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return NRWebWidgets.Text.ExtendedPropertiesCollectionMetadata;
                        yield break;
                    }
                }

                /// <summary>
                /// The key for Text is "Id" with flag true and type "Text", the same triplet
                /// WebBlockInstance declares, so both widget kinds present an identical key shape.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> KeyDescriptors {
                    get {
                        //It will never be a key, but this is provided for compatibility with the web platform. 
                        //At runtime, the id of the widget generated by the compiler finishes with "_Text"
                        yield return Triplet.Create<string, bool, string>("Id", true, "Text");
                        yield break;
                    }
                }
            }

            /// <summary>
            /// This scope entry sets what expressions may reference on a Text widget; it lists no
            /// properties other than Id.
            /// </summary>
            private partial class TextScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry {
                public override IEnumerable<ScopeEntry> Properties {
                    get {
                        // Each Text widget exposes exactly one runtime value to expressions, "Id",
                        // typed as Text; the true flag marks it as a variable.
                        yield return new RuntimeProperty(this, context, "Id", /*is variable*/ true, BridaNia.RuntimeCommon.TypeKind.Text );
                        yield break;
                    }
                }
            }
        }
    }
}
