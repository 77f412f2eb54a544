using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.Interfaces;
using WebWidgetEvents = ServiceStudio.Model.WebWidgetEvents;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Button : AbstractSubmitWidget, IButtonWidget
        {
            public static readonly CollectionMetadata EffectiveMarginLeftCollectionMetadata; // assigned nowhere in the first commit
            public static readonly CollectionMetadata EffectiveWidthCollectionMetadata; // assigned nowhere in the first commit
            public static readonly CollectionMetadata HeightCollectionMetadata; // assigned nowhere in the first commit
            /// <summary>
            /// Horizontal space that the widget takes up during rendering.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
            {
                get { return _effectiveWidth; }
                set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Horizontal space that the widget has on its left side during rendering.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
            {
                get { return _effectiveMarginLeft; }
                set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Vertical space that the widget takes up during rendering.
            /// </summary>
            public string Height
            {
                get { return _height; }
                set { SetHeight(value, SetReason.PropertyChanged); }
            }
        }
    }
}
