using System.Collections;
using System.Collections.Generic;
using static ServiceStudio.Model.NRProperties;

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
