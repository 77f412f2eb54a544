/*
 * Adapts ReferenceCheckBox to BridaNia's ICheckBoxWidget interface. It exposes the effective width
 * and left margin through explicit interface properties that convert between two enum types. The
 * widget kind is reported from a single shared instance.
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
    public sealed partial class ReferenceCheckBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, ICheckBoxWidget {
        public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<Kind> {
        }

        // moved from ReferenceCheckBox.cs with the mutable model API (ICheckBoxWidget) that only this part lists
        BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.ICheckBoxWidget.EffectiveWidth
        {
            // The C# enum cast keeps the numeric value, not the member name. So both
            // EffectiveWidthType enums must give each width the same underlying value, or the
            // getter returns a different member.
            get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; }
            // The value is assigned through the class's own EffectiveWidth property rather than a
            // field, so whatever that property's setter does still runs.
            set { EffectiveWidth = (EffectiveWidthType)value; }
        }

        /// <summary>
        /// The same value-for-value cast as the width, applied to the left-margin enums.
        /// </summary>
        BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.ICheckBoxWidget.EffectiveMarginLeft
        {
            get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; }
            set { EffectiveMarginLeft = (EffectiveMarginLeftType)value; }
        }

        // moved from ReferenceCheckBox.Kind.cs: the AbstractWidget.Kind/WidgetKindSingleton kind of another design (declared nowhere)
        public sealed override AbstractWidget.Kind WidgetKind {
            // Every check box returns the same shared kind object, so kind comparisons work by
            // reference.
            get { return ReferenceCheckBox.WidgetKindSingleton; }
        }
    }
}
