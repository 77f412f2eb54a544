/*
 * Supplies the EmailContainer kind's list of extended properties by overriding ExtendedProperties
 * from AbstractContainerKind. The override is an iterator, so its single entry is built each time
 * a caller enumerates it rather than being stored.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using IWidget = BridaNia.Model.UI.IWidget;
using IWidgetSignature = BridaNia.Model.UI.IWidgetSignature;
using IWebWidget = BridaNia.Model.UI.Web.Widgets.IWebWidget;
using IWebWidgetSignature = BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EmailContainer : AbstractContainer
        {
            public new sealed partial class Kind : AbstractContainerKind<EmailContainer.Kind>
            {
                /// <summary>
                /// Yields exactly one triple, built from "Id", true and "Text", and no other
                /// entries.
                /// </summary>
                protected override IEnumerable<Triplet<string, bool, string>> ExtendedProperties() { yield return Triplet.Create("Id", true, "Text"); }
            }
        }
    }
}
