/*
 * Treats two predefined values as equal when both their string representations and their Object
 * values are equal.
 */
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;

class PredefinedValueComparer : IEqualityComparer<PropertyDescriptor.PredefinedValue>
{
    bool IEqualityComparer<PropertyDescriptor.PredefinedValue>.Equals(PropertyDescriptor.PredefinedValue a,
        PropertyDescriptor.PredefinedValue b)
    {
        return StringRepresentation(a) == StringRepresentation(b) && a.Object.Equals(b.Object);
    }

    int IEqualityComparer<PropertyDescriptor.PredefinedValue>.GetHashCode(PropertyDescriptor.PredefinedValue obj)
    {
        // The hash combines the same two fields the equality checks, so values that compare equal
        // also hash alike.
        return System.HashCode.Combine(StringRepresentation(obj), obj.Object);
    }

    private static string StringRepresentation(PropertyDescriptor.PredefinedValue predefinedValue)
    {
        return predefinedValue.StringRepresentation;
    }
}
