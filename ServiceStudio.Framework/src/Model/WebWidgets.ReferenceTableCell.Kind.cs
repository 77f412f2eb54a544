/*
 * Describes the kind for a reference table cell with column and row span by naming its two child
 * collections and its one editable property. Both lists come from lazy iterators that return
 * metadata members of AbstractReferenceCell and AbstractWidget.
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
        public sealed partial class ReferenceTableCell : global::ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnAndRowSpan
        {
            public sealed partial class Kind : global::ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnAndRowSpanKind<Kind>
            {
                /// <summary>
                /// Child widgets are listed before extended properties. Unlike the table kinds,
                /// nothing in this list comes from the concrete cell class.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetCollections()
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                }

                /// <summary>
                /// Only custom style is exposed, so the column and row span values are not among
                /// these widget properties.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetWidgetProperties()
                {
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }
            }
        }
    }
}
