/*
 * Supplies, for four reference widget kinds, the property descriptors each kind exposes, as pairs
 * of a descriptor and its metadata. Each list is a C# iterator, so pairs are built only when a
 * caller enumerates, in the order yielded, and each enumeration starts over. Every kind but the
 * placeholder one lists the custom style pair.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;

namespace ServiceStudio.Model {
    public static partial class NRWebWidgets {

        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, IWidgetSignature, ICustomWidget, IWebCustomWidget, global::ServiceStudio.Model.CustomWidgetCommonBehaviors.ICustomWidgetCommon {

            public new partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, ICustomObjectKind {

                /// <summary>
                /// Yields seven pairs in a fixed order: custom style and implementation key first,
                /// then width and the left and top margins, then effective width and effective left
                /// margin. A caller that stops enumerating early sees only the leading pairs.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceCustomWidget.CustomObjectImplKeyPropertyDescriptor, ReferenceCustomWidget.CustomObjectImplKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                }

            }

        }

        public sealed partial class ReferenceIf : AbstractReferenceTopLevelWidget, IWidgetSignature, IIf {

            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind> {

                /// <summary>
                /// The new modifier hides the inherited member with this signature. So this single
                /// custom style pair comes back only when the method is called through this Kind
                /// type, and a call through a base-typed reference reaches the inherited member
                /// instead.
                /// </summary>
                public new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }

            }

        }

        public sealed partial class ReferenceIfBranch : AbstractReferenceNRWebWidget, IWidgetSignature, IIfBranch {

            public sealed new partial class Kind : AbstractReferenceNRWebWidgetKind<Kind> {

                /// <summary>
                /// Same as the if kind: one custom style pair, and because of new only callers
                /// typed as this Kind get it.
                /// </summary>
                public new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }

            }

        }

        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IWidgetSignature, IPlaceholder, IReferencePlaceholder {

            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, IReferencePlaceholderKind {

                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors() {
                    // yield break gives an empty sequence, so callers get zero pairs, not null,
                    // and can enumerate without a check.
                    yield break;
                }

            }

        }
    }
}
