/*
 * Describes the reference button widget type to the model: its fixed tag name, the name shown to
 * users, how instances are created, which child collection it holds and which properties it
 * exposes. The loader and merge factories both build an instance from an object key alone.
 * Creating an instance inside a parent goes through the constructor that takes the parent.
 * Children and Properties are iterators, so they are evaluated again on each enumeration.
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
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model;

public static partial class WebWidgets
{
    public sealed partial class ReferenceButton : AbstractReferenceSubmitWidget, IButtonWidgetSignature {
        public sealed class Kind : AbstractReferenceSubmitWidgetKind<Kind> {
            public override string TagName {
                // This constant string does not depend on instance state, and it differs from the
                // user-facing name that DisplayName returns.
                get { return "WebWidgets.ReferenceButton"; }
            }

            public override string DisplayName {
                get { return "Button"; }
            }

            /// <summary>
            /// The loader and merge factories have identical bodies and both construct from the key
            /// only. Any difference between a loaded button and a merged one therefore has to come
            /// from the caller.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ReferenceButton(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ReferenceButton(key);
            }

            /// <summary>
            /// Creates the button through the constructor that takes the parent, not through an
            /// object key as the other two factories do.
            /// </summary>
            public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) {
                return new ReferenceButton(parent);
            }

            /// <summary>
            /// Yields exactly one child collection, the extended properties, and declares no other
            /// child collections for this kind.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// Yields seven pairs in a fixed order: the shared custom style descriptor with the
            /// base widget's metadata, then width, left margin, top margin, effective width,
            /// effective left margin and height.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create(CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    // Height is the only pair here that the radio button kind's specific list does
                    // not also yield.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                }
            }
        }
    }
}
