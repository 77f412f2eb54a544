/*
 * Wraps a property of one object and offers the same property's values on other objects of the
 * wrapped type as extra choices. After a value is set, the first of those objects holding that
 * same value is deleted. The description shown is fixed at construction, and subclasses supply the
 * concrete types.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

public abstract class CopyFromUnusedWrapperPropertyDescriptor<ObjectType, WrappedObjectType, PropType> :
    WrapperPropertyDescriptor<ObjectType, WrappedObjectType, PropType>
    where ObjectType : IObject
    where WrappedObjectType : AbstractObject
{
    private readonly IEnumerable<WrappedObjectType> _myWrappedObjectsForSearching;
    private readonly string _myDescription;

    /// <summary>
    /// Shows wrappedProp of wrappedObj under the given name, display name and group. The value of
    /// each of objectsForSearching is offered as a possible value, labelled by
    /// displayNameForCopyFromUnused; choosing one copies that value and deletes the object it came
    /// from.
    /// </summary>
    protected CopyFromUnusedWrapperPropertyDescriptor(PropertyDescriptor wrappedProp, string name, string displayName, string description, string group,
        WrappedObjectType wrappedObj, IEnumerable<WrappedObjectType> objectsForSearching, System.Func<WrappedObjectType, string> displayNameForCopyFromUnused)
        : base(new PropertyDescriptorInfo(wrappedProp.PropertyType, name, displayName, (string)null, group, false, false, false, true, true, false, false, null),
            wrappedProp, wrappedObj)
    {
        // A null sequence becomes empty, so both the offered values and the deletion loop can
        // enumerate it without a null check.
        _myWrappedObjectsForSearching = objectsForSearching ?? Enumerable.Empty<WrappedObjectType>();
        _myDescription = description;
        // ToArray takes the labels and values once, at construction, while OnAfterSetValue
        // enumerates the searched objects again when it runs.
        AdditionalPossibleValues = _myWrappedObjectsForSearching
            .Select(unused => new PredefinedValue(displayNameForCopyFromUnused(unused), Icon.Empty, wrappedProp.GetValue(unused)))
            .ToArray();
    }

    protected override CommandResult OnAfterSetValue(object value, CommandResult result)
    {
        // A null value matches nothing, so nothing is deleted.
        if (value != null)
        {
            // Values are compared with == on object, which is reference equality. The break means
            // that when several unused objects hold the same value, only the first of them is
            // deleted.
            foreach (var o in _myWrappedObjectsForSearching.Where(x =>
                         WrappedProperty.GetValue(x) == value))
            {
                o.Delete();
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Ignores the original description and returns the one given to the constructor.
    /// </summary>
    public override string GetDescriptionOverride(IObject obj, string original)
    {
        return _myDescription;
    }
}
