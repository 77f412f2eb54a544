using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

/// <summary>
/// Wrapper descriptor that, after a value is set, deletes the first searched wrapped object whose
/// wrapped property holds that same value.
/// </summary>
public abstract class CopyFromUnusedWrapperPropertyDescriptor<ObjectType, WrappedObjectType, PropType> :
    WrapperPropertyDescriptor<ObjectType, WrappedObjectType, PropType>
    where ObjectType : IObject
    where WrappedObjectType : AbstractObject
{
    private readonly IEnumerable<WrappedObjectType> _myWrappedObjectsForSearching;
    private readonly string _myDescription;

    protected override CommandResult OnAfterSetValue(object value, CommandResult result)
    {
        if (value != null)
        {
            // Match uses == on object, so it compares references, not value equality.
            foreach (var o in _myWrappedObjectsForSearching.Where(x =>
                         WrappedProperty.GetValue(x) == value))
            {
                o.Delete();
                // Only the first match is deleted, even if several objects hold the value.
                break;
            }
        }

        return result;
    }

    public override string GetDescriptionOverride(IObject obj, string original)
    {
        return _myDescription;
    }
}
