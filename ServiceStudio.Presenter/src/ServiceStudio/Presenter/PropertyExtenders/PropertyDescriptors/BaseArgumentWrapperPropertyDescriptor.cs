using System.Collections.Generic;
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
        /// Shows the value of the argument under the argument's display name. The name joins the
        /// parameters provider's name, the kind of entry (for example "Argument") and the
        /// argument's display name, so rows of different providers do not share a name. The
        /// unused arguments are offered as values to copy from, labelled by
        /// displayNameForCopyFromUnused.
        /// </summary>
        protected BaseArgumentWrapperPropertyDescriptor(string parametersProviderName, string entryKindName, string description, string group,
            TArgument argument, IEnumerable<TArgument> unusedArguments, PropertyDescriptor parentPropertyDescriptor,
            System.Func<TArgument, string> displayNameForCopyFromUnused)
            : base(argument.ValuePropertyDescriptor, parametersProviderName + " " + entryKindName + " " + argument.DisplayName, argument.DisplayName,
                description, group, argument, unusedArguments, displayNameForCopyFromUnused)
        {
            this.parentPropertyDescriptor = parentPropertyDescriptor;
        }

        /// <summary>
        /// Returns null when there is no parent descriptor. Otherwise the group comes from the
        /// parent descriptor, evaluated on the argument's parent, so arguments under one parent
        /// share a group.
        /// </summary>
        public static string GetGroupBasedOnParentPropertyDescriptor(TArgument argument, PropertyDescriptor parentPropertyDescriptor) =>
            parentPropertyDescriptor?.GetGroup(argument.GetParent());

        public CollectionIndex CollectionIndex => CollectionIndex.Arguments;
    }
}
