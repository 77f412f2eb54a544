/*
 * Defines a referenced submit widget whose one member here exposes its text resources through the
 * widget signature interface, falling back to an empty sequence.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Linq;
using IWidgetSignature = BridaNia.Model.UI.IWidgetSignature;
using ITextResource = BridaNia.Model.ITextResource;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractReferenceSubmitWidget : AbstractReferenceTopLevelWidgetWithParentEditRecord, IAbstractSubmitWidget
        {
            /// <summary>
            /// If TextResources or its Resources is null, the null-conditional and ?? return
            /// Enumerable.Empty, so this implementation never returns null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
        }
    }
}
