/*
 * Gives the Image widget kind the same one-entry property list as the IfBranch kind: the custom
 * style descriptor and metadata shared through AbstractWidget.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Image : AbstractTopLevelWidget, IImageWidget
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<WebWidgets.Image.Kind>
            {

                /// <summary>
                /// Because of this override, no other property is reported for Image, since nothing
                /// else is yielded or pulled from the base.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyList
                {
                    get
                    {
                        // Each enumeration of the lazy getter yields one newly created pair.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
}
