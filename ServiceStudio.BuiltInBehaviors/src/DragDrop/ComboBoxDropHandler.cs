/*
 * Resolves drops onto a combo box when copying or creating is allowed. Dropping a record either
 * replaces the combo box's data source, when one exists, or sets the record as the source
 * attribute parent. Dropping an attribute of the already chosen source record sets it as the
 * source attribute. Anything else falls through to `BaseHandle`.
 */
#region

using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Presenter;
using System.Linq;

#endregion

namespace ServiceStudio.DragDrop;

public sealed class ComboBoxDropHandler : OverDropTargetAbstractDropHandler<ComboBoxDropHandler, ComboBox>
{
    protected override DropResult? Handle(ComboBox comboBox, DropParameters dropParameters)
    {
        // Without the `CopyOrCreate` drop type, none of the cases below apply.
        if (!AllowedDropTypes.CopyOrCreate.IsSetIn(dropParameters.AllowedDropTypes))
        {
            return BaseHandle(comboBox, dropParameters);
        }

        switch (dropParameters.ObjectBeingDragged)
        {
            // Record Drop
            case AbstractNamedRecord record:
            {
                // A combo box that already has a data source gets its data replaced instead of
                // having its source record changed.
                if (((ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor)comboBox).DataSource is not null)
                {
                    var contentNode =
                        comboBox.FindParent<ServiceStudio.Model.Interfaces.IContentNode>() as
                            ServiceStudio.PluginAPI.Model.UI.IContentNode;
                    // `TestOnly` is forwarded so the replacement is only checked during hover and
                    // applied on the real drop. A record that is not an entity is passed as null.
                    if (DataSourceOperations.TryReplaceOnDataSource(
                            comboBox,
                            contentNode,
                            ((ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor)comboBox).DataSource,
                            record as AbstractEntity,
                            dropParameters.TestOnly,
                            true))
                    {
                        var dropFeedback = new DropFeedback(DropType.Create,
                            record.Icon.WithOverlay(StarsOverlayIcon), $"Replace data with {record.Name}");
                        return new DropResult(dropFeedback, comboBox.AbstractObjectKind, comboBox, false, null,
                            ComboBox.SourceAttributeParentPropertyDescriptor);
                    }

                    // If the replacement fails, the record drop is not handled here and falls back
                    // to the base behaviour.
                    return BaseHandle(comboBox, dropParameters);
                }

                if (!dropParameters.TestOnly)
                {
                    // The record's singleton anonymous structure field is what gets stored as the
                    // parent, not the record itself.
                    comboBox.SourceAttributeParent = record.SingletonAnonymousStructureField;
                }

                {
                    var dropFeedback = new DropFeedback(DropType.Create, record.Icon, record.Name);
                    return new DropResult(dropFeedback, comboBox.AbstractObjectKind, comboBox, false, null,
                        ComboBox.SourceAttributeParentPropertyDescriptor);
                }
            }
            // Only attributes of the currently selected source record qualify; other attributes
            // reach the default branch.
            case AbstractAttribute attribute
                when comboBox.SourceAttributeRecord is not null &&
                     comboBox.SourceAttributeRecord.GetAttributes().Contains(attribute):
            {
                if (!dropParameters.TestOnly)
                {
                    comboBox.SourceAttribute = attribute;
                }

                var dropFeedback = new DropFeedback(DropType.Create, attribute.Icon, attribute.Name);
                return new DropResult(dropFeedback, comboBox.AbstractObjectKind, comboBox, false, null,
                    ComboBox.SourceAttributePropertyDescriptor);
            }
            // Also covers records and attributes that match no case above.
            default:
                return BaseHandle(comboBox, dropParameters);
        }
    }
}
