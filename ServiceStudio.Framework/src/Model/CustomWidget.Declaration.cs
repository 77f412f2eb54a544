#pragma warning disable 1591

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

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
