/*
 * Describes the kind of a custom widget: which properties it has and how it converts to and from
 * its reference form. It pairs each property descriptor with its metadata, and it offers
 * conversions in both directions between the custom widget kind and its reference object kind. The
 * conditional If widget also gets a kind of its own here, with nothing added to it in this part.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public partial class CustomWidget : NRWebWidgets.AbstractTopLevelWidget, Interfaces.NRWebWidgetInterfaces.ICustomWidget
        {
            private partial class CustomWidgetScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
            }

            /// <summary>
            /// Kind of CustomWidget.
            /// </summary>
            public partial class Kind : NRWebWidgets.AbstractTopLevelWidgetKind<CustomWidget.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable
            {
                /// <summary>
                /// Iterator that yields descriptor–metadata pairs lazily and in a fixed order.
                /// Every descriptor is cast to the base PropertyDescriptor so all pairs share one
                /// element type.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesForKind()
                {
                    // The custom style pair comes from AbstractWidget's shared statics rather than
                    // from statics of this kind.
                    yield return Pair.Create((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)VisiblePropertyDescriptor, VisiblePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    // Effective width and effective margin-left are listed as their own entries,
                    // separate from the plain Width and MarginLeft pairs above.
                    yield return Pair.Create((PropertyDescriptor)EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                }

                /// <summary>
                /// Lists the conversions between this kind and its reference form, one in each
                /// direction. Because the getter is an iterator, each enumeration builds new
                /// conversion objects.
                /// </summary>
                public override IEnumerable<IKindConversion> Conversions
                {
                    get
                    {
                        // The arguments go as source first, then target: this kind converts to
                        // ReferenceObjectKind.
                        yield return new Concrete_FromCustomWidgetToReferenceCustomWidgetConversion(this, ReferenceObjectKind);
                        // The same two kinds with the order swapped, so a reference converts back
                        // into a custom widget.
                        yield return new Concrete_FromReferenceCustomWidgetToCustomWidgetConversion(ReferenceObjectKind, this);
                    }
                }
            }
        }

        /// <summary>
        /// Represents a widget that implements a simple conditional statement. This widget enables the rendering of its
        /// content when a given condition evaluates to "true".
        /// </summary>
        public sealed partial class If : NRWebWidgets.AbstractTopLevelWidget, Interfaces.NRWebWidgetInterfaces.IIf
        {
            /// <summary>
            /// Kind of If.
            /// </summary>
            public sealed partial class Kind : NRWebWidgets.AbstractTopLevelWidgetKind<If.Kind>, IBuiltinWidgetKind
            {
            }
        }
    }

}
