/*
 * Supplies the property list of the ReferenceListRecords kind as descriptor and metadata pairs,
 * with a single entry for the custom style property.
 */
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceListRecords : AbstractReferenceTopLevelWidget, IListRecordsWidgetSignature, Interfaces.WebWidgetInterfaces.IListRecords
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// The iterator body never calls the base implementation, so the base's pairs are
                /// not included, and each enumeration yields this one pair again.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyDescriptorsAndMetadata()
                {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                }
            }
        }
    }
}
