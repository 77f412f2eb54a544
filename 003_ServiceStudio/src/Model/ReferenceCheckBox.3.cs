using System.Collections;
using System.Collections.Generic;
using ExpressionParser;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Help;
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
    /// Reference checkbox widget with validation support; its Kind lists the extended property
    /// collection and layout properties shown for it.
    /// </summary>
    public sealed partial class ReferenceCheckBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, ICheckBoxWidget {
        public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<Kind> {
            /// <summary>
            /// Yields exactly one collection, the shared ExtendedPropertiesCollectionMetadata, the
            /// same as the reference button.
            /// </summary>
            public override IEnumerable<CollectionMetadata> ExtendedPropertiesCollections {
                get {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// Same style, width and margin sequence as the reference button, but with no height
            /// pair. Adding one here would change what the checkbox exposes.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> SpecificPropertiesAndMetadata {
                get {
                    yield return Pair.Create(CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    // The effective values come after their plain counterparts; only width and
                    // left margin have effective versions.
                    yield return Pair.Create(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                }
            }
        }
    }
}
