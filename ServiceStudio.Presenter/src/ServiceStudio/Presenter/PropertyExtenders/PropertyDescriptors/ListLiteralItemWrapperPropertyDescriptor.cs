using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

/// <summary>
/// Used by the view to show the PropertyDescriptors in a list, and not as nested properties
/// </summary>
public sealed class ListLiteralItemWrapperPropertyDescriptor
    : WrapperPropertyDescriptor<ListLiteralExpression, ListLiteralItem, AbstractExpression>,
        IChildObjectPropertyDescriptor
{
    /// <summary>
    /// The display name is "$" followed by the item's position in its list, e.g. "$0" for the first
    /// item; it is computed once, so it does not follow later reordering.
    /// </summary>
    public ListLiteralItemWrapperPropertyDescriptor(ListLiteralItem  item) : base(
            new(
            ListLiteralItem.ValuePropertyDescriptor.PropertyType,
            ListLiteralItem.ValuePropertyDescriptor.Name,
            $"${item.Parent.Items.IndexOf(item)}",
            null,
            null,
            false,
            false,
            false,
            true,
            true,
            false,
            false,
            null,
            null)
            ,ListLiteralItem.ValuePropertyDescriptor,
            item
        )
    {
    }

    /// <inheritdoc />
    public override AbstractObject ObjectForScope => WrappedObject;

    /// <inheritdoc />
    public override PropertyDescriptor ParentPropertyDescriptor =>
        WrappedObject.Parent.AssociatedProperty.AsPropertyDescriptor;

    /// <inheritdoc />
    public override int Indentation => PropertyTransformer.CountVisibleLiteralItems(WrappedObject);

    /// <summary>
    /// Identifies this PropertyDescriptor as the last one of its collection.
    /// </summary>
    public CollectionIndex CollectionIndex => CollectionIndex.Items;
}
