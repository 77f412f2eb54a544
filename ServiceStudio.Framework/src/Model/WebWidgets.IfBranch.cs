/*
 * Defines which properties the IfBranch widget kind exposes, and its property list holds exactly
 * one pair: the shared custom style descriptor with its metadata, both taken from AbstractWidget.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using System.IO;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model 
{
    public static partial class WebWidgets
    {
        public sealed partial class IfBranch : AbstractServerWebWidget , BridaNia.Model.UI.Web.Widgets.IIfBranchWidget, ServiceStudio.Model.Interfaces.IIfBranchWidget
        {
            public sealed partial class Kind : AbstractServerWebWidgetKind<WebWidgets.IfBranch.Kind>
            {

                /// <summary>
                /// As an override that never calls the base, this getter yields the complete list
                /// for IfBranch instead of adding to the base kind's list.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyList
                {
                    get
                    {
                        // The pair keeps descriptor and metadata together, and the iterator builds
                        // a fresh pair each time the list is enumerated.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
}
