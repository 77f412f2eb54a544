/*
 * Declares the placeholder argument widget as a sealed partial class built on
 * AbstractReferenceNRWebWidget. This part implements IWidgetSignature.TextResources, giving
 * signature callers the widget's text resources as a plain sequence.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument : 
            AbstractReferenceNRWebWidget,
            BridaNia.Model.UI.IWidgetSignature,
            ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument
        {
            /// <summary>
            /// Returns TextResources.Resources, or an empty sequence when TextResources or its
            /// Resources is null, so callers can enumerate without checking for null.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
        }
    }
}
