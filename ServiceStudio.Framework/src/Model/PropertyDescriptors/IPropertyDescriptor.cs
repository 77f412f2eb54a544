namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// An entry of an object's ordered property list (SpecificPropertyCollection, PropertyCollection): a real
    /// <see cref="PropertyDescriptor"/> or a <see cref="ChildrenWrapperPropertyDescriptor"/> standing for a list of children.
    /// </summary>
    public interface IPropertyDescriptor
    {
    }
}
