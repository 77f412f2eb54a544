/*
 * Lists the editable properties of the show-record row reference widget's kind, which here is a
 * single custom-style entry. That entry pairs the descriptor and metadata taken from
 * AbstractWidget.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceShowRecordRow : global::ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRow
        {
            public sealed partial class Kind : global::ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRowKind<Kind>
            {
                /// <summary>
                /// As an iterator, this method does no work until it is enumerated, and each
                /// enumeration builds a new pair. The sequence always holds exactly one element.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetWidgetProperties()
                {
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }
            }
        }
    }
}
