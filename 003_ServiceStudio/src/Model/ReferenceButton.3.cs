using System.Collections;
using System.Collections.Generic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model;

public static partial class WebWidgets
{
    /// <summary>
    /// Reference button widget; its Kind lists the extended property collection and layout
    /// properties shown for it.
    /// </summary>
    public sealed partial class ReferenceButton : AbstractReferenceSubmitWidget, IButtonWidget {
        public sealed class Kind : AbstractReferenceSubmitWidgetKind<Kind> {
            /// <summary>
            /// Lazy iterator that yields exactly one collection, the shared
            /// ExtendedPropertiesCollectionMetadata, so consumers see one collection per
            /// enumeration.
            /// </summary>
            public override IEnumerable<CollectionMetadata> ExtendedPropertiesCollections {
                get {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// Pairs are yielded in this order on every enumeration. Any consumer that lists them
            /// in sequence shows style, width, margins, effective values and then height.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> SpecificPropertiesAndMetadata {
                get {
                    // Reuses the shared CustomStylePropertyDescriptor rather than building a new
                    // one, so repeated enumerations return the same descriptor reference.
                    yield return Pair.Create(CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    yield return Pair.Create(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    // Height appears only for the button among these three widgets; the radio
                    // button and checkbox stop after the effective left margin.
                    yield return Pair.Create(HeightPropertyDescriptor, HeightPropertyMetadata);
                }
            }
        }
    }
}
