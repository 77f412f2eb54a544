/*
 * Defines the widget-specific property list for the radio button widget's kind, as pairs of a
 * property descriptor and its metadata. The list holds an inline custom style, the width, the left
 * and top margins, and the effective width and effective left margin. Because the list is an
 * iterator, it is rebuilt lazily each time it is enumerated.
 */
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
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model;

public static partial class WebWidgets
{
    public sealed partial class RadioButton : AbstractTopLevelWidgetWithParentEditRecord, IRadioButtonWidget {
        public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordKind<Kind> {
            /// <summary>
            /// Consumers see the pairs in the order they are yielded. Unlike the reference button
            /// kind's list, this one has no height entry and no effective top margin.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> SpecificPropertiesAndMetadata {
                get {
                    // Only this descriptor is built inline, so each enumeration creates a new
                    // PropertyDescriptor instance. The metadata it is paired with is the shared
                    // object from AbstractWidget.
                    yield return Pair.Create(new PropertyDescriptor(PropertyNames.Layout.CustomStyle, new InlineStylePropertyTypeDescriptor(), PropertyFlags.Custom), AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                }
            }
        }
    }
}
