#pragma warning disable 1591

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Members;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.TypeMetadataGeneration;
using ServiceStudio.Model.TypeMetadataGeneration.CommonMetadataItems;
using ServiceStudio.Model.TypeMetadataGeneration.CommonMetadataItems.TableMetadataItems;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.TypeLibraries;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Preview;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class CustomWidget : AbstractTopLevelWidget
        {
        }
    }
}
#pragma warning restore 1591
