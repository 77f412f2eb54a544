using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    /// <summary>
    /// Argument rows keep a reference to their parent descriptor so they can be grouped and nested
    /// under it.
    /// </summary>
    public class BaseArgumentWrapperPropertyDescriptor<TConsumer, TArgument, TParameter, TValue> :
        CopyFromUnusedWrapperPropertyDescriptor<TConsumer, TArgument, TValue>, IChildObjectPropertyDescriptor
        where TConsumer : class, IArgumentParametersConsumer<TParameter>
        where TArgument : AbstractObject, IArgument<TParameter>
        where TParameter : IArgumentParameter
        where TValue : IObject
    {
        private readonly PropertyDescriptor parentPropertyDescriptor;

        public override PropertyDescriptor ParentPropertyDescriptor => parentPropertyDescriptor;

        /// <summary>
        /// Returns null when there is no parent descriptor. Otherwise the group comes from the
        /// parent descriptor, evaluated on the argument's parent, so arguments under one parent
        /// share a group.
        /// </summary>
        public static string GetGroupBasedOnParentPropertyDescriptor(TArgument argument, PropertyDescriptor parentPropertyDescriptor) =>
            parentPropertyDescriptor?.GetGroup(argument.GetParent());

        public CollectionIndex CollectionIndex => CollectionIndex.ArgumentConstant;
    }
}
